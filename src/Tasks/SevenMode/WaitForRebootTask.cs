using System;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.UI;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.SevenMode
{
    /// <summary>
    /// Waits until a controller rebooted by the wizard answers again. A controller that was not
    /// rebooted needs no wait.
    /// </summary>
    [Task.Id(typeof(NetworkConfigurationWizardPage), typeof(WaitForRebootTask))]
    public class WaitForRebootTask : NodeTask<SevenModeSystem, ControllerContext>
    {
        /// <summary>
        /// The expected time from the reboot request until the controller answers.
        /// </summary>
        public static readonly TimeSpan RebootTimeEstimate = TimeSpan.FromSeconds(80);

        /// <summary>
        /// After this long from the reboot the controller is taken not to come back.
        /// </summary>
        public static readonly TimeSpan RebootTimeout = TimeSpan.FromMinutes(10);

        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override string Description
        {
            get { return ResourceStrings.WaitForRebootTask_Description(); }
        }

        public override TaskResult Run(ControllerContext node)
        {
            if (node.Info.RebootTimeStamp == DateTime.MinValue)
            {
                return TaskResult.Success();
            }

            var deadline = node.Info.RebootTimeStamp + RebootTimeout;
            while (!node.Service.System.IsOnline())
            {
                if (Util.Instance.Now() > deadline)
                {
                    _log.ErrorFormat("Controller {0} did not come back from its reboot", node);
                    return TaskResult.Fail(ResourceStrings.RebootTask_Run_UnableToReboot(node.Name));
                }
                _log.InfoFormat("Waiting for controller {0} to come back from its reboot", node);
                Util.Instance.ThreadSleep(TimeSpan.FromSeconds(5));
            }
            _log.InfoFormat("Controller {0} is back from its reboot", node);
            return TaskResult.Success();
        }

        public override TaskEstimate GetTaskEstimatePerNode(ControllerContext node)
        {
            if (node.Info.RebootTimeStamp == DateTime.MinValue)
            {
                return TaskEstimate.NotRequiredEstimate();
            }
            var remaining = node.Info.RebootTimeStamp + RebootTimeEstimate - Util.Instance.Now();
            return remaining.TotalSeconds < 1 ? TaskEstimate.FromSeconds(1) : TaskEstimate.FromTimeSpan(remaining);
        }
    }
}
