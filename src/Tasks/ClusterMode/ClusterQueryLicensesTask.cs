/*
 * Reads the cluster's applied licenses and license statuses into the context and logs each entry.
 * Before querying, it turns the CIFS, iSCSI and NFS flags in the config off, so they remain off
 * even if a query throws.
 */
using System.Linq;
using System.Reflection;

using DataONTAP.C.Types.LicenseV2;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;

using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
   [Task.Id(typeof (ClusterSupportConfigurationPageView), typeof (ClusterQueryLicensesTask))]
   public class ClusterQueryLicensesTask : Task, ITask<ClusterContext>
   {
      private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

      public string Description
      {
         get
         {
            return ResourceStrings.ClusterAddLicenseKeysTask_Description();
         }
      }

      public TaskResult Run(ClusterContext context)
      {
         // The reset is unconditional, so any earlier choice for these three protocols is
         // discarded on every run.
         context.Config.EnableCifs = false;
         context.Config.EnableIscsi = false;
         context.Config.EnableNfs = false;

         _log.DebugFormat("Query licenses:");
         // Each list is materialized with ToList. The statuses below come from a separate second
         // query, not from these license entries.
         context.AppliedLicenses = context.Service.License.GetLicenses().ToList();
         foreach (var l in context.AppliedLicenses)
         {
            _log.InfoFormat("License {0}", l.Package);
         }

         _log.DebugFormat("Query license statuses:");
         context.LicenseStatuses = context.Service.License.GetLicenseStatuses().ToList();
         foreach (var status in context.LicenseStatuses)
         {
            _log.InfoFormat("License {0}: {1}", status.Package, status.Method);
         }

         return TaskResult.Success();
      }

      #region Events

      public event StatusUpdateHandler StatusUpdated = (a, b) => { };

      #endregion

      public void Cancel()
      {
      }

      public TaskEstimate GetTaskEstimate(ClusterContext context)
      {
         // This takes almost no time
         return TaskEstimate.FromSeconds(1.0);
      }
   }
}
