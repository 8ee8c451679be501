/*
 * Both calls go through the context's shared service. They are skipped unless a storage virtual
 * machine name and a password are both present.
 */
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    /// <summary>
    /// Gives the storage virtual machine's administrator (vsadmin) the configured password and
    /// unlocks the account.
    /// </summary>
    [Task.Id(typeof(ClusterDataNetworkConfigurationPageView), typeof(ClusterSetVserverAuthTask))]
    public class ClusterSetVserverAuthTask : Task, ITask<ClusterContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Description
        {
            get { return ResourceStrings.ClusterSetVserverAuthTask_Description(); }
        }

        public TaskResult Run(ClusterContext context)
        {
            // Run uses the estimate's Required flag as its gate, so whether the task runs and
            // whether it counts toward the estimate cannot disagree.
            if (!GetTaskEstimate(context).Required)
            {
                return TaskResult.Success();
            }

            var vserver = context.VserverName;
            var user = context.Config.VserverUserName;
            _log.InfoFormat("Setting the password of {0} on storage virtual machine {1}", user, vserver);
            // The password is set before the unlock, so an exception from ModifyPassword leaves
            // the user locked. Exceptions are not caught here and reach the caller.
            context.Service.Security.ModifyPassword(vserver, user, context.Config.VserverPassword);
            context.Service.Security.UnlockUser(vserver, user);
            return TaskResult.Success();
        }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            return string.IsNullOrWhiteSpace(context.VserverName) || string.IsNullOrEmpty(context.Config.VserverPassword)
                ? TaskEstimate.NotRequiredEstimate()
                : TaskEstimate.FromSeconds(1);
        }
    }
}
