/*
 * Compares the selected controllers only with each other, so it makes no controller calls and its
 * estimate is a fixed tenth of a second. Each controller with partner info whose partner is
 * missing adds one entry to the result. That entry is of type Error or Warning according to the
 * constructor flag and is labelled with the alert and the controller's name.
 */
using System.Linq;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.UI;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.SevenMode
{
    /// <summary>
    /// Checks that a controller which names an HA partner has that partner among the selected
    /// controllers. With failOnMissingPartner false the finding is only a warning.
    /// </summary>
    [Task.Id(typeof(ControllerDiscoveryWizardPage), typeof(CheckPartnerTask))]
    public class CheckPartnerTask : Task, ITask<SevenModeSystem>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly bool _failOnMissingPartner;

        public CheckPartnerTask(bool failOnMissingPartner = true)
        {
            _failOnMissingPartner = failOnMissingPartner;
        }

        public string Description
        {
            get { return ResourceStrings.CheckPartnerTask_Description(); }
        }

        public TaskResult Run(SevenModeSystem context)
        {
            return CheckIncompletePartnerInfo(context);
        }

        /// <summary>
        /// A partner counts as found when another selected controller has the partner's system id.
        /// </summary>
        public ValidationTaskResult CheckIncompletePartnerInfo(SevenModeSystem context)
        {
            var result = ValidationTaskResult.Success();
            // Controllers without partner info are never checked and never fail this check.
            foreach (var node in context.Nodes.Where(n => n.HasPartnerInfo))
            {
                // The controller cannot match itself, so one naming its own system id as partner
                // is still reported.
                if (context.Nodes.Any(other => other != node && other.SystemId == node.Info.PartnerSystemId))
                {
                    continue;
                }
                _log.WarnFormat("The HA partner {0} of controller {1} was not discovered", node.Info.PartnerSystemId, node.Name);
                var error = new ValidationError(ValidationError.ErrorCategory.MissingPartnerNode, node)
                            {
                                Alert = "Missing high availability (HA) partner",
                                Issue = "This node has an HA partner that System Setup did not discover. System Setup must discover both nodes in this HA pair before you can continue.",
                                CorrectiveAction = "Verify the management/wrench port cabling to both controllers and to this computer and retry discovery."
                            };
                // The same error object is used in both branches; only its Type, and whether it is
                // merged as Fail or Warn, differ. Either way the message reads, for example,
                // "Missing high availability (HA) partner: ctrl-a".
                if (_failOnMissingPartner)
                {
                    error.Type = ValidationError.ErrorType.Error;
                    result.Merge(ValidationTaskResult.Fail(error, error.Alert + ": " + node.Name));
                }
                else
                {
                    error.Type = ValidationError.ErrorType.Warning;
                    result.Merge(ValidationTaskResult.Warn(error, error.Alert + ": " + node.Name));
                }
            }
            return result;
        }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(SevenModeSystem context)
        {
            return TaskEstimate.FromSeconds(0.1);
        }
    }
}
