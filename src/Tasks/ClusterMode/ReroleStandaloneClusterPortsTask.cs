/*
 * Turns a standalone cluster's cluster networking back into data networking. Run deletes every
 * interface that has the cluster role, then passes each port in the cluster role or the Cluster IP
 * space to ModifyPort, which subclasses implement. All work goes through the first node's service.
 * Nothing runs once a cluster has been created or when more than one node is present.
 */
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

using log4net;
using DataONTAP.C.Types.Net;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    public abstract class ReroleStandaloneClusterPortsTask : Task, ITask<ClusterContext>
    {
        #region Private fields

        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        public string Description
        {
            get { return "Re-roling cluster ports for standalone cluster"; }
        }

        public TaskResult Run(ClusterContext context)
        {
            // Reuses the estimate as the guard, so Run and GetTaskEstimate always agree on whether
            // work is needed.
            if (!(GetTaskEstimate(context).Required)) return TaskResult.Success();

            _log.InfoFormat("Delete all cluster interfaces"); 
            IEnumerable<NetInterfaceInfo> interfaces = context.FirstNode.Service.Net.GetInterfaces().Where(@int => @int.Role == "cluster");
            // ToList evaluates the filter once, before any delete runs.
            foreach (var int1 in interfaces.ToList())
            {
                _log.InfoFormat("Removing interface {0}...", int1.InterfaceName);
                context.FirstNode.Service.Net.DeleteLif(context.FirstNode.Info.ClusterPortVserver, int1.InterfaceName);
            }

            _log.InfoFormat("Re-role all cluster ports to data ports and reset MTU sizes to 1500");
            // A port is chosen if its role is cluster or its IP space is Cluster, and both matches
            // are case-sensitive.
            var ports = context.FirstNode.Service.Net.GetNetPorts().Where(p => "cluster" == p.Role || "Cluster" == p.Ipspace);
            foreach (var port in ports.ToList())
            {
                _log.InfoFormat("Modifying port {0}...", port.Port);
                ModifyPort(context, port);
            }

            return TaskResult.Success();
        }

        public abstract void ModifyPort(ClusterContext context, NetPortInfo port);

        public void Cancel()
        {

        }

        #region ITask Members

        public event StatusUpdateHandler StatusUpdated;

        protected void OnStatusUpdate(string message)
        {
            // Unlike the other tasks here, this event has no empty default handler, so it stays
            // null until someone subscribes.
            if (StatusUpdated != null)
            {
                StatusUpdated(this, message);
            }
        }
        #endregion

        #region ITask<ClusterContext> Members

        public TaskEstimate GetTaskEstimate(ClusterContext param)
        {
            return param.IsClusterCreated || param.Nodes.Count > 1 ? TaskEstimate.NotRequiredEstimate() : TaskEstimate.FromSeconds(1);
        }

        #endregion
    }
}
