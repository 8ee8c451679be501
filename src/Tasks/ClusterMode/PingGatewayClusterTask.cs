/*
 * Fills the three hooks of PingGatewayUsingNodeMgmtLifTask for the cluster data network page. The
 * test port is the first data port of the first node. The temporary interface is built directly
 * through the network service with the vserver address and mask. The failure message names the
 * configured vserver gateway and the first node's vserver.
 */
using System.Linq;
using DataONTAP.SystemSetup.Model;
using DataONTAP.C.Types.Net;
using DataONTAP.SystemSetup.MVVM.View;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(ClusterDataNetworkConfigurationPageView), typeof(PingGatewayClusterTask))]
    public class PingGatewayClusterTask : PingGatewayUsingNodeMgmtLifTask
    {
        private static readonly StringResource NoPingResponse =
            "Storage virtual machine gateway IP address ({0}) is not reachable when sending pings from node {1}.";

        protected override NetInterfaceInfo CreateTemporaryNodeMgmtLif(ClusterContext context, NetPortInfo dataPort)
        {
            // Calls the service directly rather than going through PingTaskUtils, so no port-down
            // message rewriting takes place.
            return context.Service.Net.CreateNodeManagementLif(context.FirstNode.Info.NodeManagementLifVserver,
                                                               context.FirstNode.Name,
                                                               PingInterfaceName,
                                                               dataPort.Port,
                                                               context.Config.VserverPrimaryAddress,
                                                               context.Config.VserverNetworkMask,
                                                               context.FirstNode.Info.LifForceSubnetAssociation);
        }

        protected override NetPortInfo GetDataPort(ClusterContext context)
        {
            // A node with no data ports yields null, which the base Run turns into the NoDataPort
            // failure.
            return context.FirstNode.DataPorts.FirstOrDefault();
        }

        protected override string ErrorMessage(ClusterContext context)
        {
            // Names the same gateway that the base Run pings.
            return NoPingResponse.Format(context.Config.VserverGateway.ToString(), context.FirstNode.Info.NodeVserverName);
        }
    }
}
