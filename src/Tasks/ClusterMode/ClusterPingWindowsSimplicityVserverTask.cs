/*
 * Supplies the storage virtual machine's primary management address as the one address for the
 * inherited ping check, so an address already in use on the network is reported. Nothing is
 * returned when the name or address is missing. Nothing is returned either when the cluster
 * already has an interface with the configured LIF name on that same address. The result carries a
 * corrective message pointing to the default data management network.
 */
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Service;
using System.Collections.Generic;
using System.Linq;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(FullSteamSvmConfigurationPageView), typeof(ClusterPingWindowsSimplicityVserverTask))]
    public class ClusterPingWindowsSimplicityVserverTask : ClusterPingWindowsTask
    {
        private static readonly StringResource TaskDescription = "Validating that storage virtual machine management addresses are not in use";
        public ClusterPingWindowsSimplicityVserverTask(IPingService pingService = null)
            : base(pingService)
        {
        }

        /// <summary>
        /// Returns nothing when no storage virtual machine name or primary address is configured, so
        /// there is nothing to probe.
        /// </summary>
        public override AddressInfo[] GetInterfacesToPing(Model.ClusterContext cluster)
        {
            // ToArray runs the lazy iterator at once, so the cluster state is read when this
            // method is called.
            return GetVserverInterfacesToPing(cluster).ToArray();
        }

        private IEnumerable<AddressInfo> GetVserverInterfacesToPing(Model.ClusterContext cluster)
        {
            if (!cluster.Config.VserverName.IsNullorWhitespace() && cluster.Config.VserverPrimaryAddress != null)
            {
                if (!cluster.VserverLifName.IsNullorWhitespace())
                {
                    // The existing interface is a valid working interface
                    var netInterfaceInfo = cluster.NetInterfaces.FirstOrDefault(iface => iface.InterfaceName == cluster.VserverLifName);
                    if (netInterfaceInfo != null && (string)netInterfaceInfo.Address != null)
                        if (cluster.Config.VserverPrimaryAddress.Equals(System.Net.IPAddress.Parse((string)netInterfaceInfo.Address)))
                            yield break;
                }

                // The corrective text names DefaultDataManagementNetwork, so that network must be
                // set whenever a primary address is.
                yield return new AddressInfo
                {
                    Address = cluster.Config.VserverPrimaryAddress,
                    DisplayName = "Storage virtual machine IP address",
                    CorrectiveSummaryAction = string.Format("\n\nUse the Back buttons to navigate to the Networks page and remove this address from the IP address range for Network {0}.", cluster.Config.DefaultDataManagementNetwork.Name)
                };
            }
        }

        public override string Description
        {
            get { return TaskDescription; }
        }
    }
}
