/*
 * Backs the wizard page where the user turns on CIFS, NFS and iSCSI for the cluster and fills in
 * each protocol's share, export, volume and iSCSI address settings, which carry validation
 * attributes. PopulateView loads the page from the shared ClusterContext in
 * SystemSetupWizardModel.ClusterNodes and starts a 10-second polling timer. Each tick runs
 * ClusterQueryDataPortsTask and rebuilds the four NodeDataPorts properties and the data-port
 * warning. OnWizardNext validates, writes the values back through SaveConfigurationData, runs the
 * protocol task flow and registers or releases the iSCSI addresses with the wizard view model.
 * OnPageLeave stops the timer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Windows;
using DataONTAP.SystemSetup.MVVM.Framework;
using DataONTAP.SystemSetup.MVVM.Validation;
using DataONTAP.SystemSetup.MVVM.Wizard;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Tasks;
using DataONTAP.SystemSetup.Tasks.ClusterMode;
using DataONTAP.SystemSetup.Utility;
using log4net;
using WinDHCP.Library;

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
    public class ClusterProtocolsConfigurationPageViewModel : SystemSetupPageViewModel
    {
        /// <summary>
        /// Logger named after the declaring type, which is resolved by reflection when the instance
        /// is created.
        /// </summary>
        private readonly ILog  _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Polling interval handed to the timer in StartTimer, so a connected or disconnected cable
        /// shows up on the page within about ten seconds.
        /// </summary>
        private readonly TimeSpan _dataPortsTick = TimeSpan.FromSeconds(10);
        /// <summary>
        /// Builds the protocol task flow that OnWizardNext runs against the cluster nodes.
        /// </summary>
        private readonly ClusterSetupWorkflow _clusterSetupWorkflow = new ClusterSetupWorkflow();
        /// <summary>
        /// Assigned only by the two-argument constructor; the parameterless one leaves it null, so
        /// StartTimer, StopTimer and TimerIsRunning need an instance built with the wizard model.
        /// </summary>
        private readonly SequentialTimer _dataPortsTimer;
        /// <summary>
        /// Also assigned only by the two-argument constructor, so DataPortsTimer_Tick needs that
        /// constructor too.
        /// </summary>
        private readonly ClusterQueryDataPortsTask _timerTask;

        /// <summary>
        /// Set from IsHaPairConfig on the first PopulateView; the EnableiSCSI setter uses it to
        /// decide whether node 2 gets an address.
        /// </summary>
        private bool _haConfig;
        private Visibility _pairVisibility;
        /// <summary>
        /// Each protocol has three UI values: visibility of its settings (follows its enable flag),
        /// visibility of its disabled marker (shown when the license is missing) and whether
        /// editing is allowed.
        /// </summary>
        private Visibility _cifsVisibility = Visibility.Collapsed;
        private Visibility _cifsDisableVisibility = Visibility.Collapsed;
        private bool _allowCifsEdit;
        private bool _enableWindows;
        private bool _enableNFS;
        private Visibility _nfsVisibility = Visibility.Collapsed;
        private Visibility _nfsDisableVisibility = Visibility.Collapsed;
        private bool _allowNfsEdit;
        private bool _enableiSCSI;
        private Visibility _iscsiVisibility = Visibility.Collapsed;
        private Visibility _iscsiDisableVisibility = Visibility.Collapsed;
        private bool _allowIscsiEdit;
        private string _windowsDomain;
        private string _windowsAdmin;
        private string _windowsPassword;
        private string _shareAs;
        private long _sizeWindows;
        private string _exportAs;
        private long _sizeNFS;
        private string _iscsiVolume;
        private long _iscsiVolumeSize;
        /// <summary>
        /// Up to two iSCSI addresses per node; SaveConfigurationData writes the node 2 pair only
        /// for a two-node cluster.
        /// </summary>
        private IPAddress _node1IscsiAddress1;
        private IPAddress _node1IscsiAddress2;
        private IPAddress _node2IscsiAddress1;
        private IPAddress _node2IscsiAddress2;
        private IPAddress _vsNetworkMask;
        private IPAddress _vsGateway;
        /// <summary>
        /// Replaced with new objects on every UpdateDataPorts call, never changed in place.
        /// </summary>
        private NodeDataPorts _node1DataPort1;
        private NodeDataPorts _node1DataPort2;
        private NodeDataPorts _node2DataPort1;
        private NodeDataPorts _node2DataPort2;
        /// <summary>
        /// Visible while any checked data port reports an error; OnWizardNext refuses to continue
        /// in that state when iSCSI is on.
        /// </summary>
        private Visibility _dataPortWarningVisibility = Visibility.Collapsed;
        private string _dataPortsMessage;
        
        /// <summary>
        /// Leaves the timer, the query task and the wizard references unset.
        /// </summary>
        public ClusterProtocolsConfigurationPageViewModel()
        {
        }

        public ClusterProtocolsConfigurationPageViewModel(ISystemSetupWizardModel wizardModel, ISystemSetupWizardViewModel wizardViewModel)
            : base(wizardModel, wizardViewModel)
        {
            _timerTask = new ClusterQueryDataPortsTask();
            _dataPortsTimer = new SequentialTimer();
        
            // The node 2 controls start hidden until HaConfig is set to true.
            PairVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Guarded against a double start because PopulateView calls this on every population,
        /// including the one after a cancelled Next, while the timer may still be running.
        /// </summary>
        public virtual void StartTimer()
        {
            if (_dataPortsTimer.IsRunning == false)
            {
                _dataPortsTimer.Start(DataPortsTimer_Tick, _dataPortsTick);
                _log.InfoFormat("ClusterProtocolConfigurationPage: started timer for polling data ports");
            }
            else
            {
                _log.InfoFormat("ClusterProtocolConfigurationPage: an attempt to start the protocol timer when it's already running");
            }
        }


        /// <summary>
        /// Called from OnPageLeave; a second call while stopped only writes a log line.
        /// </summary>
        public virtual void StopTimer()
        {
            
            if (_dataPortsTimer.IsRunning)
            {
                _dataPortsTimer.Stop();
                _log.InfoFormat("ClusterProtocolConfigurationPage: stop timer for polling data ports");
            }
            else
            {
                _log.InfoFormat("ClusterProtocolConfigurationPage: an attempt to start the protocol timer when it's already stopped");
            }
        }

        internal bool TimerIsRunning() { return _dataPortsTimer.IsRunning;}

        /// <summary>
        /// Each tick refreshes the port status held by the cluster nodes, then rebuilds the
        /// NodeDataPorts properties from that status.
        /// </summary>
        internal void DataPortsTimer_Tick()
        {
            try
            {
                // Any exception from the query is caught and dropped, so the rebuild below still
                // runs with whatever port status the nodes already hold.
                _timerTask.RunQuetly(SystemSetupWizardModel.ClusterNodes);
            }
            catch (Exception)
            {
                
            }

            // The rebuild goes through the base class's CheckAccessExecute and is not called
            // directly.
            CheckAccessExecute(() => UpdateDataPorts());
        }

        #region Properties

        /// <summary>
        /// Fixed key that identifies this page.
        /// </summary>
        public override string Name
        {
            get
            {
                return "ClusterProtocolsConfigurationPage";
            }
        }

        public override string Description
        {
            get
            {
                return "Protocols";
            }
        }

        /// <summary>
        /// Setting this also shows or hides the node 2 controls through PairVisibility.
        /// </summary>
        public bool HaConfig
        {
            get { return _haConfig; }
            set
            {
                ChangeProperty(ref _haConfig, value, "HaConfig");
                PairVisibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Visibility PairVisibility
        {
            get
            {
                return _pairVisibility;
            }
            set
            {
                ChangeProperty(ref _pairVisibility, value,
                    () => PairVisibility);
            }
        }

        public Visibility CifsVisibility
        {
            get { return _cifsVisibility; }
            set
            {
                ChangeProperty(ref _cifsVisibility, value,
                    () => CifsVisibility);
            }
        }

        public Visibility CifsDisableVisibility
        {
            get { return _cifsDisableVisibility; }
            set
            {
                ChangeProperty(ref _cifsDisableVisibility, value,
                    () => CifsDisableVisibility);
            }
        }

        public bool AllowCifsEdit
        {
            get { return _allowCifsEdit; }
            set
            {
                ChangeProperty(ref _allowCifsEdit, value,
                    () => AllowCifsEdit);
            }
        }

        /// <summary>
        /// The setter stores the flag first, then shows or hides the CIFS settings to match.
        /// </summary>
        [ControlledBy("EnableWindows")]
        public bool EnableWindows
        {
            get { return _enableWindows; }
            set
            {
                ChangeProperty(ref _enableWindows, value,
                    () => EnableWindows);
                CifsVisibility = EnableWindows ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        [ControlledBy("EnableNFS")]
        public bool EnableNFS
        {
            get { return _enableNFS; }
            set
            {
                ChangeProperty(ref _enableNFS, value,
                    () => EnableNFS);
                NfsVisibility = EnableNFS ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Visibility NfsVisibility
        {
            get { return _nfsVisibility; }
            set
            {
                ChangeProperty(ref _nfsVisibility, value,
                    () => NfsVisibility);
            }
        }

        public Visibility NfsDisableVisibility
        {
            get { return _nfsDisableVisibility; }
            set
            {
                ChangeProperty(ref _nfsDisableVisibility, value,
                    () => NfsDisableVisibility);
            }
        }

        public bool AllowNfsEdit
        {
            get { return _allowNfsEdit; }
            set
            {
                ChangeProperty(ref _allowNfsEdit, value,
                    () => AllowNfsEdit);
            }
        }

        /// <summary>
        /// The settings visibility is updated before the change check, so it follows the value even
        /// when the value is unchanged. The address fill runs whenever the flag changes, on or off.
        /// It runs only if node 1 has no iSCSI address and, in an HA pair, node 2 has none either.
        /// It then asks the wizard for the first free address, requesting two in an HA pair and one
        /// otherwise. Node 2's address is node 1's passed through Add(1).
        /// </summary>
        [ControlledBy("EnableiSCSI")]
        public bool EnableiSCSI
        {
            get { return _enableiSCSI; }
            set
            {
                // The settings visibility follows the requested value, even when the change check
                // below finds it unchanged.
                IscsiVisibility = value ? Visibility.Visible : Visibility.Collapsed;
                if (ChangeProperty(ref _enableiSCSI, value, () => EnableiSCSI))
                {
                    if (Node1IscsiAddress1.IsNullOrEmpty() && Node1IscsiAddress2.IsNullOrEmpty())
                    {
                        // In a single-node setup the node 2 addresses are ignored; in an HA pair,
                        // any existing node 2 address blocks the auto-fill.
                        if (!HaConfig || (Node2IscsiAddress1.IsNullOrEmpty() && Node2IscsiAddress2.IsNullOrEmpty()))
                        {
                            Node1IscsiAddress1 = SystemSetupWizardViewModel.GetFirstAvailableIPAddress("FirstAddress", HaConfig ? 2 : 1);
                            if (HaConfig)
                            {
                                Node2IscsiAddress1 = Node1IscsiAddress1.Add(1);
                            }   
                        }
                    } 
                }
            }
        }

        public Visibility IscsiVisibility
        {
            get { return _iscsiVisibility; }
            set
            {
                ChangeProperty(ref _iscsiVisibility, value,
                    () => IscsiVisibility);
            }
        }

        public Visibility IscsiDisableVisibility
        {
            get { return _iscsiDisableVisibility; }
            set
            {
                ChangeProperty(ref _iscsiDisableVisibility, value,
                    () => IscsiDisableVisibility);
            }
        }

        public bool AllowIscsiEdit
        {
            get { return _allowIscsiEdit; }
            set
            {
                ChangeProperty(ref _allowIscsiEdit, value,
                    () => AllowIscsiEdit);
            }
        }

        /// <summary>
        /// PopulateView reruns this field's validation when the page is shown again with Windows
        /// enabled.
        /// </summary>
        [ControlledBy("EnableWindows")]
        [ActiveDomain]
        [Domain(0, 65)]
        [Required]
        [DisplayName("Domain name")]
        public string WindowsDomain
        {
            get { return _windowsDomain; }
            set { ChangeProperty(ref _windowsDomain, value, () => WindowsDomain); }
        }

        /// <summary>
        /// Credentials are written to the config by SaveConfigurationData even when Windows is
        /// disabled, unlike the share name and size.
        /// </summary>
        [Required, Limited(0, 40, "", "Wrong length")]
        [DisplayName("Windows administrator")]
        [ControlledBy("EnableWindows")]
        public string WindowsAdmin
        {
            get { return _windowsAdmin; }
            set { ChangeProperty(ref _windowsAdmin, value, () => WindowsAdmin); }
        }

        [DisplayName("Windows password")]
        [ControlledBy("EnableWindows")]
        [Required, Limited(0, 40, "", "Wrong length")]
        public string WindowsPassword
        {
            get { return _windowsPassword; }
            set { ChangeProperty(ref _windowsPassword, value, () => WindowsPassword); }
        }

        [DisplayName("Share name"), Volume(0, 60)]
        [Unique("", "The following values are not unique: {0}")]
        [ControlledBy("EnableWindows"), RequiredIf("ShareAs")]
        public string ShareAs
        {
            get { return _shareAs;}
            set { ChangeProperty(ref _shareAs, value, () => ShareAs); }
        }

        /// <summary>
        /// SaveConfigurationData stores 0 instead of this value when Windows is disabled.
        /// </summary>
        [DisplayName("Windows share size"), DiskSize("20MB", "16TB")]
        [ControlledBy("EnableWindows"), RequiredIf("ShareAs")]
        public long SizeWindows
        {
            get { return _sizeWindows;}
            set { ChangeProperty(ref _sizeWindows, value, () => SizeWindows); }
        }

        [DisplayName("Export name"), Volume(0, 60)]
        [Unique("", "The following values are not unique: {0}")]
        [ControlledBy("EnableNFS"), RequiredIf("ExportAs")]
        public string ExportAs
        {
            get { return _exportAs; }
            set { ChangeProperty(ref _exportAs, value, () => ExportAs); }
        }

        [DisplayName("NFS export size"), DiskSize("20MB", "16TB")]
        [ControlledBy("EnableNFS"), RequiredIf("ExportAs")]
        public long SizeNFS
        {
            get { return _sizeNFS; }
            set { ChangeProperty(ref _sizeNFS, value, () => SizeNFS); }
        }

        [DisplayName("Iscsi volume name"), Volume(0, 60)]
        [Unique("", "The following values are not unique: {0}")]
        [ControlledBy("EnableiSCSI")]
        public string IscsiVolume
        {
            get { return _iscsiVolume; }
            set { ChangeProperty(ref _iscsiVolume, value, () => IscsiVolume); }
        }

        [DisplayName("iSCSI volume size"), DiskSize("20MB", "16TB")]
        [ControlledBy("EnableiSCSI"), RequiredIf("IscsiVolume")]
        public long IscsiVolumeSize
        {
            get { return _iscsiVolumeSize; }
            set { ChangeProperty(ref _iscsiVolumeSize, value, () => IscsiVolumeSize); }
        }

        [DisplayName("Node 1 iSCSI address #1")]
        [ControlledBy("EnableiSCSI"), Required, SameSubnet("{0} is not on the required subnet"), IsInUse, UniqueIP]
        public IPAddress Node1IscsiAddress1
        {
            get { return _node1IscsiAddress1; }
            set
            {
                var a = (_node1IscsiAddress1 != null) != (value != null);
                ChangeProperty(ref _node1IscsiAddress1, value, () => Node1IscsiAddress1);
                 if (a) UpdateDataPorts();
            }
        }

        /// <summary>
        /// Whether this is set decides if Node1DataPort1 is joined by a real second port (index 1)
        /// or an empty NodeDataPorts in UpdateDataPorts.
        /// </summary>
        [DisplayName("Node 1 iSCSI address #2")]
        [ControlledBy("EnableiSCSI"), SameSubnet("{0} is not on the required subnet"), IsInUse, UniqueIP]
        public IPAddress Node1IscsiAddress2
        {
            get { return _node1IscsiAddress2; }
            set
            {
                var a = (_node1IscsiAddress2 != null) != (value != null);
                ChangeProperty(ref _node1IscsiAddress2, value, () => Node1IscsiAddress2);
                if (a) UpdateDataPorts();
            }
        }

        /// <summary>
        /// Required only when HaConfig is true.
        /// </summary>
        [DisplayName("Node 2 iSCSI address #1")]
        [ControlledBy("EnableiSCSI"), RequiredIf("HaConfig"), SameSubnet("{0} is not on the required subnet"), IsInUse, UniqueIP]
        public IPAddress Node2IscsiAddress1
        {
            get { return _node2IscsiAddress1; }
            set
            {
                var a = (_node2IscsiAddress1 != null) != (value != null);
                ChangeProperty(ref _node2IscsiAddress1, value, () => Node2IscsiAddress1);
                if (a) UpdateDataPorts();
            }
        }

        /// <summary>
        /// Plays the same role for node 2 that Node1IscsiAddress2 plays for node 1 in
        /// UpdateDataPorts.
        /// </summary>
        [DisplayName("Node 2 iSCSI address #2")]
        [ControlledBy("EnableiSCSI"), SameSubnet("{0} is not on the required subnet"), IsInUse, UniqueIP]
        public IPAddress Node2IscsiAddress2
        {
            get { return _node2IscsiAddress2; }
            set
            {
                var a = (_node2IscsiAddress2 != null) != (value != null);
                ChangeProperty(ref _node2IscsiAddress2, value, () => Node2IscsiAddress2);
                if (a) UpdateDataPorts();
            }
        }

        /// <summary>
        /// VSSubnetText is derived from both the mask and the gateway, so its change is raised here
        /// too.
        /// </summary>
        [DisplayName("Network mask IP address")]
        [ControlledBy("EnableiSCSI")]
        [NetworkMask]
        [SameSubnet("{0} is not on the required subnet"), UniqueIP]
        public IPAddress VSNetworkMask
        {
            get { return _vsNetworkMask; }
            set
            {
                // Uses the string form of ChangeProperty, so renaming the property means updating
                // this literal.
                ChangeProperty(ref _vsNetworkMask, value, "VSNetworkMask");
                RaisePropertyChanged("VSSubnetText");
            }
        }

        [DisplayName("Gateway IP address")]
        [ControlledBy("EnableiSCSI"), SameSubnet("{0} is not on the required subnet"), UniqueIP]
        public IPAddress VSGateway
        {
            get { return _vsGateway; }
            set
            {
                // Uses the string form of ChangeProperty, like VSNetworkMask, and re-raises
                // VSSubnetText for the same reason.
                ChangeProperty(ref  _vsGateway, value, "VSGateway");
                RaisePropertyChanged("VSSubnetText");
            }
        }

        /// <summary>
        /// Reports the status of node 1's first data port; index 0 is always built for node 1.
        /// </summary>
        public NodeDataPorts Node1DataPort1 
        {
            get { return _node1DataPort1;}
            set { ChangeProperty(ref _node1DataPort1, value, () => Node1DataPort1); }
        }

        public NodeDataPorts Node1DataPort2
        {
            get { return _node1DataPort2; }
            set { ChangeProperty(ref _node1DataPort2, value, () => Node1DataPort2); }
        }

        public NodeDataPorts Node2DataPort1
        {
            get { return _node2DataPort1;}
            set { ChangeProperty(ref _node2DataPort1, value, () => Node2DataPort1); }
        }

        public NodeDataPorts Node2DataPort2
        {
            get { return _node2DataPort2; }
            set { ChangeProperty(ref _node2DataPort2, value, () => Node2DataPort2); }
        }



        /// <summary>
        /// Drives the data-port warning and is also read by OnWizardNext to block continuing.
        /// </summary>
        public Visibility DataPortWarningVisibility
        {
            get { return _dataPortWarningVisibility;}
            set { ChangeProperty(ref _dataPortWarningVisibility, value, () => DataPortWarningVisibility); }
        }

        /// <summary>
        /// Holds the no-connection text while the warning is visible and an empty string otherwise.
        /// </summary>
        public string DataPortsMessage
        {
            get { return _dataPortsMessage;}
            set { ChangeProperty(ref _dataPortsMessage, value, () => DataPortsMessage); }
        }

        /// <summary>
        /// Empty until both gateway and mask are set. Otherwise the text is the gateway's network
        /// address under the mask, a slash, then the mask itself.
        /// </summary>
        public string VSSubnetText
        {
            get
            {
                if (VSGateway == null || VSNetworkMask == null)
                    return string.Empty;

                return string.Format("{0}/{1}", VSGateway.GetNetworkAddress(VSNetworkMask), VSNetworkMask);

            }
        }

        #endregion

        /// <summary>
        /// Stops polling after the base class handles the leave.
        /// </summary>
        public override void OnPageLeave(WizardPageEventArgs e)
        {
            base.OnPageLeave(e);
            StopTimer();
        }

        /// <summary>
        /// The checks run in a fixed order: attribute validation first, then the data-port warning
        /// (only with iSCSI on), and only then saving and running the task flow. Any cancellation
        /// repopulates the view, which reapplies the license flags and calls StartTimer again.
        /// </summary>
        public override void OnWizardNext(WizardPageEventArgs e)
        {
            base.OnWizardNext(e);
            if (!ValidateAllInput())
            {
                e.Cancel = true;
            }
            else if (EnableiSCSI && DataPortWarningVisibility == Visibility.Visible)
            {
                // A single-message list, shown through the wizard's validation error display.
                var errors = new List<string>() { ResourceStrings.ClusterProtocolsConfigurationPage_NoDataPortConnections()};
                SystemSetupWizardViewModel.MVVMServices.ShowValidationErrors(errors, "");
                e.Cancel = true;
            }
            else
            {
                // Saving has to come before the flow is built and run, so the flow runs against
                // ClusterNodes holding the values just entered.
                SaveConfigurationData();
                TaskRunner<ClusterContext> taskFlow = _clusterSetupWorkflow.CreateProtocolFlow();
                if (!Run(taskFlow, SystemSetupWizardModel.ClusterNodes, ResourceStrings.ClusterProtocolsConfigurationPage_Title()))
                {
                    e.Cancel = true;
                }
                else
                {
                    // Addresses are registered or released only after the flow succeeds.
                    PostConfiguration();
                    e.Cancel = false;
                }
            }
            if (e.Cancel) PopulateView();
        }

        /// <summary>
        /// Enabled flags and CIFS credentials are always copied. Names are stored as null and sizes
        /// as 0 for any disabled protocol.
        /// </summary>
        public override void SaveConfigurationData()
        {
            ClusterContext networkNodes = SystemSetupWizardModel.ClusterNodes;
            networkNodes.Config.EnableCifs = EnableWindows;
            networkNodes.Config.CifsDomain = WindowsDomain;
            networkNodes.Config.CifsUser = WindowsAdmin;
            networkNodes.Config.CifsPassword = WindowsPassword;
            networkNodes.Config.CifsShareName = EnableWindows ? ShareAs : null;
            networkNodes.Config.CifsShareSize = EnableWindows ? SizeWindows : 0;
            networkNodes.Config.EnableNfs = EnableNFS;
            networkNodes.Config.NfsExportName = EnableNFS ? ExportAs : null;
            networkNodes.Config.NfsExportSize = EnableNFS ? SizeNFS : 0;
            networkNodes.Config.EnableIscsi = EnableiSCSI;
            networkNodes.Config.IscsiVolumeName = EnableiSCSI ? IscsiVolume : null;
            networkNodes.Config.IscsiVolumeSize = EnableiSCSI ? IscsiVolumeSize : 0;
            // IscsiAddresses returns an empty list when iSCSI is off, so disabling iSCSI also
            // clears the nodes' address lists.
            networkNodes.PrimaryNode.Config.IscsiAddresses = IscsiAddresses(Node1IscsiAddress1, Node1IscsiAddress2);
            // Node 2 addresses are written only for a two-node cluster; otherwise SecondaryNode is
            // not touched.
            if (networkNodes.IsTwoNodeCluster)
            {
                networkNodes.SecondaryNode.Config.IscsiAddresses = IscsiAddresses(Node2IscsiAddress1, Node2IscsiAddress2);
            }
        }

        /// <summary>
        /// License-based visibility and edit permission are recomputed on every call. A protocol
        /// stays editable only while it is licensed and its share, export or volume has not been
        /// created yet. Field values are loaded only while WasActivated is false, so a later call
        /// keeps the user's entries.
        /// </summary>
        public override void PopulateView()
        {
            ClusterContext networkNodes = SystemSetupWizardModel.ClusterNodes;
            CifsDisableVisibility = networkNodes.IsLicenseApplied("cifs") ? Visibility.Collapsed : Visibility.Visible;
            NfsDisableVisibility = networkNodes.IsLicenseApplied("nfs") ? Visibility.Collapsed : Visibility.Visible;
            IscsiDisableVisibility = networkNodes.IsLicenseApplied("iscsi") ? Visibility.Collapsed : Visibility.Visible;
            AllowCifsEdit = !networkNodes.CifsShareCreated && networkNodes.IsLicenseApplied("cifs");
            AllowNfsEdit = !networkNodes.NfsExportCreated && networkNodes.IsLicenseApplied("nfs");
            AllowIscsiEdit = !networkNodes.IscsiVolumeCreated && networkNodes.IsLicenseApplied("iscsi");
            if (WasActivated == false)
            {
                
                // HaConfig is set before EnableiSCSI, so the iSCSI setter sees the right node
                // count when it auto-fills addresses.
                HaConfig = IsHaPairConfig();
                EnableWindows = networkNodes.Config.EnableCifs;
                // With no stored CIFS domain, the DNS domain name is offered instead.
                WindowsDomain = networkNodes.Config.CifsDomain ?? networkNodes.Config.DnsDomainName;
                WindowsAdmin = networkNodes.Config.CifsUser;
                WindowsPassword = networkNodes.Config.CifsPassword ?? "";
                ShareAs = networkNodes.Config.CifsShareName ?? "";
                SizeWindows = networkNodes.Config.CifsShareSize;
                EnableNFS = networkNodes.Config.EnableNfs;
                ExportAs = networkNodes.Config.NfsExportName ?? "";
                SizeNFS = networkNodes.Config.NfsExportSize;
                // If this flips the flag, the setter may auto-assign the iSCSI addresses described
                // at EnableiSCSI.
                EnableiSCSI = networkNodes.Config.EnableIscsi;
                IscsiVolume = networkNodes.Config.IscsiVolumeName ?? "";
                IscsiVolumeSize = networkNodes.Config.IscsiVolumeSize;
                VSNetworkMask = networkNodes.Config.VserverNetworkMask;
                VSGateway = networkNodes.Config.VserverGateway;
            }
            else if (WasActivated && EnableWindows)
            {
                // Revalidates only the domain on a return visit with Windows enabled.
                TriggerValidation("WindowsDomain");
            }
            // Refreshes the ports immediately instead of waiting for the first timer tick.
            UpdateDataPorts();
            StartTimer();
        }

        /// <summary>
        /// All four address properties are registered, or all four released, together, whatever
        /// values they hold.
        /// </summary>
        internal void PostConfiguration()
        {
            if (EnableiSCSI)
            {
                AddUsedIpAddress(()=>Node1IscsiAddress1, Node1IscsiAddress1);
                AddUsedIpAddress(()=>Node1IscsiAddress2, Node1IscsiAddress2);
                AddUsedIpAddress(()=>Node2IscsiAddress1, Node2IscsiAddress1);
                AddUsedIpAddress(()=>Node2IscsiAddress2, Node2IscsiAddress2);
            }
            else
            {
                RemoveUsedIpAddress(() => Node1IscsiAddress1, Node1IscsiAddress1);
                RemoveUsedIpAddress(() => Node1IscsiAddress2, Node1IscsiAddress2);
                RemoveUsedIpAddress(() => Node2IscsiAddress1, Node2IscsiAddress1);
                RemoveUsedIpAddress(() => Node2IscsiAddress2, Node2IscsiAddress2);
            }

        }

        /// <summary>
        /// The property name taken from the lambda is both the wizard's key for the address and the
        /// lookup for its display name.
        /// </summary>
        private void AddUsedIpAddress(Expression<Func<IPAddress>> addressProperty, IPAddress address)
        {
            var name = addressProperty.GetMemberName();
            SystemSetupWizardViewModel.AddIPAddress(name, address, GetDisplayName(name));
        }

        /// <summary>
        /// Removal is keyed only by the property name taken from the lambda.
        /// </summary>
        private void RemoveUsedIpAddress(Expression<Func<IPAddress>> addressProperty, IPAddress address)
        {
            var name = addressProperty.GetMemberName();
            SystemSetupWizardViewModel.RemoveIPAddress(name);
        }

        private List<IPAddress> IscsiAddresses(params IPAddress[] addresses)
        {
            var list = new List<IPAddress>();
            if (EnableiSCSI)
            {
                list.AddRange(addresses.Where(addr => addr != null));
            }
            return list;
        }

        private bool IsHaPairConfig()
        {
            return SystemSetupWizardModel.ClusterNodes.IsTwoNodeCluster;
        }

        /// <summary>
        /// Node 1 always gets port index 0. Index 1 is built only when that node's second iSCSI
        /// address is set; otherwise an empty NodeDataPorts takes its place. Node 2's pair is built
        /// only when the cluster has more than one node.
        /// </summary>
        internal void UpdateDataPorts()
        {
            Node1DataPort1 = new NodeDataPorts(SystemSetupWizardModel.ClusterNodes.PrimaryNode, 0);
            Node1DataPort2 = !Node1IscsiAddress2.IsNullEmptyOrDefault() ? new NodeDataPorts(SystemSetupWizardModel.ClusterNodes.PrimaryNode, 1) : new NodeDataPorts();
            if (SystemSetupWizardModel.ClusterNodes.Nodes.Count > 1)
            {
                Node2DataPort1 = new NodeDataPorts(SystemSetupWizardModel.ClusterNodes.SecondaryNode, 0);
                Node2DataPort2 = !Node2IscsiAddress2.IsNullEmptyOrDefault() ? new NodeDataPorts(SystemSetupWizardModel.ClusterNodes.SecondaryNode, 1) : new NodeDataPorts();
            }

            // Node 2's ports count toward the warning only when the node count is not exactly one;
            // any error among the checked ports shows the warning.
            if (Node1DataPort1.HasError || Node1DataPort2.HasError || ((SystemSetupWizardModel.ClusterNodes.Nodes.Count != 1) && (Node2DataPort1.HasError || Node2DataPort2.HasError)))
            {
                DataPortWarningVisibility = Visibility.Visible;
                DataPortsMessage = ResourceStrings.ClusterProtocolsConfigurationPage_NoDataPortConnections();
            }
            else
            {
                DataPortWarningVisibility = Visibility.Collapsed;
                DataPortsMessage = "";
            }
        }
    }
}
