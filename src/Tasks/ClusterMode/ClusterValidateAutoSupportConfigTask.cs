/*
 * Validates the AutoSupport settings during cluster setup and records the outcome on the shared
 * ClusterContext rather than only in the returned result. Run first uses the context flags to
 * decide whether any work is needed. It can then ask the primary node for a connectivity check,
 * and if that check is skipped or does not pass, it sends a test message and marks the test as
 * Initiated. Status text reaches listeners through UpdateStatus, which uses the private delegate
 * that the StatusUpdated event maintains.
 */
namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    using System;
    using System.Linq;
    using DataONTAP.Api.Cluster.Autosupport;
    using DataONTAP.SystemSetup.MVVM.View;
    using DataONTAP.SystemSetup.Model;
    using DataONTAP.SystemSetup.Service.ClusterMode;
    using log4net;

    [Task.Id(typeof(ClusterSupportConfigurationPageView), typeof(ClusterValidateAutoSupportConfigTask))]
    /// <summary>
    /// This class is used to validate the AutpSupport Configuration settings.
    /// </summary>
    public class ClusterValidateAutoSupportConfigTask : Task, ITask<ClusterContext>
    {
        private readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly StringResource ValidatingAutoSupport = "Validating AutoSupport Configurations";
        /// <summary>
        /// Stays null until a listener subscribes through StatusUpdated, which is why UpdateStatus
        /// checks it before invoking.
        /// </summary>
        private StatusUpdateHandler StatusUpdatedHandler;

        /// <summary>
        /// Description of the task.
        /// </summary>
        public string Description
        {
            get
            {
                return ValidatingAutoSupport;
            }
        }



        /// <summary>
        /// Function to validate the Auto Support Configuration.
        /// </summary>
        public TaskResult Run(ClusterContext context)
        {
            if (context.Config.EnableAutoSupport)
            {
                // The work is redone when the settings changed, or when no connectivity check has
                // passed and no test message is marked Tested. For example, Validated false with
                // state Initiated and no change reruns the block and sends a fresh message, while
                // state Tested with no change goes straight to success.
                if (context.AutoSupportConfigurationsChanged || (!context.AutoSupportValidated && context.AutoSupportTestState != AutoSupportTestState.Tested))
                {
                    // Reset AutoSupport validation status
                    context.AutoSupportValidated = false;
                    // Both flags are cleared first so that a failing check below leaves the
                    // context marked as not validated.
                    context.AutoSupportTestState = AutoSupportTestState.None;

                    // Check Asup configurations
                    // No need to validate ports for NONE or SMTP
                    if (context.Config.ValidateAutoSupport && (context.Config.Transport != ClusterConfig.AsupTransportProtocols.Smtp))
                    {
                        // Status update
                        UpdateStatus("Checking autosupport configurations");

                        // The check is issued through the primary node only, and the response
                        // holds one entry per node.
                        var dataResponse = context.Service.Autosupport.CheckAutosupport(context.PrimaryNode.Name);
                        // A node counts as failing only when both its post and put URL statuses
                        // differ from "Success", so one successful URL is enough to pass.
                        var autosupportCheckConnectivityInfoList = dataResponse.AttributesList.Where(info => info.PostUrlStatus != "Success" && info.PutUrlStatus != "Success");

                        if (autosupportCheckConnectivityInfoList.Any())
                        {
                            _log.Error("ASUP configuration test failed!");

                            ValidationTaskResult result = new ValidationTaskResult();
                            // validate ports
                            foreach (var info in autosupportCheckConnectivityInfoList)
                            {
                                _log.Error(string.Format("Asup validation result for Node {0} : {1}", info.NodeName, info.PostUrlStatus));
                                // Only the post URL status becomes the error text, one error per
                                // failing node. Returning here leaves AutoSupportValidated false
                                // and skips the test message.
                                result.AddError(info.PostUrlStatus);
                            }
                            return result;
                        }
                        else
                        {
                            // A passed check sets this flag, which suppresses the test message
                            // below.
                            context.AutoSupportValidated = true;
                        }
                    }

                    // Send test message
                    if (!context.AutoSupportValidated)
                    {
                        // Status update
                        UpdateStatus("Sending test message");
                        _log.InfoFormat("Sending test message to test autosupport connection");
                        // If the check was skipped (validation turned off or SMTP transport),
                        // AutoSupportValidated is still false here, so a test message goes out
                        // instead. The subject embeds the current tick count, which gives each
                        // attempt a distinct subject, and it is stored on the context.
                        context.AutoSupportSubject = string.Format("Test-{0}", DateTime.Now.Ticks);
                        context.Service.Autosupport.SendTestMessage(context.PrimaryNode.Name, context.AutoSupportSubject);

                        // Initiated is not Tested, so a later Run with unchanged settings enters
                        // the block again and sends another message.
                        context.AutoSupportTestState = AutoSupportTestState.Initiated;
                    }
                }
            }

            return TaskResult.Success();
        }

        private void UpdateStatus(string message)
        {
            if (StatusUpdatedHandler != null)
            {
                StatusUpdatedHandler(this, message);
            }
        }

        #region ITask<ClusterContext> Members

        public event StatusUpdateHandler StatusUpdated
        {
            add { StatusUpdatedHandler += value; }
            remove { StatusUpdatedHandler -= value; }
        }
        public void Cancel()
        { }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            return TaskEstimate.FromSeconds(1);
        }
        #endregion
    }
}
