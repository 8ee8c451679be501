/*
 * Supplies the iSCSI addresses planned for the cluster to the inherited ping check when iSCSI is
 * enabled. Only subnets listed as iSCSI access networks are used, and each gives one candidate
 * address per node. The addresses come from each subnet's GetNextIpAddress and share one list of
 * in-use addresses.
 */
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Service;
using System.Collections.Generic;
using System.Linq;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(FullSteamProtocolsPageView), typeof(ClusterValidateSimplicityIscsiAddressesTask))]
    public class ClusterValidateSimplicityIscsiAddressesTask : ClusterPingWindowsTask
    {
        private static readonly StringResource TaskDescription = "Validating iSCSI IP addresses";

        public ClusterValidateSimplicityIscsiAddressesTask(IPingService pingService = null)
            : base(pingService)
        {
        }

        public override AddressInfo[] GetInterfacesToPing(Model.ClusterContext cluster)
        {
            // ToArray forces the lazy iterator, so every candidate address is drawn here, in
            // subnet order and then node order.
            return GetIscsiInterfacesToPing(cluster).ToArray();
        }

        private IEnumerable<AddressInfo> GetIscsiInterfacesToPing(Model.ClusterContext cluster)
        {
            if (cluster.Config.EnableIscsi)
            {
                // A new list is built from InUseAddresses and shared by every call below, so
                // changes GetNextIpAddress makes to it carry over to later nodes and subnets
                // without touching the configured collection.
                var inuse = new List<System.Net.IPAddress>(cluster.Config.InUseAddresses);
                foreach (var subnet in cluster.Config.Subnets.Where(subnet => cluster.Config.IscsiAccessNetworks.Contains(subnet)))
                {
                    // One address is yielded per node per subnet; two access subnets and four
                    // nodes give eight entries.
                    foreach (var node in cluster.Nodes)
                    {
                        var address = subnet.GetNextIpAddress(inuse);
                        yield return new AddressInfo { Address = address, DisplayName = "iSCSI address", CorrectiveSummaryAction = string.Format("\n\nUse the Back buttons to navigate to the Networks page and remove these addresses from the IP address range for Network {0}.", subnet.Name) };
                    }
                }
            }
        }

        public override string Description
        {
            get { return TaskDescription; }
        }
    }
}
