/*
 * Drives a wizard page that collects host name, domain, password, subnet mask, gateway, DNS
 * servers and a data port and address for one controller or a pair, and writes them into each
 * controller's config data. On activation it copies stored config into the view, fills each
 * controller's interface list and starts a timer that re-reads interface state from each
 * controller's service every ten seconds. On Next it stops the timer, saves the view's fields and
 * runs a networking task runner through the view, restarting the timer if that run fails. Back
 * only stops the timer. Address and port checks compare the chosen address against the interfaces
 * last read from every node.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Model.Validation;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.Tasks;
using DataONTAP.SystemSetup.Wizard.UI;
using WinDHCP.Library;
using log4net;

namespace DataONTAP.SystemSetup.UI
{
    public class NetworkConfigurationPresenter : IWizardPageViewModel
    {
        /// <summary>
        /// Logger named after the declaring type; it is used only to warn when an interface refresh
        /// fails.
        /// </summary>
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Period handed to the timer, so interface lists are re-read every 10 seconds while the
        /// page is active.
        /// </summary>
        private readonly TimeSpan _interfaceCheckPeriod = TimeSpan.FromSeconds(10);

        private readonly ISystemSetupWizardModel _wizardModel;
        private readonly INetworkConfigurationView _view;
        private SevenModeSetupWorkflow _workflow = new SevenModeSetupWorkflow();
        private readonly ITimer _timer;

        /// <summary>
        /// Creates its own SequentialTimer and a page bound to this presenter, so the view and the
        /// presenter hold references to each other.
        /// </summary>
        public NetworkConfigurationPresenter(ISystemSetupWizardModel wizardModel)
        {
            _wizardModel = wizardModel;
            _timer = new SequentialTimer();
            _view = new NetworkConfigurationWizardPage(this);
        }

        /// <summary>
        /// Takes the view and timer from the caller instead of creating them here; no page is
        /// built.
        /// </summary>
        public NetworkConfigurationPresenter(ISystemSetupWizardModel wizardModel, INetworkConfigurationView view, ITimer timer)
        {
            _wizardModel = wizardModel;
            _view = view;
            _timer = timer;
        }

        public WizardPage GetWizardPage()
        {
            // The cast assumes the view is a WizardPage; any other view type makes this throw
            // InvalidCastException.
            return (WizardPage)_view;
        }

        /// <summary>
        /// Reads and writes the page's own flag, so presenter and page always report the same
        /// value.
        /// </summary>
        public virtual bool WasActivated
        {
            get
            {
                return GetWizardPage().WasActivated;
            }
            set
            {
                GetWizardPage().WasActivated = value;
            }
        }

        /// <summary>
        /// Starts one background worker per node, so the callback runs once per node, with no order
        /// between nodes.
        /// </summary>
        public void QueryControllerNetworkPortStatus(RunWorkerCompletedEventHandler callback)
        {
            foreach (var controller in _wizardModel.SevenModeControllers.Nodes)
            {
                QueryNetworkPortStatus(controller, callback);
            }
        }

        private void QueryNetworkPortStatus(ControllerContext controller, RunWorkerCompletedEventHandler callback)
        {
            var worker = new BackgroundWorker();
            worker.RunWorkerCompleted += callback;
            // Runs on a thread-pool thread; the completed callback gets a PortStatusQueryResult
            // pairing the node's info with its port map.
            worker.DoWork += (object sender, DoWorkEventArgs e) =>
            {
                try
                {
                    var ctrl = controller.Info;
                    var res = controller.Service.Net.GetPortConnectionStatuses();
                    e.Result = new PortStatusQueryResult(ctrl, res);
                }
                catch (Exception)
                {
                    e.Result = new PortStatusQueryResult(controller.Info, new Dictionary<string, bool>());
                    // The exception is rethrown, so BackgroundWorker hands it to the callback as
                    // Error; reading Result while Error is set throws TargetInvocationException.
                    throw;
                }
            };
            worker.RunWorkerAsync();
        }

        public bool IsHaPairConfig()
        {
            return _wizardModel.IsHaPairConfig();
        }

        public string GetController1SerialNumber()
        {
            // Assumes at least one node is present.
            return _wizardModel.SevenModeControllers.Nodes[0].Info.SerialNumber;
        }

        public string GetController2SerialNumber()
        {
            // Assumes a second node exists, which holds only for a pair.
            return _wizardModel.SevenModeControllers.Nodes[1].Info.SerialNumber;
        }

        //-1 represents a controller which doesn't exist in the current pair
        public int GetIndexOf(ControllerInfo controller)
        {
            for(int i = 0; i < _wizardModel.SevenModeControllers.Nodes.Count; i++)
            {
                if (controller.SerialNumber.Equals(_wizardModel.SevenModeControllers.Nodes[i].Info.SerialNumber))
                {
                    return i;
                }
            }
            //if the controller is not found it is not associated with this cluster.
            return -1;
        }

        public TextValidator OntapPasswordValidator
        {
            get { return _wizardModel.OntapPasswordValidator; }
        }

        public TextValidator HostNameValidator
        {
            get { return _wizardModel.HostNameValidator; }
        }

        public TextValidator DomainNameValidator
        {
            get { return _wizardModel.DomainNameValidator; }
        }

        /// <summary>
        /// Stops the timer before saving so no periodic refresh runs while the networking tasks
        /// execute. The 8.1 flag is true only when major is 8 and minor is 1: version 8.1 gives
        /// true, while 8.2 and 9.1 give false. On failure the timer is restarted so the page keeps
        /// refreshing; the return value tells the wizard whether to move on.
        /// </summary>
        public bool WizardNext()
        {
            _timer.Stop();
            SaveConfigurationData();
            bool run8_1branchCfg = _wizardModel.SevenModeControllers.PrimaryNode.Info.Version.Major == 8
                && _wizardModel.SevenModeControllers.PrimaryNode.Info.Version.Minor == 1;
            
            TaskRunner<SevenModeSystem> networkingRunner = _workflow.CreateNetworkingTaskRunner(IsHaPairConfig(), run8_1branchCfg);
            bool success = _view.Run(networkingRunner, _wizardModel.SevenModeControllers, "Network Configuration");

            if (!success)
            {
                StartTimer();
            }
            return success;
        }

        private void StartTimer()
        {
            _timer.Start(LoadNetInterfaces, _interfaceCheckPeriod);
        }

        void SaveConfigurationData()
        {
            ControllerConfigData primaryConfig = _wizardModel.SevenModeControllers.Nodes[0].Config;
            SaveConfigurationDataTo(primaryConfig, _view.System1Name, _view.System1DataAddress, _view.System1SelectedInterface);

            if (IsHaPairConfig())
            {
                ControllerConfigData secondaryConfig = _wizardModel.SevenModeControllers.SecondaryNode.Config;
                SaveConfigurationDataTo(secondaryConfig, _view.System2Name, _view.System2DataAddress, _view.System2SelectedInterface);

                primaryConfig.PartnerDataAddress[primaryConfig.ConfiguredInterface] = secondaryConfig.DataAddress[secondaryConfig.ConfiguredInterface];
                secondaryConfig.PartnerDataAddress[secondaryConfig.ConfiguredInterface] = primaryConfig.DataAddress[primaryConfig.ConfiguredInterface];
            }
        }

        /// <summary>
        /// Domain, password, subnet mask, gateway and DNS come from the shared view fields for both
        /// nodes; only name, address and interface differ. The data address is also stored as the
        /// management address. dataInterface must be non-null because its Name keys the data maps.
        /// </summary>
        void SaveConfigurationDataTo(ControllerConfigData controllerConfig, string systemName, IPAddress dataAddress,
                                             SimpleInterface dataInterface)
        {
            controllerConfig.SystemName = systemName;
            controllerConfig.DnsDomainName = _view.DomainName;
            controllerConfig.NewPassword = _view.Password;
            controllerConfig.MgmtAddress = dataAddress;
            controllerConfig.MgmtSubnetMask = _view.DataSubnetMask;
            controllerConfig.MgmtDefaultGateway = _view.DataDefaultGateway;
            controllerConfig.DnsServers.Clear();
            // The primary DNS entry is always added, even when null; the secondary is added only
            // when not null or empty.
            controllerConfig.DnsServers.Add(_view.PrimaryDns);
            if (!IPAddressUtils.IsNullOrEmpty(_view.SecondaryDns))
            {
                controllerConfig.DnsServers.Add(_view.SecondaryDns);
            }
            // Remembers the old interface before it is cleared, and only when one was set, so an
            // empty value never overwrites an earlier one.
            if (!string.IsNullOrEmpty(controllerConfig.ConfiguredInterface))
            {
                controllerConfig.PreviouslyConfiguredInterface = controllerConfig.ConfiguredInterface;
            }
            // Clearing both maps leaves exactly one entry each, keyed by the newly chosen
            // interface.
            controllerConfig.DataAddress.Clear();
            controllerConfig.DataSubnet.Clear();
            controllerConfig.ConfiguredInterface = null;
            controllerConfig.DataAddress[dataInterface.Name] = dataAddress;
            controllerConfig.DataSubnet[dataInterface.Name] = _view.DataSubnetMask;
            controllerConfig.ConfiguredInterface = dataInterface.Name;
            controllerConfig.DataDefaultGateway = _view.DataDefaultGateway;
        }

        internal string GetPassword()
        {
            return _wizardModel.SevenModeControllers.PrimaryNode.Info.Password;
        }

        /// <summary>
        /// Order matters: the view is filled first, then FQDNs are built from the filled names,
        /// then refreshing starts.
        /// </summary>
        public void SetActive(CancelEventArgs cancelEventArgs)
        {
            PopulateView();
            UpdateNameInfo();
            StartTimer();
        }

        /// <summary>
        /// Returns the configured interface if it is present and up, otherwise the first up
        /// interface, otherwise null. Example: configured e0a is down while e0b is up, so e0b is
        /// returned.
        /// </summary>
        private SimpleInterface GetConfiguredOrDefaultInterface(INetworkInterfaceViewList networkInterfaceViewList, string configuredInterface)
        {
            SimpleInterface iface = (from i in networkInterfaceViewList where i.Name == configuredInterface select i).FirstOrDefault();

            if (iface != null && iface.Up)
            {
                return iface;
            }
            else
            {
                return (from i in networkInterfaceViewList where i.Up select i).FirstOrDefault();
            }
        }

        void PopulateView()
        {
            _view.System1SerialNumber = _wizardModel.SevenModeControllers.PrimaryNode.Info.SerialNumber;
            // Both password boxes get the stored new password so the confirmation starts out
            // matching.
            _view.Password = _wizardModel.SevenModeControllers.PrimaryNode.Config.NewPassword;
            _view.ConfirmPassword = _wizardModel.SevenModeControllers.PrimaryNode.Config.NewPassword;
            _view.System1Name = _wizardModel.SevenModeControllers.PrimaryNode.Config.SystemName;
            _view.DomainName = _wizardModel.SevenModeControllers.PrimaryNode.Config.DnsDomainName;
            _view.System1DataAddress = _wizardModel.SevenModeControllers.PrimaryNode.Config.MgmtAddress;
            _view.DataDefaultGateway = _wizardModel.SevenModeControllers.PrimaryNode.Config.MgmtDefaultGateway;
            _view.DataSubnetMask = _wizardModel.SevenModeControllers.PrimaryNode.Config.MgmtSubnetMask;
            // A null DNS list is treated as empty, so missing entries become null fields in the
            // view.
            List<IPAddress> dnsList = _wizardModel.SevenModeControllers.PrimaryNode.Config.DnsServers ?? new List<IPAddress>();
            _view.PrimaryDns = dnsList.Count > 0 ? dnsList[0] : null;
            _view.SecondaryDns = dnsList.Count > 1 ? dnsList[1] : null;
            _view.System1SelectedInterface = PopulateInterfaces(_wizardModel.SevenModeControllers.PrimaryNode,
                                                                          _view.System1NetworkInterfaces);

            // Secondary fields are filled only for a two-node cluster; otherwise the pair controls
            // are hidden.
            if (_wizardModel.SevenModeControllers.IsTwoNodeCluster)
            {
                _view.System2Name = _wizardModel.SevenModeControllers.SecondaryNode.Config.SystemName;
                _view.System2SerialNumber = _wizardModel.SevenModeControllers.SecondaryNode.Info.SerialNumber;
                _view.System2DataAddress = _wizardModel.SevenModeControllers.SecondaryNode.Config.MgmtAddress;
                _view.System2SelectedInterface = PopulateInterfaces(_wizardModel.SevenModeControllers.SecondaryNode,
                                                                              _view.System2NetworkInterfaces);

                _view.ShowOrHideHaPairControls(true);
            }
            else
            {
                _view.ShowOrHideHaPairControls(false);
            }
        }

        private SimpleInterface PopulateInterfaces(ControllerContext controller, INetworkInterfaceViewList viewList)
        {
            // Loads the node's last known interfaces into the list, lets the UI process pending
            // messages, then picks the selection from the updated list.
            viewList.UpdateOrAdd(controller.Info.Interfaces);
            Application.DoEvents();
            return GetConfiguredOrDefaultInterface(viewList, controller.Config.ConfiguredInterface);
        }

        /// <summary>
        /// Timer callback: always refreshes Nodes[0], and Nodes[1] only when more than one node
        /// exists.
        /// </summary>
        internal void LoadNetInterfaces()
        {
            LoadNetInterfaces(_wizardModel.SevenModeControllers.Nodes[0], _view.System1NetworkInterfaces);

            if (_wizardModel.SevenModeControllers.Nodes.Count > 1)
            {
                LoadNetInterfaces(_wizardModel.SevenModeControllers.Nodes[1], _view.System2NetworkInterfaces);
            }
        }

        private void LoadNetInterfaces(ControllerContext context, INetworkInterfaceViewList interfaceList)
        {
            try
            {
                // Stores the fresh list on the node's info, which IsAddressInUseOnOtherPort and
                // PopulateInterfaces read later.
                context.Info.Interfaces = context.Service.Net.GetSimpleInterfaces();
                interfaceList.UpdateOrAdd(context.Info.Interfaces);
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so the node keeps its previous interface list
                // and the timer keeps running.
                _log.Warn("Unable to determine network interface state", ex);
            }
        }

        public void WizardBack()
        {
            // Stops refreshing without saving any of the view's fields.
            _timer.Stop();
        }

        public void UpdateNameInfo()
        {
            _view.System1Fqdn = CreateFqdn(_view.System1Name, _view.DomainName);
            // Computed even for a single node; an empty second name yields an empty FQDN.
            _view.System2Fqdn = CreateFqdn(_view.System2Name, _view.DomainName);
        }

        /// <summary>
        /// Example: ("filer1", "example.com") gives "filer1.example.com", ("filer1", "") gives
        /// "filer1", and a null or empty host name gives "".
        /// </summary>
        private string CreateFqdn(string hostName, string domainName)
        {
            if (string.IsNullOrEmpty(hostName))
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(domainName))
            {
                return hostName;
            }
            return string.Format("{0}.{1}", hostName, domainName);
        }

        /// <summary>
        /// Returns null when the selection is acceptable, otherwise a message; the other-port check
        /// runs first, so it wins when both apply.
        /// </summary>
        public string ValidateAddressAndPortSelection(SimpleInterface selectedInterface, IPAddress selectedAddress, int controllerIndex)
        {
            if (IsAddressInUseOnOtherPort(selectedInterface, selectedAddress, controllerIndex))
            {
                return "address is already in use by another port";
            }
            if (IsAnotherAddressInUseOnPort(selectedInterface, selectedAddress, controllerIndex))
            {
                return String.Format("Address {0} is in use on this port. Enter address {0} for this port or select another port.", selectedInterface.IPv4Address);
            }

            return null;

        }

        public bool IsAnotherAddressInUseOnPort(SimpleInterface selectedInterface, IPAddress selectedAddress, int controllerIndex)
        {
            if (selectedInterface == null)
            {
                return false;
            }
            var address = _wizardModel.SevenModeControllers.Nodes[controllerIndex].Info.Address;
            if(address == null)
            {
                return false;
            }
            return address.Equals(selectedInterface.IPv4Address) && !address.Equals(selectedAddress);
        }

        public bool IsAddressInUseOnOtherPort(SimpleInterface selectedInterface, IPAddress selectedAddress, int controllerIndex)
        {
            return !(selectedAddress == null || selectedInterface == null) && (from ctx in _wizardModel.SevenModeControllers.Nodes
                         from iface in ctx.Info.Interfaces
                         select new { ctx, iface }
                             into a
                             where selectedAddress.Equals(a.iface.IPv4Address)
                                   && !(selectedInterface.Name == a.iface.Name && (object)a.ctx == (object)_wizardModel.SevenModeControllers.Nodes[controllerIndex])
                             select a.ctx).Any();
        }

    }

    /// <summary>
    /// Holds one node's port-status answer for the worker callback.
    /// </summary>
    internal class PortStatusQueryResult
    {
        internal ControllerInfo Controller { get; private set; }
        internal IDictionary<string, bool> PortStatusMap { get; private set; }

        internal PortStatusQueryResult(ControllerInfo controller, IDictionary<string, bool> map)
        {
            Controller = controller;
            // Copies the map so later changes to the source do not reach this result; a null map
            // throws ArgumentNullException.
            PortStatusMap = new Dictionary<string, bool>(map);
        }
    }
}
