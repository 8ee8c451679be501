/*
 * Before the cluster is created on a two-node selection, turns on two-node switchless mode on the
 * first node. Nothing is changed if any node reports cluster switches or the mode is already on.
 * Run reuses GetTaskEstimate as its guard, so the estimate's conditions are also the conditions
 * for doing any work. Every path returns success.
 */
using System.Linq;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    /// <summary>
    /// Before the cluster is created: two nodes whose cluster ports are cabled to each other, with
    /// no switch, get the two-node switchless mode.
    /// </summary>
    [Task.Id(typeof(ClusterNetworkConfigurationPageView), typeof(ClusterConfigure2NodeSwitchlessTask))]
    public class ClusterConfigure2NodeSwitchlessTask : Task, ITask<ClusterContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Description
        {
            get { return "Configuring two-node switchless cluster"; }
        }

        public TaskResult Run(ClusterContext context)
        {
            if (!GetTaskEstimate(context).Required)
            {
                return TaskResult.Success();
            }

            // One node seeing a switch is enough to leave the mode alone. Switch discovery comes
            // from ValidateClusterSwitchesTask.GetSwitches, called once per node until one returns
            // something.
            if (context.Nodes.Any(node => ValidateClusterSwitchesTask.GetSwitches(context, node).Any()))
            {
                _log.InfoFormat("Cluster switches found, the cluster is not switchless");
                return TaskResult.Success();
            }

            var service = context.FirstNode.Service;
            // Checking first keeps a rerun from setting the mode again. Only the first node's
            // service is called, for both the check and the change.
            if (!service.Net.IsSwitchless())
            {
                _log.InfoFormat("Enabling two-node switchless mode on node {0}", context.FirstNode.Name);
                service.Net.SetTwoNodeSwitchless(true);
            }
            return TaskResult.Success();
        }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            // Required only while IsTwoNodeCluster holds and IsClusterCreated is false. Once
            // ClusterCreateTask sets IsClusterCreated, this task is skipped.
            return context.IsTwoNodeCluster && !context.IsClusterCreated
                ? TaskEstimate.FromSeconds(2)
                : TaskEstimate.NotRequiredEstimate();
        }
    }
}
