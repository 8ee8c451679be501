using System;
using System.Reflection;
using log4net;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Service.ClusterMode;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    // Configures the AutoSupport post-install options
    [Task.Id(typeof(ClusterSupportConfigurationPageView), typeof(ClusterConfigureAutoSupportTask))]
    public class ClusterConfigureAutoSupportTask : Task, ITask<ClusterContext>
    {
        #region Memebers

        private readonly ILog _log =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Runs the filer planned task; sending a summary of interactions with the filer to the
        /// Results view when the operation has completed.
        ///
        /// Failure of this task would be due to a non-transient error, which attempting to re-run will
        /// nto resolve.
        ///
        /// </summary>
        /// <returns>TaskResult snapshot, with final task results.</returns>
        public TaskResult Run(ClusterContext context)
        {
            // The setting is applied to every node; a node with no name is addressed as
            // "localhost".
            string nodeName;
            foreach (ClusterNodeContext node in context.Nodes)
            {
                nodeName = string.IsNullOrEmpty(node.Name) ? "localhost" : node.Name;

                if (context.Config.AutoSupportIsEnabled)
                {
                    _log.InfoFormat("Enable autosupport");

                    // Autosupport is disabled first and then enabled again, so that it
                    // starts from its default configuration.
                    node.Service.Autosupport.EnableAutosupport(nodeName, false);
                    node.Service.Autosupport.EnableAutosupport(nodeName, true);
                }
                else
                {
                    _log.InfoFormat("Disable autosupport");
                    node.Service.Autosupport.EnableAutosupport(nodeName, false);
                }

                // Copied for each node but always from the same setting, so the final value
                // matches the config even when there are no nodes.
                context.AutoSupportIsEnabled = context.Config.AutoSupportIsEnabled;
            }

            if (context.AutoSupportIsEnabled)
            {
                // The test message is sent at most once per context, so rerunning the step after a
                // later failure does not send another.
                if (context.AutoSupportTestState == AutoSupportTestState.None)
                {
                    _log.InfoFormat("Send test message to test autosupport connection");
                    context.Service.Autosupport.SendTestMessage(context.PrimaryNode.Name);
                    context.AutoSupportTestState = AutoSupportTestState.Initiated;
                }
                else
                {
                    _log.InfoFormat("Test message has been sent already, no need to send it again");
                }                
            }

            return TaskResult.Success();
        }


        // Status is not reported for this task
        public event StatusUpdateHandler StatusUpdated=(a,b)=>{};

        // Cancel unsupported
        public void Cancel()
        {
        }

        public string Description
        {
            get { return ResourceStrings.ConfiguringAutoSupport(); }
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            // Roughly one second per node, matching one enable or disable pass per node.
            return TaskEstimate.FromSeconds(context.Nodes.Count);
        }

        #endregion
    }
}
