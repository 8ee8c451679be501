/*
 * Joins the other nodes to the cluster one at a time, each through the address of a cluster-role
 * interface homed on the first node. It waits for each join with
 * ClusterCreateTask.WaitForCompletion before moving on. Each node's Info.ClusterName is set after
 * its join completes, and that value drives both the selection and the estimate. A rerun after a
 * cancellation or failure therefore resumes with the nodes not yet joined.
 */
using System.Linq;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    /// <summary>
    /// Joins every other node to the cluster through a cluster interface of the first node and
    /// waits until each join completes. A node already in the cluster is skipped.
    /// </summary>
    [Task.Id(typeof(ClusterNetworkConfigurationPageView), typeof(ClusterJoinTask))]
    public class ClusterJoinTask : Task, ITask<ClusterContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private volatile bool _cancelled;

        public string Description
        {
            get { return ResourceStrings.ClusterJoinTask_Description(); }
        }

        public TaskResult Run(ClusterContext context)
        {
            var clusterName = context.Config.ClusterName;
            // The first element of Nodes is never joined. A node already recording the configured
            // cluster name is left out.
            var joining = context.Nodes.Skip(1).Where(node => node.Info.ClusterName != clusterName).ToList();
            if (!joining.Any())
            {
                return TaskResult.Success();
            }

            var first = context.FirstNode;
            var clusterInterface = first.Service.Net.GetInterfaces()
                .FirstOrDefault(iface => iface.Role == ClusterCreatePortsTask.ClusterRole && iface.HomeNode == first.Name);
            // Only the first matching interface is used. Without one, the task fails before any
            // node is touched.
            if (clusterInterface == null)
            {
                return TaskResult.Fail(ResourceStrings.ClusterJoinTask_Run_NoClusterPort(first.Name));
            }

            foreach (var node in joining)
            {
                _log.InfoFormat("Joining node {0} to cluster {1} through {2}", node.Name, clusterName, clusterInterface.Address);
                node.Service.Cluster.Join(clusterInterface.Address);
                // Cancelling stops the wait on the current node. Its ClusterName is not recorded
                // and the remaining nodes are not attempted.
                if (!ClusterCreateTask.WaitForCompletion(node.Service.Cluster, message => StatusUpdated(this, message), () => _cancelled))
                {
                    return TaskResult.Fail(ResourceStrings.ClusterJoinTask_Run_UserCancelled());
                }
                node.Info.ClusterName = clusterName;
            }
            return TaskResult.Success();
        }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        public void Cancel()
        {
            _cancelled = true;
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            var joining = context.Nodes.Skip(1).Count(node => node.Info.ClusterName != context.Config.ClusterName);
            // Example: four nodes, where one of the last three already has the cluster name, gives
            // joining 2 and 120 seconds.
            return joining == 0 ? TaskEstimate.NotRequiredEstimate() : TaskEstimate.FromSeconds(60 * joining);
        }
    }
}
