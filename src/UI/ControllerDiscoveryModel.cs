/*
 * Finds storage controllers on a local network in one of two ways: by serving DHCP on a chosen
 * interface and probing each device that takes a lease, or by a batch scan of an address range
 * through the discovery service. Results from both paths reach HandleControllerDiscovered, which
 * filters and validates each controller, records it in DiscoveredControllers and raises
 * ControllerFound. A countdown timer bounds the DHCP session. Timer expiry, a DHCP error or the
 * scan's own completion each call StopDiscovery, which stops the timer, the DHCP server and the
 * scan; DiscoveryComplete is then raised. Outward events are suppressed once the discovery service
 * reports HasToStop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Properties;
using DataONTAP.SystemSetup.Service;
using log4net;
using GaldaLor.Ontapi;
using WinDHCP.Library;

namespace DataONTAP.SystemSetup.UI
{
    public class ControllerDiscoveryModel : IControllerDiscoveryModel
    {
        /// <summary>
        /// IsBroadcastAddressException compares this with the error code of a SocketException
        /// nested two levels inside a connection failure.
        /// </summary>
        public const int BAD_IP_SOCKET_ERROR = 10049;

        /// <summary>
        /// Handed to the MacBasedAccessControlFilter of the DHCP server that the constructor builds
        /// when none is injected.
        /// </summary>
        private readonly byte[] NETAPP_MAC_PREFIX = new byte[] { 0x00, 0xA0, 0x98, 0x00, 0x00, 0x00 };

        private readonly ILog _log = LogManager.GetLogger(typeof (ControllerDiscoveryModel));
        private readonly Properties.Settings _appSettings = Properties.Settings.Default;
        private readonly ISystemSetupWizardModel _wizardModel;
        private readonly IDhcpServer _dhcpServer; 
        private readonly IControllerDiscoveryService _discoveryService;
        private readonly ICountDownTimer _discoveryTimer;
        private readonly IControllerDiscoveryValidator _validator;

        /// <summary>
        /// Controllers accepted so far, keyed by IP address. SkipDuplicates locks on this
        /// dictionary and also rejects a second entry with an equal serial number, so both
        /// addresses and serial numbers stay unique across concurrent DHCP and scan callbacks.
        /// </summary>
        public readonly Dictionary<IPAddress, ControllerInfo> DiscoveredControllers = new Dictionary<IPAddress, ControllerInfo>();

        public delegate void ControllerFoundDelegate(ControllerContextBase controller);
        public delegate void DiscoveryCompleteDelegate(bool error, string message);
        public delegate void DiscoveryMessageOccuredDelegate(string message);
        public delegate void DhcpExceptionOccuredDelegate(Exception exception);
        public delegate void TimeElapsedDelegate();
        public delegate void TimeRemainingDelegate(TimeSpan remaining);

        public event ControllerFoundDelegate ControllerFound;
        public event DiscoveryCompleteDelegate DiscoveryComplete;
        public event TimeRemainingDelegate TimeRemaining;
        public event DhcpExceptionOccuredDelegate DhcpExceptionOccured;
        public event TimeElapsedDelegate TimeElapsed;
        public event DiscoveryMessageOccuredDelegate DiscoveryMessage;

        /// <summary>
        /// Each collaborator left null is replaced by a default: a MAC-filtered DhcpServer, a
        /// service built on MultipleDiscoveryEngine.HttpAndSnmpDiscoveryEngine and a PingService, a
        /// CountDownTimer with a ten-second Period, and a validator bound to this model. Handlers
        /// are hooked last, once every field is set.
        /// </summary>
        public ControllerDiscoveryModel(ISystemSetupWizardModel wizardModel,
            IDhcpServer server = null,
            IControllerDiscoveryService discoveryService = null,
            ICountDownTimer discoveryTimer = null,
            IControllerDiscoveryValidator validator = null
            )
        {
            _wizardModel = wizardModel;
            _dhcpServer = server ?? new DhcpServer
                                     {
                                         AccessControl = new MacBasedAccessControlFilter(NETAPP_MAC_PREFIX)
                                     };
            _discoveryService = discoveryService ?? new ControllerDiscoveryService(MultipleDiscoveryEngine.HttpAndSnmpDiscoveryEngine(), new PingService());
            _discoveryTimer = discoveryTimer ?? new CountDownTimer
                                                    {
                                                        Period = TimeSpan.FromSeconds(10)
                                                    };
            _validator = validator ?? new ControllerDiscoveryValidator(this);
            
            RegisterEvents();
        }

        /// <summary>
        /// The constructor already calls this. Calling it again attaches each handler a second
        /// time, so every DHCP and timer event would be handled twice.
        /// </summary>
        public void RegisterEvents()
        {
            _dhcpServer.DhcpExceptionOccured += OnDhcpExceptionOccured;
            _dhcpServer.AddressAssigned += HandleAddressAssigned;
            _discoveryTimer.Completed += DiscoveryTimeoutElapsed;
            _discoveryTimer.Tick += DiscoveryTimeRemaining;
        }

        /// <summary>
        /// Forwards the timer's tick to TimeRemaining unless the discovery service has been told to
        /// stop, so listeners see no countdown after cancellation.
        /// </summary>
        public virtual void DiscoveryTimeRemaining(TimeSpan remaining)
        {
            TimeRemainingDelegate outer = TimeRemaining;
            if (outer != null)
            {
                if (_discoveryService.HasToStop)
                    return;

                outer(remaining);
            }
        }

        /// <summary>
        /// Runs when the discovery timer expires. It ends discovery and raises DiscoveryComplete,
        /// then raises TimeElapsed as well, but only if no controller was accepted. The whole
        /// method is skipped once HasToStop is set.
        /// </summary>
        public virtual void DiscoveryTimeoutElapsed()
        {
            if (_discoveryService.HasToStop)
                return;

            HandleDiscoveryComplete(this, new EventArgs());

            if (!DiscoveredControllers.Any())
            {
                TimeElapsedDelegate outer = TimeElapsed;
                if (outer != null) outer();
            }
        }
        
        /// <summary>
        /// Logs first. Unless a stop is already requested, it then shuts all discovery down through
        /// HandleDiscoveryComplete, which raises DiscoveryComplete with error false, and only then
        /// passes the exception to DhcpExceptionOccured.
        /// </summary>
        public virtual void OnDhcpExceptionOccured(object sender, Exception exception)
        {
            _log.Warn("An error occurred serving DHCP addresses. Stopping discovery.");

            if (_discoveryService.HasToStop)
                return;

            HandleDiscoveryComplete(this, new EventArgs());

            DhcpExceptionOccuredDelegate outer = DhcpExceptionOccured;
            if (outer != null) outer(exception);
        }
        
        /// <summary>
        /// Probes a freshly leased address after waits that double from 500 ms. It keeps trying
        /// while the wait stays within SnmpStartupTimeout, no controller has answered and the DHCP
        /// server still runs. With a timeout of 8000 that gives five tries, after 500, 1000, 2000,
        /// 4000 and 8000 ms, 15.5 s of sleep in all. A timeout below 500 gives no try at all. The
        /// loop runs on the thread that raised AddressAssigned.
        /// </summary>
        public virtual void HandleAddressAssigned(object sender, AddressAssignedEventArgs e)
        {
            ControllerInfo discovered = null;
            for (int i = 500; i <= _appSettings.SnmpStartupTimeout && discovered == null && _dhcpServer.IsRunning; i *= 2)
            {
                Util.Instance.ThreadSleep(TimeSpan.FromMilliseconds(i)); // Wait a bit; may need to wait until network interface activated
                discovered = _discoveryService.DiscoverController(e.IPAddress);
            }

            // Results are dropped if the DHCP server stopped meanwhile, so nothing is reported
            // after discovery ended.
            if (!_dhcpServer.IsRunning)
                return;

            // A device that takes a lease but never answers discovery is only logged.
            if (discovered != null)
            {
                _log.InfoFormat("Device at {0} (MAC: {1}) is controller {2}", e.IPAddress, e.PhysicalAddress, discovered.SerialNumber);
                HandleControllerDiscovered(this, new ControllerDiscoveredEventArgs(discovered));
            }
            else
            {
                _log.InfoFormat("Device at {0} (MAC: {1}) may be a service processor", e.IPAddress, e.PhysicalAddress);
            }
        }

        public bool DiscoveryHasToStop
        {
            get { return _discoveryService.HasToStop; }
        }

        /// <summary>
        /// Every start path sets this to true. StopDiscovery sets it to false, and so does
        /// StartDiscovery when it starts nothing.
        /// </summary>
        public bool IsDiscoveryRunning { get; set; }

        public ICollection<NetworkInterface> GetAvailableNetworkInterfaces()
        {
            return NetworkInterfaceUtils.GetAllEthernetAnd80211NetworkInterfaces();
        }

        public IControllerDiscoveryValidator Validator
        {
            get { return _validator; }
        }
        
        /// <summary>
        /// Sorts the interfaces by name with an ordinal comparison and picks the first name
        /// starting with "Local Area Connection". The loop walks backward, so its last assignment
        /// is the lowest-sorted match. For example, "Local Area Connection 2", "Wi-Fi" and "Local
        /// Area Connection" yield "Local Area Connection". With no match the first sorted interface
        /// is used. With no interfaces at all, nics[0] throws ArgumentOutOfRangeException.
        /// </summary>
        public virtual NetworkInterface GetDefaultInterfaceForDhcpServer()
        {
            var nics = new List<NetworkInterface>(GetAvailableNetworkInterfaces());
            // Sort NICs and return the first one that is named in the "Local Area Connection" plausible pattern
            nics.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.Ordinal));
            NetworkInterface selectedInterface = nics[0];
            for (int i = nics.Count - 1; i >= 0; i--)
            {
                if (nics[i].Name.StartsWith("Local Area Connection"))
                {
                    selectedInterface = nics[i];
                }
            }
            return selectedInterface;
        }

        /// <summary>
        /// Refreshes the interface and derives the range to serve and scan. If the interface is
        /// disconnected or lacks a usable IPv4 address, it reports through HandleDiscoveryFailure,
        /// which also stops discovery, and returns false with both outputs null.
        /// </summary>
        public virtual bool UpdateScanRange(NetworkInterface dhcpInterface, out IPAddress start, out IPAddress end)
        {
            start = null;
            end = null;

            NetworkInterfaceUtils.Refresh(dhcpInterface);

            if (dhcpInterface.OperationalStatus != OperationalStatus.Up)
            {
                _log.ErrorFormat("Interface {0} is no longer connected", dhcpInterface.Name);
                HandleDiscoveryFailure("The selected network interface is not connected. Connect to a network before discovery.");
                return false;
            }

            var interfaceAddress = NetworkInterfaceUtils.GetIPv4Address(dhcpInterface);
            if (interfaceAddress == null || interfaceAddress.SuffixOrigin == SuffixOrigin.LinkLayerAddress)
            {
                _log.ErrorFormat("Unable to determine valid IPv4 address for interface {0}", dhcpInterface.Name);
                HandleDiscoveryFailure(
                    "The selected network interface does not have a valid IP address. You may need to assign a static IPv4 address using Windows Control Panel.");
                return false;
            }

            // Ensure /24 or higher network mask for subnet scanning
            var scanMask = interfaceAddress.IPv4Mask.BitwiseOr(IPAddressUtils.CLASS_C_SUBNET_MASK);
            start = interfaceAddress.Address.GetFirstAddressInSubnet(scanMask);
            end = start.GetLastAddressInSubnet(scanMask);
            return true;
        }

        /// <summary>
        /// Serves DHCP and starts a repeating scan over start to end. When the address was
        /// DHCP-assigned, it starts nothing and returns false, leaving the caller to decide.
        /// </summary>
        public virtual bool ConfigureAndStartDhcpServerIfPossible(NetworkInterface dhcpInterface, IPAddress start, IPAddress end)
        {
            var interfaceAddress = NetworkInterfaceUtils.GetIPv4Address(dhcpInterface);
            // Start serving DHCP addresses only if there's no DHCP Server on the subnet
            if (interfaceAddress.SuffixOrigin != SuffixOrigin.OriginDhcp)
            {
                IsDiscoveryRunning = true;
                StartDhcpServer(dhcpInterface, start, end, interfaceAddress.IPv4Mask);
                StartSnmpDiscovery(start, end, true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starts no DHCP server. It only runs a single, non-repeating scan over the given range.
        /// </summary>
        public virtual void StartExistingDhcpServer(IPAddress start, IPAddress end)
        {
            _log.Info("Cannot safely serve DHCP on the selected interface; user chose to scan instead");
            IsDiscoveryRunning = true;
            StartSnmpDiscovery(start, end);
        }

        /// <summary>
        /// Queues the server start on the thread pool, so the caller returns at once. Start
        /// failures never reach the caller; they become DiscoveryMessage text instead. The
        /// discovery timer starts regardless, for DiscoveryTimeoutMins minutes, so discovery still
        /// ends by timeout after a failed start.
        /// </summary>
        public void StartDhcpServer(NetworkInterface dhcpInterface, IPAddress startAddress, IPAddress endAddress, IPAddress subnet)
        {
            var dhcpServerSettings = new DhcpServerSettings
                                         {
                                             DhcpInterface = dhcpInterface,
                                             AutoConfigureAddresses = true,
                                             Subnet = subnet,
                                             StartAddress = startAddress,
                                             EndAddress = endAddress
                                         };

            var ok = ThreadPool.QueueUserWorkItem((ignored) =>
                {
                    var message = "System Setup is unable to serve DHCP addresses. Details: {0}";
                    try
                    {
                        _dhcpServer.Start(dhcpServerSettings);
                    }
                    catch (SocketException e)
                    {
                        // Access denied gets a fixed hint about port 67, the DHCP server port. Any
                        // other socket error has its message put into the {0} placeholder.
                        message = e.SocketErrorCode == System.Net.Sockets.SocketError.AccessDenied
                                      ? "System Setup is unable to serve DHCP addresses. Ensure that no other programs are serving DHCP or listening on port 67"
                                      : String.Format(message, e.Message);
                        DiscoveryMessageOccuredDelegate outer = DiscoveryMessage;
                        if (outer != null) outer(message);
                    }
                    catch (Exception e)
                    {
                        message = String.Format(message, e.Message);
                        DiscoveryMessageOccuredDelegate outer = DiscoveryMessage;
                        if (outer != null) outer(message);
                    }
                });

            // Only the queueing can fail here. Errors inside the work item are reported by event
            // instead.
            if (!ok)
                throw new Exception("Thread pool could not start DHCP server on another thread");

            _discoveryTimer.Start(TimeSpan.FromMinutes(_appSettings.DiscoveryTimeoutMins));
        }

        /// <summary>
        /// Stops the server on a pool thread and returns immediately, so the server may still be
        /// running for a moment after this method returns.
        /// </summary>
        public virtual void StopDhcpServer()
        {
            var ok = ThreadPool.QueueUserWorkItem((ignored) =>
            {
                var message = "An unexpected exception occurred while stopping internal DHCP server. Details: {0}";
                try
                {
                    _dhcpServer.Stop();
                }
                catch (Exception e)
                {
                    message = String.Format(message, e.Message);
                    DiscoveryMessageOccuredDelegate outer = DiscoveryMessage;
                    if (outer != null) outer(message);
                }
            });

            if (!ok)
                throw new Exception("Thread pool could not stop DHCP server on another thread");
        }

        /// <summary>
        /// Forgets all accepted controllers and any selected system, so a new discovery can report
        /// the same addresses and serial numbers again.
        /// </summary>
        public virtual void ClearDiscoveredControllers()
        {
            DiscoveredControllers.Clear();
            _wizardModel.SevenModeSystem = null;
            _wizardModel.ClusterModeSystem = null;
        }

        /// <summary>
        /// Subscribes to the service's events before starting the background scan, so no early
        /// result is missed. Each call adds one more subscription and StopSnmpScan removes one, so
        /// starts and stops must be paired.
        /// </summary>
        public virtual void StartSnmpDiscovery(IPAddress start, IPAddress end, bool repeat = false)
        {
            _discoveryService.ControllerDiscovered += HandleControllerDiscovered;
            _discoveryService.DiscoveryComplete += HandleDiscoveryComplete;
            _discoveryService.StartBatchDiscoveryOnBackground(start, end, repeat);
            IsDiscoveryRunning = true;
        }

        /// <summary>
        /// Common sink for controllers from both the DHCP probes and the batch scan. It drops a
        /// controller that has no model, is already known, has an unsupported model unless
        /// ShowUnsupportedModels is set, or is neither cluster-mode nor factory-fresh unless
        /// Allow7ModeReconfiguration is set. Controllers that pass get a context and a node check
        /// before being recorded.
        /// </summary>
        public virtual void HandleControllerDiscovered(object sender, ControllerDiscoveredEventArgs args)
        {
            var controller = args.Controller;

            if (controller.Model.IsNullorWhitespace())
            {
                _log.InfoFormat("Ignoring controller at {0} because model information is missing. It may be a previously configured cluster",
                    controller.Address);
                return;
            }

            // Early check so a known controller is not contacted again. The check repeats under
            // the lock further down.
            if (SkipDuplicates(controller))
            {
                _log.InfoFormat("Ignoring duplicate controller {0} ({1})", controller.Address, controller.Model);
                return;
            }

            if (!_appSettings.ShowUnsupportedModels && !controller.IsSupportedModel)
            {
                _log.InfoFormat("Ignoring controller at {0} because model ({1}) is not supported by System Setup",
                    controller.Address, controller.Model);
                return;
            }

            if (!_appSettings.Allow7ModeReconfiguration && !controller.IsClusterMode && !controller.IsFactoryFresh)
            {
                _log.InfoFormat("Ignoring reconfiguring controller at {0} of model ({1})", controller.Address, controller.Model);
                return;
            }

            ControllerContextBase controllerContext = null;
            try
            {
                controllerContext = _wizardModel.CreateContext(controller);
                _validator.CheckNode(controllerContext);
            }
            catch (NaAuthException)
            {
                _log.WarnFormat("Unable to access controller {0}: authentication failed; the controller probably has a password that differs from the factory default",
                    controller.SerialNumber);
            }
            catch (NaConnectionException cex)
            {
                // Connection failures and other errors drop the controller without recording it,
                // so a later result for the same address is tried again.
                if (IsBroadcastAddressException(cex))
                {
                    _log.DebugFormat("IP address {0} appears to be a broadcast address", controller.Address);
                }
                else
                {
                    _log.WarnFormat("Unable to access controller {0}: {1}", controller.SerialNumber, cex);
                }
                return;
            }
            catch (Exception e)
            {
                _log.WarnFormat("Unable to access controller {0}: {1}", controller.SerialNumber, e);
                return;
            }
            
            // Checks and adds in one locked step. When two callbacks race for the same controller,
            // only the first adds it and goes on to raise ControllerFound.
            if (SkipDuplicates(controller, () => AddController(controller)))
            {
                return;             
            }

            ControllerFoundDelegate outer = ControllerFound;
            if (outer != null)
            {
                // Once a stop is requested the controller stays recorded but is not reported.
                if (_discoveryService.HasToStop)
                    return;

                outer(controllerContext);
            }
        }

        /// <summary>
        /// Runs only inside the lock in SkipDuplicates. Dictionary.Add would throw on an existing
        /// address, which the preceding check there rules out. The chassis id is only logged.
        /// </summary>
        private void AddController(ControllerInfo controller)
        {
            DiscoveredControllers.Add(controller.Address, controller);
            if (String.IsNullOrEmpty(controller.ChassisId))
            {
                _log.WarnFormat("Unable to determine chassis id for controller {0}; controller services may not be ready",
                                controller.SerialNumber);
            }
            else
            {
                _log.DebugFormat("Controller {0} has chassis id {1}", controller.SerialNumber, controller.ChassisId);
            }
        }

        /// <summary>
        /// Returns true when the address or the serial number is already recorded. Otherwise it
        /// runs the optional action while still holding the lock and returns false.
        /// </summary>
        private bool SkipDuplicates(ControllerInfo controller, Action action = null)
        {
            lock (DiscoveredControllers)
            {
                if (DiscoveredControllers.ContainsKey(controller.Address))
                {
                    _log.DebugFormat("Already discovered controller at {0}", controller.Address);
                    return true;
                }

                if (DiscoveredControllers.Values.Any((ci) => controller.SerialNumber == ci.SerialNumber ))
                {
                    _log.InfoFormat("Already discovered controller with serial number {0}", controller.SerialNumber);
                    return true;
                }

                if (action != null)
                {
                    action();
                }
            }
            return false;
        }

        /// <summary>
        /// Follows the NaConnectionException to its inner WebException and then to that one's inner
        /// SocketException. It returns true only if both layers exist and the socket code equals
        /// BAD_IP_SOCKET_ERROR; a missing layer yields false.
        /// </summary>
        private static bool IsBroadcastAddressException(NaConnectionException cex)
        {
            var webEx = cex.InnerException as System.Net.WebException;
            SocketException socketEx = null;
            if (webEx != null)
            {
                socketEx = webEx.InnerException as SocketException;
            }
            var broadcastAddress = (socketEx != null && socketEx.ErrorCode == BAD_IP_SOCKET_ERROR);
            return broadcastAddress;
        }

        /// <summary>
        /// Also handles the service's own DiscoveryComplete event. Everything is stopped first, so
        /// listeners of DiscoveryComplete see IsDiscoveryRunning as false.
        /// </summary>
        public void HandleDiscoveryComplete(object sender, EventArgs args)
        {
            StopDiscovery();
            DiscoveryCompleteDelegate outer = DiscoveryComplete;
            if (outer != null) outer(false, "Discovery complete");
        }

        /// <summary>
        /// Same as HandleDiscoveryComplete, but flags the outcome as an error and passes the
        /// message on.
        /// </summary>
        public void HandleDiscoveryFailure(string error)
        {
            StopDiscovery();
            DiscoveryCompleteDelegate outer = DiscoveryComplete;
            if (outer != null) outer(true, error);
        }

        /// <summary>
        /// Computes the scan range, then tries to serve DHCP on it. If the interface's address came
        /// from DHCP, it asks the user through dialog; a yes scans min to max instead.
        /// IsDiscoveryRunning is set up front and reset on each path that starts nothing.
        /// </summary>
        public virtual void StartDiscovery(NetworkInterface selectedInterface, IPAddress min, IPAddress max, Func<bool> dialog)
        {
            IsDiscoveryRunning = true;
            IPAddress start;
            IPAddress end;
            var ok = UpdateScanRange(selectedInterface, out start, out end);
            if (!ok)
            {
                IsDiscoveryRunning = false;
                return;
            }

            ok = ConfigureAndStartDhcpServerIfPossible(selectedInterface, start, end);
            if (ok) return;

            var scan = dialog();
            if (scan)
            {
                StartExistingDhcpServer(min, max);
                return;
            }

            IsDiscoveryRunning = false;
        }

        /// <summary>
        /// Scan-only start over the given range, with no DHCP server and no timer.
        /// </summary>
        public virtual void StartDiscovery(IPAddress min, IPAddress max)
        {
            IsDiscoveryRunning = true;
            StartSnmpDiscovery(min, max);
        }

        /// <summary>
        /// Stops the timer, then the DHCP server, then the scan. Exceptions from each stop are
        /// swallowed, so one failure does not prevent the next step, and IsDiscoveryRunning always
        /// ends false.
        /// </summary>
        public virtual void StopDiscovery()
        {
            _discoveryTimer.Stop();
            try
            {
                StopDhcpServer();
            }
            catch {} // Ignore failures
            try
            {
                StopSnmpScan();
            }
            catch {} // Ignore failures
            IsDiscoveryRunning = false;
        }

        /// <summary>
        /// Stops the batch and detaches the handlers that StartSnmpDiscovery attached, so late
        /// results from the service no longer reach this model.
        /// </summary>
        private void StopSnmpScan()
        {
            _discoveryService.StopBatchDiscovery();
            _discoveryService.ControllerDiscovered -= HandleControllerDiscovered;
            _discoveryService.DiscoveryComplete -= HandleDiscoveryComplete;
        }

        public virtual void CheckContext(IStorageSystemContext context)
        {
            _validator.CheckContext(context);
        }

        public virtual void CheckNode(ControllerContextBase node)
        {
            _validator.CheckNode(node);
        }

        public bool CheckPassword(string password)
        {
            return _wizardModel.CheckPassword(password);
        }

        public virtual void EnableReconfigurationUsingExistingPassword(string password)
        {
            _wizardModel.EnableReconfigurationUsingExistingPassword(password);
        }

        /// <summary>
        /// Clears both selections, then sets at most one. A ClusterContext becomes
        /// ClusterModeSystem; anything else is cast to SevenModeSystem, which leaves both null if
        /// the context is neither.
        /// </summary>
        public virtual void SelectControllers(IStorageSystemContext context)
        {
            _wizardModel.SevenModeSystem = null;
            _wizardModel.ClusterModeSystem = null;

            if (context is ClusterContext)
            {
                _wizardModel.ClusterModeSystem = context as ClusterContext;
                return;
            }

            _wizardModel.SevenModeSystem = context as SevenModeSystem;
        }

        /// <summary>
        /// True when no SevenModeSystem is selected, which includes a selected cluster. Otherwise
        /// true only if every node of the selected system reports IsFactoryFresh.
        /// </summary>
        public virtual bool AreSelectedSystemsFactoryFresh()
        {
            return (_wizardModel.SevenModeSystem == null) || _wizardModel.SevenModeSystem.Nodes.All(c => c.Info.IsFactoryFresh);
        }
    }
}
