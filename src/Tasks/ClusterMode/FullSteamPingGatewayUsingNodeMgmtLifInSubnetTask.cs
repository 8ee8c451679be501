/*
 * Checks that the gateway of the first management subnet answers pings sent from a node management
 * interface inside that subnet. An existing node_mgmt interface that fits the subnet is reused.
 * Otherwise a temporary one is created on the first node, on the subnet's node_mgmt port with the
 * subnet's next free address, and it is removed again afterwards. Progress goes out through
 * StatusUpdated at each stage. Failures inside the test become task results carrying user-facing
 * messages.
 */
using System;
using System.Linq;
using DataONTAP.SystemSetup.Model;
using System.Net;
using DataONTAP.SystemSetup.MVVM.View;
using log4net;
using DataONTAP.C.Types.Net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(FullSteamNetworksPageView), typeof(FullSteamPingGatewayUsingNodeMgmtLifInSubnetTask))]

    public class FullSteamPingGatewayUsingNodeMgmtLifInSubnetTask : Task, ITask<ClusterContext>
    {
        /// <summary>
        /// Holds the same value as PingGatewayUsingNodeMgmtLifTask.PingInterfaceName; this class
        /// does not derive from that one, so it keeps its own copy.
        /// </summary>
        private const string PingInterfaceName = "system_setup_network_test";
        private static readonly StringResource TaskDescription = "Ping the gateway IP address of the subnet with the management role to check if it is reachable";
        private static readonly StringResource CouldNotCreateLif = "Failed to create the test interface.";
        private static readonly StringResource ErrorVerifyingWithLif = "Gateway IP address ({0}) is not reachable when sending pings from address {1}. Verify the gateway IP address and selected ports for Network {2}.";
        private static readonly StringResource OntapErrorVerifyingLif = "An error occurred while creating and using a temporary management test interface to verify the network settings.";
        private static readonly StringResource CleaningUp = "Removing temporary test interface";
        private static readonly StringResource CreateTemporaryTestLifStringResource = "Creating temporary test interface in subnet {0}";
        private static readonly StringResource PingGatewayStringResource = "Pinging Gateway ({0}) in Subnet {1} from temporary test interface";
        private static readonly StringResource NoPingResponseStringResource = "The gateway IP address ({0}) is not reachable when sending pings from node {1}.";

        private static string CreateTemporaryTestLif(string subnetName)
        {
            return CreateTemporaryTestLifStringResource.Format(subnetName);
        }

        private string PingGateway(string gatewayAddress, string subnetName)
        {
            return PingGatewayStringResource.Format(gatewayAddress, subnetName);
        }

        private static string NoPingResponse(string gatewayAddress, string nodeName)
        {
            return NoPingResponseStringResource.Format(gatewayAddress, nodeName);
        }

        private readonly ILog _log = LogManager.GetLogger(typeof(FullSteamPingGatewayUsingNodeMgmtLifInSubnetTask));

        public string Description
        {
            get { return TaskDescription; }
        }

        public TaskResult Run(ClusterContext context)
        {
            // When no management subnet exists, subnet is null and the task reports success.
            // Deleted subnets are not excluded here, unlike in the management ping task.
            var subnet = context.Config.Subnets.FirstOrDefault(sub => (sub.Type & SubnetType.Management) != 0);
            
            if (subnet != null)
            {
                // A candidate must be in the subnet's address family, lie inside its range and
                // carry the node_mgmt role; the first such interface is used.
                var nodeMgmtLif = context.NetInterfaces.FirstOrDefault(
                    iface => ClusterManagementNetworkingSimplicityTask.AreSameAddressFamilies(subnet, iface) 
                        && ClusterManagementNetworkingSimplicityTask.AddressWithinSubnet(subnet, iface)
                        && iface.Role == "node_mgmt");

                // needsDelete starts true and is cleared only when an existing interface is
                // reused, so the finally block deletes only an interface this run created.
                bool needsDelete = true;

                if (nodeMgmtLif == null)
                {
                    StatusUpdated(this, CreateTemporaryTestLif(subnet.Name));
                    // Passing true for onNetworkPage leaves the back-navigation hint out of a
                    // port-down message. This call, and First when the subnet has no node_mgmt
                    // port, run before the try block, so their exceptions leave Run without
                    // cleanup.
                    nodeMgmtLif = PingTaskUtils.CreateNodeMgmtLif(context, subnet.Name,
                                                  context.FirstNode.Info.NodeManagementLifVserver,
                                                  context.FirstNode.Name,
                                                  subnet.Ports.First(port => port.Role == "node_mgmt").Port,
                                                  PingInterfaceName,
                                                  subnet.GetNextIpAddress(context.Config.InUseAddresses),
                                                  subnet.NetmaskOrPrefix,
                                                  true);
                }
                else
                {
                    _log.InfoFormat("Existing mgmt lif found: {0}", nodeMgmtLif.InterfaceName);

                    needsDelete = false;
                    
                }
                

                // Covers both a null result and an interface returned without a name. Returning
                // here happens before the try, so no deletion is attempted.
                if (nodeMgmtLif == null || nodeMgmtLif.InterfaceName.IsNullEmptyOrDefault())
                {
                    _log.Error("Result from CreatingLif is null or empty InterfaceName");
                    return TaskResult.Fail(CouldNotCreateLif);
                }

                try
                {
                    StatusUpdated(this, PingGateway(subnet.GatewayAddress.ToString(), subnet.Name));
                    // The interface's address string is parsed inside the try, so a malformed
                    // address ends in the generic error result rather than in the gateway message.
                    if (
                        !context.Service.TestManagementInterface(
                            IPAddress.Parse(nodeMgmtLif.Address),
                            nodeMgmtLif.Vserver, nodeMgmtLif.InterfaceName,
                            subnet.GatewayAddress))
                    {
                        _log.Error("Failed to ping gateway from temp node mgmt lif");
                        // The placeholders are filled in order with the gateway, the address of
                        // the interface used and the subnet name.
                        return
                            TaskResult.Fail(
                                ErrorVerifyingWithLif.Format(subnet.GatewayAddress, nodeMgmtLif.Address, subnet.Name));
                    }
                }
                catch (Exception e)
                {
                    // Any exception from the status update, the parsing or the test lands here;
                    // the details go only to the log, and the user sees a fixed message.
                    _log.Error("Unhandled ONTAP error in creating and testing a lif", e);
                    return TaskResult.Fail(OntapErrorVerifyingLif);
                }
                finally
                {
                    // The finally block runs after either return above and on success, so every
                    // path that reached the try gets cleanup.
                    try
                    {
                        if (needsDelete)
                        {
                            _log.InfoFormat("Deleting lif {0} on vserver {1}",
                                            nodeMgmtLif.InterfaceName, context.FirstNode.Info.NodeManagementLifVserver);
                            StatusUpdated(this, CleaningUp);
                            // Deletion uses the first node's management vserver, which is the same
                            // vserver passed at creation.
                            context.Service.Net.DeleteLif(
                                context.FirstNode.Info.NodeManagementLifVserver,
                                nodeMgmtLif.InterfaceName);
                        }
                    }
                    catch (Exception e)
                    {
                        // A failed delete is only logged and does not change the result already
                        // chosen.
                        _log.Error("Could not delete lif, lif creation will likely fail", e);
                    }
                }
            }
            return TaskResult.Success();
        }

        public event StatusUpdateHandler StatusUpdated = delegate { };

        public void Cancel()
        {
            // ignore
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            // The estimate is fixed, whether or not an interface has to be created.
            return TaskEstimate.FromSeconds(12);
        }
    }
}
