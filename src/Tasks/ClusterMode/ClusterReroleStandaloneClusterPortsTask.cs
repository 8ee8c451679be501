using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.C.Types.Net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(ClusterNetworkConfigurationPageView), typeof(ClusterReroleStandaloneClusterPortsTask))]
    public class ClusterReroleStandaloneClusterPortsTask : ReroleStandaloneClusterPortsTask
    {
        /// <summary>
        /// Each port of the single node becomes a data port with MTU 1500.
        /// </summary>
        public override void ModifyPort(ClusterContext context, NetPortInfo port)
        {
            context.FirstNode.Service.Net.NetPortModify(port.Node, port.Port, 1500, "data");
        }
    }
}
