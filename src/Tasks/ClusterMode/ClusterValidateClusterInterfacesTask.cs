/*
 * Checks the cluster network before setup continues. Run skips single-node clusters, then looks at
 * each node for cluster interfaces that are down or unknown while sitting on a port whose link is
 * up, and it fails at the first such node. If no node fails, it hands over to
 * ValidateHaClusterPorts. That method compares connected cluster port counts within each two-node
 * HA pair and gathers every mismatch into one result rather than stopping at the first.
 */
namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    using System;
    using System.Linq;
    using DataONTAP.Api;
    using DataONTAP.C.Types.Net;
    using DataONTAP.SystemSetup.MVVM.View;
    using DataONTAP.SystemSetup.Model;
    using log4net;

    [Task.Id(typeof(ClusterNetworkConfigurationPageView), typeof(ClusterValidateClusterInterfacesTask))]
    public class ClusterValidateClusterInterfacesTask : Task, ITask<ClusterContext>
    {
        private static readonly StringResource TaskDescription = "Validating cluster network interfaces";
        private static readonly StringResource SomeLifDown = "Cluster interface validation error. Node {0} has down cluster interfaces on connected ports. System Setup is unable to continue because these interfaces should not be down. Contact Technical Support for assistance.";
        private static readonly StringResource DifferentConnectedClusterPorts = "Nodes {0} and {1} have different numbers of connected cluster ports. Verify cluster cabling before continuing.";

        private readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private StatusUpdateHandler StatusUpdatedHandler;

        public string Description
        {
            get { return TaskDescription; }
        }

        public TaskResult Run(ClusterContext context)
        {
            // With one node there are no peers to reach over cluster interfaces, so both checks
            // are skipped.
            if (context.Nodes.Count == 1)
            {
                _log.InfoFormat("It's 1 node cluster");
                return TaskResult.Success();
            }

            foreach (var node in context.Nodes)
            {
                // Status strings are lowered before comparing, so "Down" or "UNKNOWN" also match.
                // An interface qualifies if either its operational or its administrative status is
                // down or unknown.
                System.Collections.Generic.IEnumerable<NetInterfaceInfo> clusterInterfaces = node.Service.Net.GetInterfaces().Where(
                    iface => iface != null
                             && iface.Role != null && iface.Role == "cluster"
                             && ((iface.OperationalStatus != null && (iface.OperationalStatus.ToLower() == "down" || iface.OperationalStatus.ToLower() == "unknown"))
                             || (iface.AdministrativeStatus != null && (iface.AdministrativeStatus.ToLower() == "down" || iface.AdministrativeStatus.ToLower() == "unknown"))));

                // Each flagged interface is paired with the node's cluster port whose name equals
                // its current port, and First requires such a port to exist. A down interface on a
                // port whose link is down is accepted, so only down interfaces on live, cabled
                // ports fail the node.
                if (clusterInterfaces.Select(lif => node.ClusterPorts.First(port => port != null && port.Port != null && port.Port == lif.CurrentPort))
                                         .Any(lifPort => lifPort.LinkStatus != null && lifPort.LinkStatus == "up"))
                {
                    return ValidationTaskResult.Fail(SomeLifDown.Format(node.Name));
                }
            }

            return ValidateHaClusterPorts(context);
        }

        public ValidationTaskResult ValidateHaClusterPorts(ClusterContext context)
        {
            var result = new ValidationTaskResult();

            foreach (var pair in context.AvailabilityUnits)
            {
                if (!pair.IsTwoNodeCluster)
                {
                    continue;
                }

                // Counts the up-link cluster ports on each node of the pair. Counts of 2 and 2
                // give one distinct value and pass, while 2 and 1 give two distinct values and
                // record errors.
                var countOfConnectedClusterPortsByNode = pair.Nodes.Select(n => n.ClusterPorts.Count(p => p.LinkStatus == "up"));
                if (countOfConnectedClusterPortsByNode.Distinct().Count() > 1)
                {
                    result.AddError(DifferentConnectedClusterPorts.Format(pair.PrimaryNode, pair.SecondaryNode));
                    // Besides the summary message, one structured error is added per node, each
                    // naming that node's serial number. ToList materializes them so that
                    // List.ForEach can pass each one to AddValidationError.
                    pair.Nodes.Select(n => new ValidationError(ValidationError.ErrorCategory.MismatchedPartnerPorts)
                    {
                        Alert = "Cluster port cabling problem",
                        Issue = "Each node in the high availability (HA) pair must have an equal number of cluster ports cabled.",
                        Component = n.Info.SerialNumber,
                        CorrectiveAction = "Verify the cabling for cluster ports according to the platform installation instructions, then retry discovery."
                    }).ToList().ForEach(result.AddValidationError);
                }
            }
            return result;
        }

        #region ITask<ClusterContext> Members

        public event StatusUpdateHandler StatusUpdated
        {
            add { StatusUpdatedHandler += value; }
            remove { StatusUpdatedHandler -= value; }
        }

        protected void OnStatusUpdate(string message)
        {
            if (StatusUpdatedHandler != null)
            {
                StatusUpdatedHandler(this, message);
            }
        }

        public void Cancel()
        { }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            return TaskEstimate.FromSeconds(3);
        }
        #endregion
    }
}
