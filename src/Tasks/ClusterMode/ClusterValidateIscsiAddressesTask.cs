/*
 * Lists the iSCSI addresses of every node for the inherited ClusterPingWindowsTask, each labelled
 * with its node's name.
 */
using System.Linq;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Service;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(ClusterProtocolsConfigurationPageView), typeof(ClusterValidateIscsiAddressesTask))]
    public class ClusterValidateIscsiAddressesTask : ClusterPingWindowsTask
    {
        public ClusterValidateIscsiAddressesTask(IPingService pingService = null) : base(pingService) { }

        /// <summary>
        /// Every node's iSCSI addresses, when iSCSI is enabled.
        /// </summary>
        public override AddressInfo[] GetInterfacesToPing(Model.ClusterContext cluster)
        {
            // With iSCSI off the list is empty, whatever addresses the nodes hold.
            if (!cluster.Config.EnableIscsi)
            {
                return new AddressInfo[0];
            }

            // Addresses come out node by node, in each node's own order, with null entries
            // dropped. Two nodes holding a, b and null, c give a, b, c.
            return cluster.Nodes
                .SelectMany(node => node.Config.IscsiAddresses.Where(address => address != null)
                    .Select(address => new AddressInfo { Address = address, DisplayName = "iSCSI address of node " + node.Name }))
                .ToArray();
        }

        public override string Description
        {
            get { return ResourceStrings.ClusterValidateIscsiAddressesTask_Description(); }
        }
    }
}
