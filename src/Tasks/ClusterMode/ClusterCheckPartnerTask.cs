/*
 * Validates a node selection. For each selected node that knows its HA partner, it looks among the
 * selected nodes for one whose SystemId equals the partner's system id. Each node without such a
 * match adds a MissingPartnerNode validation error, and the errors from all nodes are merged into
 * one result. Run only delegates to CheckIncompletePartnerInfo, and the constructor flag decides
 * which kind of failure is merged.
 */
using System.Linq;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.UI;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    /// <summary>
    /// Checks that every selected node that has an HA partner was selected together with that
    /// partner.
    /// </summary>
    [Task.Id(typeof(ControllerDiscoveryWizardPage), typeof(ClusterCheckPartnerTask))]
    public class ClusterCheckPartnerTask : Task, ITask<ClusterContext>
    {
        private static readonly StringResource PartnerNotSelected = "Node {0} has HA partner {1}, which was not selected. Select both nodes of the HA pair.";

        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly bool _failOnMissingPartner;

        /// <summary>
        /// With failOnMissingPartner false, a missing partner is only recorded as a validation error
        /// and the result stays successful.
        /// </summary>
        public ClusterCheckPartnerTask(bool failOnMissingPartner = true)
        {
            _failOnMissingPartner = failOnMissingPartner;
        }

        public string Description
        {
            get { return ResourceStrings.ClusterCheckPartnerTask_Description(); }
        }

        public TaskResult Run(ClusterContext context)
        {
            return CheckIncompletePartnerInfo(context);
        }

        public ValidationTaskResult CheckIncompletePartnerInfo(ClusterContext context)
        {
            var result = ValidationTaskResult.Success();
            foreach (var node in context.Nodes.Where(n => n.HasPartnerInfo))
            {
                // The partner counts as selected only through a system id match; names are never
                // compared. Nodes without partner info are dropped by the filter above, so they
                // never produce an error.
                if (context.Nodes.Any(n => n.SystemId == node.Info.PartnerSystemId))
                {
                    continue;
                }

                // Falls back to the partner's system id when the partner name is null or empty, so
                // the message still identifies the partner.
                var partner = string.IsNullOrEmpty(node.Info.PartnerName) ? node.Info.PartnerSystemId : node.Info.PartnerName;
                string text = PartnerNotSelected.Format(node.Name, partner);
                _log.Warn(text);
                var error = new ValidationError(ValidationError.ErrorCategory.MissingPartnerNode, node)
                {
                    Alert = "Missing high availability (HA) partner",
                    Issue = text,
                    CorrectiveAction = "Select both nodes of the HA pair and retry."
                };
                // The two Fail overloads differ only in the message argument; the flag picks
                // between them as the constructor describes. Errors accumulate, so three unpaired
                // nodes give three errors in one result.
                result.Merge(_failOnMissingPartner ? ValidationTaskResult.Fail(error, text) : ValidationTaskResult.Fail(error));
            }
            return result;
        }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            // A fixed estimate that does not grow with the node count.
            return TaskEstimate.FromSeconds(0.1);
        }
    }
}
