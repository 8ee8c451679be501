/*
 * Sets each controller's clock to the current time from Util.Instance and logs the value sent. No
 * exception is caught, so a failed call leaves Run by throwing.
 */
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.UI;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.SevenMode
{
    /// <summary>
    /// Sets the controller clock to this computer's time.
    /// </summary>
    [Task.Id(typeof(StorageConfigurationWizardPage), typeof(SetTimeTask))]
    public class SetTimeTask : NodeTask<SevenModeSystem, ControllerContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override string Description
        {
            get { return ResourceStrings.SetTimeTask_Description(); }
        }

        public override TaskResult Run(ControllerContext node)
        {
            // The time is read once per controller, so the controllers of a pair may get times a
            // moment apart.
            var now = Util.Instance.Now();
            _log.InfoFormat("Setting the time of controller {0} to {1}", node, now);
            node.Service.Clock.SetTime(now);
            return TaskResult.Success();
        }

        public override TaskEstimate GetTaskEstimatePerNode(ControllerContext node)
        {
            return TaskEstimate.FromSeconds(1);
        }
    }
}
