/*
 * Reuses ValidateClusterSwitchesTask.GetSwitches to look for switches, so both tasks agree on what
 * counts as one. It changes only nodes that currently report switchless, so a second run finds
 * nothing to change.
 */
using System.Linq;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    /// <summary>
    /// Before the cluster exists: when the cluster ports are cabled to switches, the two-node
    /// switchless mode is turned off.
    /// </summary>
    [Task.Id(typeof(ClusterNetworkConfigurationPageView), typeof(ConfigureClusterSwitchesTask))]
    public class ConfigureClusterSwitchesTask : Task, ITask<ClusterContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Description
        {
            get { return "Configuring cluster switches"; }
        }

        public TaskResult Run(ClusterContext context)
        {
            if (!GetTaskEstimate(context).Required)
            {
                return TaskResult.Success();
            }

            // Any stops at the first node with a switch, so nodes after it are not queried. If no
            // node sees one, the switchless setting is left as it is.
            if (!context.Nodes.Any(node => ValidateClusterSwitchesTask.GetSwitches(context, node).Any()))
            {
                return TaskResult.Success();
            }

            foreach (var node in context.Nodes.Where(node => node.Service.Net.IsSwitchless()))
            {
                _log.InfoFormat("Cluster switches found, turning two-node switchless mode off on node {0}", node.Name);
                node.Service.Net.SetTwoNodeSwitchless(false);
            }
            return TaskResult.Success();
        }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            // Needs at least two nodes and no existing cluster. For example, three new nodes give
            // a three-second estimate, while one node or a created cluster makes Run return
            // success at once.
            return context.IsClusterCreated || context.Nodes.Count < 2
                ? TaskEstimate.NotRequiredEstimate()
                : TaskEstimate.FromSeconds(context.Nodes.Count);
        }
    }
}
