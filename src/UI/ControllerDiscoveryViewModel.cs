/*
 * Drives controller discovery for one wizard page by serving DHCP on a chosen network interface,
 * scanning an address range through a discovery service, or both. The page calls UpdateScanRange
 * or ConfigureAndStartDhcpServer. Each leased address, and each hit from the batch scan, is routed
 * to HandleControllerDiscovered, which filters and deduplicates controllers into a shared
 * dictionary and raises ControllerFound. Discovery ends through HandleDiscoveryComplete, which is
 * reached by a timer timeout, a DHCP error, a refused setup, or the service's own completion
 * event. It stops everything and raises DiscoveryComplete. SelectControllers then copies the
 * chosen primary controller and its partner into the wizard model.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Threading;
using log4net;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.ViewModel;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.Tasks;
using DataONTAP.SystemSetup.Wizard.UI;
using WinDHCP.Library;
using GaldaLor.Ontapi;

namespace DataONTAP.SystemSetup.UI
{
    public class ControllerDiscoveryViewModel : IWizardPageViewModel
    {
        /// <summary>
        /// Compared with the error code of the socket exception nested inside a connection failure,
        /// to treat that failure as an attempt to reach a broadcast address.
        /// </summary>
        private const int BAD_IP_SOCKET_ERROR = 10049;

        /// <summary>
        /// Passed to MacBasedAccessControlFilter, so the DHCP server only answers clients that this
        /// filter accepts.
        /// </summary>
        private readonly byte[] GALDALOR_MAC_PREFIX = new byte[] { 0x00, 0xa0, 0x98, 0x00, 0x00, 0x00 };
        private readonly ILog _log = LogManager.GetLogger(typeof(ControllerDiscoveryViewModel));
        private readonly Properties.Settings _appSettings = Properties.Settings.Default;
        /// <summary>
        /// Holds discovered controllers keyed by address. It is filled from DHCP callbacks and the
        /// discovery worker thread, so reads and writes that must stay consistent lock on the
        /// dictionary itself. It never holds two entries with the same address or the same serial
        /// number.
        /// </summary>
        private readonly Dictionary<IPAddress, ControllerInfo> _discoveredControllers = new Dictionary<IPAddress, ControllerInfo>();

        /// <summary>
        /// Raised outside the lock once a controller has been added to _discoveredControllers.
        /// </summary>
        public event ControllerFoundDelegate ControllerFound;
        public event Action<object, EventArgs> DiscoveryComplete;

        private Model.ISystemSetupWizardModel _wizardModel;
        private IControllerDiscoveryWizardPage _view;
        private IDhcpServer _dhcpServer;
        private readonly IControllerDiscoveryService _discoverySvc;
        /// <summary>
        /// Created in RegisterEvents. Ticks update the remaining-time status, and completion ends
        /// discovery as a timeout.
        /// </summary>
        private ICountDownTimer _discoveryTimer;

        /// <summary>
        /// Build the task runners that WizardNext hands to the view.
        /// </summary>
        private ClusterSetupWorkflow _clusterSetupWorkflow = new ClusterSetupWorkflow();
        private SevenModeSetupWorkflow _sevenModeSetupWorkflow = new SevenModeSetupWorkflow();

        /// <summary>
        /// Builds concrete collaborators: the page view, a DHCP server with MAC filtering, and a
        /// service that combines HTTP and SNMP discovery with ping.
        /// </summary>
        public ControllerDiscoveryViewModel(Model.ISystemSetupWizardModel wizardModel)
        {
            _wizardModel = wizardModel;
            _view = new ControllerDiscoveryWizardPage(this);
            _dhcpServer = new DhcpServer {
                AccessControl = new MacBasedAccessControlFilter(GALDALOR_MAC_PREFIX)
            };
            
            _discoverySvc = new ControllerDiscoveryService(
               MultipleDiscoveryEngine.HttpAndSnmpDiscoveryEngine(),
               new PingService());

            RegisterEvents();
        }

        /// <summary>
        /// Takes every collaborator from the caller, so the view, DHCP server and discovery service
        /// can be substituted.
        /// </summary>
        public ControllerDiscoveryViewModel(Model.ISystemSetupWizardModel wizardModel, IControllerDiscoveryWizardPage view, IDhcpServer  server, IControllerDiscoveryService discoveryService)
        {
            _wizardModel = wizardModel; 
            _view = view; 
            _dhcpServer = server;
            _discoverySvc = discoveryService;
                
            RegisterEvents();
        }

        /// <summary>
        /// Both constructors end here. The DHCP error handler stays attached for the object's
        /// lifetime, unlike AddressAssigned, which is attached only while the server runs.
        /// </summary>
        private void RegisterEvents()
        {
            _dhcpServer.DhcpExceptionOccured += DhcpExceptionOccured;
            
            _discoveryTimer = new CountDownTimer();
            // Tick fires every 10 seconds to refresh the countdown text. The overall timeout is
            // set separately in StartDhcpServer.
            _discoveryTimer.Period = TimeSpan.FromSeconds(10);
            _discoveryTimer.Completed += DiscoveryTimeoutElapsed;
            _discoveryTimer.Tick += ShowDiscoveryTimeRemaining;
        }
            
        /// <summary>
        /// Ignores ticks once discovery has stopped, so a late tick cannot overwrite the final
        /// status.
        /// </summary>
        internal void ShowDiscoveryTimeRemaining(TimeSpan remaining)
        {
            if (!IsDiscoveryRunning)
            {
                return;
            }

            // Rounds up to whole minutes. For example, 90 s gives 1.5, rounded to 2, shown as "2
            // minutes remaining", while 45 s gives 0.75, rounded to 1, which is not above 1 and is
            // shown as "< 1 minute remaining".
            double minutesLeft = Math.Ceiling(remaining.TotalMinutes);
            string remainingStatus = (minutesLeft > 1) ?
                minutesLeft.ToString(CultureInfo.InvariantCulture) + " minutes remaining" :
                "< 1 minute remaining";

            _view.UpdateStatus("Searching for controllers; " + remainingStatus);
        }

        /// <summary>
        /// A DHCP failure stops all discovery (DHCP, scan and timer) before the error is shown.
        /// </summary>
        private void DhcpExceptionOccured(object sender, Exception exception)
        {
            _log.Warn("An error occurred serving DHCP addresses. Stopping discovery.");
            HandleDiscoveryComplete(this, new EventArgs());
            _view.ShowDhcpError(exception);
        }

        /// <summary>
        /// The timeout message appears only when nothing was found. A timeout after finding
        /// controllers just completes silently.
        /// </summary>
        private void DiscoveryTimeoutElapsed()
        {
            HandleDiscoveryComplete(this, new EventArgs());
            if (!_discoveredControllers.Any())
            {
                _view.ShowDiscoverTimeout();
            }
        }

        /// <summary>
        /// Chooses the cluster flow when the wizard model already has cluster nodes, otherwise the
        /// 7-Mode flow, and returns whatever the view's Run returns.
        /// </summary>
        public bool WizardNext()
        {
            _view.UpdateStatus(string.Empty);

            if (IsClusterSelected)
            {
                TaskRunner<ClusterContext> clusterSetupFlow = _clusterSetupWorkflow.CreateDiscoveryFlow();
                return _view.Run(clusterSetupFlow, _wizardModel.ClusterNodes); 
            }
            else
            {
                TaskRunner<SevenModeSystem> sevenModeSetupFlow = _sevenModeSetupWorkflow.CreateDiscoveryFlow();
                return _view.Run(sevenModeSetupFlow, _wizardModel.SevenModeControllers); 
            }

        }

        public IPAddress ScanIpRangeStart { get; set; }

        public IPAddress ScanIpRangeEnd { get; set; }

        public WizardPage GetWizardPage()
        {
            // The cast requires the view to be a WizardPage.
            return (WizardPage)_view;
        }

        public IPAddress PrimaryControllerIp { get; set; }

        /// <summary>
        /// Stored on the page, not on the view model.
        /// </summary>
        public virtual bool WasActivated {
            get {
                return this.GetWizardPage().WasActivated;
            }
            set {
                this.GetWizardPage().WasActivated = value;
            }
        }

        public bool IsDiscoveryRunning { get; internal set; }

        /// <summary>
        /// Depends only on whether cluster nodes have been added to the wizard model, so it becomes
        /// true after SelectControllers adds a clustered controller.
        /// </summary>
        public bool IsClusterSelected
        {
            get
            {
                return _wizardModel.ClusterNodes.HasNodes;
            }
        }

        public ICollection<NetworkInterface> GetAvailableNetworkInterfaces()
        {
            return NetworkInterfaceUtils.GetAllEthernetAnd80211NetworkInterfaces();
        }

        public NetworkInterface GetDefaultInterfaceForDhcpServer()
        {
            var nics = new List<NetworkInterface>(GetAvailableNetworkInterfaces());

            // Ordinal sort gives a stable, culture-independent order. Index 0 is the fallback.
            nics.Sort((a, b) => String.Compare(a.Name, b.Name, StringComparison.Ordinal));
            NetworkInterface firstNIC = nics[0];

            // Walks backwards so the last assignment is the lowest-index name starting with "Local
            // Area Connection". For example, from sorted "Local Area Connection", "Local Area
            // Connection 2", "Wi-Fi", the result is "Local Area Connection".
            for(int i = nics.Count-1; i >=0; --i) {
                if (nics[i].Name.StartsWith("Local Area Connection"))
                    firstNIC = (nics[i]);
            }
            return firstNIC;
        }

        /// <summary>
        /// Previews the range for the selected interface using its own mask. It does nothing when
        /// the interface is down or has no IPv4 address.
        /// </summary>
        public void UpdateScanRange()
        {
            NetworkInterface dhcpInterface = _view.SelectedInterface;
            if (dhcpInterface.OperationalStatus != OperationalStatus.Up)
            {
                return;
            }

            var ipInfo = dhcpInterface.GetIPv4Address();
            if (ipInfo == null)
            {
                return;
            }

            this.ScanIpRangeStart = IPAddressUtils.GetFirstAddressInSubnet(ipInfo.Address, ipInfo.IPv4Mask);
            this.ScanIpRangeEnd = IPAddressUtils.GetLastAddressInSubnet(this.ScanIpRangeStart, ipInfo.IPv4Mask);
            _view.SetDiscoveryRange(ScanIpRangeStart, ScanIpRangeEnd);
        }
        
        /// <summary>
        /// Sets IsDiscoveryRunning first so countdown ticks are shown. Every early exit goes
        /// through HandleDiscoveryComplete to reset that flag and stop the timer.
        /// </summary>
        public void ConfigureAndStartDhcpServer()
        {
            IsDiscoveryRunning = true;
            _view.UpdateStatus("Checking the interface status...");

            // Refresh re-reads the interface so a cable pulled since selection is detected.
            NetworkInterface dhcpInterface = _view.SelectedInterface.Refresh();
            if (dhcpInterface.OperationalStatus != OperationalStatus.Up)
            {
                _log.ErrorFormat("Interface {0} is no longer connected", dhcpInterface.Name);
                _view.DisplayError("The selected network interface is not connected. Connect to a network before discovery.");   
                HandleDiscoveryComplete(this, new EventArgs());
                return;
            }
            var ipInfo = dhcpInterface.GetIPv4Address();
            // A link-layer suffix marks an automatically assigned link-local address, which is
            // rejected like a missing address.
            if (ipInfo == null || ipInfo.SuffixOrigin == SuffixOrigin.LinkLayerAddress)
            {
                _log.ErrorFormat("Unable to determine valid IPv4 address for interface {0}", dhcpInterface.Name);
                _view.DisplayError("The selected network interface does not have a valid IP address. You may need to assign a static IPv4 address using Windows Control Panel.");
                HandleDiscoveryComplete(this, new EventArgs());
                return;
            }
            var dhcpMask = IPAddressUtils.BitwiseOr(ipInfo.IPv4Mask, IPAddressUtils.CLASS_C_SUBNET_MASK);
            this.ScanIpRangeStart = IPAddressUtils.GetFirstAddressInSubnet(ipInfo.Address, dhcpMask);
            this.ScanIpRangeEnd = IPAddressUtils.GetLastAddressInSubnet(this.ScanIpRangeStart, dhcpMask);
            _view.SetDiscoveryRange(ScanIpRangeStart, ScanIpRangeEnd);

            // With DHCP served, the scan repeats so newly leased controllers are found. When the
            // user opts to scan only, it runs one pass. Otherwise discovery is ended.
            if (IsItSafeToServeDhcpFrom(ipInfo))
            {
                ConfigureDhcpServer(dhcpInterface, ScanIpRangeStart, ScanIpRangeEnd, ipInfo.IPv4Mask);
                StartDhcpServer();
                StartSnmpDiscovery(true);
            }
            else if (_view.PromptDiscoverExistingDhcp())
            {
                _log.Info("Cannot safely serve DHCP on the selected interface; user chose to scan instead");
                _view.SelectSnmpDiscovery();
                StartSnmpDiscovery(false);
            }
            else
            {
                _log.Info("Cannot safely serve DHCP on the selected interface; user chose to cancel discovery");
                HandleDiscoveryComplete(this, new EventArgs());
            }
        }

        /// <summary>
        /// An interface address obtained from DHCP means another DHCP server is on that network, so
        /// serving would compete with it.
        /// </summary>
        private bool IsItSafeToServeDhcpFrom(UnicastIPAddressInformation addressInfo)
        {
            return addressInfo.SuffixOrigin != SuffixOrigin.OriginDhcp;
        }

        private void ConfigureDhcpServer(NetworkInterface dhcpInterface, IPAddress startAddress, IPAddress endAddress, IPAddress subnet)
        {
            DhcpServerSettings settings = new DhcpServerSettings {
                DhcpInterface = dhcpInterface,
                AutoConfigureAddresses = true,
                Subnet = subnet,
                StartAddress = startAddress,
                EndAddress = endAddress,
            };
            this._dhcpServer.Configure(settings);
        }

        private void StartDhcpServer()
        {
            // Attached before Start so no assignment is missed, and detached in StopDhcpServer.
            _dhcpServer.AddressAssigned += this.HandleAddressAssigned;
            // Start runs on a pool thread so the caller is not blocked. Start failures are only
            // displayed and do not end discovery; the timer still runs to its timeout.
            ThreadPool.QueueUserWorkItem((ignored) =>
                {
                    string errorMsg = "System Setup is unable to serve DHCP addresses. Details: {0}";
                    try
                    {
                        _dhcpServer.Start();
                    }
                    catch (SocketException se)
                    {
                        if (se.SocketErrorCode == SocketError.AccessDenied)
                        {
                            // This replacement text has no placeholder, so it is not formatted.
                            errorMsg = "System Setup is unable to serve DHCP addresses. Ensure that no other programs are serving DHCP or listening on port 67";
                        }
                        else
                        {
                            errorMsg = string.Format(errorMsg, se.Message);
                        }
                        _view.DisplayError(errorMsg);
                    }
                    catch (Exception ex)
                    {
                        errorMsg = string.Format(errorMsg, ex.Message);
                        _view.DisplayError(errorMsg);
                    }
                });
            // The timeout comes from settings in minutes, while the 10-second Period only paces
            // the ticks.
            _discoveryTimer.Start(TimeSpan.FromMinutes(_appSettings.DiscoveryTimeoutMins));
        }
        
        private void StopDhcpServer()
        {
            // Detached before Stop so no assignment is handled after shutdown.
            this._dhcpServer.AddressAssigned -= this.HandleAddressAssigned;
            _dhcpServer.Stop();
            IsDiscoveryRunning = false;
        }
        
        /// <summary>
        /// Polls the new address with doubling delays until the controller answers, the delay
        /// passes SnmpStartupTimeout, or DHCP stops. For example, with a timeout of 4000, it sleeps
        /// 500, 1000, 2000 and 4000 ms, making four attempts over 7.5 s.
        /// </summary>
        public void HandleAddressAssigned(object sender, AddressAssignedEventArgs e)
        {
            ControllerInfo info = null;
            for (int delay = 500; delay <= _appSettings.SnmpStartupTimeout && info == null && _dhcpServer.IsRunning; delay *= 2)
            {
                Util.Instance.ThreadSleep(TimeSpan.FromMilliseconds(delay));
                info = _discoverySvc.DiscoverController(e.IPAddress);
            }
            // Once discovery has stopped, results are dropped rather than reported after
            // completion.
            if (!_dhcpServer.IsRunning)
            {
                return;
            }
            
            if (info != null)
            {
                _log.InfoFormat("Device at {0} (MAC: {1}) is controller {2}", e.IPAddress, e.PhysicalAddress, info.SerialNumber);
                // Goes straight to the same filter used for scan results.
                HandleControllerDiscovered(this, new ControllerDiscoveredEventArgs(info));
            }
            else
            {
                _log.InfoFormat("Device at {0} (MAC: {1}) may be a service processor", e.IPAddress, e.PhysicalAddress);
            }
        }
        
        /// <summary>
        /// Resets both the internal list and both wizard model collections, so a later
        /// SelectControllers starts empty.
        /// </summary>
        internal void ClearDiscoveredControllers()
        {
            this.PrimaryControllerIp = null;
            this._discoveredControllers.Clear();
            _wizardModel.SevenModeControllers.Clear();
            _wizardModel.ClusterNodes.Clear();
        }
        
        /// <summary>
        /// Handlers are attached on each call and detached in StopSnmpScan, so calls must alternate
        /// or events are handled more than once.
        /// </summary>
        internal void StartSnmpDiscovery(bool repeat = false)
        {
            _view.UpdateStatus("Searching for controllers");

            _discoverySvc.ControllerDiscovered += HandleControllerDiscovered;
            _discoverySvc.DiscoveryComplete += HandleDiscoveryComplete;
            
            // A dedicated named thread runs the batch scan. Results arrive through the service
            // events on that thread.
            Thread thread = new Thread(() =>
            {
                _discoverySvc.StartBatchDiscovery(ScanIpRangeStart, ScanIpRangeEnd, repeat);
            });

            IsDiscoveryRunning = true;
            thread.Name = "DiscoveryWorker";
            thread.Start();
        }

        /// <summary>
        /// Runs on DHCP and scan threads. It drops controllers that have no model, an already seen
        /// address or serial, or an unsupported model (unless ShowUnsupportedModels is set), and
        /// also drops broadcast-address hits.
        /// </summary>
        internal void HandleControllerDiscovered(object sender, ControllerDiscoveredEventArgs args)
        {
            var controller = args.Controller;

            if (StringExtensionMethods.IsNullorWhitespace(controller.Model))
            {
                _log.InfoFormat("Ignoring controller at {0} because model information is missing. It may be a previously configured cluster",
                    controller.Address);
                return;
            }

            // This first check skips the slow InitControllerInfo call for known controllers. The
            // lock is released during that call.
            lock (_discoveredControllers)
            {
                if (_discoveredControllers.ContainsKey(controller.Address))
                {
                    _log.DebugFormat("Already discovered controller at {0}", controller.Address);
                    return;
                }
                
                if (_discoveredControllers.Values.Any(ci => controller.SerialNumber == ci.SerialNumber))
                {
                    _log.InfoFormat("Already discovered controller with serial number {0}", controller.SerialNumber);
                    return;
                }
            }

            if (_appSettings.ShowUnsupportedModels || controller.IsSupportedModel)
            {
                try
                {
                    // Other failures here are only logged. The controller is still added, possibly
                    // without a chassis id.
                    _wizardModel.InitControllerInfo(controller);
                }
                catch (NaAuthException)
                {
                    _log.WarnFormat("Unable to determine chassis id for controller {0}: " +
                        "authentication failed; the controller probably has a password that differs from the factory default",
                        controller.SerialNumber);
                }
                catch (NaConnectionException nex)
                {
                    if (IsBroadcastAddressException(nex))
                    {
                        _log.DebugFormat("IP address {0} appears to be a broadcast address", controller.Address);
                        return;
                    }
                    else
                    {
                        _log.WarnFormat("Unable to determine chassis id for controller {0}: {1}", controller.SerialNumber, nex);
                    }
                }
                catch (Exception ex)
                {
                    _log.WarnFormat("Unable to determine chassis id for controller {0}: {1}", controller.SerialNumber, ex);
                }

                // Rechecked under the lock because another thread may have added the same address
                // or serial while InitControllerInfo ran. Without this, Add could throw on a
                // duplicate key or the same serial could be listed twice.
                lock (_discoveredControllers)
                {
                    if (_discoveredControllers.ContainsKey(controller.Address))
                    {
                        _log.DebugFormat("Already discovered controller at {0}", controller.Address);
                        return;
                    }
                    if (_discoveredControllers.Values.Any(ci => ci.SerialNumber == controller.SerialNumber))
                    {
                        _log.DebugFormat("Already discovered controller with serial number {0}", controller.SerialNumber);
                        return;
                    }

                    // Add to discovered controllers
                    _discoveredControllers.Add(controller.Address, controller);
                    if (string.IsNullOrEmpty(controller.ChassisId))
                    {
                        _log.WarnFormat("Unable to determine chassis id for controller {0}; controller services may not be ready",
                            controller.SerialNumber);
                    }
                    else
                    {
                        _log.DebugFormat("Controller {0} has chassis id {1}", controller.SerialNumber, controller.ChassisId);
                    }
                }
                // Notify any subscribers of the view that new controller was found
                ControllerFound(controller);
            }
            else
            {
                _log.InfoFormat("Ignoring controller at {0} because model ({1}) is not supported by System Setup",
                    controller.Address, controller.Model);
            }
        }

        /// <summary>
        /// Unwraps the nested chain NaConnectionException, then WebException, then SocketException.
        /// Any missing link yields false.
        /// </summary>
        private static bool IsBroadcastAddressException(NaConnectionException cex)
        {
            WebException webEx = cex.InnerException as WebException;
            SocketException sockEx = null;
            if (webEx != null)
            {
                sockEx = webEx.InnerException as SocketException;
            }
            bool isAttemptToSendToBroadcastAddress =
                (sockEx != null && sockEx.ErrorCode == BAD_IP_SOCKET_ERROR);
            return isAttemptToSendToBroadcastAddress;
        }

        /// <summary>
        /// Shared end point for the timer, DHCP errors, refused setup and the service's completion
        /// event. It stops everything before notifying subscribers.
        /// </summary>
        void HandleDiscoveryComplete(object sender, EventArgs args)
        {
            const string completeStatus = "Discovery complete";
            StopDiscovery();
            _log.InfoFormat(completeStatus);
            _view.UpdateStatus(completeStatus);
            if (DiscoveryComplete != null)
                DiscoveryComplete(this, args);
        }

        /// <summary>
        /// Each stop step is isolated so a failure in one does not skip the other, and the running
        /// flag is cleared either way.
        /// </summary>
        public void StopDiscovery()
        {
            _discoveryTimer.Stop();
            _view.UpdateStatus(string.Empty);
            try
            {
                this.StopDhcpServer();
            }
            catch { /* Ignore errors in case DHCP server was not running */ }
            try
            {
                this.StopSnmpScan();
            }
            catch { /* Ignore errors in case SNMP search was not running */ }
            IsDiscoveryRunning = false;
        }

        internal void StopSnmpScan()
        {
            _discoverySvc.StopBatchDiscovery();
            _discoverySvc.ControllerDiscovered -= HandleControllerDiscovered;
            _discoverySvc.DiscoveryComplete -= HandleDiscoveryComplete;
            IsDiscoveryRunning = false;
        }
        
        public bool CheckPassword(string password)
        {
            return this._wizardModel.CheckPassword(password);
        }
        
        public void EnableReconfigurationUsingExistingPassword(string password)
        {
            this._wizardModel.EnableReconfigurationUsingExistingPassword(password);
        }

        /// <summary>
        /// PrimaryControllerIp must be a key in _discoveredControllers, or the indexer throws. The
        /// existing wizard nodes are kept when the primary serial matches and the secondary either
        /// matches the partner or both are absent. Otherwise both model collections are rebuilt
        /// from the primary and its partner.
        /// </summary>
        public void SelectControllers()
        {
            if (PrimaryControllerIp == null)
            {
                return;
            }
            
            // Determine if the controllers already in WizardModel were manually selected.
            // If any of the Address in the discovered controllers match
            // primaryController or partner, we know that the wizardModel is more
            // accurate than the selections we have made internally based on the
            // discovery workflow.
            ControllerInfo primaryController = _discoveredControllers[PrimaryControllerIp];
            // May be null when no partner was discovered. That case counts as a match only if the
            // model also has no secondary node.
            ControllerInfo partner = FindPartnerController();

            if (primaryController.IsClustered && _wizardModel.ClusterNodes.Nodes.Any())
            {
                bool isPrimarySameAsClusterNode =
                    _wizardModel.ClusterNodes.PrimaryNode.Info.SerialNumber == primaryController.SerialNumber;
                bool isSecondaryClusterNode =
                    partner == null && _wizardModel.ClusterNodes.SecondaryNode == null;
                bool isSecondarySameAsClusterNode =
                    partner != null && _wizardModel.ClusterNodes.SecondaryNode != null &&
                    _wizardModel.ClusterNodes.SecondaryNode.Info.SerialNumber == partner.SerialNumber;

                if (isPrimarySameAsClusterNode && (isSecondaryClusterNode || isSecondarySameAsClusterNode))
                {
                    // Don't blow away the nodes in wizardModel
                    return;
                }
            }

            _wizardModel.SevenModeControllers.Clear();
            _wizardModel.ClusterNodes.Clear();

            _wizardModel.AddController(_discoveredControllers[PrimaryControllerIp]);

            var secondController = FindPartnerController();
            if (secondController != null)
            {
                _wizardModel.AddController(secondController);
            }
        }

        /// <summary>
        /// Prefers a controller with the same chassis id at a different address. Without a chassis
        /// id, it falls back to a controller whose Name equals the primary's PartnerName. It
        /// returns null when neither is known or matched.
        /// </summary>
        private ControllerInfo FindPartnerController()
        {
            lock (_discoveredControllers)
            {
                var primaryController = _discoveredControllers[PrimaryControllerIp];
                if (!string.IsNullOrEmpty(primaryController.ChassisId))
                {
                    return _discoveredControllers.Values.FirstOrDefault(
                        ci => ci.ChassisId == primaryController.ChassisId && !ci.Address.Equals(primaryController.Address));
                }
                else if (!string.IsNullOrEmpty(primaryController.PartnerName))
                {
                    return _discoveredControllers.Values.FirstOrDefault(
                        partner => primaryController.PartnerName.Equals(partner.Name));
                }
            }
            return null;
        }

        internal bool AreSelectedSystemsFactoryFresh()
        {
            // All returns true for an empty 7-Mode list.
            return _wizardModel.SevenModeControllers.Nodes.All((c) => c.Info.IsFactoryFresh);
        }

        public delegate void ControllerFoundDelegate(ControllerInfo controller);
    }
}
