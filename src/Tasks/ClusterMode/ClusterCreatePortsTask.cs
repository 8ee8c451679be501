/*
 * For each node, collects the cluster-role ports that belong to it or name no node, and stores
 * them on the node for ClusterCreateInterfacesTask. It raises any MTU that differs from
 * ClusterMtu, then fails the node if it has no such ports or none reports link status "up". Run
 * merges the results of all nodes, so one node's failure does not stop the others from being
 * processed.
 */
using System.Linq;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    /// <summary>
    /// Before the cluster exists: finds each node's cluster ports, gives them the cluster MTU and
    /// checks that they are up.
    /// </summary>
    [Task.Id(typeof(ClusterNetworkConfigurationPageView), typeof(ClusterCreatePortsTask))]
    public class ClusterCreatePortsTask : Task, ITask<ClusterContext>
    {
        public const string ClusterRole = "cluster";
        /// <summary>
        /// Written to every cluster port whose MTU differs, whether the port is up or down.
        /// </summary>
        public const int ClusterMtu = 9000;

        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Description
        {
            get { return ResourceStrings.ClusterConfigureInterfacesTask_Description(); }
        }

        public TaskResult Run(ClusterContext context)
        {
            if (!GetTaskEstimate(context).Required)
            {
                return TaskResult.Success();
            }

            var result = ValidationTaskResult.Success();
            foreach (var node in context.Nodes)
            {
                result.Merge(CreateClusterPorts(node));
            }
            return result;
        }

        /// <summary>
        /// Records the node's cluster ports in ClusterPorts. A node without cluster ports, or with
        /// none of them up, gets an error.
        /// </summary>
        public ValidationTaskResult CreateClusterPorts(ClusterNodeContext node)
        {
            // A port whose Node is null is taken as belonging to the node whose service returned
            // it.
            var ports = node.Service.Net.GetNetPorts()
                .Where(port => port.Role == ClusterRole && (port.Node == null || port.Node == node.Name))
                .ToList();
            // Stored before the checks, so even a failing node leaves its list, possibly empty,
            // for later tasks; ClusterCreateInterfacesTask treats only null as not collected.
            node.ClusterPorts = ports;

            if (!ports.Any())
            {
                _log.ErrorFormat("Node {0} has no cluster ports", node.Name);
                return ValidationTaskResult.Fail(new ValidationError(ValidationError.ErrorCategory.PortsDown, node)
                {
                    Alert = "No cluster ports",
                    Issue = ResourceStrings.ClusterConfigureInterfacesTask_NotEnoughPorts(node.Name),
                    CorrectiveAction = ResourceStrings.ClusterConfigureInterfacesTask_PortsConfiguredIncorrectly()
                }, ResourceStrings.ClusterConfigureInterfacesTask_NotEnoughPorts(node.Name));
            }

            foreach (var port in ports.Where(port => port.Mtu != ClusterMtu))
            {
                _log.InfoFormat("Setting MTU {0} on cluster port {1}:{2}", ClusterMtu, node.Name, port.Port);
                node.Service.Net.NetPortModify(node.Name, port.Port, ClusterMtu, ClusterRole);
                // Updating the local copy keeps the stored ClusterPorts in step with the change
                // without reading the ports again.
                port.Mtu = ClusterMtu;
            }

            // Compared to the exact string "up". Example: two ports, one "up" and one "down", give
            // upPorts 1 and success. The count shown in the failure message is therefore always 0.
            var upPorts = ports.Count(port => port.LinkStatus == "up");
            if (upPorts == 0)
            {
                _log.ErrorFormat("All cluster ports of node {0} are down", node.Name);
                return ValidationTaskResult.Fail(new ValidationError(ValidationError.ErrorCategory.PortsDown, node)
                {
                    Alert = ResourceStrings.ClusterConfigureInterfacesTask_PortsAreDown(),
                    Issue = ResourceStrings.ClusterConfigureInterfacesTask_NotEnoughOperationalPorts(node.Name, upPorts),
                    CorrectiveAction = ResourceStrings.ClusterConfigureInterfacesTask_ClusterPortsNotReachable()
                }, ResourceStrings.ClusterConfigureInterfacesTask_NotEnoughOperationalPorts(node.Name, upPorts));
            }

            return ValidationTaskResult.Success();
        }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            // Same estimate as ClusterCreateInterfacesTask: one second per node, skipped once the
            // cluster exists.
            return context.IsClusterCreated ? TaskEstimate.NotRequiredEstimate() : TaskEstimate.FromSeconds(context.Nodes.Count);
        }
    }
}
