/*
 * Refreshes the AutoSupport test state in the context by asking the cluster. It does so only when
 * AutoSupport is enabled and the stored state is something other than None. Every path returns
 * success, and the outcome of the check is kept in AutoSupportTestState rather than in the task
 * result.
 */
using System.Reflection;

using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;

using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
   [Task.Id(typeof (ClusterProtocolsConfigurationPageView), typeof (ClusterTestAutoSupportTask))]
   public class ClusterTestAutoSupportTask : Task, ITask<ClusterContext>
   {
      private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

      public TaskResult Run(ClusterContext context)
      {
         if (!context.AutoSupportIsEnabled)
         {
            _log.InfoFormat("No need to test connection - it's disabled");
         }
         else if (context.AutoSupportTestState == Service.ClusterMode.AutoSupportTestState.None)
         {
            // A state of None means no test message was started, so there is nothing to check on
            // the cluster.
            _log.InfoFormat("Autosupport connection testing is not initiated, the state is '{0}'", context.AutoSupportTestState);
         }
         else
         {
            // The check is made for the primary node's name, and the returned state overwrites the
            // stored one on each run.
            context.AutoSupportTestState = context.Service.Autosupport.CheckTestMessage(context.PrimaryNode.Name);
            _log.InfoFormat("Autosupport connection is in '{0}' state", context.AutoSupportTestState);
         }
         return TaskResult.Success();
      }

      #region Events

      public event StatusUpdateHandler StatusUpdated = (a, b) => { };

      #endregion

      public void Cancel()
      {
      }

      public string Description
      {
         get
         {
            return "Testing autosupport connection";
         }
      }

      public TaskEstimate GetTaskEstimate(ClusterContext context)
      {
         // This takes almost no time
         return TaskEstimate.FromSeconds(1.0);
      }
   }
}
