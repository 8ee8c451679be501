/*
 * Updates each node's Info in the context from what the cluster reports. The node name is looked
 * up by serial number, and the cluster name comes from one identity query shared by all nodes.
 */
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    /// <summary>
    /// Reads back from the cluster what the setup changed on each node: its name and the cluster
    /// it belongs to.
    /// </summary>
    [Task.Id(typeof(ClusterNetworkConfigurationPageView), typeof(ClusterQueryNodeInfoTask))]
    public class ClusterQueryNodeInfoTask : Task, ITask<ClusterContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Description
        {
            get { return "Querying node information"; }
        }

        public TaskResult Run(ClusterContext context)
        {
            // Queried once before the loop. When it returns null, every node keeps whatever
            // ClusterName it already had.
            var identity = context.Service.Cluster.GetIdentity();
            foreach (var node in context.Nodes)
            {
                var details = context.Service.System.GetNodeBySerial(node.Info.SerialNumber);
                // A serial number the cluster does not know leaves the node's name unchanged
                // rather than failing the task, which returns success in every case.
                if (details != null)
                {
                    node.Info.Name = details.Node;
                }
                if (identity != null)
                {
                    node.Info.ClusterName = identity.ClusterName;
                }
                _log.InfoFormat("Node {0}/{1} in cluster {2}", node.Name, node.Info.SerialNumber, node.Info.ClusterName);
            }
            return TaskResult.Success();
        }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            return TaskEstimate.FromSeconds(1);
        }
    }
}
