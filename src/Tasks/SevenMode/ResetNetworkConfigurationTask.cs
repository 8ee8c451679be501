using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.UI;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.SevenMode
{
    /// <summary>
    /// Undoes an earlier pass of the network page: the port chosen then loses its address when
    /// another port is chosen now. The wizard first goes back to the address it found the controller
    /// on, since the address of an earlier pass may be the one taken away.
    /// </summary>
    [Task.Id(typeof(NetworkConfigurationWizardPage), typeof(ResetNetworkConfigurationTask))]
    public class ResetNetworkConfigurationTask : NodeTask<SevenModeSystem, ControllerContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly IControllerService _controllerService;

        public ResetNetworkConfigurationTask(IControllerService controllerService)
        {
            _controllerService = controllerService;
        }

        public override string Description
        {
            get { return ResourceStrings.ResetNetworkConfigurationTask_Description(); }
        }

        public override TaskResult Run(ControllerContext node)
        {
            if (node.Service.HostName != node.Info.Address.ToString())
            {
                _log.InfoFormat("Connecting to controller {0} at {1}", node, node.Info.Address);
                node.Service = _controllerService.Connect7MAsRoot(node.Info.Address, node.Info.Password);
            }

            var previous = node.Config.PreviouslyConfiguredInterface;
            if (!string.IsNullOrEmpty(previous) && previous != node.Config.ConfiguredInterface)
            {
                _log.InfoFormat("Clearing the address of port {0} on controller {1}", previous, node);
                node.Service.Net.ClearIPAddress(previous);
            }
            return TaskResult.Success();
        }

        public override TaskEstimate GetTaskEstimatePerNode(ControllerContext node)
        {
            return TaskEstimate.FromSeconds(1);
        }
    }
}
