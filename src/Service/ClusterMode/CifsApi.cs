using DataONTAP.C.Types.Cifs;
using GaldaLor.Ontapi.Filer.C.Cifs820;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    /// <summary>
    /// Thin wrapper that sends CIFS server and share requests through the clustered controller.
    /// </summary>
    public class CifsApi : ICifsApi
    {
        private readonly IClusteredController _controller;

        public CifsApi(IClusteredController controller)
        {
            _controller = controller;
        }

        /// <summary>
        /// Creates a cifs server
        /// </summary>
        /// <param name="vserver">The server (vserver) to create the cifs server on</param>
        /// <param name="domain">The domain to join the machine to</param>
        /// <param name="adminUser">The admin user when joining the domain</param>
        /// <param name="adminPassword">The admin password</param>
        public void CreateCifsServer(string vserver, string domain, string adminUser, string adminPassword)
        {
            // ForceAccountOverwrite lets the join reuse a machine account that already exists in
            // the domain instead of failing.
            var request = new CifsServerCreate
            {
                CifsServer = vserver,
                Domain = domain,
                AdminUsername = adminUser,
                AdminPassword = adminPassword,
                AdministrativeStatus = "up",
                ForceAccountOverwrite = true,
            };
            _controller.InvokeOnVServer<CifsServerCreateResult>(vserver, request);
        }

        /// <summary>
        /// Servers are listed for one vserver only, while GetCifsShares lists shares across every
        /// vserver.
        /// </summary>
        public System.Collections.Generic.IList<CifsServerConfig> GetCifsServers(string vserver)
        {
            return _controller.Iterator.GetItemsForVserver<CifsServerGetIter, CifsServerConfig, CifsServerGetIterResult>(vserver);
        }

        /// <summary>
        /// Deletes the cifs server
        /// </summary>
        /// <param name="vserver">The server (vserver) to delete the cifs server on</param>
        /// <param name="adminUser">The admin user when joining the domain</param>
        /// <param name="adminPassword">The admin password</param>
        public void DeleteCifsServer(string vserver, string adminUser, string adminPassword)
        {
            // The request names no server; the vserver passed to InvokeOnVServer selects which
            // CIFS server is deleted.
            var request = new CifsServerDelete
            {
                AdminUsername = adminUser,
                AdminPassword = adminPassword,
            };
            _controller.InvokeOnVServer<CifsServerDeleteResult>(vserver, request);
        }

        /// <summary>
        /// Gets the cifs shares.
        /// </summary>
        /// <returns>The cifs shares that are on this machine.</returns>
        public System.Collections.Generic.IList<CifsShare> GetCifsShares()
        {
            return _controller.Iterator.GetItems<CifsShareGetIter, CifsShare, CifsShareGetIterResult>();
        }

        /// <summary>
        /// Creates a cifs share
        /// </summary>
        /// <param name="vserver">The server (vserver) to create the cifs share on</param>
        /// <param name="shareName">The logical name of the cifs share.</param>
        /// <param name="pathToShare">The physical path to the share.</param>
        /// <returns>The share that was created.</returns>
        public CifsShare CreateCifsShare(string vserver, string shareName, string pathToShare)
        {
            var request = new CifsShareCreate
            {
                ShareName = shareName,
                Path = pathToShare,
                ReturnRecord = true,
            };

            var response = _controller.InvokeOnVServer<CifsShareCreateResult>(vserver, request);
            return response.Result;
        }
    }
}
