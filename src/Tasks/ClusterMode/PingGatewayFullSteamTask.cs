/*
 * Fills the three hooks of PingGatewayUsingNodeMgmtLifTask using the default data management
 * network. The port is that network's first available data port for the primary node. The
 * temporary interface is created through PingTaskUtils, so a down port yields a readable error.
 * The failure message names the network's gateway, the SVM and the network.
 */
using System;
using System.Linq;
using DataONTAP.SystemSetup.Model;
using DataONTAP.C.Types.Net;
using DataONTAP.SystemSetup.MVVM.View;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(FullSteamSvmConfigurationPageView), typeof(PingGatewayFullSteamTask))]
    public class PingGatewayFullSteamTask : PingGatewayUsingNodeMgmtLifTask
    {
        private static readonly StringResource NoPingResponse =
            "Gateway IP address ({0}) is not reachable when sending pings from Storage Virtual Machine {1}." +
            Environment.NewLine + Environment.NewLine +
            "Use the Back buttons to navigate to the Networks Page, " +
            "and review the gateway IP address and selected ports for network {2}.";

        protected override NetInterfaceInfo CreateTemporaryNodeMgmtLif(ClusterContext context, NetPortInfo dataPort)
        {
            // onNetworkPage is false, so a port-down error also tells the user to use the Back
            // buttons to reach the Networks Page.
            return PingTaskUtils.CreateNodeMgmtLif(context,
                                                   context.Config.DefaultDataManagementNetwork.Name,
                                                   context.FirstNode.Info.NodeManagementLifVserver,
                                                   context.FirstNode.Name,
                                                   dataPort.Port,
                                                   PingInterfaceName,
                                                   context.Config.VserverPrimaryAddress,
                                                   context.Config.VserverNetworkMask,
                                                   false);
        }

        protected override NetPortInfo GetDataPort(ClusterContext context) // first data port on the first node in subnet R (primary)
        {
            var subnet = context.Config.DefaultDataManagementNetwork;
            var firstNodeName = context.PrimaryNode.Name;
            // A null port makes the base Run fail with NoDataPort before any interface is created.
            var dataPort = subnet.GetFirstAvailableDataPort(context, firstNodeName);

            return dataPort;
        }

        protected override string ErrorMessage(ClusterContext context)
        {
            var subnet = context.Config.DefaultDataManagementNetwork;
            // The placeholders are filled as {0} gateway, {1} SVM name and {2} network name; the
            // blank line between the two sentences comes from the two Environment.NewLine values.
            return NoPingResponse.Format(subnet.GatewayAddress.ToString(), context.Config.VserverName, subnet.Name);
        }
    }
}
