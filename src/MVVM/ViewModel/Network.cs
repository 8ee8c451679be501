/*
 * Holds one configurable network (subnet) on the wizard's networks page, and also serves as the
 * working copy shown by the edit-ports dialog when it is built with only the page view model. The
 * constructors either load values from an existing Model.Subnet or start a new network with
 * defaults and a generated name, and then build one NodePorts per cluster node. The role flags
 * (management, data, iSCSI) drive UpdateRoles, which refreshes the status counts, the
 * management-port combo and each node's port list, and the role setters tell the page to update
 * its other networks. While the dialog copy exists, a timer polls link state every ten seconds
 * through UpdatePorts. EditPorts copies settings into a new instance, shows the dialog, stops that
 * copy's timer, and copies the results back only when the dialog returns true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Input;
using WinDHCP.Library;
using DataONTAP.SystemSetup.MVVM.Control;
using DataONTAP.SystemSetup.MVVM.Framework;
using DataONTAP.SystemSetup.MVVM.Validation;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Tasks.ClusterMode;
using DataONTAP.SystemSetup.Service;
using DataONTAP.C.Types.Net;
using System.ComponentModel;

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
    /// <summary>
    /// Derives from DialogViewModelBase, so one class serves both as a list item on the page and as
    /// the dialog's data context, where ValidateAndClose sets DialogResult.
    /// </summary>
    public class Network : DialogViewModelBase
    {
        /// <summary>
        /// Only the one-argument constructor creates this timer, and that is the constructor
        /// EditPorts uses; the list-item constructors leave it unassigned.
        /// </summary>
        private readonly SequentialTimer _dataPortsTimer;
        /// <summary>
        /// Interval between UpdatePorts runs while polling.
        /// </summary>
        private readonly TimeSpan _dataPortsTick = TimeSpan.FromSeconds(10);
        /// <summary>
        /// Port query that UpdatePorts runs over the wizard's cluster nodes before it reads each
        /// node's AllPorts.
        /// </summary>
        private readonly ClusterQueryPortsTask _task;
        /// <summary>
        /// Each constructor resets this to false at its end; the NetworkMask and Gateway setters
        /// set it to true, and so does reading Defined.
        /// </summary>
        public bool ConfigurationChanged = false;
        /// <summary>
        /// Loaded from the subnet. When it is true on a management network,
        /// EnableManagementPortSelectionCombo disables the port combo, and it is also passed to
        /// every NodePorts.UpdatePorts call.
        /// </summary>
        public bool IsReconfigure = false;
        /// <summary>
        /// The primary node's preferred management port from the cluster context. UpdatePorts keeps
        /// it disabled on non-management networks, and ScanPortsWhichAreDown gives it special
        /// handling.
        /// </summary>
        public string _defaultManagementPort;
        private bool _selectManagementPortEnabled;
        private Visibility _managementPortVisibility;
        /// <summary>
        /// Port name supplied by the page; GetEnabled reports a port with this name as disabled on
        /// any non-management network.
        /// </summary>
        public string _managementPort;
        private string _selectedManagementPort;
        private string _managementPortSelectionWarning;
        private bool _hasManagementPortSelectionWarning;

        /// <summary>
        /// Sets the address defaults: the IPv4 default mask, the default family and the IPv6 prefix
        /// length as text. The list-item constructor repeats these because it chains to base(index)
        /// and not to this().
        /// </summary>
        public Network()
        {
            _networkMask = IPAddressUtils.IPV4_DEFAULT_NETMASK;
            _addressFamily = IPAddressUtils.DEFAULT_ADDRESS_FAMILY;
            _prefixLength = IPAddressUtils.IPV6_PREFIX_LENGTH.ToString();
        }

        /// <summary>
        /// Builds the working copy used by the edit-ports dialog. It creates the port-query task
        /// and timer and starts polling at once, so the caller must call StopTimer when the dialog
        /// closes, as EditPorts does. Ports and Ranges are not created here; EditPorts supplies
        /// Ports after construction.
        /// </summary>
        public Network(FullSteamNetworksPageViewModel parentViewModel)
            : this()
        {
            ParentViewModel = parentViewModel;
            PageViewModel = parentViewModel;
            _task = new ClusterQueryPortsTask();
            _dataPortsTimer = new SequentialTimer();
            ConfigurationChanged = false;
            StartTimer();
            _defaultManagementPort = parentViewModel.SystemSetupWizardModel.ClusterNodes.PrimaryNode.Info.PreferredManagementPort;
        }

        /// <summary>
        /// Shared base for list items. It sets neutral defaults for every field and fixes the
        /// required counts at one data address and one iSCSI address per node. It starts no timer.
        /// Both five-argument overloads chain here and then override these values.
        /// </summary>
        public Network(FullSteamNetworksPageViewModel parentViewModel, int index, ClusterContext context)
            : base(index)
        {
            _networkMask = IPAddressUtils.IPV4_DEFAULT_NETMASK;
            _addressFamily = IPAddressUtils.DEFAULT_ADDRESS_FAMILY;
            _prefixLength = IPAddressUtils.IPV6_PREFIX_LENGTH.ToString();
            _task = new ClusterQueryPortsTask();
            ParentViewModel = parentViewModel;
            PageViewModel = parentViewModel;
            Context = context;

            Subnet = null;
            Ports = new ObservableCollection<NodePorts>();
            AllPorts = null;
            Ranges = new ObservableCollection<AddressRange>();
            Name = "";
            Expanded = true;
            _isManagement = false;
            ManagementDefined = 0;
            IsNotLocked = true;

            _isData = false;
            DataDefined = 0;
            DataRequired = 1;

            _isIscsi = false;
            IscsiDefined = 0;
            // One iSCSI address per node; for example, a four-node cluster gives IscsiRequired 4.
            IscsiRequired = context.NodesNumber;

            NetworkIsLocked = false;
            NetworkMask = "";
            Gateway = "";

            // MTU is kept as text. 1500 is the only size offered to management networks (see
            // MtuSizes).
            MtuSize = "1500";
            CreateVlan = false;
            Tags = "";

            HasWarnings = false;
            Warnings = "";
            _defaultManagementPort = context.PrimaryNode.Info.PreferredManagementPort;
            // Starts on the preferred port. When that value is non-null, the setter also clears
            // any selection warning.
            SelectedManagementPort = _defaultManagementPort;
            ManagementPortVisibility = Visibility.Hidden;
            SelectManagementPortEnabled = true;
            ConfigurationChanged = false;
            ServiceProcessorStatus = "Service processor";
        }

        /// <summary>
        /// Loads an existing subnet. It decodes the role bits, builds per-node port lists from the
        /// subnet's port entries, locks roles that already have interfaces on the cluster, and
        /// converts the ranges, mask and gateway back to text.
        /// </summary>
        public Network(FullSteamNetworksPageViewModel parentViewModel, int index, ClusterContext context, Model.Subnet subnet, string managementPort)
            : this(parentViewModel, index, context)
        {
            AddressFamily = (subnet == null) ? AddressFamily : subnet.AddressFamily;
            Name = subnet == null ? null : subnet.Name;
            Subnet = subnet;

            _managementPort = managementPort;
            IsReconfigure = subnet.IsReconfigure;
            // A role counts only when all of its SubnetType bits are set in Type.
            _isManagement = ((subnet.Type & SubnetType.Management) == SubnetType.Management);
            // UpdateRoles further down recomputes this value through
            // EnableManagementPortSelectionCombo.
            SelectManagementPortEnabled = !_isManagement;
            SelectedManagementPort = context.Config.ManagementPort;
            _defaultManagementPort = context.PrimaryNode.Info.PreferredManagementPort;
            foreach (var clusterNodeContext in context.Nodes)
            {
                var nodeName = clusterNodeContext.Name;
                // Each node receives only the subnet port entries whose Node equals its name; the
                // lambda captures a per-iteration local copy of that name.
                Ports.Add(new NodePorts(clusterNodeContext, subnet.Ports.Where(info => info.Node == nodeName), _isManagement));
            }
            // Management stays editable unless the subnet already exists on the cluster
            // (SubnetInfo set). Data is locked only when both SubnetInfo and VserverInterfaceInfo
            // are present. iSCSI is locked only when SubnetInfo is present and IscsiInterfacesInfo
            // is a non-empty list.
            IsManagementEnabled = !IsManagement || subnet.SubnetInfo == null;

            _isData = ((subnet.Type & SubnetType.FileAccessOrSvmManagement) == SubnetType.FileAccessOrSvmManagement);
            IsDataEnabled = !IsData || subnet.SubnetInfo == null || subnet.VserverInterfaceInfo == null;
            // The defined counts are set equal to the requirements, which are 1 for data and the
            // node count for iSCSI.
            DataDefined = 1;

            _isIscsi = ((subnet.Type & SubnetType.IscsiAccess) == SubnetType.IscsiAccess);
            IsIscsiEnabled = !IsIscsi || subnet.SubnetInfo == null || subnet.IscsiInterfacesInfo == null || !subnet.IscsiInterfacesInfo.Any();
            IscsiDefined = context.NodesNumber;
            // Rebuilds the status, the combo state and the node port lists for the decoded roles
            // before the subnet's selected ports are marked below.
            UpdateRoles();

            foreach (NodePorts nodePorts in Ports)
            {
                foreach (Pair pair in nodePorts.SelectedPorts)
                {
                    pair.Checked = true;
                    // Every port already in the subnet is checked. It is locked when its role can
                    // no longer change: a management port when management is locked, and a data
                    // port when either data or iSCSI is locked. Here && binds tighter than ||.
                    pair.Locked = pair.IsManagement && !IsManagementEnabled || pair.IsData && (!IsDataEnabled || !IsIscsiEnabled);
                }
            }

            // The whole network is locked when any role it carries is locked.
            NetworkIsLocked = ((IsManagement && !IsManagementEnabled) || (IsData && !IsDataEnabled) || (IsIscsi && !IsIscsiEnabled));
            // Depends only on the management role; data and iSCSI locks do not affect it.
            IsNotLocked = IsManagementEnabled || !IsManagement;

            Ranges.Clear();
            for (int i = 0; i < subnet.IpRanges.Count; i++)
            {
                var range = subnet.IpRanges[i];
                if (range != null && range.StartingAddress != null && range.Count > 0)
                {
                    Ranges.Add(new AddressRange(PageViewModel, this, i, range.StartingAddress.ToString(), range.Count.ToString(CultureInfo.InvariantCulture)));
                }
            }
            // Guarantees at least one blank row for the user to type into.
            if (!Ranges.Any())
            {
                Ranges.Add(new AddressRange(parentViewModel, this, 0, "", ""));
            }

            // A null mask or gateway leaves the empty string set by the base constructor.
            if (subnet.NetmaskOrPrefix != null)
            {
                NetworkMask = subnet.NetmaskOrPrefix.ToString();
            }
            if (subnet.GatewayAddress != null)
            {
                Gateway = subnet.GatewayAddress.ToString();
            }

            MtuSize = subnet.MtuSize.ToString();

            CreateVlan = subnet.CreateVlan;
            Tags = subnet.Tags;
            // SetServiceProcessorVisuals has not run yet, so IncludeServiceProcessor is still
            // false here. For a management subnet this gives the node count plus one (3 for two
            // nodes); otherwise it gives 0.
            ManagementDefined = ManagementRequired;
            ConfigurationChanged = false;
            // Turns the service processor options on only for management networks, and includes
            // them when the cluster configuration asks for it. Both setters call back into
            // UpdateOtherNetworks, and the include setter also calls UpdateRoles.
            SetServiceProcessorVisuals();
        }

        /// <summary>
        /// Creates a new IPv4 network. Index 1 gets a fixed default name and any other index gets a
        /// generated NetworkN name. All three roles start editable, and each node gets a fresh port
        /// list marked with the preferred management port.
        /// </summary>
        public Network(FullSteamNetworksPageViewModel parentViewModel, int index, ClusterContext context, bool isManagement, string managementPort)
            : this(parentViewModel, index, context)
        {
            IsReconfigure = false;
            Name = (index == 1) ? "Default Network" : FindUniqueNetworkName(parentViewModel);
            // The AddressFamily setter also resets the mask to the IPv4 default and retags range
            // tooltips; Ranges is still empty at this point.
            AddressFamily = AddressFamily.InterNetwork;
            NetworkMask = IPAddressUtils.IPV4_DEFAULT_NETMASK;
            _managementPort = managementPort;
            _isManagement = isManagement;
            IsManagementEnabled = IsDataEnabled = IsIscsiEnabled = true;
            IsNotLocked = IsManagementEnabled || !IsManagement;
            _defaultManagementPort = context.PrimaryNode.Info.PreferredManagementPort;
            ConfigurationChanged = false;
            foreach (ClusterNodeContext clusterNodeContext in context.Nodes)
            {
                // _isData and _isIscsi are still false from the base constructor, so only the
                // management flag affects these initial port lists.
                Ports.Add(new NodePorts(clusterNodeContext, IsManagement, IsData || IsIscsi, _defaultManagementPort));
            }
            // Ranges is still empty here, so this always adds one blank row.
            if (!Ranges.Any())
            {
                Ranges.Add(new AddressRange(parentViewModel, this, 0, "", ""));
            }
            UpdateRoles();
            SetServiceProcessorVisuals();
        }

        public bool IsValid()
        {
            if (IsIpValid(Gateway))
            {
                return (AddressFamily == AddressFamily.InterNetwork) ? IsIpValid(NetworkMask) : NetworkMask == IPAddressUtils.IPV6_DEFAULT_NETMASK;
            }
            return false;
        }

        /// <summary>
        /// Returns false for null or empty text, for text ToIPAddress cannot parse, and for an
        /// address of the other family.
        /// </summary>
        public bool IsIpValid(string ip)
        {
            return !string.IsNullOrEmpty(ip) && ip.ToIPAddress() != null && (ip.ToIPAddress().AddressFamily == AddressFamily);
        }

        public FullSteamNetworksPageViewModel PageViewModel { get; set; }

        public Model.Subnet Subnet { get; set; }

        public ClusterContext Context { get; set; }

        /// <summary>
        /// Timer callback; it runs UpdatePorts through the base class's CheckAccessExecute.
        /// </summary>
        public void DataPortsTimer_Tick()
        {
            CheckAccessExecute(UpdatePorts);
        }

        /// <summary>
        /// Compares each node's reported link state with each Pair's Enabled flag. An unlocked pair
        /// whose state changed takes Enabled = connected. Enabled is then forced false on
        /// management networks, and on other networks for the management and preferred ports. A
        /// pair that went down is also unchecked. The down/up name lists gathered along the way
        /// feed the management-network pass. AllPorts is rebuilt, which notifies the dialog, only
        /// when some pair changed.
        /// </summary>
        public void UpdatePorts()
        {
            bool portsWereChanged = false;
            var portsDown = new List<string>();
            var portsUp = new List<string>();
            // Runs the port query over the wizard's cluster nodes before the loop reads each
            // node's AllPorts.
            _task.Run(PageViewModel.SystemSetupWizardModel.ClusterNodes);
            foreach (NodePorts nodePorts in Ports)
            {
                var allPorts = nodePorts.Node.AllPorts;
                foreach (var pair in nodePorts.Ports)
                {
                    // The port can be missing from the node's current list, leaving port null.
                    // A missing port counts as not connected.
                    var port = allPorts.FirstOrDefault(info => pair.Name == info.Port);
                    var connected = port != null && port.IsConnected();
                    // Records the name before the change test, so locked pairs and pairs with no
                    // port data are tracked too; a missing port is recorded as down.
                    ScanPortsWhichAreDown(connected, pair, ref portsDown, ref portsUp);
                    // Pairs absent from the node data are not changed here, even though they were
                    // recorded as down above.
                    if (port != null && !pair.Locked && pair.Enabled != connected)
                    {
                        // Change checkbox
                        pair.Enabled = connected;
                        if (!IsManagement)
                        {
                            if (pair.Name == _managementPort || pair.Name == _defaultManagementPort)
                            {
                                pair.Enabled = false;   
                            }
                        }
                        if (_isManagement)
                        {
                            pair.Enabled = false; 
                        }
                        // Checked can only be cleared here, never set, so a port that comes back
                        // up stays unchecked until the user checks it.
                        pair.Checked &= connected;
                        portsWereChanged = true;
                    }
                }
            }
            UpdateDownPortsForManagementNetwork(portsDown, portsUp);
            if (portsWereChanged) 
                AllPorts = new ObservableCollection<Pair>(GetAllPorts());
        }

        /// <summary>
        /// Builds the name lists used by UpdateDownPortsForManagementNetwork. A name goes into
        /// portsDown when any node reports it disconnected, and it is removed from portsUp at that
        /// point, so down wins across nodes. Only the preferred management port can enter portsUp,
        /// and only when the service processor is not included and no node has reported that name
        /// yet. Example: up on node 1 puts it in portsUp; down on node 2 moves it to portsDown.
        /// </summary>
        private void ScanPortsWhichAreDown(bool connected, Pair pair, ref List<string> portsDown, ref List<string> portsUp)
        {
            if (!connected)
            {
                if (!portsDown.Contains(pair.Name))
                {
                    portsDown.Add(pair.Name);
                }
                if (portsUp.Contains(pair.Name))
                {
                    portsUp.Remove(pair.Name);
                }

            }
            else
            {
                // The previous default is always disabled on subsequent network configuration; this ensures that it is enabled, unless it happens to be down
                if (!_includeServiceProcessor && pair.Name.Equals(_defaultManagementPort) && !portsUp.Contains(pair.Name) && !portsDown.Contains(pair.Name))
                {
                    portsUp.Add(pair.Name);
                }
            }
        }

        // Handling the management network when selected ports are down etc.
        private void UpdateDownPortsForManagementNetwork(List<string> portsDown, List<string> portsUp)
        {
            if (!_isManagement)
            {
                return;
            }
            foreach (NodePorts nodePorts in Ports)
            {
                var allPorts = nodePorts.Node.AllPorts;
                foreach (var pair in nodePorts.Ports)
                {
                    if (portsDown.Contains(pair.Name))
                    {
                        pair.Enabled = false;
                        pair.Checked = false;
                    }
                    else if (portsUp.Contains(pair.Name))
                    {
                        // Enabled if the previously selected management port is not this port
                        // since we do not include the Service Processor port(e0M) on the ManagementNetwork Edit/Configure page.
                        if (!pair.Name.Equals(_defaultManagementPort))
                        {
                            pair.Enabled = true;
                        }
                    }
                }
            }
            // ManagementPorts is recomputed from AllPorts on each read, so these notifications
            // reload the combo from the current checked set.
            RaisePropertyChanged("ManagementPorts");
            RaisePropertyChanged("SelectedManagementPort");
            RaisePropertyChanged("PortsText");
        }

        /// <summary>
        /// Starts polling only if the timer is not already running, and logs either way. It needs
        /// the timer that only the one-argument constructor creates.
        /// </summary>
        public void StartTimer()
        {
            var log = PageViewModel.Log;
            if (!_dataPortsTimer.IsRunning)
            {
                _dataPortsTimer.Start(DataPortsTimer_Tick, _dataPortsTick);
                log.InfoFormat("FullSteamNetworksPageViewModel: started timer for polling data ports");
            }
            else
            {
                log.InfoFormat("FullSteamNetworksPageViewModel: an attempt to start the protocol timer when it's already running");
            }
        }

        /// <summary>
        /// EditPorts calls this on the dialog copy after the dialog closes, whatever the result.
        /// </summary>
        public void StopTimer()
        {
            var log = PageViewModel.Log;
            if (_dataPortsTimer.IsRunning)
            {
                _dataPortsTimer.Stop();
                log.InfoFormat("FullSteamNetworksPageViewModel: stop timer for polling data ports");
            }
            else
            {
                log.InfoFormat("FullSteamNetworksPageViewModel: an attempt to start the protocol timer when it's already stopped");
            }
		}

        internal bool TimerIsRunning()
        {
            return _dataPortsTimer.IsRunning;
        }

        public string SelectManagementPortEnabledDescription
        {
            get { return (string)FullSteamNetworksPageViewModel.SelectManagementPortDescription; }
        }

        public bool SelectManagementPortEnabled
        {
            get { return _selectManagementPortEnabled; }
            set { ChangeProperty(ref _selectManagementPortEnabled, value, () => SelectManagementPortEnabled); }
        }

        public Visibility ManagementPortVisibility
        {
            get { return _managementPortVisibility; }
            set { ChangeProperty(ref _managementPortVisibility, value, () => ManagementPortVisibility); }
        }

        /// <summary>
        /// Raises a change only when the value actually differs. A non-null value also clears the
        /// selection warning; null leaves any existing warning in place for ValidateAndClose to act
        /// on.
        /// </summary>
        public string SelectedManagementPort
        {
            get { return _selectedManagementPort; }
            set
            {
                if (_selectedManagementPort != value)
                {
                    _selectedManagementPort = value;
                    RaisePropertyChanged("SelectedManagementPort");
                    if (_selectedManagementPort != null)
                    {
                        ManagementPortSelectionWarning = "";
                        HasManagementPortSelectionWarning = false;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new list on every read from the checked entries of AllPorts, so it reflects the
        /// dialog's summary checkboxes. AllPorts must be set first, which EditPorts and UpdatePorts
        /// do.
        /// </summary>
        public ObservableCollection<string> ManagementPorts
        {
            get { return new ObservableCollection<string>(AllPorts.Where(p => p.Checked).Select(port => port.Name).ToList()); }
        }

        public string ManagementPortSelectionWarning
        {
            get { return _managementPortSelectionWarning; }
            set { ChangeProperty(ref _managementPortSelectionWarning, value, () => ManagementPortSelectionWarning); }
        }

        public bool HasManagementPortSelectionWarning
        {
            get { return _hasManagementPortSelectionWarning; }
            set { ChangeProperty(ref _hasManagementPortSelectionWarning, value, () => HasManagementPortSelectionWarning); }
        }

        /// <summary>
        /// Shows the combo only for management networks, and lets the user change it there unless
        /// the network is being reconfigured.
        /// </summary>
        private void EnableManagementPortSelectionCombo()
        {
            ManagementPortVisibility = IsManagement ? Visibility.Visible : Visibility.Hidden;
            if (IsManagement)
            {
                SelectManagementPortEnabled = !IsReconfigure;
            }
            else
            {
                SelectManagementPortEnabled = false;
            }
        }

        private void SetManagementPortSelectionWarning()
        {
            ManagementPortSelectionWarning = (string) FullSteamNetworksPageViewModel.PortSelectionWarning;
            HasManagementPortSelectionWarning = true;
        }

        /// <summary>
        /// Networks are told apart by Name in UncheckPortsInOtherSubnets and ValidatePorts, so two
        /// networks with the same name skip each other in those checks.
        /// </summary>
        private string _name;
        [Required]
        [Keywords("Default", "Cluster")]
        [Unique("")]
        [Descriptor]
        [DisplayName("Network {0} name")]
        public String Name
        {
            get { return _name; }
            set
            {
                ChangeProperty(ref _name, value, () => Name);
            }
        }

        private bool _networkIsLocked;
        public bool NetworkIsLocked
        {
            get { return _networkIsLocked; }
            set
            {
                ChangeProperty(ref _networkIsLocked, value, () => NetworkIsLocked);
            }
        }

        private bool _expanded;
        public bool Expanded
        {
            get { return _expanded; }
            set
            {
                ChangeProperty(ref _expanded, value, () => Expanded);
            }
        }

        private bool _isTheOnlyOne;
        public bool IsTheOnlyOne
        {
            get { return _isTheOnlyOne; }
            set
            {
                ChangeProperty(ref _isTheOnlyOne, value, () => IsTheOnlyOne);
            }
        }

        /// <summary>
        /// The block after ChangeProperty runs on every assignment, even when the value is
        /// unchanged. It redoes the service processor flags and re-announces the MTU options.
        /// Setting the role forces MTU to 1500 and shows the combo; clearing it resets the
        /// selection to the preferred port and hides the combo. UpdateRoles then rebuilds the port
        /// lists.
        /// </summary>
        private bool _isManagement;
        public bool IsManagement
        {
            get { return _isManagement; }
            set
            {
                ChangeProperty(ref _isManagement, value, () => IsManagement);
                SetServiceProcessorVisuals();
                RaisePropertyChanged("MtuSizes");
                RaisePropertyChanged("MtuSizeWarning");

                if (value)
                {
                    // MtuSizes contains only "1500" once management is set, so this picks 1500.
                    MtuSize = MtuSizes.FirstOrDefault();
                    ManagementPortVisibility = Visibility.Visible;
                }
                else
                {
                    SelectedManagementPort = _defaultManagementPort;
                    ManagementPortVisibility = Visibility.Hidden;
                }
                UpdateRoles();
            }
        }

        public bool IsNotLocked { get; set; }
        public bool IsManagementEnabled { get; set; }
        /// <summary>
        /// One address per node plus one, plus another one per node when service processors are
        /// included. For example, three nodes with service processors need 3 + 1 + 3 = 7. The
        /// result is zero when the network is not management or has no context.
        /// </summary>
        public int ManagementRequired
        {
            get { return (IsManagement && Context != null) ? Context.Nodes.Count + 1 + (IncludeServiceProcessor ? Context.Nodes.Count : 0) : 0; }
        }
        public int ManagementDefined { get; set; }

        /// <summary>
        /// The node count minus the distinct node keys that already have a configured service
        /// processor; for example, 4 nodes with 1 configured gives 3. It is zero unless the network
        /// is management, the service processor is included and the map is present.
        /// </summary>
        public int ServiceProcessorRequired
        {
            get { return (IsManagement && Context != null && Context.ConfiguredServiceProcessorsByNode != null && IncludeServiceProcessor) ? (Context.Nodes.Count - Context.ConfiguredServiceProcessorsByNode.Keys.Distinct().Count()) : 0; }
        }

        /// <summary>
        /// The setter refreshes the roles and then asks the page to update the other networks, so
        /// PageViewModel must already be set.
        /// </summary>
        private bool _isData;
        public bool IsData
        {
            get { return _isData; }
            set
            {
                ChangeProperty(ref _isData, value, () => IsData);
                UpdateRoles();
                PageViewModel.UpdateOtherNetworks(this);
            }
        }
        public bool IsDataEnabled { get; set; }
        public int DataRequired { get; set; }
        public int DataDefined { get; set; }
        public String ServiceProcessorStatus { get; set; }

        /// <summary>
        /// Changes ManagementRequired and ServiceProcessorRequired, which is why the setter
        /// refreshes the status. UpdatePorts also reads the backing field when it decides how to
        /// treat the preferred management port.
        /// </summary>
        private bool _includeServiceProcessor;
        public bool IncludeServiceProcessor
        {
            get { return _includeServiceProcessor; }
            set
            {
                ChangeProperty(ref _includeServiceProcessor, value, () => IncludeServiceProcessor);
                UpdateRoles();
                UpdateStatus();
                PageViewModel.UpdateOtherNetworks(this);
            }
        }

        private bool _enableServiceProcessor;
        public bool EnableServiceProcessor
        {
            get { return _enableServiceProcessor; }
            set
            {
                ChangeProperty(ref _enableServiceProcessor, value, () => EnableServiceProcessor);
                PageViewModel.UpdateOtherNetworks(this);
            }
        }

        private bool _isIscsi;
        public bool IsIscsi
        {
            get { return _isIscsi; }
            set
            {
                ChangeProperty(ref _isIscsi, value, () => IsIscsi);
                UpdateRoles();
                PageViewModel.UpdateOtherNetworks(this);
            }
        }
        public bool IsIscsiEnabled { get; set; }
        public int IscsiRequired { get; set; }
        public int IscsiDefined { get; set; }

        /// <summary>
        /// The setter also announces Start and Count, which are derived from the ranges.
        /// </summary>
        private ObservableCollection<AddressRange> _ranges;

        public ObservableCollection<AddressRange> Ranges
        {
            get { return _ranges; }
            set
            {
                ChangeProperty(ref _ranges, value, () => Ranges);
                RaisePropertyChanged("Start");
                RaisePropertyChanged("Count");
            }
        }

        /// <summary>
        /// The getter derives the value from AddressFamily on each read and stores it in the field;
        /// the AddressFamily setter announces the change.
        /// </summary>
        private bool _isNetworkMaskVisible;
        public bool IsNetworkMaskVisible
        {
            get
            {
                _isNetworkMaskVisible = this.AddressFamily == AddressFamily.InterNetwork;
                return _isNetworkMaskVisible;
            }
            set
            {
                ChangeProperty(ref _isNetworkMaskVisible, value, () => IsNetworkMaskVisible);
            }
        }

        /// <summary>
        /// Derived on each read in the same way, true only for IPv6.
        /// </summary>
        private bool _isPrefixLengthVisible;
        public bool IsPrefixLengthVisible
        {
            get
            {
                _isPrefixLengthVisible = this.AddressFamily == AddressFamily.InterNetworkV6;
                return _isPrefixLengthVisible;
            }
            set
            {
                ChangeProperty(ref _isPrefixLengthVisible, value, () => IsPrefixLengthVisible);
            }
        }

        /// <summary>
        /// The setter also announces Comment and sets ConfigurationChanged. For IPv6 the value is
        /// the IPv6 default constant, which IsValid requires.
        /// </summary>
        private string _networkMask;
        [Required]
        [NetworkMask]
        [UniqueSubnet]
        [SameSubnetMask("Mask{0}")]
        [IP]
        [DisplayName("Network {0} Network mask")]
        public string NetworkMask
        {
            get { return _networkMask; }
            set
            {
                ChangeProperty(ref _networkMask, value, () => NetworkMask);
                RaisePropertyChanged("Comment");
                ConfigurationChanged = true;
            }
        }

        private string _prefixLength;
        [DisplayName("Network {0} IPv6 prefix length")]
        public string PrefixLength
        {
            get { return _prefixLength; }
            set
            {
                ChangeProperty(ref _prefixLength, value, () => PrefixLength);
                RaisePropertyChanged("Comment");
            }
        }

        /// <summary>
        /// Switching the family resets the mask to that family's default, which also sets
        /// ConfigurationChanged, and replaces the IPv4 or IPv6 tooltip on each range.
        /// </summary>
        private AddressFamily _addressFamily;
        [DisplayName("Network {0} 's address family, eg : IPv4, IPv6 etc.")]
        public AddressFamily AddressFamily
        {
            get { return _addressFamily; }
            set
            {
                ChangeProperty(ref _addressFamily, value, () => AddressFamily);
                RaisePropertyChanged("IsNetworkMaskVisible");
                RaisePropertyChanged("IsPrefixLengthVisible");
                if (Ranges != null)
                {
                    if (AddressFamily == AddressFamily.InterNetwork)
                    {
                        NetworkMask = IPAddressUtils.IPV4_DEFAULT_NETMASK;
                        // ToList is what runs the assigning lambda for each range; a Select on its
                        // own is deferred and would never execute.
                        Ranges.Select(r => r.IPAddressToolTipText = (string)FullSteamNetworksPageViewModel.IPv4AddressToolTipText).ToList();
                    }
                    if (AddressFamily == AddressFamily.InterNetworkV6)
                    {
                        NetworkMask = IPAddressUtils.IPV6_DEFAULT_NETMASK;
                        Ranges.Select(r => r.IPAddressToolTipText = (string)FullSteamNetworksPageViewModel.IPv6AddressToolTipText).ToList();
                    }
                }

                // Re-announces a gateway that holds a value, so its IP checks run again against
                // the new family.
                if (Gateway.IsNotNullEmptyOrDefault())
                {
                    RaisePropertyChanged("Gateway");
                }
            }
        }

        private string _gateway;
        [Required]
        [IP]
        [UniqueIP1("IP2")]
        [UniqueIP1("IP!")]
        [UniqueSubnet]
        [SameSubnetMask("Mask{0}")]
        [DisplayName("Network {0} Gateway")]
        public string Gateway
        {
            get { return _gateway; }
            set
            {
                // Any edit marks the configuration as changed.
                ChangeProperty(ref _gateway, value, () => Gateway);
                ConfigurationChanged = true;
            }
        }

        private ObservableCollection<NodePorts> _ports;
        public ObservableCollection<NodePorts> Ports
        {
            get { return _ports; }
            set
            {
                ChangeProperty(ref _ports, value, () => Ports);
            }
        }

        /// <summary>
        /// Example: a management and data network on two nodes without service processors needs 3 +
        /// 1 = 4 addresses.
        /// </summary>
        public string Status
        {
            get { return string.Format("{0} addresses needed; {1} defined", Required, Defined); }
        }

        /// <summary>
        /// The sum of the requirements of each role that is switched on.
        /// </summary>
        public int Required
        {
            get { return (IsManagement ? ManagementRequired : 0) + (IsData ? DataRequired : 0) + (IsIscsi ? IscsiRequired : 0); }
        }

        /// <summary>
        /// Counts the distinct items yielded by ToEnumerable(true) across every range that is valid
        /// and matches the family, so an item produced by two ranges counts once. Reading this
        /// property also sets ConfigurationChanged.
        /// </summary>
        public int Defined
        {
            get
            {
                ConfigurationChanged = true;
                return Ranges
                    .Where(range => range.IsValid() && range.AddressFamilyIsValid)
                    .SelectMany(range => range.ToEnumerable(true))
                    .Distinct().Count();
            }
        }

        /// <summary>
        /// One summary Pair per port name across all nodes, built by GetAllPorts; ManagementPorts
        /// is derived from its checked entries.
        /// </summary>
        private ObservableCollection<Pair> _allPorts;
        public ObservableCollection<Pair> AllPorts
        {
            get { return _allPorts; }
            set
            {
                ChangeProperty(ref _allPorts, value, () => AllPorts);
            }
        }

        public bool MtuSizeEnabled
        {
            // False for management networks, which offer one size only.
            get { return MtuSizes.Count > 1; }
        }

        public List<string> MtuSizes
        {
            // Returns a new list on each read; the management list holds only 1500.
            get { return IsManagement ? new List<string> { "1500" } : new List<string> { "9000", "1500" }; }
        }

        public string MtuSizeWarning
        {
            get { return IsManagement ? FullSteamNetworksPageViewModel.Only1500ForManagement.ToString() : ""; }
        }

        private string _mtuSize;
        public string MtuSize
        {
            get { return _mtuSize; }
            set { ChangeProperty(ref _mtuSize, value, () => MtuSize); }
        }

        private bool _createVlan;
        public bool CreateVlan
        {
            get { return _createVlan; }
            set { ChangeProperty(ref _createVlan, value, () => CreateVlan); }
        }


        private string _tags;
        public string Tags
        {
            get { return _tags; }
            set { ChangeProperty(ref _tags, value, () => Tags); }
        }

        private ICommand _setManagementCommand;
        public ICommand SetManagementCommand
        {
            get { return _setManagementCommand ?? (_setManagementCommand = new RelayCommand(SetManagement)); }
        }

        /// <summary>
        /// Changes no state; it only re-announces IsManagement.
        /// </summary>
        private void SetManagement()
        {
            RaisePropertyChanged("IsManagement");
        }

        private ICommand _deleteNetworkCommand;
        public ICommand DeleteNetworkCommand
        {
            get { return _deleteNetworkCommand ?? (_deleteNetworkCommand = new RelayCommand(DeleteNetwork)); }
        }

        /// <summary>
        /// On a Yes answer the network is removed from the page, the page refreshes its default
        /// flag and validation, and each remaining network re-announces its name, mask and gateway.
        /// ToList iterates over a snapshot of the networks.
        /// </summary>
        private void DeleteNetwork()
        {
            var result = PageViewModel.SystemSetupWizardViewModel.MVVMServices.ShowMessageBox(
                (string)FullSteamNetworksPageViewModel.DeleteSubnetQuestion.Format(Name), (string)FullSteamNetworksPageViewModel.DeleteSubnetTitle, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result)
            {
                PageViewModel.Networks.Remove(this);
                PageViewModel.UpdateDefaultFlag();
                PageViewModel.UpdateValidationProperties();
                PageViewModel.Networks.ToList().ForEach(network => network.UpdateVisualProperties());
            }
        }

        private ICommand _editPortsCommand;
        public ICommand EditPortsCommand
        {
            get { return _editPortsCommand ?? (_editPortsCommand = new RelayCommand(EditPorts)); }
        }

        /// <summary>
        /// Refuses to open when the network has no role. Otherwise it refreshes port state, builds
        /// a dialog copy through the one-argument constructor, which starts polling, and passes
        /// Clone(Ports) through ExpandPorts so every node lists every port name. Settings are
        /// copied back only when the dialog returns true. StopTimer runs in both outcomes so the
        /// copy does not keep polling.
        /// </summary>
        private void EditPorts()
        {
            if (!IsManagement && !IsData && !IsIscsi)
            {
                PageViewModel.SystemSetupWizardViewModel.MVVMServices.ShowMessageBox(
                    (string)FullSteamNetworksPageViewModel.MustDefineNetwork, (string)FullSteamNetworksPageViewModel.TitleError, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            UpdatePorts();
            // Private fields are assigned directly to avoid the role setters, which would run
            // UpdateRoles and UpdateOtherNetworks on the copy.
            Network editPort = new Network(PageViewModel)
            {
                ParentViewModel = this,
                AllPorts = new ObservableCollection<Pair>(GetAllPorts()),
                _isManagement = IsManagement,
                _isData = IsData,
                _isIscsi = IsIscsi,
                Name = Name,
                CreateVlan = CreateVlan,
                Tags = Tags,
                MtuSize = MtuSize,
                ManagementPortVisibility = ManagementPortVisibility,
                SelectedManagementPort = SelectedManagementPort,
                SelectManagementPortEnabled = SelectManagementPortEnabled,
                IsReconfigure = IsReconfigure,
                Context = Context,
                NetworkMask = NetworkMask,
                _managementPort = _managementPort,
                _includeServiceProcessor = _includeServiceProcessor
            };
            editPort.Ports = ExpandPorts(EnumerableExtensionMethods.Clone(Ports).ToList(), editPort.AllPorts);
            UpdateRoles();

            var result = PageViewModel.SystemSetupWizardViewModel.MVVMServices.ShowDialog<EditPortsDialogView>(editPort);
            // Must run whatever the dialog result, because the copy's timer would otherwise keep
            // ticking.
            editPort.StopTimer();
            if (result)
            {
                // Clears the edited selection from every other network before this network takes
                // the new lists, so a port ends up checked on only one network per node.
                UncheckPortsInOtherSubnets(editPort.Ports);
                Ports = editPort.Ports;
                CreateVlan = editPort.CreateVlan;
                Tags = editPort.Tags;
                MtuSize = editPort.MtuSize;
                ManagementPortVisibility = editPort.ManagementPortVisibility;
                SelectedManagementPort = editPort.SelectedManagementPort;
                SelectManagementPortEnabled = editPort.SelectManagementPortEnabled;
                IsReconfigure = editPort.IsReconfigure;
                Context = editPort.Context;
                NetworkMask = editPort.NetworkMask;
                _managementPort = editPort._managementPort;
                _includeServiceProcessor = editPort._includeServiceProcessor;
            }
            // Runs on cancel as well as on OK.
            PageViewModel.UpdateOtherNetworks(this);
        }

        private bool _hasWarnings;
        public bool HasWarnings
        {
            get { return _hasWarnings; }
            set
            {
                ChangeProperty(ref _hasWarnings, value, () => HasWarnings);
            }
        }

        private string _warnings;
        public string Warnings
        {
            get { return _warnings; }
            set
            {
                ChangeProperty(ref _warnings, value, () => Warnings);
            }
        }

        private ICommand _closeCommand;
        public ICommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new RelayCommand(ValidateAndClose)); }
        }

        /// <summary>
        /// Marks each summary pair checked when, on every node, each pair of that name is checked,
        /// hidden or absent. For example, a port checked on node 1 but unchecked and visible on
        /// node 2 shows as unchecked. A management network with no checked port anywhere gets the
        /// selection warning, and then cross-network conflicts are checked.
        /// </summary>
        public void UpdateAllPorts()
        {
            foreach (var port in AllPorts)
            {
                // Is checked if all of the ports with the same name is checked
                port.Checked = Ports.All(nodePort => nodePort.Ports.Where(p => p.Name == port.Name).All(p => p.Checked || !p.Visible || !p.Exist));
            }

            var checkedPorts = Ports
                .SelectMany(nodePorts => nodePorts.Ports)
                .Where(pair => pair.Checked)
                .Select(pair => pair.Name).Distinct();
            if (!checkedPorts.Any() && IsManagement)
            {
                SetManagementPortSelectionWarning();
            }
            ValidatePorts();
            RaisePropertyChanged("AllPorts");
            RaisePropertyChanged("ManagementPorts");
        }

        /// <summary>
        /// Sets DialogResult only when every check passes; each failure writes a message and
        /// returns, which keeps the dialog open. A management network needs a selected port. Unless
        /// it is also a data network, every port selected on any node must be among the ports
        /// checked on all nodes.
        /// </summary>
        public void ValidateAndClose()
        {
            if (_isManagement)
            {
                RaisePropertyChanged("SelectedManagementPort");
                if (_selectedManagementPort == null)
                {
                    SetManagementPortSelectionWarning();
                    return;
                }
                if (!_isData)
                {
                    var selectedPortsPerNode = Ports.Select(nodePorts => nodePorts.SelectedPorts).ToList();
                    var distinctPorts = new List<string>();
                    selectedPortsPerNode.ForEach(pairs => pairs.ForEach(pair =>
                    {
                        if (!distinctPorts.Contains(pair.Name))
                        {
                            distinctPorts.Add(pair.Name);
                        }
                    }));
                    var homogenousPorts = ManagementPorts.ToList();
                    // Example: node 1 selects e0c and node 2 selects e0d. Neither name is checked
                    // on both nodes, so neither is in ManagementPorts, and the homogeneity warning
                    // is shown.
                    var anyPortsDifferent = distinctPorts.Any(port => !homogenousPorts.Contains(port));
                    if (anyPortsDifferent)
                    {
                        Warnings = (string)FullSteamNetworksPageViewModel.HomogenousPortSelectionWarning;
                        HasWarnings = true;
                        return;
                    }
                }
            }
            // Lists the nodes whose selected ports include none with the IsManagement or IsData
            // flag.
            var ifNodesMissingAnyPorts = Ports.Where(nodePort => !nodePort.SelectedPorts.Any(port => port.IsManagement || port.IsData)).Select(nodePort => nodePort.Node.Name).ToList();
            if (ifNodesMissingAnyPorts.Any())
            {
                // Management's message takes precedence over data or iSCSI; a network with no role
                // passes this check.
                if (IsManagement)
                {
                    Warnings = (string)FullSteamNetworksPageViewModel.NeedAllManagementPorts.Format(ifNodesMissingAnyPorts);
                    HasWarnings = true;
                    return;
                }
                if (IsData || IsIscsi)
                {
                    Warnings = (string)FullSteamNetworksPageViewModel.NeedAllDataPorts.Format(ifNodesMissingAnyPorts);
                    HasWarnings = true;
                    return;
                }
            }
            DialogResult = true;
        }

        private ICommand _groupCheckCommand;
        public ICommand GroupCheckCommand
        {
            get { return _groupCheckCommand ?? (_groupCheckCommand = new RelayCommand<Pair>(GroupCheck)); }
        }

        /// <summary>
        /// Applies a summary checkbox to every node. The same-named pair takes the summary's
        /// Checked value if it is visible and exists. A node lacking that name gets the summary
        /// Pair instance itself added, so that node and the summary share one object.
        /// </summary>
        public void GroupCheck(Pair pair)
        {
            Ports.ToList().ForEach(nodePorts =>
            {
                var portToCheck = nodePorts.Ports.FirstOrDefault(p => p.Name == pair.Name);
                if (portToCheck == null)
                {
                    nodePorts.Ports.Add(pair);
                }
                else
                {
                    if (portToCheck.Visible && portToCheck.Exist)
                    {
                        portToCheck.Checked = pair.Checked;
                    }
                }
            });
            ValidatePorts();
            RaisePropertyChanged("ManagementPorts");
        }

        /// <summary>
        /// For each other network (matched by name) and each node, any pair whose name is selected
        /// in the edited list for the same node is unchecked and re-enabled, and the node's text is
        /// refreshed. Example: the edit selects e0c on node A, so e0c on node A in network X is
        /// cleared, while e0c on node B in X is left as it is.
        /// </summary>
        public void UncheckPortsInOtherSubnets(ObservableCollection<NodePorts> nodePortsToUncheck)
        {
            foreach (var network in PageViewModel.Networks)
            {
                if (network.Name == Name)
                {
                    continue;
                }
                foreach (var nodePorts in network.Ports)
                {
                    List<NodePorts> nodesPortsUncheck = nodePortsToUncheck.Where(np => np.Node.Name == nodePorts.Node.Name).ToList();
                    nodesPortsUncheck.ForEach(np => nodePorts.Ports.Where(pair => np.SelectedPorts.Any(p => p.Name == pair.Name)).ToList().ForEach(pair =>
                    {
                        pair.Checked = false;
                        pair.Enabled = true;
                    }));
                    nodePorts.UpdateText();
                }
            }
        }

        /// <summary>
        /// Collects each port selected both here and in another network on the same node, formatted
        /// as "network node:port", and reports them all joined by newlines. With no conflicts it
        /// clears Warnings, including any warning set by the other checks.
        /// </summary>
        public void ValidatePorts()
        {
            var portsAssigned = new List<string>();
            foreach (var network in PageViewModel.Networks)
            {
                if (Name != network.Name)
                {
                    foreach (var node in network.Ports)
                    {
                        var otherPorts = Ports.Where(nodePorts => nodePorts.Node.Name == node.Node.Name).SelectMany(nodePorts => nodePorts.SelectedPorts).Select(p => p.Name).ToList();
                        var intersection = node.SelectedPorts.Select(p => p.Name).Intersect(otherPorts).ToList();
                        if (intersection.Any())
                        {
                            portsAssigned.AddRange(intersection.Select(port => network.Name + " " + node.Node.Name + ":" + port));
                        }
                    }
                }
            }
            if (portsAssigned.Any())
            {
                Warnings = (string)FullSteamNetworksPageViewModel.CurrentlyAssigned.Format(Name, StringExtensionMethods.StringJoin(portsAssigned, Environment.NewLine));
                HasWarnings = true;
                return;
            }
            Warnings = "";
            HasWarnings = false;
        }

        /// <summary>
        /// Returns true when turning management on must be refused. That happens when another
        /// network already has management, in which case an error is shown, or when this network
        /// carries data or iSCSI and the user answers No to the mixing warning. Turning management
        /// off always returns false.
        /// </summary>
        public bool ManagementDialogHandled(bool value)
        {
            // A single management network can be assigned if there are no other management networks
            var otherNetworkWithManagement = PageViewModel.Networks.FirstOrDefault(network => network.IsManagement && !ReferenceEquals(network, this));
            if (value && otherNetworkWithManagement != null)
            {
                PageViewModel.SystemSetupWizardViewModel.MVVMServices.ShowMessageBox((string)FullSteamNetworksPageViewModel.AlreadyHave.Format(otherNetworkWithManagement.Name),
                    (string)FullSteamNetworksPageViewModel.TitleError, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return true;
            }

            // Selecting a combination of management network and data or iSCSI networks
            if (value && ((_isData || _isIscsi) && !PageViewModel.SystemSetupWizardViewModel.MVVMServices.ShowMessageBox((string)FullSteamNetworksPageViewModel.MixingNetworks,
                (string)FullSteamNetworksPageViewModel.TitleWarning, MessageBoxButton.YesNo, MessageBoxImage.Exclamation)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only when data is being enabled on a management network and the user declines the
        /// warning. The &amp;&amp; operator skips the message box in every other case.
        /// </summary>
        public bool DataDialogHandled(bool value)
        {
            // Selecting a network a data network that already is a management network
            var inconsistentNetwork = value && _isManagement && !PageViewModel.SystemSetupWizardViewModel.MVVMServices.ShowMessageBox(
                (string)FullSteamNetworksPageViewModel.MixingNetworks,
                (string)FullSteamNetworksPageViewModel.TitleWarning, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
            if (inconsistentNetwork)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same rule as DataDialogHandled, applied to the iSCSI role.
        /// </summary>
        public bool IscsiDialogHandled(bool value)
        {
            // Selecting a network a iSCSI network that already is a management network
            if (value && _isManagement && !PageViewModel.SystemSetupWizardViewModel.MVVMServices.ShowMessageBox(
                (string)FullSteamNetworksPageViewModel.MixingNetworks,
                (string)FullSteamNetworksPageViewModel.TitleWarning, MessageBoxButton.YesNo, MessageBoxImage.Exclamation))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Requires Context. Both setters call UpdateOtherNetworks, and the include setter also
        /// calls UpdateRoles.
        /// </summary>
        private void SetServiceProcessorVisuals()
        {
            EnableServiceProcessor = IsManagement;
            IncludeServiceProcessor = IsManagement && Context.Config.ConfigureServiceProcessor;
        }

        /// <summary>
        /// Returns the lowest free name from Network1 to Network16; for example, Network2 when
        /// Network1 and Network3 exist. If all sixteen are taken, it shows an error and returns an
        /// empty string.
        /// </summary>
        private string FindUniqueNetworkName(FullSteamNetworksPageViewModel parentViewModel)
        {
            var allNetworks = parentViewModel.Networks.Select(network => network.Name).ToList();
            for (int num = 1; num <= 16; num++)
            {
                string newName = string.Format("Network{0}", num);
                if (allNetworks.Contains(newName))
                {
                    continue;
                }
                return newName;
            }
            parentViewModel.SystemSetupWizardViewModel.MVVMServices.ShowMessageBox((string)FullSteamNetworksPageViewModel.TooManySubnets, (string)FullSteamNetworksPageViewModel.TitleError, MessageBoxButton.OK,
                    MessageBoxImage.Hand);
            return "";
        }

        /// <summary>
        /// Runs in this order: status counts, combo state, the page's selected management port, and
        /// then each node's port list rebuilt from the current roles. Data and iSCSI share one flag
        /// in the node lists.
        /// </summary>
        public void UpdateRoles()
        {
            UpdateStatus();
            EnableManagementPortSelectionCombo();
            PageViewModel.UpdateSelectedManagementPort();
            Ports.ToList().ForEach(nodePorts =>
            {
                nodePorts.UpdatePorts(IsManagement, IsData || IsIscsi, IsReconfigure, _managementPort, _includeServiceProcessor, _defaultManagementPort);
            });
        }

        /// <summary>
        /// Aligns each node's list with allPorts. It removes names that allPorts lacks, adds a new
        /// Pair with fixed flags for each name the node lacks, and then sorts, so every node shows
        /// the same rows. The NodePorts objects passed in are changed in place.
        /// </summary>
        private ObservableCollection<NodePorts> ExpandPorts(List<NodePorts> ports, ObservableCollection<Pair> allPorts)
        {
            foreach (var nodePort in ports)
            {
                var portsToDelete = nodePort.Ports.Where(p => allPorts.All(a => a.Name != p.Name)).ToList();
                portsToDelete.ForEach(i => nodePort.Ports.Remove(i));
                foreach (var pair in allPorts)
                {
                    if (nodePort.Ports.All(p => p.Name != pair.Name))
                    {
                        nodePort.Ports.Add(new Pair(pair.Name, "", false, false, true, false, false));
                    }
                }
                NodePorts.SortPorts(nodePort.Ports);
            }
            return new ObservableCollection<NodePorts>(ports);
        }

        /// <summary>
        /// Announces the derived counts and the status text; it changes no state.
        /// </summary>
        public void UpdateStatus()
        {
            RaisePropertyChanged("ManagementRequired");
            RaisePropertyChanged("DataRequired");
            RaisePropertyChanged("IscsiRequired");
            RaisePropertyChanged("Status");
        }

        /// <summary>
        /// Builds one summary Pair per distinct port name across the nodes. On a management
        /// network, a name disabled on any node is disabled; otherwise Enabled needs GetEnabled to
        /// allow it on every node. Checked, Exist and Locked need all nodes, and Visible needs any
        /// node. Example: e0c checked on node 1 and absent on node 2 gives Checked true and Exist
        /// false.
        /// </summary>
        public List<Pair> GetAllPorts()
        {
            var list = new List<Pair>();
            var disabled = Ports.SelectMany(nodePorts => nodePorts.Ports).Where(pair => !pair.Enabled).Select(pair => pair.Name).Distinct().ToList();
            list.AddRange(Ports.SelectMany(nodePorts => nodePorts.Ports).Select(pair => pair.Name).Distinct().Select(key => new Pair(key, "", false, true, false, true, false)));
            foreach (var pair in list)
            {
                var pairName = pair.Name;
                if(disabled.Contains(pairName) && IsManagement)
                {
                    pair.Enabled = false;
                    pair.Checked = false;
                }
                else
                {
                    pair.Enabled = Ports.All(nodePorts => GetEnabled(nodePorts.Ports, pairName, _managementPort, IsManagement));
                }
                // Assigned after the branch above, so this aggregate replaces the unchecking done
                // in the management branch.
                pair.Checked = Ports.All(nodePorts => GetChecked(nodePorts.Ports, pairName));
                pair.Visible = Ports.Any(nodePorts => GetVisible(nodePorts.Ports, pairName));
                pair.Exist = Ports.All(nodePorts => GetExist(nodePorts.Ports, pairName));
                pair.Locked = Ports.All(nodePorts => GetLocked(nodePorts.Ports, pairName));
            }

            NodePorts.SortPorts(list);
            return list;
        }

        /// <summary>
        /// Sets Checked either on the node_mgmt pairs or on all the others, skipping locked ones. A
        /// disabled pair ends up unchecked even when value is true.
        /// </summary>
        public static void Set(List<Pair>list, bool managementPorts, bool value)
        {
            foreach (var p in list.Where(pair => (managementPorts && pair.Role == "node_mgmt") || (!managementPorts && pair.Role != "node_mgmt")))
            {
                if (!p.Locked)
                {
                    p.Checked = value && p.Enabled;
                }
            }
        }

        /// <summary>
        /// A missing or hidden pair counts as checked, so it never blocks the all-nodes aggregate
        /// in GetAllPorts.
        /// </summary>
        public static bool GetChecked(List<Pair> list, string name)
        {
            var current = list.FirstOrDefault(pair => pair.Name == name);
            return current == null || !current.Visible || current.Checked;
        }
       
        /// <summary>
        /// A missing pair counts as enabled. On a non-management network, the pair named by the
        /// third argument counts as disabled.
        /// </summary>
        public static bool GetEnabled(List<Pair> list, string name, string selectedmanagementportinothernetwork, bool isManagement)
        {
            var current = list.FirstOrDefault(pair => pair.Name == name);
            if (current == null)
            {
                return true;
            }
            // For all but management network, make the management port selected on management network disabled
            // For management networkwe will include this port 
            if (current.Name == selectedmanagementportinothernetwork && !isManagement)
            {
                return false;
            }
            return current.Enabled;
         }

        /// <summary>
        /// Unlike GetChecked, a missing pair counts as false here, and the same holds in GetExist
        /// and GetLocked.
        /// </summary>
        public static bool GetVisible(List<Pair> list, string name)
        {
            var current = list.FirstOrDefault(pair => pair.Name == name);
            return current != null && current.Visible;
        }
       
        public static bool GetExist(List<Pair> list, string name)
        {
            var current = list.FirstOrDefault(pair => pair.Name == name);
            return current != null && current.Exist;
        }
       
        public static bool GetLocked(List<Pair> list, string name)
        {
            var current = list.FirstOrDefault(pair => pair.Name == name);
            return current != null && current.Locked;
        }

        /// <summary>
        /// Sets the name, mask and gateway to a changed value and then back, so each setter raises
        /// its change twice; DoEvents is called before and after. The mask and gateway setters also
        /// set ConfigurationChanged.
        /// </summary>
        public void UpdateVisualProperties()
        {
            DoEvents();
            var name = Name;
            Name += " ";
            Name = name;

            var mask = NetworkMask;
            NetworkMask += " ";
            NetworkMask = mask;

            var gateway = Gateway;
            Gateway += " ";
            Gateway = gateway;
            DoEvents();
        }
    }
}
