/*
 * A wizard page view model where the user turns CIFS, NFS and iSCSI on or off and names a share,
 * an export or a volume, with a size, for each. RestoreValues copies the cluster context's Config
 * into the bound properties. It also works out editability, visibility and an iSCSI message from
 * license state, already-created resource flags and subnet roles. OnWizardNext validates the page,
 * writes the values back through SaveConfigurationData and then runs the protocol task flow on the
 * same context. Invalid input or a false result from Run cancels navigation. Each Enable* setter
 * also drives its matching *Visibility property.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DataONTAP.C.Types.Net;
using DataONTAP.SystemSetup.MVVM.Validation;
using DataONTAP.SystemSetup.MVVM.Wizard;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Tasks;
using log4net;

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
    public class FullSteamProtocolsPageViewModel : SystemSetupPageViewModel
    {
        public static readonly StringResource ErrorNoDataPortConnections = "Some nodes do not have data port connections.";
        public static readonly StringResource TitleFullSteamProtocolsPage = "Cluster Protocols Configuration";
        /// <summary>
        /// RestoreValues puts one of these three messages into IscsiMessage: the first of its three
        /// iSCSI checks that fails picks which one.
        /// </summary>
        public static readonly StringResource NoIscsiLicense = "(Cannot enable iSCSI protocol until an iSCSI license is applied)";
        public static readonly StringResource NoIscsiNetwork = "(Cannot enable iSCSI protocol until an iSCSI access network role is specified)";
        public static readonly StringResource NoDataNetworkSelected = "(Cannot enable iSCSI protocol until an iSCSI access network is selected)";
        private readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Builds the task flow that OnWizardNext runs after the page's values have been saved into
        /// the context.
        /// </summary>
        private readonly ClusterSetupWorkflow _clusterSetupWorkflow = new ClusterSetupWorkflow();

        /// <summary>
        /// The parameterless constructor leaves this at the enum default, Visibility.Visible, while
        /// the wizard constructor collapses it.
        /// </summary>
        private Visibility _pairVisibility;
        /// <summary>
        /// The detail panels start collapsed and open only when an Enable* setter or RestoreValues
        /// switches the protocol on.
        /// </summary>
        private Visibility _cifsVisibility = Visibility.Collapsed;
        private Visibility _cifsDisableVisibility = Visibility.Collapsed;
        private bool _allowCifsEdit;
        private bool _enableWindows;
        private Visibility _nfsVisibility = Visibility.Collapsed;
        private Visibility _nfsDisableVisibility = Visibility.Collapsed;
        private bool _enableNFS;
        private bool _allowNfsEdit;
        private Visibility _iscsiVisibility = Visibility.Collapsed;
        private Visibility _iscsiDisableVisibility = Visibility.Collapsed;
        private bool _enableiSCSI;
        private bool _allowIscsiEdit;
        private string _cifsServerName;
        private string _windowsDomain;
        private string _windowsAdmin;
        private string _windowsPassword;
        private string _shareAs;
        private long _sizeWindows;
        private string _exportAs;
        private long _sizeNFS;
        private string _iscsiVolume;
        private long _iscsiVolumeSize; 

        #region Constructors

        public FullSteamProtocolsPageViewModel() : base(){}

        public FullSteamProtocolsPageViewModel(ISystemSetupWizardModel wizardModel, ISystemSetupWizardViewModel wizardViewModel) : base(wizardModel, wizardViewModel)
        {
            PairVisibility = Visibility.Collapsed;
        }

        #endregion Constructors

        #region Properties

        public override string Name { get { return "ClusterFullSteamProtocolsPage"; } }
        public override string Description { get { return "Protocols"; } }

        public Visibility PairVisibility
        {
            get { return _pairVisibility; }
            set { ChangeProperty(ref _pairVisibility, value, () => PairVisibility); }
        }

        #region CIFS/Windows Protocol

        public Visibility CifsVisibility
        {
            get { return _cifsVisibility; }
            set { ChangeProperty(ref _cifsVisibility, value, () => CifsVisibility); }
        }

        public Visibility CifsDisableVisibility
        {
            get { return _cifsDisableVisibility; }
            set { ChangeProperty(ref _cifsDisableVisibility, value, () => CifsDisableVisibility); }
        }

        /// <summary>
        /// Gets or sets a value indicating if CIFS property fields can be editable.
        /// </summary>
        /// <value>True if CIFS property fields can be edited; otherwise, false.</value>
        /// <remarks> Alert: Do not change the name of this property. XAML Bindings like accessibility features depend on it!</remarks>
        public bool AllowCifsEdit
        {
            get { return _allowCifsEdit; }
            set { ChangeProperty(ref _allowCifsEdit, value, () => AllowCifsEdit); }
        }

        [Validation.ControlledBy("EnableWindows")]
        public bool EnableWindows
        {
            get { return _enableWindows; }
            set
            {
                // The panel visibility is set after the flag changes, so that CifsVisibility
                // always follows the stored checkbox state.
                ChangeProperty(ref _enableWindows, value, () => EnableWindows);
                CifsVisibility = EnableWindows ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        #endregion

        #region NFS Protocol

        public Visibility NfsVisibility
        {
            get { return _nfsVisibility; }
            set { ChangeProperty(ref _nfsVisibility, value, () => NfsVisibility); }
        }

        public Visibility NfsDisableVisibility
        {
            get { return _nfsDisableVisibility; }
            set { ChangeProperty(ref _nfsDisableVisibility, value, () => NfsDisableVisibility); }
        }

        /// <summary>
        /// Gets or sets a value indicating that NFS property fields can be editable.
        /// </summary>
        /// <value> True if NFS property fields can be edited; otherwise, false.</value>
        /// <remarks> Alert: Do not change the name of this property. XAML Bindings like accessibility features depend on the name!</remarks>
        public bool AllowNfsEdit
        {
            get { return _allowNfsEdit; }
            set { ChangeProperty(ref _allowNfsEdit, value, () => AllowNfsEdit); }
        }

        [Validation.ControlledBy("EnableNFS")]
        public bool EnableNFS
        {
            get { return _enableNFS; }
            set
            {
                ChangeProperty(ref _enableNFS, value, () => EnableNFS);
                // Same pairing as CIFS: turning NFS off collapses its detail panel.
                NfsVisibility = EnableNFS ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        #endregion

        #region iSCSI Protocol

        public Visibility IscsiVisibility
        {
            get { return _iscsiVisibility; }
            set { ChangeProperty(ref _iscsiVisibility, value, () => IscsiVisibility); }
        }

        public Visibility IscsiDisableVisibility
        {
            get { return _iscsiDisableVisibility; }
            set
            {
                // IscsiMessage is an auto-property with no notification of its own, so this raise
                // is how bound views re-read it. RestoreValues therefore sets the message before
                // this property in each branch.
                ChangeProperty(ref _iscsiDisableVisibility, value, () => IscsiDisableVisibility);
                RaisePropertyChanged("IscsiMessage");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if ISCSI property fields can be editable.
        /// </summary>
        /// <value>True if ISCSI property fields can be edited; otherwise, false.</value>
        /// <remarks> Alert: Do not change the name of this property. XAML Bindings like accessibility features depend on the name!</remarks>
        public bool AllowIscsiEdit
        {
            get { return _allowIscsiEdit; }
            set { ChangeProperty(ref _allowIscsiEdit, value, () => AllowIscsiEdit); }
        }

        [Validation.ControlledBy("EnableiSCSI")]
        public bool EnableiSCSI
        {
            get { return _enableiSCSI; }
            set
            {
                ChangeProperty(ref _enableiSCSI, value, () => EnableiSCSI);
                // Because of this, RestoreValues forcing EnableiSCSI to false also collapses the
                // iSCSI panel.
                IscsiVisibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        #endregion

        public string CifsServerName
        {
            get { return _cifsServerName; }
            set { ChangeProperty(ref _cifsServerName, value, () => CifsServerName); }
        }

        [DisplayName("Domain name")]
        [Validation.Domain(0, 65)]
        [Validation.ActiveDomain]
        [Validation.Required]
        [Validation.ControlledBy("EnableWindows")]
        public string WindowsDomain
        {
            get { return _windowsDomain; }
            set { ChangeProperty(ref _windowsDomain, value); }
        }

        [Validation.Limited(0, 40, "", "Wrong length")]
        [DisplayName("Windows administrator")]
        [Validation.Required]
        [Validation.ControlledBy("EnableWindows")]
        public string WindowsAdmin
        {
            get { return _windowsAdmin; }
            set { ChangeProperty(ref _windowsAdmin, value); }
        }

        [Validation.Required]
        [DisplayName("Windows password")]
        [Validation.ControlledBy("EnableWindows")]
        [Validation.Limited(0, 40, "", "Wrong length")]
        public string WindowsPassword
        {
            get { return _windowsPassword; }
            set { ChangeProperty(ref _windowsPassword, value); }
        }

        [Validation.RequiredIf("ShareAs")]
        [Validation.ControlledBy("EnableWindows")]
        [Validation.Unique("", "The following values are not unique: {0}")]
        [Validation.Volume(0, 60)]
        [DisplayName("Share name")]
        public string ShareAs
        {
            get { return _shareAs; }
            set { ChangeProperty(ref _shareAs, value); }
        }

        /// <summary>
        /// The size must lie between 20MB and 16TB, and whether it is required is tied by these
        /// attributes to ShareAs and EnableWindows.
        /// </summary>
        [Validation.RequiredIf("ShareAs")]
        [Validation.DiskSize("20MB", "16TB")]
        [Validation.ControlledBy("EnableWindows")]
        [DisplayName("Windows share size")]
        public long SizeWindows
        {
            get { return _sizeWindows; }
            set { ChangeProperty(ref _sizeWindows, value); }
        }

        [Validation.RequiredIf("ExportAs")]
        [Validation.DiskSize("20MB", "16TB")]
        [Validation.ControlledBy("EnableNFS")]
        [DisplayName("NFS export size")]
        public long SizeNFS
        {
            get { return _sizeNFS; }
            set { ChangeProperty(ref _sizeNFS, value); }
        }

        [Validation.RequiredIf("ExportAs")]
        [Validation.Volume(0, 60)]
        [Validation.Unique("", "The following values are not unique: {0}")]
        [Validation.ControlledBy("EnableNFS")]
        [DisplayName("Export name")]
        public string ExportAs
        {
            get { return _exportAs; }
            set { ChangeProperty(ref _exportAs, value); }
        }

        /// <summary>
        /// This has no change notification and is refreshed only through the IscsiDisableVisibility
        /// setter.
        /// </summary>
        public string IscsiMessage { get; set; }

        /// <summary>
        /// This is also an auto-property, so RestoreValues raises its change by hand after building
        /// it.
        /// </summary>
        public string IscsiAddresses { get; set; }

        [DisplayName("Iscsi volume name")]
        [Validation.Unique("", "The following values are not unique: {0}")]
        [Validation.Volume(0, 60)]
        [Validation.ControlledBy("EnableiSCSI")]
        public string IscsiVolume
        {
            get { return _iscsiVolume; }
            set { ChangeProperty(ref _iscsiVolume, value, () => IscsiVolume); }
        }

        [Validation.RequiredIf("IscsiVolume")]
        [Validation.DiskSize("20MB", "16TB")]
        [Validation.ControlledBy("EnableiSCSI")]
        [DisplayName("iSCSI volume size")]
        public long IscsiVolumeSize
        {
            get { return _iscsiVolumeSize; }
            set { ChangeProperty(ref _iscsiVolumeSize, value, () => IscsiVolumeSize); }
        }

        #endregion Properties

        #region Methods

        public override void OnWizardNext(WizardPageEventArgs e)
        {
            base.OnWizardNext(e);

            // On invalid input the page stays open, and nothing is saved or run.
            if (!ValidateAllInput())
            {
                e.Cancel = true;
                return;
            }

            // The values are saved first, so the context handed to Run already holds what the user
            // entered on this page.
            SaveConfigurationData();
            TaskRunner<ClusterContext> configTask = _clusterSetupWorkflow.CreateFullSteamProtocolFlow();
            // Run returning false keeps the wizard on this page.
            e.Cancel = !Run(configTask, SystemSetupWizardModel.ClusterNodes, TitleFullSteamProtocolsPage);
        }

        public override void SaveConfigurationData()
        {
            // The domain, user and password are saved whether or not CIFS is on. The share, export
            // and volume fields below are written only when their protocol is on. Turning a
            // protocol off therefore leaves its earlier name and size in Config instead of
            // clearing them.
            ClusterContext context = SystemSetupWizardModel.ClusterNodes;

            // WindowsAdmin Section
            context.Config.EnableCifs = EnableWindows;
            context.Config.CifsDomain = WindowsDomain;
            context.Config.CifsUser = WindowsAdmin;
            context.Config.CifsPassword = WindowsPassword;
            // For example, with EnableWindows false, CifsShareName keeps whatever value Config
            // already had.
            if (EnableWindows)
            {
                context.Config.CifsShareName = ShareAs;
                context.Config.CifsShareSize = SizeWindows;
            }

            // NFS Section
            context.Config.EnableNfs = EnableNFS;
            if (EnableNFS)
            {
                context.Config.NfsExportName = ExportAs;
                context.Config.NfsExportSize = SizeNFS;
            }

            // iSCSI Section
            context.Config.EnableIscsi = EnableiSCSI;
            if (EnableiSCSI)
            {
                context.Config.IscsiVolumeName = IscsiVolume;
                context.Config.IscsiVolumeSize = IscsiVolumeSize;
            }
        }

        /// <summary>
        /// Populates all page elements with values from the model
        /// </summary>
        public override void PopulateView()
        {
            // RestoreValues runs first so that the check below sees the restored EnableWindows and
            // WindowsDomain.
            RestoreValues();

            // When validation is allowed and CIFS is on, the domain is checked at once. This
            // includes a value filled in from DnsDomainName.
            if (AllowValidation)
                if (EnableWindows) TriggerValidation("WindowsDomain");
        }

        internal void RestoreValues()
        {
            ClusterContext context = SystemSetupWizardModel.ClusterNodes;
            
            // EnableWindows is restored first so that CifsVisibility opens or closes before the
            // CIFS fields are filled.
            EnableWindows = context.Config.EnableCifs;
            // When no CIFS domain has been saved yet, the cluster's DNS domain name is offered
            // instead.
            WindowsDomain = context.Config.CifsDomain ?? context.Config.DnsDomainName;
            WindowsAdmin = context.Config.CifsUser;
            // Null strings become "" here, but WindowsAdmin is copied as it stands and may stay
            // null.
            WindowsPassword = context.Config.CifsPassword ?? "";
            ShareAs = context.Config.CifsShareName ?? "";
            SizeWindows = context.Config.CifsShareSize;

            EnableNFS = context.Config.EnableNfs;
            ExportAs = context.Config.NfsExportName ?? "";
            SizeNFS = context.Config.NfsExportSize;

            // This restored value can still be forced to false by the iSCSI checks below.
            EnableiSCSI = context.Config.EnableIscsi;
            IscsiVolume = context.Config.IscsiVolumeName ?? "";
            IscsiVolumeSize = context.Config.IscsiVolumeSize;

            // Editing is allowed only while the share or export has not been created and the
            // protocol's license is applied. The iSCSI line skips the license test, but the checks
            // below turn editing off when the license is missing.
            AllowCifsEdit = !context.CifsShareCreated && context.IsLicenseApplied("cifs");
            AllowNfsEdit = !context.NfsExportCreated && context.IsLicenseApplied("nfs");
            AllowIscsiEdit = !context.IscsiVolumeCreated;

            CifsServerName = context.VserverName;

            // The CIFS and NFS disable indicators are shown exactly when their license is missing.
            CifsDisableVisibility = context.IsLicenseApplied("cifs") ? Visibility.Collapsed : Visibility.Visible;
            NfsDisableVisibility = context.IsLicenseApplied("nfs") ? Visibility.Collapsed : Visibility.Visible;
            // These defaults are reset on every call, so restoring again after the problem is
            // solved clears an earlier message.
            IscsiMessage = "";
            IscsiDisableVisibility = Visibility.Visible;
            // The three checks run in order and only the first failure applies. Each failure
            // collapses IscsiDisableVisibility, forces iSCSI off and blocks editing. When all
            // checks pass, the message is empty and IscsiDisableVisibility stays Visible.
            if (!context.IsLicenseApplied("iscsi"))
            {
                IscsiMessage = NoIscsiLicense;
                IscsiDisableVisibility = Visibility.Collapsed;
                EnableiSCSI = false;
                AllowIscsiEdit = false;
            }
            else if (context.Config.Subnets.All(subnet => !subnet.Type.HasFlag(SubnetType.IscsiAccess)))
            {
                IscsiMessage = NoIscsiNetwork;
                IscsiDisableVisibility = Visibility.Collapsed;
                EnableiSCSI = false;
                AllowIscsiEdit = false;
            }
            else if (context.Config.Subnets.All(subnet => !context.Config.IscsiAccessNetworks.Contains(subnet)))
            {
                IscsiMessage = NoDataNetworkSelected;
                IscsiDisableVisibility = Visibility.Collapsed;
                EnableiSCSI = false;
                AllowIscsiEdit = false;
            }
               // The list is built whatever the checks above decided. For each selected iSCSI
               // network it uses that network's existing interface addresses when there are any.
               // Otherwise it asks GetNextIpAddress for one candidate per node, given the in-use
               // addresses, and drops nulls. For example, one network without interfaces on a
               // two-node cluster yields up to two entries, joined with ", ".
               IscsiAddresses =
                    context.Config.IscsiAccessNetworks.SelectMany(
                        subnet =>
                            (subnet.IscsiInterfacesInfo != null && subnet.IscsiInterfacesInfo.Any())
                                ? subnet.IscsiInterfacesInfo.Select(@int => @int.Address.ToString())
                                : context.Nodes.Select(
                                    node => subnet.GetNextIpAddress(context.Config.InUseAddresses)).Where(addr => addr != null).Select(addr => addr.ToString())).StringJoin(", ");
            RaisePropertyChanged("IscsiAddresses");
        }

        #endregion Methods
    }
}
