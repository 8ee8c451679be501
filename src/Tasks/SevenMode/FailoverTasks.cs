/*
 * Three tasks for an HA pair, each run once over the whole system rather than per controller. The
 * first checks that every controller holds the CF licence and that the system is a paired cluster.
 * The second enables failover through the primary node, and only if it is not already on. The
 * third hands the spare disks of each controller marked passive to the other controller. None of
 * them raises StatusUpdated or does anything on Cancel.
 */
using System.Linq;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service.SevenMode;
using DataONTAP.SystemSetup.UI;
using GaldaLor.Ontapi;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.SevenMode
{
    /// <summary>
    /// Checks that failover can be enabled on the HA pair: both controllers are licensed for it and
    /// each names the other as its partner.
    /// </summary>
    [Task.Id(typeof(StorageConfigurationWizardPage), typeof(FailoverValidationTask))]
    public class FailoverValidationTask : Task, ITask<SevenModeSystem>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Description
        {
            get { return ResourceStrings.FailoverValidationTask_Description(); }
        }

        public TaskResult Run(SevenModeSystem context)
        {
            // The licence check stops at the first unlicensed controller and names it in the
            // failure. The pair check is reached only once all controllers are licensed.
            foreach (var node in context.Nodes)
            {
                if (!node.Service.License.IsLicensed(Feature.CF))
                {
                    _log.ErrorFormat("Controller {0} is not licensed for failover", node);
                    return TaskResult.Fail(ResourceStrings.FailoverValidationTask_Run_UnableToEnableFailover(node.Name, ResourceStrings.UnableToEnableFailoverException0()));
                }
            }
            // Pairing is judged for the system as a whole, so the failure is reported against the
            // primary node.
            if (!context.IsPairedCluster)
            {
                _log.ErrorFormat("Controllers {0} are not an HA pair", string.Join(", ", context.Nodes.Select(n => n.Name).ToArray()));
                return TaskResult.Fail(ResourceStrings.FailoverValidationTask_Run_UnableToEnableFailover(context.PrimaryNode.Name, ResourceStrings.UnableToEnableFailoverException1()));
            }
            return TaskResult.Success();
        }

        /// <summary>
        /// Starting with an empty handler means raising the event needs no null check.
        /// </summary>
        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(SevenModeSystem context)
        {
            return TaskEstimate.FromSeconds(1);
        }
    }

    /// <summary>
    /// Enables controller failover; enabling it on one controller enables it for the pair.
    /// </summary>
    [Task.Id(typeof(StorageConfigurationWizardPage), typeof(ConfigureCFTask))]
    public class ConfigureCFTask : Task, ITask<SevenModeSystem>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Description
        {
            get { return ResourceStrings.ConfigureCFTask_Description(); }
        }

        public TaskResult Run(SevenModeSystem context)
        {
            // Only the primary node is used, since enabling on one controller enables the pair.
            var node = context.PrimaryNode;
            try
            {
                // Checking first makes a second pass, or a pair that already has failover on, skip
                // the enable call.
                if (!node.Service.Failover.IsFailoverEnabled())
                {
                    _log.InfoFormat("Enabling failover on controller {0}", node);
                    node.Service.Failover.EnableFailover();
                }
                return TaskResult.Success();
            }
            catch (NaException e)
            {
                _log.ErrorFormat("Unable to enable failover on controller {0}: {1}", node, e.Message);
                // This reuses the validation task's message, with the controller's own error text
                // as the reason.
                return TaskResult.Fail(ResourceStrings.FailoverValidationTask_Run_UnableToEnableFailover(node.Name, e.Message));
            }
        }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(SevenModeSystem context)
        {
            return TaskEstimate.FromSeconds(2);
        }
    }

    /// <summary>
    /// In the one-pool layout the passive controller gives its spare disks to its partner, keeping
    /// the spare it needs itself.
    /// </summary>
    [Task.Id(typeof(StorageConfigurationWizardPage), typeof(ConfigurePassiveNodeTask))]
    public class ConfigurePassiveNodeTask : Task, ITask<SevenModeSystem>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Description
        {
            get { return ResourceStrings.ConfigurePassiveNodeTask_Description(); }
        }

        public TaskResult Run(SevenModeSystem context)
        {
            // A system with no passive controller makes no call and still succeeds.
            foreach (var node in context.Nodes.Where(n => n.Config.PassiveNode))
            {
                // The partner is the first node that is not this one; in a two-node pair that is
                // the other controller.
                var partner = context.Nodes.First(n => n != node);
                var spares = node.Service.Disk.GetSpareDisks();
                // When disk counts are present, only the reassignable-spare count is handed over,
                // so this controller keeps the spare it needs. Without counts, every spare is
                // given. For example, 6 spares with ReassignableSpares of 5 hands over the first
                // 5.
                var count = node.Info.DiskCounts == null ? spares.Count : node.Info.DiskCounts.ReassignableSpares;
                _log.InfoFormat("Assigning {0} spare disks of controller {1} to {2}", count, node, partner.Config.SystemName);
                // Take gives at most count disks, so a count larger than the spare list hands over
                // the whole list.
                node.Service.Disk.AssignToOwner(partner.Config.SystemName, spares.Take(count));
            }
            return TaskResult.Success();
        }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(SevenModeSystem context)
        {
            // The estimate uses the same passive test as Run, so a system with no passive
            // controller is reported as needing no work.
            return context.Nodes.Any(n => n.Config.PassiveNode) ? TaskEstimate.FromSeconds(2) : TaskEstimate.NotRequiredEstimate();
        }
    }
}
