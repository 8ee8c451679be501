/*
 * Supplies the port change used when re-roling the cluster ports of a single-node setup: each
 * selected port becomes a data port with MTU 1500 in the Default IP space, set through the first
 * node's node vserver.
 */
using DataONTAP.Api.Cluster;
using DataONTAP.C.Types.Net;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Tasks;

using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(FullSteamClusterPageView), typeof(FullSteamReroleStandaloneClusterPortsTask))]
    class FullSteamReroleStandaloneClusterPortsTask : ReroleStandaloneClusterPortsTask
    {
        #region Private fields

        private const string DefaultIPSpace = "Default";
        private const string ClusterIPSpace = "Cluster";

        #endregion

        #region Public Methods

        public override void ModifyPort(ClusterContext context, NetPortInfo port)
        {
            // The MTU of 1500 matches the reset announced in the base task's log line.
            context.FirstNode.Service.Net.NetPortModify(context.FirstNode.Info.NodeVserverName, port.Port, 1500, "data",
                                                        DefaultIPSpace);
        }
        #endregion
    }
}
