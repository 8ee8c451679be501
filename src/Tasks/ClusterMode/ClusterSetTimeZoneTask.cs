/*
 * Sets the cluster time zone from a Windows time zone obtained through TimeZoneService, translated
 * into the cluster's own zone name. The translated value is then recorded in context.TimeZone.
 */
using System.Reflection;

using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Tasks.SevenMode;

using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
   [Task.Id(typeof (ClusterNetworkConfigurationPageView), typeof (ClusterSetTimeZoneTask))]
   public class ClusterSetTimeZoneTask : Task, ITask<ClusterContext>
   {
      private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

      /// <summary>
      /// One instance per task object; Run uses it both to look up the Windows zone and to
      /// translate it.
      /// </summary>
      private readonly TimeZoneService _timeZoneService = new TimeZoneService();

      #region ITask<ClusterContext> Members

      public string Description
      {
         get
         {
            return ResourceStrings.ClusterSetTimeZoneTask_Description();
         }
      }

      public TaskResult Run(ClusterContext context)
      {
         _log.InfoFormat("Setting cluster time zone");

         var windowsTimeZone = _timeZoneService.GetWindowsTimeZone();
         var ontapTimeZone = _timeZoneService.GetOntapTimeZone(windowsTimeZone);
         // The value sent is the translated one. context.TimeZone is assigned only after this call
         // returns, so a throw here leaves it unchanged.
         context.Service.Time.SetTimeZone(ontapTimeZone);

         // Track this in the model (true way to do it would be
         // to ask filer what the timezone is, but that takes time
         context.TimeZone = ontapTimeZone;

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
         return TaskEstimate.FromSeconds(1.0);
      }

      #endregion
   }
}
