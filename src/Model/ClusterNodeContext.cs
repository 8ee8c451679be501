using System.Collections.Generic;
using DataONTAP.C.Types.Net;
using DataONTAP.SystemSetup.Service.ClusterMode;

namespace DataONTAP.SystemSetup.Model
{
    /// <summary>
    /// One node of the cluster being set up: its connection, settings and ports.
    /// </summary>
    public class ClusterNodeContext : ControllerContextBase
    {
        public ClusterNodeContext()
        {
            Config = new ClusterNodeConfig();
            IscsiLifs = new List<string>();
        }

        public IClusteredController Service { get; set; }
        public ClusterNodeConfig Config { get; set; }

        public List<NetPortInfo> AllPorts { get; set; }
        public List<NetPortInfo> DataPorts { get; set; }
        public IList<NetPortInfo> ClusterPorts { get; set; }
        public List<string> IscsiLifs { get; set; }

        /// <summary>
        /// The node name as the cluster knows it now (Config.NodeName is the name it is to get).
        /// </summary>
        public override string Name
        {
            get { return (Info == null) ? null : Info.Name; }
        }

        public override string SystemId
        {
            get { return (Info == null) ? null : Info.SystemID; }
        }
    }
}
