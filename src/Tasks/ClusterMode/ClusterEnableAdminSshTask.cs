/*
 * Creates an SSH password login on the cluster for the user the context's service connects as. It
 * passes the cluster name, that user name and the fixed values "admin", "ssh" and "password". An
 * existing login counts as success, so the task can be rerun. It has no skip condition and always
 * estimates one second.
 */
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    /// <summary>
    /// Lets the cluster admin user log in over SSH with its password, once the cluster exists.
    /// </summary>
    [Task.Id(typeof(ClusterNetworkConfigurationPageView), typeof(ClusterEnableAdminSshTask))]
    public class ClusterEnableAdminSshTask : Task, ITask<ClusterContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Description
        {
            get { return ResourceStrings.ClusterEnableAdminSshTask_Description(); }
        }

        public TaskResult Run(ClusterContext context)
        {
            var userName = context.Service.UserName;
            try
            {
                _log.InfoFormat("Enabling SSH login for user {0} on cluster {1}", userName, context.Config.ClusterName);
                context.Service.Security.CreateLogin(context.Config.ClusterName, userName, "admin", "ssh", "password");
            }
            catch (GaldaLor.Ontapi.ErrnoException.EDUPLICATEENTRY)
            {
                // Only the duplicate-entry error is absorbed here; any other exception propagates
                // out of Run.
                _log.InfoFormat("SSH login for user {0} already exists", userName);
            }
            return TaskResult.Success();
        }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            return TaskEstimate.FromSeconds(1);
        }
    }
}
