/*
 * Checks that each iSCSI access network's gateway answers pings from a data interface in that
 * subnet. For every subnet not flagged as management, Run reuses an existing data interface whose
 * address lies in the subnet, or it creates a temporary one on the first available data port. It
 * then pings the gateway through that interface and returns a failure naming the subnet at the
 * first gateway that does not answer. Once a temporary interface has been created and passed the
 * name check, a finally block deletes it whatever the ping outcome. The small static helpers only
 * fill in the status and error message templates.
 */
using DataONTAP.C.Types.Net;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Model;
using log4net;
using System.Linq;


namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    /// <summary>
    /// This is the last subnet-specific task that creates and deletes temporary interfaces. It returns a user friendly failure describing 
    /// which subnet the data interfaces didn't work in.
    /// </summary>
    [Task.Id(typeof(FullSteamSvmConfigurationPageView), typeof(FullSteamPingGatewayUsingDataLifInIscsiSubnetTask))]
    class FullSteamPingGatewayUsingDataLifInIscsiSubnetTask : Task, ITask<ClusterContext>
    {
        private readonly ILog _log = LogManager.GetLogger(typeof(FullSteamPingGatewayUsingDataLifInIscsiSubnetTask));

        private StatusUpdateHandler StatusUpdatedHandler;

        private static readonly StringResource TaskDescription = "Ping Gateway(s) to check if they are reachable";
        private static readonly StringResource CouldNotCreateLif = "Failed to create test interface.";
        private static readonly StringResource ErrorVerifyingWithLif = "An error occurred while creating and using a temporary data test interface to verify the network settings.";
        /// <summary>
        /// A fixed name can be reused across subnets because each temporary interface is deleted
        /// before the loop moves on.
        /// </summary>
        private const string PingInterfaceName = "system_setup_network_test";
        private static readonly StringResource CleaningUp = "Removing temporary test interface";
        private static readonly StringResource CreateTemporaryTestLifStringResource = "Creating temporary ISCSI test interface in subnet {0}";
        private static readonly StringResource PingGatewayStringResource = "Pinging Gateway ({0}) in Subnet {1} from the iSCSI temporary test interface.";
        private static readonly StringResource NoPingResponseStringResource = "Gateway IP address ({0}) is not reachable when sending pings from Storage Virtual Machine {1}. Use the Back buttons to navigate to the Networks Page, and review the Gateway IP Address and selected ports for network {2}.";

        private static string CreateTemporaryTestLif(string subnetName)
        {
            return CreateTemporaryTestLifStringResource.Format(subnetName);
        }

        private string PingGateway(string gatewayAddress, string subnetName)
        {
            return PingGatewayStringResource.Format(gatewayAddress, subnetName);
        }

        private static string NoPingResponse(string gatewayAddress, string nodeName, string subnetName)
        {
            return NoPingResponseStringResource.Format(gatewayAddress, nodeName, subnetName);
        }

        public string Description
        {
            get { return TaskDescription; }
        }

        public TaskResult Run(ClusterContext context)
        {
            var accessNetworks = context.Config.IscsiAccessNetworks;
            foreach (var subnet in accessNetworks)
            {
                // SubnetType is tested as bit flags, so a subnet with either the Management or the
                // FileAccessOrSvmManagement bit set is skipped, even if other bits are set too.
                if ((subnet.Type & (SubnetType.Management | SubnetType.FileAccessOrSvmManagement)) != 0)
                {
                    // skip the management one
                    continue;
                }

                // Reuse requires the same address family, an address inside the subnet and the
                // "data" role, and the first match wins.
                var existingDataInterface = context.NetInterfaces.FirstOrDefault(iface => ClusterManagementNetworkingSimplicityTask.AreSameAddressFamilies(subnet, iface) && ClusterManagementNetworkingSimplicityTask.AddressWithinSubnet(subnet, iface) && iface.Role == "data");

                // Stays true only when a temporary interface is created. The finally block deletes
                // only in that case, so an existing interface that was reused is never removed.
                bool createdInterfaceOrJustUsingExisting = true;

                if (existingDataInterface == null)
                {
                    var dataPort = subnet.GetFirstAvailableDataPort(context, "");
                    StatusUpdatedHandler(this, CreateTemporaryTestLif(subnet.Name));
                    // The temporary interface takes the subnet's next free address, skipping those
                    // the config lists as in use.
                    existingDataInterface = PingTaskUtils.CreateDataLif(context, subnet.Name, context.Config.VserverName, dataPort.Node, dataPort.Port, PingInterfaceName, subnet.GetNextIpAddress(context.Config.InUseAddresses, null), subnet.NetmaskOrPrefix, false);
                }
                else
                {
                    _log.InfoFormat("Existing data lif found: {0}", existingDataInterface.InterfaceName);
                    createdInterfaceOrJustUsingExisting = false;
                }

                // verify that the result appeared the way that we thought it would
                if (existingDataInterface == null || existingDataInterface.InterfaceName.IsNullEmptyOrDefault())
                {
                    _log.Error("Result from CreatingLif is null or empty InterfaceName");
                    return TaskResult.Fail(CouldNotCreateLif);
                }

                // Any exception raised while pinging becomes the generic ErrorVerifyingWithLif
                // failure, and the details appear only in the log.
                try
                {
                    StatusUpdatedHandler(this, PingGateway(subnet.GatewayAddress.ToString(), subnet.Name));

                    // the following pings the gateway from the LIF to determine if it is reachable.
                    if (!context.Service.Net.PingHost(context.Config.VserverName, existingDataInterface.InterfaceName, subnet.GatewayAddress.ToString(), 3))
                    {
                        // Returning here still runs the finally block, so the temporary interface
                        // is removed before the failure reaches the caller.
                        return TaskResult.Fail(NoPingResponse(subnet.GatewayAddress.ToString(), context.Config.VserverName, subnet.Name));
                    }
                }
                catch (System.Exception e)
                {
                    _log.Error("Error in creating and testing a lif", e);
                    return TaskResult.Fail(ErrorVerifyingWithLif);
                }
                finally
                {
                    // Delete errors are logged and swallowed, so they neither replace the result
                    // already chosen nor stop the loop from moving on to the next subnet.
                    try
                    {
                        if (createdInterfaceOrJustUsingExisting)
                        {
                            _log.InfoFormat("Deleting lif {0} on vserver {1}", existingDataInterface.InterfaceName, context.Config.VserverName);
                            StatusUpdatedHandler(this, CleaningUp);
                            context.Service.Net.DeleteLif(context.Config.VserverName, existingDataInterface.InterfaceName);
                        }
                    }
                    catch (System.Exception e)
                    {
                        _log.Error("Could not delete lif, lif creation will likely fail", e);
                    }
                }
            }
            return TaskResult.Success();
        }

        #region ITask<ClusterContext> Members

        public event StatusUpdateHandler StatusUpdated
        {
            add { StatusUpdatedHandler += value; }
            remove { StatusUpdatedHandler -= value; }
        }

        public void Cancel()
        {

        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            return TaskEstimate.FromSeconds(12);
        }
        #endregion
    }
}
