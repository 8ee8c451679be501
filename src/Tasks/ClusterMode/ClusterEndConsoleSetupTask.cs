/*
 * Ends the console setup wizard session on a node, one node per Run call, in a way that never
 * fails the task.
 */
using System.Reflection;

using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;

using log4net;

using GaldaLor.Ontapi;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
   [Task.Id(typeof (ClusterNetworkConfigurationPageView), typeof (ClusterEndConsoleSetupTask))]
   public class ClusterEndConsoleSetupTask : NodeTask<ClusterContext, ClusterNodeContext>
   {
      private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

      public override string Description
      {
         get
         {
            return "Ending console setup wizard session";
         }
      }

      public override TaskResult Run(ClusterNodeContext context)
      {
         try
         {
            _log.InfoFormat("Ending console setup wizard session on node {0}", context);
            context.Service.System.ExitConsoleSetup();
         }
         catch (System.Exception ex)
         {
            // Any exception is logged as a warning and swallowed, so the task reports success even
            // when exiting the session failed.
            _log.Warn("There was an error exiting the console setup wizard session", ex);
         }
         return TaskResult.Success();
      }

      /// <summary>
      /// Estimate is given per node context rather than for the whole cluster.
      /// </summary>
      public override TaskEstimate GetTaskEstimatePerNode(ClusterNodeContext node)
      {
         return TaskEstimate.FromSeconds(1.0);
      }
   }
}
