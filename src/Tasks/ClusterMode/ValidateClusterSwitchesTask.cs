/*
 * Checks the cluster port cabling against the neighbours each node discovers on those ports. One
 * validation error is added for each connected port with no switch behind it. Run returns the same
 * result as ValidateSwitches, which callers needing a ValidationTaskResult can call directly.
 * GetSwitches is shared with ConfigureClusterSwitchesTask.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Service.ClusterMode;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    /// <summary>
    /// Before the cluster exists: checks that every connected cluster port sees a cluster switch.
    /// A single node, and two nodes cabled to each other without switches, need none.
    /// </summary>
    [Task.Id(typeof(ClusterNetworkConfigurationPageView), typeof(ValidateClusterSwitchesTask))]
    public class ValidateClusterSwitchesTask : Task, ITask<ClusterContext>
    {
        /// <summary>
        /// Placeholder {0} takes the node name and {1} the port, matching the order Format is
        /// called with below.
        /// </summary>
        private static readonly StringResource PortWithoutSwitch = "Cluster port {1} of node {0} is not connected to a cluster switch.";

        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly bool _validateSwitches;

        /// <summary>
        /// With validateSwitches false (the ValidateClusterSwitches setting) nothing is checked.
        /// </summary>
        public ValidateClusterSwitchesTask(bool validateSwitches)
        {
            _validateSwitches = validateSwitches;
        }

        public string Description
        {
            get { return "Validating cluster switches"; }
        }

        public TaskResult Run(ClusterContext context)
        {
            return ValidateSwitches(context);
        }

        public ValidationTaskResult ValidateSwitches(ClusterContext context)
        {
            var result = ValidationTaskResult.Success();
            // Returns success without checking unless checking is enabled, the cluster is not yet
            // created and there are at least two nodes.
            if (!GetTaskEstimate(context).Required)
            {
                return result;
            }

            foreach (var node in context.Nodes)
            {
                var switches = GetSwitches(context, node);
                // The check only runs with two or more nodes, so this means exactly two. In such a
                // pair, a node that sees no switch is taken as cabled directly to its partner and
                // is skipped. A node of the pair that does see switches still has all its up ports
                // checked.
                if (!switches.Any() && context.Nodes.Count <= 2)
                {
                    continue;
                }

                // Only ports whose link status is exactly "up" are checked, and a missing port
                // list counts as none. For example, with three nodes and switches seen only on
                // e0a, an up e0b gives one error.
                foreach (var port in (node.ClusterPorts ?? new List<C.Types.Net.NetPortInfo>()).Where(p => p.LinkStatus == "up"))
                {
                    if (switches.Any(s => s.Port == port.Port))
                    {
                        continue;
                    }
                    string text = PortWithoutSwitch.Format(node.Name, port.Port);
                    _log.Warn(text);
                    result.Merge(ValidationTaskResult.Fail(new ValidationError(ValidationError.ErrorCategory.SwitchProblems, node)
                    {
                        Alert = "Cluster switch problem",
                        Issue = text,
                        CorrectiveAction = "Verify the cabling of the cluster ports to the cluster switches, then retry discovery."
                    }, text));
                }
            }
            return result;
        }

        /// <summary>
        /// The devices seen on the node's cluster ports, less the cluster's own nodes (the partner
        /// seen over a direct cable).
        /// </summary>
        internal static IList<NetDeviceDiscoveryInfo> GetSwitches(ClusterContext context, ClusterNodeContext node)
        {
            return node.Service.Net.GetClusterSwitches(node.Name)
                .Where(device => context.Nodes.All(n => n.Name != device.DiscoveredDevice))
                .ToList();
        }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            return _validateSwitches && !context.IsClusterCreated && context.Nodes.Count > 1
                ? TaskEstimate.FromSeconds(context.Nodes.Count)
                : TaskEstimate.NotRequiredEstimate();
        }
    }
}
