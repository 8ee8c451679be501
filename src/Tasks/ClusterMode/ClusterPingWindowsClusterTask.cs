/*
 * Lists the addresses that must not already answer pings before cluster setup: the cluster
 * management address and then each node's management address. For example, a two-node cluster
 * gives three entries. The base class's Run does the pinging and builds the failure message.
 */
using System.Collections.Generic;
using System.Linq;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Service;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(ClusterNetworkConfigurationPageView), typeof(ClusterPingWindowsClusterTask))]
    public class ClusterPingWindowsClusterTask : ClusterPingWindowsTask
    {
        /// <summary>
        /// A null ping service lets the base class create its default PingService.
        /// </summary>
        public ClusterPingWindowsClusterTask(IPingService pingService = null) : base(pingService) { }

        public override AddressInfo[] GetInterfacesToPing(Model.ClusterContext cluster)
        {
            var result = new List<AddressInfo>();

            result.Add(new AddressInfo { Address = cluster.Config.ClusterMgmtAddress, DisplayName = "Cluster IP address" });

            result.AddRange(cluster.Nodes.Select((node) => new AddressInfo { Address = node.Config.NodeMgmtAddress, DisplayName = "Node IP address" }));

            return result.ToArray();
        }

        public override string Description
        {
            get { return ResourceStrings.ClusterPingWindowsClusterTask_Description(); }
        }
    }
}
