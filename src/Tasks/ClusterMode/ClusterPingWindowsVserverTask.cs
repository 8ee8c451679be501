/*
 * Narrows the inherited ClusterPingWindowsTask to the storage virtual machine's primary address,
 * returning an array of zero or one entries for the base type to work on.
 */
using System.Collections.Generic;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Service;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(ClusterDataNetworkConfigurationPageView), typeof(ClusterPingWindowsVserverTask))]
    public class ClusterPingWindowsVserverTask : ClusterPingWindowsTask
    {
        public ClusterPingWindowsVserverTask(IPingService pingService = null) : base(pingService) { }

        /// <summary>
        /// The storage virtual machine's address, when a storage virtual machine is configured.
        /// </summary>
        public override AddressInfo[] GetInterfacesToPing(Model.ClusterContext cluster)
        {
            var result = new List<AddressInfo>();

            // Both a name that is not blank and an address are needed. A name with no address, or
            // an address with a blank name, gives an empty array.
            if (!string.IsNullOrWhiteSpace(cluster.Config.VserverName) && cluster.Config.VserverPrimaryAddress != null)
            {
                result.Add(new AddressInfo { Address = cluster.Config.VserverPrimaryAddress, DisplayName = "Storage virtual machine IP address" });
            }

            return result.ToArray();
        }

        public override string Description
        {
            get { return ResourceStrings.ClusterPingWindowsVserverTask_Description(); }
        }
    }
}
