/*
 * Defines a setup task that waits until a node's license service reports ready and estimates how
 * long that wait still needs. Run polls the node every five seconds and fails after five minutes;
 * GetTaskEstimate derives the remaining time from the latest node reboot, the reboot estimate and
 * a fifty-second license service estimate.
 */
using System;
using System.Linq;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.UI;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.SevenMode {
    [Task.Id(typeof(StorageConfigurationWizardPage), typeof(WaitForLicenseServiceTask))]
    public class WaitForLicenseServiceTask : NodeTask<SevenModeSystem, ControllerContext>
    {
        public static readonly TimeSpan LicenseServiceEstimate = TimeSpan.FromSeconds(50);

        public override string Description
        {
            get
            {
                return ResourceStrings.WaitForLicenseServiceTask_Description();
            }
        }

        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override TaskResult Run(ControllerContext context)
        {
            var timeout = Util.Instance.Now().AddMinutes(5);

            // Readiness is checked before each sleep and the deadline after it, so a node that is
            // ready at once succeeds without waiting.
            while (!context.Service.License.IsLicenseServiceReady())
            {                
                _log.InfoFormat("License service not yet ready on node {0}", context.Name);  
                Util.Instance.ThreadSleep(TimeSpan.FromSeconds(5));

                if (Util.Instance.Now() > timeout)
                {
                    return TaskResult.Fail(ResourceStrings.WaitForLicenseServiceTask_LicenseServiceNotAvailable(context.Name));
                }
            }

            _log.InfoFormat("License service is ready on node {0}", context.Name);
            return TaskResult.Success();
        }
        
        public override TaskEstimate GetTaskEstimate(SevenModeSystem context)
        {
            // Takes the latest reboot time across all nodes; Last throws if the system has no
            // nodes.
            var lastReboot = context.Nodes.Select(n=>n.Info.RebootTimeStamp).OrderBy(ts=>ts).Last();
            // MinValue as the latest time means no node has a recorded reboot.
            if (lastReboot == DateTime.MinValue)
            {
                // No reboot -> no WaitForLicenseServiceTask
                return TaskEstimate.NotRequiredEstimate();
            }

            var nodeVersionInfo = context.PrimaryNode.Info.Version;
            if (nodeVersionInfo == null || nodeVersionInfo.Major == 8 && nodeVersionInfo.Minor < 2)
            {
                // License check was added in 8.2
                return TaskEstimate.FromSeconds(1);
            }

            // The result is clamped to between 1 and 50 seconds: 120 seconds remaining gives 50,
            // 20 remaining gives 20, and a projected end already past gives 1.
            var projectedEnd = lastReboot + WaitForRebootTask.RebootTimeEstimate + LicenseServiceEstimate;
            var remaining = projectedEnd - Util.Instance.Now();

            if (remaining.TotalSeconds < 1)
            {
                return TaskEstimate.FromSeconds(1);
            }
            if (remaining > LicenseServiceEstimate)
            {
                return TaskEstimate.FromSeconds(LicenseServiceEstimate.TotalSeconds);
            }
            return TaskEstimate.FromTimeSpan(remaining);
        }
    }
}
