/*
 * Chooses the SVM interface settings and stores them in the config without creating anything. Run
 * copies the netmask, the gateway and the next free address from the default data/management
 * network. FullSteamVserverNetworkingCreateTask later reads VserverPrimaryAddress and
 * VserverNetworkMask back from the config. The task succeeds without changes when no vserver name
 * is set. It fails when no network is chosen, when that network has no IP ranges, or when no
 * address can be obtained.
 */
using System.Linq;
using System.Reflection;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Model;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(FullSteamSvmConfigurationPageView), typeof(FullSteamVserverNetworkingChooseIpTask))]
    public class FullSteamVserverNetworkingChooseIpTask : Task, ITask<ClusterContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static readonly StringResource TaskDescription = "Selecting IP addresses and data ports for storage virtual machine networking";
        private static readonly StringResource NoConnectedDataPort = "There is no connected data port for storage virtual machine networking on node {0}.";
        private static readonly StringResource NoNetworkFound = "You must choose a network for the storage virtual machine.";
        private static readonly StringResource NoIpRanges = "The selected storage virtual machine network does not have any IP address ranges.";
        private static readonly StringResource IpAddressUnavailable = "There is no IP address available to create the storage virtual machine interface. Use the Back buttons to navigate to the Networks page, and ensure that the subnet has a sufficient number of IP addresses.";

        public string Description { get { return TaskDescription; } }

        public TaskResult Run(ClusterContext context)
        {
            if (context.Config.VserverName.IsNullorWhitespace())
            {
                return TaskResult.Success();
            }

            var subnet = context.Config.DefaultDataManagementNetwork;
            if (subnet == null)
            {
                return TaskResult.Fail(NoNetworkFound);
            }

            // This is checked before choosing an address, so a subnet with no ranges gets its own
            // message instead of IpAddressUnavailable.
            if (!subnet.IpRanges.Any())
            {
                return TaskResult.Fail(NoIpRanges);
            }
            // The mask and gateway are written before the address check, so they stay in the
            // config even when the address step fails.
            context.Config.VserverNetworkMask = subnet.NetmaskOrPrefix;
            context.Config.VserverGateway = subnet.GatewayAddress;

            context.Config.VserverPrimaryAddress = subnet.GetNextIpAddress(context.Config.InUseAddresses);
            // A null address from GetNextIpAddress is treated as the subnet having no usable
            // address left.
            if (context.Config.VserverPrimaryAddress == null)
            {
                return TaskResult.Fail(IpAddressUnavailable);
            }

            return TaskResult.Success();
        }

        public event StatusUpdateHandler StatusUpdated;

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            return TaskEstimate.FromSeconds(1);
        }
    }
}
