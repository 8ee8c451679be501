/*
 * Drives the wizard page that decides whether a storage virtual machine is created, and collects
 * its name, password, default data management network and iSCSI access networks. PopulateView
 * fills the page from the shared ClusterContext config, picking subnets by their type flags and
 * wrapping iSCSI subnets in selectable Subnet rows. OnWizardNext validates the input, writes the
 * choices back through SaveConfigurationData, then runs a workflow built for the chosen mode
 * against that same ClusterContext, so saving must come before the run. After a successful run
 * with creation, the context is flagged as fully configured; later PopulateView calls read that
 * flag to keep the option on and its checkbox disabled.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using log4net;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.Framework;
using DataONTAP.SystemSetup.MVVM.Validation;
using DataONTAP.SystemSetup.MVVM.Wizard;
using DataONTAP.SystemSetup.Tasks;

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
    /// <summary>
    /// Encapsulates the view functionality and interaction logic for the storage virtual machine configuration wizard page.
    /// </summary>
    public class FullSteamSvmConfigurationPageViewModel : SystemSetupPageViewModel
    {
        public static readonly StringResource TitleFullSteamSvmConfigurationPage = "Virtual Machine configuration";

        public static readonly StringResource NoDataNetworks =
            "You have not selected an iSCSI access network. If you do not specify a network, you must "
            + "configure the iSCSI protocol outside of System Setup." + Environment.NewLine
            + "Do you want to continue?";

        public static readonly StringResource NoIscsiNetworks =
            "No networks are available with the iSCSI access role specified.";

        private readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Builds the task runner that is executed on Next; it is created once per page instance.
        /// </summary>
        private readonly ClusterSetupWorkflow _clusterSetupWorkflow = new ClusterSetupWorkflow();

        private bool _enableCreateVserverCheckbox;
        private bool _createVserver;
        private bool _noVserver;

        private string _vserver;
        private string _vsPassword;
        private string _confirmVSPassword;

        private ObservableCollection<Subnet> _networks;
        private ObservableCollection<string> _defaultNetworks;
        private string _defaultNetwork;
        private bool _vserverNotConfigured;

        /// <summary>
        /// Leaves Networks and DefaultNetworks null until PopulateView assigns them.
        /// </summary>
        public FullSteamSvmConfigurationPageViewModel()
        {
        }

        public FullSteamSvmConfigurationPageViewModel(ISystemSetupWizardModel wizardModel,
            ISystemSetupWizardViewModel wizardViewModel) : base(wizardModel, wizardViewModel)
        {
            Networks = new ObservableCollection<Subnet>();
            DefaultNetworks = new ObservableCollection<string>();
            DefaultNetwork = "";
        }

        public bool EnableCreateVserverCheckbox
        {
            get { return _enableCreateVserverCheckbox; }
            set { ChangeProperty(ref _enableCreateVserverCheckbox, value, () => EnableCreateVserverCheckbox); }
        }

        [ControlledBy("CreateVserver")]
        public bool CreateVserver
        {
            get { return _createVserver; }
            set { ChangeProperty(ref _createVserver, value, () => CreateVserver); }
        }

        [ControlledBy("NoVserver")]
        public bool NoVserver
        {
            get { return _noVserver; }
            set { ChangeProperty(ref _noVserver, value, () => NoVserver); }
        }

        [Required]
        [HostName(0, 15)]
        [DisplayName("Storage virtual machine name")]
        [UniqueVserver]
        [VserverName]
        [Keywords(new[] { "cluster", "local", "localhost", "vserver", "default" })]
        public string Vserver
        {
            get { return _vserver; }
            set { ChangeProperty(ref _vserver, value, "Vserver"); }
        }

        [DisplayName("Password")]
        [Required]
        [DataONTAP.SystemSetup.MVVM.Validation.Password]
        [PasswordsMatch]
        public string VSPassword
        {
            get { return _vsPassword; }
            set { ChangeProperty(ref _vsPassword, value, "VSPassword"); }
        }

        [DataONTAP.SystemSetup.MVVM.Validation.Password]
        [DisplayName("Password")]
        [Required]
        [PasswordsMatch]
        public string ConfirmVSPassword
        {
            get { return _confirmVSPassword; }
            set { ChangeProperty(ref _confirmVSPassword, value, "ConfirmVSPassword"); }
        }

        public ObservableCollection<Subnet> Networks
        {
            get { return _networks; }
            set { ChangeProperty(ref _networks, value, () => Networks); }
        }

        public ObservableCollection<string> DefaultNetworks
        {
            get { return _defaultNetworks; }
            set { ChangeProperty(ref _defaultNetworks, value, () => DefaultNetworks); }
        }

        public string DefaultNetwork
        {
            get { return _defaultNetwork; }
            set { ChangeProperty(ref _defaultNetwork, value, () => DefaultNetwork); }
        }

        public bool VserverNotConfigured
        {
            get { return _vserverNotConfigured; }
            set { ChangeProperty(ref _vserverNotConfigured, value, () => VserverNotConfigured); }
        }

        /// <summary>
        /// Plain auto-property with no change notification, so PopulateView raises PropertyChanged
        /// for it by hand after assigning it.
        /// </summary>
        public string IscsiMessage { get; set; }

        /// <summary>
        /// Gets the unique name for this wizard page.
        /// </summary>
        public override string Name
        {
            get { return "FullSteamSvmConfigurationPage"; }
        }

        /// <summary>
        /// Gets the description text corresponding to this wizard page.
        /// </summary>
        public override string Description
        {
            get { return "Virtual Machine"; }
        }

        /// <summary>
        /// Validation runs only when a virtual machine is being created; choosing to skip bypasses
        /// it. Any failure sets e.Cancel and returns before the later steps. A failed Run therefore
        /// leaves the saved config in place but neither marks the context configured nor navigates.
        /// </summary>
        public override void OnWizardNext(WizardPageEventArgs e)
        {
            base.OnWizardNext(e);

            // This is recorded before validation, so the wizard model reflects the current
            // checkbox even if the page is cancelled below.
            SystemSetupWizardModel.SkipVserverConfiguration = !CreateVserver;

            if (CreateVserver)
            {
                if (!ValidateAllInput())
                {
                    e.Cancel = true;
                    return;
                }

                if (!ValidateData())
                {
                    e.Cancel = true;
                    return;
                }
            }

            SaveConfigurationData();

            // The workflow is built from the same flag, so choosing to skip still runs a flow,
            // built with false.
            TaskRunner<ClusterContext> configurationWorkflow = _clusterSetupWorkflow.CreateFullSteamVirtualMachineFlow(CreateVserver);
            if (!Run(configurationWorkflow, SystemSetupWizardModel.ClusterNodes, (string)TitleFullSteamSvmConfigurationPage))
            {
                e.Cancel = true;
                return;
            }

            if (CreateVserver)
            {
                // Once this is set, PopulateView forces CreateVserver on and disables the
                // checkbox, so returning to this page cannot undo the choice.
                SystemSetupWizardModel.ClusterNodes.HasVserverBeenFullyConfigured = true;

                EnableCreateVserverCheckbox = false;
            }
            else
            {
                // This workflow will be complete for the user if they clicked skip.
                // Move to the Wizard Summary Page.
                SystemSetupWizardViewModel.MoveToPage("ClusterSummaryWizardPage", e);
            }

            // Set last, so every path that reaches this point ends uncancelled.
            e.Cancel = false;
        }

        public override void SaveConfigurationData()
        {
            ClusterContext clusterSystem = SystemSetupWizardModel.ClusterNodes;

            if (CreateVserver)
            {
                // The default network is matched by name against the config's subnets. When
                // nothing matches, for example when DefaultNetwork is empty or null because no
                // candidate network exists, null is stored.
                clusterSystem.Config.DefaultDataManagementNetwork = clusterSystem.Config.Subnets.FirstOrDefault(subnet => subnet.Name == DefaultNetwork);

                // Rows map back to the model subnets through SubnetInfo. An empty list, or one
                // with no selected rows, stores an empty list.
                clusterSystem.Config.IscsiAccessNetworks = Networks.Where(network => network.IsSelected)
                    .Select(network => network.SubnetInfo).ToList();
                clusterSystem.Config.CreateVserver = CreateVserver;
                clusterSystem.Config.VserverName = Vserver;
                clusterSystem.Config.VserverPassword = VSPassword;
            }
            else
            {
                // Skipping clears only the flag and the name; the password, default network and
                // iSCSI list keep their earlier values.
                clusterSystem.Config.CreateVserver = false;
                clusterSystem.Config.VserverName = "";
            }
        }

        public override void PopulateView()
        {
            ClusterContext clusterSystem = SystemSetupWizardModel.ClusterNodes;

            // True when no subnet carries any FileAccessOrSvmManagement bit. This includes the
            // case of no subnets at all, since All on an empty sequence returns true.
            NoVserver = clusterSystem.Config.Subnets.All(subnet => (subnet.Type & SubnetType.FileAccessOrSvmManagement) == 0);

            // Example: a saved CreateVserver of true with only iSCSI subnets gives NoVserver true,
            // so this evaluates to false. The exception is a context that is already fully
            // configured, which overrides everything else.
            CreateVserver = (clusterSystem.Config.CreateVserver && NoVserver == false) || clusterSystem.HasVserverBeenFullyConfigured;

            // Allow to be checked only if data network is available for vserver creation.
            EnableCreateVserverCheckbox = clusterSystem.HasVserverBeenFullyConfigured == false
                                          && clusterSystem.Config.Subnets.Any(
                                              subnet => (subnet.Type & SubnetType.FileAccessOrSvmManagement) != 0);

            Vserver = clusterSystem.Config.VserverName;
            VSPassword = clusterSystem.Config.VserverPassword;
            // Both password fields are seeded from the same saved value, so PasswordsMatch holds
            // when the page loads.
            ConfirmVSPassword = clusterSystem.Config.VserverPassword;

            // Candidates use the same type test as NoVserver, so this list is empty exactly when
            // NoVserver is true.
            DefaultNetworks = new ObservableCollection<string>(clusterSystem.Config.Subnets
                                                                            .Where(subnet => (subnet.Type & SubnetType.FileAccessOrSvmManagement) != 0)
                                                                            .Select(subnet => subnet.Name));
            // A saved default network wins; otherwise the first candidate is used, or null when
            // there are none. The saved name is not checked against DefaultNetworks.
            DefaultNetwork = clusterSystem.Config.DefaultDataManagementNetwork == null
                                                   ? DefaultNetworks.FirstOrDefault()
                                                   : clusterSystem.Config.DefaultDataManagementNetwork.Name;

            VserverNotConfigured = clusterSystem.Config.Subnets.None(subnet => subnet.VserverInterfaceInfo != null);

            // Only subnets with the IscsiAccess bit become rows. Each row wraps its model subnet
            // so SaveConfigurationData can map selections back.
            Networks = new ObservableCollection<Subnet>(clusterSystem.Config.Subnets
                .Where(subnet => (subnet.Type & SubnetType.IscsiAccess) != 0)
                .Select(subnet =>
                    {
                        // With AllowValidation off, every row starts selected. Otherwise a row is
                        // selected when its name appears in the saved iSCSI list.
                        bool isSelected = !AllowValidation || clusterSystem.Config.IscsiAccessNetworks.Any(network => network.Name == subnet.Name);

                        // A row is locked only when all three hold: it is selected, its subnet has
                        // iSCSI interface info, and the context reports an iSCSI volume created.
                        // For example, a selected subnet with interfaces but no volume stays
                        // editable.
                        bool isEnabled = !isSelected || subnet.IscsiInterfacesInfo == null ||
                                         !clusterSystem.IscsiVolumeCreated;

                        return new Subnet(subnet) { Name = subnet.Name, IsSelected = isSelected, IsEnabled = isEnabled };
                    }));

            // An empty list shows the no-iSCSI-networks text; otherwise the message is blank.
            IscsiMessage = Networks.Any() ? String.Empty : NoIscsiNetworks.ToString();
            RaisePropertyChanged("IscsiMessage");
        }

        private bool NoLifsToCreate
        {
            get
            {
                // True only when rows exist but none is selected. With no iSCSI subnets at all
                // there is nothing to warn about, so this is false.
                return Networks.Any() && !Networks.Any(network => network.IsSelected);
            }
        }

        private bool ValidateData()
        {
            if (!NoLifsToCreate)
            {
                return true;
            }

            // The prompt's boolean result is returned as is; a false result cancels the Next step
            // in OnWizardNext.
            var buttonResult = WizardViewModel.MVVMServices.ShowMessageBox(
                (string)NoDataNetworks, (string)TitleFullSteamSvmConfigurationPage, MessageBoxButton.YesNo, MessageBoxImage.Hand);

            return buttonResult;
        }
    }

    /// <summary>
    /// Selectable row for one iSCSI-capable subnet on this page, holding the model subnet in
    /// SubnetInfo. The constructor does not copy Name, so callers set it.
    /// </summary>
    public class Subnet : ViewModelBase
    {
        private bool _isSelected;
        private bool _isEnabled;

        public Subnet(DataONTAP.SystemSetup.Model.Subnet info)
        {
            SubnetInfo = info;
        }

        public string Name { get; set; }

        public DataONTAP.SystemSetup.Model.Subnet SubnetInfo { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { ChangeProperty(ref _isSelected, value, () => IsSelected); }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { ChangeProperty(ref _isEnabled, value, () => IsEnabled); }
        }
    }
}
