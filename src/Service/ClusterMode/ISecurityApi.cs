/*
 * Declares account calls for a vserver: change a user's password, unlock a user, and create a
 * login with a role, an application and an authentication method.
 */
using GaldaLor.Ontapi;
using GaldaLor.Ontapi.Filer.C.Security810;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public interface ISecurityApi
    {
        void ModifyPassword(string vserver, string user, string password);
        void UnlockUser(string vserver, string user);
        void CreateLogin(string vserver, string user, string role, string application, string authMethod);
    }
}
