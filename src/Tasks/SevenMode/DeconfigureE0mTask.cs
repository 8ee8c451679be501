/*
 * Clears the IP address of the e0M port on a controller when its configuration asks for it, then
 * saves the active network configuration and lowers the request flag. A controller API error is
 * logged and returned as a warning rather than a failure. The per-node estimate counts no work
 * when the flag is down.
 */
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.UI;
using GaldaLor.Ontapi;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.SevenMode
{
    /// <summary>
    /// Takes away the address the wizard gave the management port for discovery, once the
    /// controller has its own address.
    /// </summary>
    [Task.Id(typeof(StorageConfigurationWizardPage), typeof(DeconfigureE0mTask))]
    public class DeconfigureE0mTask : NodeTask<SevenModeSystem, ControllerContext>
    {
        public const string ManagementPort = "e0M";

        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override string Description
        {
            get { return ResourceStrings.DeconfigureE0mTask_Description(); }
        }

        public override TaskResult Run(ControllerContext node)
        {
            // One flag gates both Run and the estimate, so when it is down nothing is sent to the
            // controller.
            if (!node.Config.ShouldClearE0mIP)
            {
                return TaskResult.Success();
            }
            try
            {
                node.Service.Net.ClearIPAddress(ManagementPort);
                node.Service.Net.SaveActiveConfig();
                // The flag is lowered only after the save succeeds. A throw from either call
                // leaves it set, so the next run tries again.
                node.Config.ShouldClearE0mIP = false;
                return TaskResult.Success();
            }
            catch (NaException e)
            {
                _log.WarnFormat("Unable to clear the address of {0} on controller {1}: {2}", ManagementPort, node, e.Message);
                // A warning lets the run go on, since the controller already has its own address.
                return TaskResult.Warn(e.Message);
            }
        }

        public override TaskEstimate GetTaskEstimatePerNode(ControllerContext node)
        {
            return node.Config.ShouldClearE0mIP ? TaskEstimate.FromSeconds(1) : TaskEstimate.NotRequiredEstimate();
        }
    }
}
