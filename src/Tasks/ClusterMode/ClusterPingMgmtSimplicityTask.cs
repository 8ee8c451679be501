/*
 * Supplies the addresses that the inherited ping check from ClusterPingWindowsTask probes. The
 * addresses come from the interfaces that ClusterManagementNetworkingSimplicityTask reports,
 * keeping only those with a configuring address. Each entry gets a label and a corrective message
 * naming the first management subnet that is not deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(SystemSetup.MVVM.View.FullSteamNetworksPageView),
        typeof(ClusterPingMgmtSimplicityTask))]
    public class ClusterPingMgmtSimplicityTask : ClusterPingWindowsTask
    {
        private static readonly StringResource TaskDescription =
            "Validating that management IP addresses are not in use";

        public ClusterPingMgmtSimplicityTask(SystemSetup.Service.IPingService pingService = null)
            : base(pingService)
        {
        }

        public override AddressInfo[] GetInterfacesToPing(SystemSetup.Model.ClusterContext cluster)
        {
            // find the first cluster mgmt subnet
            var managementNetwork = cluster.Config.Subnets.FirstOrDefault(s => (s.Type & SystemSetup.Model.SubnetType.Management) != 0 && !s.IsDeleted);

            // managementNetwork.Name is read for each address, so a missing management subnet
            // throws NullReferenceException.
            var addresses =
                from iface in new ClusterManagementNetworkingSimplicityTask().GetAllInterfaces(cluster).Where(iface => iface.ConfiguringAddress != null)
                select new AddressInfo
                    {
                        // An interface named "cluster_mgmt" is labelled as the cluster address,
                        // and every other interface is labelled as a node address.
                        Address = iface.ConfiguringAddress,
                        DisplayName = iface.Name == "cluster_mgmt" ? "Cluster IP address" : "Node IP address",
                        CorrectiveSummaryAction = string.Format("\n\nRemove these addresses from the IP address range for Network {0}", managementNetwork.Name)
                    };
            // The query is deferred, so ToArray is where the subnet name is actually read. When no
            // interface has a configuring address, nothing is selected and an empty array is
            // returned even without a management subnet.
            return addresses.ToArray();
        }

        public override string Description
        {
            get { return TaskDescription; }
        }
    }
}
