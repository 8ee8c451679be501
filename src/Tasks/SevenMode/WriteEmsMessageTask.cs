/*
 * Sends one EMS event per controller using the category, message and event id given to the
 * constructor. Run first calls the FormatMessage hook, where a subclass can change Message for
 * that node and bump a usage counter in the controller's registry, and then sends the event. The
 * discovery subclass keeps its fixed text and only counts a start. The summary subclass writes the
 * storage outcome into Message for each node and counts a success.
 */
using System;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service.SevenMode;
using DataONTAP.SystemSetup.UI;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.SevenMode
{
    /// <summary>
    /// Writes one informational EMS event to each controller. A failure is only logged, so the run
    /// always goes on.
    /// </summary>
    [Task.Id(typeof(NetworkConfigurationWizardPage), typeof(WriteEmsMessageTask))]
    public class WriteEmsMessageTask : NodeTask<SevenModeSystem, ControllerContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public WriteEmsMessageTask(string category, string message, SystemSetupEmsEvents eventId)
        {
            Category = category;
            Message = message;
            EventId = eventId;
        }

        /// <summary>
        /// The setter is protected so a subclass can replace the text per node. The value lives on
        /// the task instance, so each node's run overwrites what the previous node used.
        /// </summary>
        public string Category { get; protected set; }
        public string Message { get; protected set; }
        public SystemSetupEmsEvents EventId { get; protected set; }

        public override string Description
        {
            get { return ResourceStrings.WriteEmsMessageTask_Description(); }
        }

        /// <summary>
        /// Lets a subclass set the message for the node, and count usage, before it is sent.
        /// </summary>
        protected virtual void FormatMessage(ControllerContext node)
        {
        }

        public override TaskResult Run(ControllerContext node)
        {
            // FormatMessage runs inside the try. An exception from it, other than the NaException
            // that IncrementUsage absorbs, skips SendEmsInfo for that node and is only logged.
            try
            {
                FormatMessage(node);
                node.Service.Ems.SendEmsInfo(Category, Message, EventId);
            }
            catch (Exception e)
            {
                _log.ErrorFormat("Error writing EMS message to controller {0}: {1}", node, e);
            }
            // Success is returned even after a caught exception, so the TaskRunner never stops at
            // this task.
            return TaskResult.Success();
        }

        public override TaskEstimate GetTaskEstimatePerNode(ControllerContext node)
        {
            // A fixed half second per node, whether or not the send works.
            return TaskEstimate.FromSeconds(0.5);
        }

        /// <summary>
        /// Only NaException is swallowed here. Any other exception reaches the catch in Run and
        /// prevents the event from being sent for that node.
        /// </summary>
        protected void IncrementUsage(ControllerContext node, string productSubKey)
        {
            try
            {
                node.Service.Registry.IncrementUsage(productSubKey);
            }
            catch (GaldaLor.Ontapi.NaException)
            {
                // this can fail due to permissions, ignoring it is not a big deal
            }
        }
    }

    [Task.Id(typeof(ControllerDiscoveryWizardPage), typeof(WriteDiscoveryEmsMessageTask))]
    public class WriteDiscoveryEmsMessageTask : WriteEmsMessageTask
    {
        public WriteDiscoveryEmsMessageTask()
            : base("Status", "System Setup discovered this controller and started its configuration.", SystemSetupEmsEvents.ConfigStarted)
        {
        }

        /// <summary>
        /// Message is left as the constructor's text; this override only records the start in the
        /// registry.
        /// </summary>
        protected override void FormatMessage(ControllerContext node)
        {
            IncrementUsage(node, "SystemSetup.started");
        }
    }

    [Task.Id(typeof(StorageConfigurationWizardPage), typeof(WriteSummaryEmsTask))]
    public class WriteSummaryEmsTask : WriteEmsMessageTask
    {
        /// <summary>
        /// Message starts null and is filled in by FormatMessage before each send.
        /// </summary>
        public WriteSummaryEmsTask()
            : base("Status", null, SystemSetupEmsEvents.StorageConfigComplete)
        {
        }

        protected override void FormatMessage(ControllerContext node)
        {
            // The message is set before the usage count, so a registry exception that is not
            // absorbed leaves the text set but the event unsent.
            Message = ResourceStrings.CompletedStorageConfiguration(node.Config.StorageProvisioningOption);
            IncrementUsage(node, "SystemSetup.succeeded");
        }
    }
}
