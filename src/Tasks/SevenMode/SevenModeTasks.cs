/*
 * Defines two per-controller setup tasks. One saves the active network configuration and reboots a
 * factory-fresh controller; the other runs the CLI source command on a given file. Each catches
 * any exception, logs it, and returns a failed TaskResult with a localized message instead of
 * throwing.
 */
using System;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.UI;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.SevenMode {

    [Task.Id(typeof(NetworkConfigurationWizardPage), typeof(RebootTask))]
    public class RebootTask : NodeTask<SevenModeSystem, ControllerContext> {
        private readonly ILog log = LogManager.GetLogger(typeof(RebootTask));  

        public override TaskResult Run(ControllerContext context) {
            // A controller that is not factory fresh is skipped and reported as success, matching
            // the not-required estimate below.
            if (!context.Info.IsFactoryFresh) {
                return TaskResult.Success();
            }

            try {
                // The active configuration is saved before Reboot is called, and ShouldClearE0mIP
                // is set true on the config.
                context.Service.Net.SaveActiveConfig();
                context.Config.ShouldClearE0mIP = true;
                log.InfoFormat("Saved active network configuration on controller {0}", context);

                log.InfoFormat("Rebooting controller {0}", context);
                context.Service.System.Reboot();
                // The timestamp and IsFactoryFresh = false are set only after Reboot returns
                // without throwing. After a failure the controller stays factory fresh, so a rerun
                // attempts the reboot again.
                context.Info.RebootTimeStamp = DateTime.Now;
                context.Info.IsFactoryFresh = false;

                return TaskResult.Success();
            }
            catch (Exception e) {
                log.ErrorFormat("Unable to reboot controller {0}: {1}", context, e);
                return TaskResult.Fail(ResourceStrings.RebootTask_Run_UnableToReboot(context.Name));
            }
        }

        public override string Description {
            get { return ResourceStrings.RebootTask_Description(); }
        }

        public override TaskEstimate GetTaskEstimatePerNode(ControllerContext node) {
            if (!node.Info.IsFactoryFresh) {
                return TaskEstimate.NotRequiredEstimate();
            }

            return TaskEstimate.FromSeconds(4.0);
        }
    }



    [Task.Id(typeof(NetworkConfigurationWizardPage), typeof(SourceFileTask))]
    public class SourceFileTask : NodeTask<SevenModeSystem, ControllerContext> {
        private string filePath;
        private readonly ILog log = LogManager.GetLogger(typeof(SourceFileTask));  

        public SourceFileTask(string filePath) {
            this.filePath = filePath;
        }

        public override TaskResult Run(ControllerContext context) {
            try {
                // Passes filePath as the argument to the controller's source CLI command. The same
                // path appears in the log, the failure message and the Description.
                context.Service.System.InvokeCli("source", filePath);
                log.InfoFormat("Sourced {0} file on controller {1}", filePath, context);
                return TaskResult.Success();
            }
            catch (Exception e) {
                log.ErrorFormat("Unable to source file {0} on controller {1}: {2}", filePath, context, e);
                return TaskResult.Fail(ResourceStrings.SourceFileTask_UnableToSourceFile(filePath, context.Name));
            }
        }

        public override string Description {
            get { return ResourceStrings.SourceFileTask_Description(filePath); }
        }

        /// <summary>
        /// Gives a flat one-second estimate for the whole system rather than a per-node estimate
        /// like RebootTask's.
        /// </summary>
        public override TaskEstimate GetTaskEstimate(SevenModeSystem context) {
            return TaskEstimate.FromSeconds(1.0);
        }
    }
}
