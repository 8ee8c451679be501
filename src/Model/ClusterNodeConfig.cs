using System.Collections.Generic;
using System.Net;

namespace DataONTAP.SystemSetup.Model
{
    /// <summary>
    /// The settings entered for one cluster node.
    /// </summary>
    public class ClusterNodeConfig
    {
        public ClusterNodeConfig()
        {
            IscsiAddresses = new List<IPAddress>();
        }

        public string NodeName { get; set; }
        public IPAddress NodeMgmtAddress { get; set; }
        public List<IPAddress> IscsiAddresses { get; set; }
    }
}
