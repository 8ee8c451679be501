/*
 * Reconnects to each controller at its configured management address with the stored password,
 * replacing the context's connection. Failing to connect there fails the task. Once connected, it
 * pings each configured DNS server from the controller. Each server that does not answer adds a
 * warning to an otherwise successful result, so DNS trouble never fails the task.
 */
using System.Linq;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.UI;
using GaldaLor.Ontapi;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.SevenMode
{
    /// <summary>
    /// Checks the applied network settings: the controller must answer at its new address with the
    /// new password, and should reach its DNS servers. The wizard then talks to the new address.
    /// </summary>
    [Task.Id(typeof(NetworkConfigurationWizardPage), typeof(ValidateNetworkSettingsTask))]
    public class ValidateNetworkSettingsTask : NodeTask<SevenModeSystem, ControllerContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly IControllerService _controllerService;

        public ValidateNetworkSettingsTask(IControllerService controllerService)
        {
            _controllerService = controllerService;
        }

        public override string Description
        {
            get { return ResourceStrings.ValidateNetworkSettingsTask_Description(); }
        }

        public override TaskResult Run(ControllerContext node)
        {
            var config = node.Config;
            try
            {
                // The connection is replaced only when Connect7MAsRoot returns. On failure the
                // context keeps its previous connection.
                node.Service = _controllerService.Connect7MAsRoot(config.MgmtAddress, node.Info.Password);
            }
            catch (NaException e)
            {
                _log.ErrorFormat("Controller {0} does not answer at {1}: {2}", node, config.MgmtAddress, e.Message);
                // The failure text takes the form "name: error (address)", so the address that did
                // not answer is visible.
                return TaskResult.Fail(string.Format("{0}: {1} ({2})", node.Name, e.Message, config.MgmtAddress));
            }

            var result = TaskResult.Success();
            // Null entries in the DNS list are skipped, so unset servers are not pinged.
            foreach (var dns in config.DnsServers.Where(dns => dns != null))
            {
                // The ping goes out from the controller over the new connection, so it tests the
                // controller's own reach to the server.
                if (!node.Service.Net.TryPing(dns.ToString()))
                {
                    _log.WarnFormat("Controller {0} cannot reach DNS server {1}", node, dns);
                    result.AddWarning(ResourceStrings.ValidateNetworkSettingsTask_UnableToReachDNSServer(dns));
                }
            }
            return result;
        }

        public override TaskEstimate GetTaskEstimatePerNode(ControllerContext node)
        {
            return TaskEstimate.FromSeconds(3);
        }
    }
}
