/*
 * Manages cluster login accounts by changing a password, unlocking a user and creating a login,
 * each sent through the controller as one security-login request. The constants give ready values
 * for the role, application and authentication method strings that CreateLogin takes.
 */
using GaldaLor.Ontapi;
using GaldaLor.Ontapi.Filer.C.Security810;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public class SecurityApi : ISecurityApi
    {
        public const string AdminRole = "admin";
        public const string SshApplication = "ssh";
        public const string PasswordAuthentication = "password";
        private readonly IClusteredController _controller;

        public SecurityApi(IClusteredController controller)
        {
            _controller = controller;
        }

        public void ModifyPassword(string vserver, string user, string password)
        {
            var securityLoginModifyPassword = new SecurityLoginModifyPassword
            {
                UserName = user,
                NewPassword = password
            };

            // The password change carries no vserver field, so it is scoped by sending it on the
            // vserver itself.
            this._controller.InvokeOnVServer(vserver, securityLoginModifyPassword);
        }

        public void UnlockUser(string vserver, string user)
        {
            var securityLoginUnlock = new SecurityLoginUnlock
            {
                UserName = user,
                Vserver = vserver
            };
            // Unlock and create put the vserver inside the request and go through the
            // cluster-level Invoke instead.
            this._controller.Invoke(securityLoginUnlock);
        }

        public void CreateLogin(string vserver, string user, string role, string application, string authMethod)
        {
            var securityLoginCreate = new SecurityLoginCreate
            {
                Vserver = vserver,
                UserName = user,
                RoleName = role,
                Application = application,
                AuthenticationMethod = authMethod
            };
            this._controller.Invoke(securityLoginCreate);
        }
    }
}
