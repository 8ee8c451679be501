/*
 * Runs once per node as a NodeTask. It sets each controller's time zone to the ONTAP equivalent of
 * the Windows time zone that TimeZoneService reports, and records that zone on the node's Info.
 */
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.UI;
using log4net;
using System.Reflection;

namespace DataONTAP.SystemSetup.Tasks.SevenMode
{
    [Task.Id(typeof(StorageConfigurationWizardPage), typeof(SetTimeZoneTask))]
    public class SetTimeZoneTask : NodeTask<SevenModeSystem, ControllerContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly TimeZoneService _timeZoneService = new TimeZoneService();

        public override string Description
        {
            get { return ResourceStrings.SetTimeTask_Description(); }
        }

        public override TaskResult Run(ControllerContext context)
        {
            _log.InfoFormat("Setting cluster time zone");

            // The zone is looked up and converted on every run, then applied before being stored
            // in context.Info, so Info changes only when SetTimeZone returns.
            var timeZone = _timeZoneService.GetWindowsTimeZone();
            var ontapTimeZone = _timeZoneService.GetOntapTimeZone(timeZone);

            context.Service.Clock.SetTimeZone(ontapTimeZone);

            context.Info.TimeZone = ontapTimeZone;

            return TaskResult.Success();
        }

        public override TaskEstimate GetTaskEstimatePerNode(ControllerContext node)
        {
            return TaskEstimate.FromSeconds(2);
        }
    }
}
