/*
 * Checks that the gateway of the SVM's default data network answers pings sent from a data
 * interface inside that subnet. Run skips the check when there is no such network or when the
 * network carries the Management flag. It reuses an existing data interface whose address falls in
 * the subnet. If none exists, it creates a temporary interface on the first available data port.
 * After the ping, the finally block deletes the interface only if this run created it, and a
 * failed delete is only logged. Failure messages send the user back to the Networks page.
 */
using System;
using System.Linq;
using log4net;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Model;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(FullSteamSvmConfigurationPageView), typeof(FullSteamPingGatewayUsingDataLifInSvmSubnetTask))]
    class FullSteamPingGatewayUsingDataLifInSvmSubnetTask : Task, ITask<ClusterContext>
    {
        private static readonly StringResource TaskDescription = "Ping the gateway IP address of the subnet with the SVM role to check if it is reachable";
        /// <summary>
        /// Each run gives the temporary interface this same fixed name.
        /// </summary>
        private const string PingInterfaceName = "system_setup_network_test";
        private static readonly StringResource CouldNotCreateLif = "Failed to create a test interface.";
        private static readonly StringResource ErrorVerifyingWithLif = "An error occurred while creating and using a temporary data test interface to verify the network settings.";
        private static readonly StringResource CleaningUp = "Removing temporary test interface";

        private static readonly StringResource CreateTemporaryTestLifStringResource = "Creating a temporary SVM test interface in subnet {0}";
        private static string CreateTemporaryTestLif(string subnetName)
        {
            return CreateTemporaryTestLifStringResource.Format(subnetName);
        }

        private static readonly StringResource PingGatewayStringResource = "Pinging Gateway ({0}) in Subnet {1} from the SVM temporary test interface";
        private string PingGateway(string gatewayAddress, string subnetName)
        {
            return PingGatewayStringResource.Format(gatewayAddress, subnetName);
        }

        private static readonly StringResource NoPingResponseStringResource = "Gateway IP address ({0}) is not reachable when sending pings from Storage Virtual Machine {1}. Use the Back buttons to navigate to the Networks Page, and review the Gateway IP Address and selected ports for network {2}.";
        /// <summary>
        /// Run passes the vserver name as nodeName, so that value fills the Storage Virtual Machine
        /// slot of the message.
        /// </summary>
        private static string NoPingResponse(string gatewayAddress, string nodeName, string subnetName)
        {
            return NoPingResponseStringResource.Format(gatewayAddress, nodeName, subnetName);
        }

        private readonly ILog _log = LogManager.GetLogger(typeof (FullSteamPingGatewayUsingDataLifInSvmSubnetTask));

        public string Description { get { return TaskDescription; } }

        public TaskResult Run(ClusterContext context)
        {
            // The user's chosen default data/management network; this value can be null.
            var subnet = context.Config.DefaultDataManagementNetwork;

            // This is a bitwise flag test, so a subnet typed Data plus Management is skipped just
            // as a pure Management one is. Only subnets without the Management bit are pinged.
            if (subnet != null && (subnet.Type & SubnetType.Management) != SubnetType.Management)
            {
                // Takes the first interface that passes all three checks: same address family as
                // the subnet, an address inside the subnet, and the data role.
                var networkInterface = context.NetInterfaces.FirstOrDefault(iface =>
                    ClusterManagementNetworkingSimplicityTask.AreSameAddressFamilies(subnet, iface) &&
                    ClusterManagementNetworkingSimplicityTask.AddressWithinSubnet(subnet, iface) &&
                    iface.Role == "data");

                // Starts true and is cleared only when an existing interface is reused. The
                // finally block relies on it so that it never deletes an interface it did not
                // create.
                var isPingingNewInterface = true;
                var isNewInterface = networkInterface == null;
                if (isNewInterface)
                {
                    // The port also supplies the node that will host the interface. The address is
                    // the next one from the subnet, given the in-use addresses.
                    var port = subnet.GetFirstAvailableDataPort(context);
                    StatusUpdated(this, CreateTemporaryTestLif(subnet.Name));
                    networkInterface = PingTaskUtils.CreateDataLif(context, subnet.Name,
                        context.Config.VserverName, port.Node, port.Port, PingInterfaceName,
                        subnet.GetNextIpAddress(context.Config.InUseAddresses), subnet.NetmaskOrPrefix);
                }
                else
                {
                    _log.InfoFormat("Existing data lif found: {0}", networkInterface.InterfaceName);
                    isPingingNewInterface = false;
                }

                // Covers both a failed creation and a result without a name. Returning here
                // happens before the try, so no cleanup is attempted.
                if (networkInterface == null || networkInterface.InterfaceName.IsNullEmptyOrDefault())
                {
                    _log.Error("Result from CreatingLif is null or empty InterfaceName");
                    return TaskResult.Fail(CouldNotCreateLif);
                }

                try
                {
                    StatusUpdated(this, PingGateway(subnet.GatewayAddress.ToString(), subnet.Name));
                    var pingResult = context.Service.Net.PingHost(context.Config.VserverName,
                        networkInterface.InterfaceName, subnet.GatewayAddress.ToString(), 3);

                    // A false ping result fails the task, and the finally block still removes the
                    // temporary interface before the result is returned.
                    if (!pingResult)
                    {
                        return TaskResult.Fail(NoPingResponse(subnet.GatewayAddress.ToString(), context.Config.VserverName, subnet.Name));
                    }
                }
                catch (Exception e)
                {
                    // Any exception from the status update or the ping becomes a generic failure,
                    // and the detail goes only to the log.
                    _log.Error("Error in creating and testing a data lif", e);
                    return TaskResult.Fail(ErrorVerifyingWithLif);
                }
                finally
                {
                    // The nested try keeps a cleanup error from replacing the result already
                    // chosen in the try or catch block.
                    try
                    {
                        if (isPingingNewInterface)
                        {
                            _log.InfoFormat("Deleting lif {0} on vserver {1}", networkInterface.InterfaceName,
                                context.Config.VserverName);
                            StatusUpdated(this, CleaningUp);
                            context.Service.Net.DeleteLif(context.Config.VserverName,
                                networkInterface.InterfaceName);
                        }
                    }
                    catch (Exception e)
                    {
                        // The error is only logged, so the task result stays whatever the ping
                        // step decided.
                        _log.Error("Could not delete lif, lif creation will likely fail", e);
                    }
                }
            }
            return TaskResult.Success();
        }

        public event StatusUpdateHandler StatusUpdated;

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            // creating and deleting a lif
            // pinging once
            return TaskEstimate.FromSeconds(1 + 10 + 1);
        }
    }
}
