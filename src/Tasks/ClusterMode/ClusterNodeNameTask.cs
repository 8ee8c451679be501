/*
 * Renames cluster nodes to their configured names, handling cases where a target name is currently
 * held by another node. The cluster-level Run first refreshes each node's current name from the
 * cluster, matching nodes by serial number. If a target name clashes, Run gives the nodes holding
 * needed names temporary names before handing off to base.Run. The per-node Run renames one node
 * and records the new name in its context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Model;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(ClusterNetworkConfigurationPageView), typeof(ClusterNodeNameTask))]
    public class ClusterNodeNameTask : NodeTask<ClusterContext, ClusterNodeContext>
    {
        private readonly log4net.ILog _log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override string Description { get { return ResourceStrings.ClusterNodeNameTask_Description(); } }

        public override TaskResult Run(ClusterNodeContext context)
        {
            var name = context.Info.Name;
            var destinationname = context.Config.NodeName;

            // Skipping an identical name avoids a needless rename call on reruns.
            if (name == destinationname)
            {
                _log.InfoFormat("Node {0} name is already correct, not changing", name);
                return TaskResult.Success();
            }

            _log.InfoFormat("Renaming node {0} to {1}", name, destinationname);
            context.Service.System.RenameNode(name, destinationname);
            // The cached name is updated so later checks in this run see the node's new name.
            context.Info.Name = destinationname;

            return TaskResult.Success();
        }

        public override TaskResult Run(ClusterContext context)
        {
            // Names must be current before the swap check, because a previous partial run may
            // already have renamed some nodes.
            GatherNodeDetails(context);

            if (AreNamesBeingSwapped(context))
            {
                AssignTemporaryNamesToSwappingNodes(context);
            }

            return base.Run(context);
        }

        private void AssignTemporaryNamesToSwappingNodes(ClusterContext context)
        {
            // Chooses nodes being renamed whose current name is another node's target. For n1→n2
            // and n2→n1 both match and become "n1_n2" and "n2_n1". For the chain n1→n2, n2→n3,
            // only the second node matches and becomes "n2_n3", which frees n2 for the first node.
            IEnumerable<ClusterNodeContext> swapping = context.Nodes.Where(
                node => node.Info.Name != node.Config.NodeName && context.Nodes.Any(node1 => node1.Config.NodeName == node.Info.Name));

            String tempName;
            foreach (var node in swapping)
            {
                tempName = node.Info.Name + "_" + node.Config.NodeName;
                _log.InfoFormat("Temporarily renaming node {0}/{1} to {2}", node.Info.Name, node.Info.SerialNumber, tempName);
                context.Service.System.RenameNode(node.Info.Name, tempName);
                node.Info.Name = tempName;
            }
        }

        /// <summary>
        /// True when any node is to be renamed to a name that another node currently holds.
        /// </summary>
        private static bool AreNamesBeingSwapped(ClusterContext context)
        {
            return context.Nodes.Any(node => node.Info.Name != node.Config.NodeName
                && context.Nodes.Any(other => other.Info.Name == node.Config.NodeName));
        }

        private static void GatherNodeDetails(ClusterContext context)
        {
            var allNodeDetails = context.Service.System.GetNodes();

            foreach (var node in context.Nodes)
            {
                // Nodes the cluster does not report keep their cached name.
                var currentDetails = allNodeDetails.FirstOrDefault(nd => node.Info.SerialNumber == nd.NodeSerialNumber);
                if (currentDetails != null)
                {
                    node.Info.Name = currentDetails.Node;
                }
            }
        }

        public override TaskEstimate GetTaskEstimatePerNode(ClusterNodeContext node)
        {
            return TaskEstimate.FromSeconds(1);
        }
    }
}
