/*
 * Operations on CIFS servers and shares. A server is created or deleted for a vserver using domain
 * admin credentials, and servers are listed per vserver. Shares are listed without a vserver
 * argument and created at a path.
 */
using System.Collections.Generic;
using DataONTAP.C;
using log4net;

using DataONTAP.C.Types.Cifs;
using GaldaLor.Ontapi;
using GaldaLor.Ontapi.Filer.C;
using System.Security.Principal;

namespace DataONTAP.SystemSetup.Service.ClusterMode {
    public interface ICifsApi {
        void CreateCifsServer(string vserver, string domain, string adminUser, string adminPassword);
        IList<CifsServerConfig> GetCifsServers(string vserver);
        void DeleteCifsServer(string vserver,string adminUser, string adminPassword);
        IList<CifsShare> GetCifsShares();
        CifsShare CreateCifsShare(string vserver, string shareName, string pathToShare);
    }
}
