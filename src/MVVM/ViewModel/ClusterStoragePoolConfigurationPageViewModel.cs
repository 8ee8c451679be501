/*
 * Drives a wizard page that offers storage pool choices for a cluster and runs the chosen storage
 * setup when the user moves on. PopulateView calls DefineCurrentConfiguration, which reads
 * per-node disk layouts and spare counts from the wizard model. It then rebuilds the nested
 * PoolOption objects that apply and preselects one through SetOption. Each PoolOption holds its
 * layouts, label, message and radio state, and its Radio setter calls back into SetOption.
 * SetOption updates every option's radio and the wizard's page sequence. OnWizardNext validates,
 * stores Option in the cluster config, confirms a no-pool choice and runs the storage workflow.
 */
using DataONTAP.SystemSetup.Model;
using static DataONTAP.SystemSetup.Model.ClusterConfig;
using DataONTAP.SystemSetup.MVVM.Framework;
using DataONTAP.SystemSetup.MVVM.Wizard;
using DataONTAP.SystemSetup.Service.ClusterMode;
using DataONTAP.SystemSetup.Tasks;
using log4net;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
    /// <summary>
    /// The four option slots ActivePassive, MinimalOption, FullOption and None are replaced with
    /// new instances on each rebuild, and every helper below walks the current four in that order.
    /// </summary>
    public class ClusterStoragePoolConfigurationPageViewModel : SystemSetupPageViewModel
    {
        /// <summary>
        /// These fields are assigned from string literals; those holding {0} or {1} are filled
        /// through Format by DefineCurrentConfiguration or by the PoolOption constructor.
        /// </summary>
        public static StringResource DescriptionText =
            "Cluster Storage Pool Configuration";

        public static StringResource BasicRadio = "Basic";
        public static StringResource FullRadio = "Full";
        public static StringResource NoneRadio = "Do not configure";
        public static StringResource OnePoolRadio = "One large pool";
        public static StringResource TwoPoolsRadio = "Two equal pools";
        public static StringResource StandalonesRadio = "One large pool";

        public static StringResource BasicText =
            "Create aggregates with enough disks to get started; "
            + "you can configure remaining disks later.";

        /// <summary>
        /// {0} receives NoSsdsText, WithFlashText or SsdLaterText, chosen by the PoolOption
        /// constructor from the SSD spare count and whether any of its layouts uses SSD data disks.
        /// </summary>
        public static StringResource FullFormat =
            "Create aggregates with all available disks{0}.";

        public static StringResource ConfigureLaterText =
            "Leave disks as they are for you to configure later.";

        public static StringResource AlreadyConfiguredText =
            "This cluster's storage is already configured and System Setup "
            + "will not reconfigure it.";

        public static StringResource SsdLaterText =
            "; you can configure SSDs later";

        public static StringResource OnePoolFormat =
            "Store all data on one node at a time{0}.";

        public static StringResource TwoPoolsFormat =
            "Store data on both nodes{0}.";

        public static StringResource WithFlashText =
            " with performance accelerated by Flash Pool cache";

        public static StringResource StandaloneFormat =
            "Store all data on one node at a time{0}.";

        /// <summary>
        /// Added by DefineCurrentConfiguration only for one or two SSD spares; zero SSDs raises no
        /// warning.
        /// </summary>
        public static StringResource NotEnoughSsdsWarning =
            "Not enough SSD disks for Flash Pool Cache; a minimum of 3 SSD disks are required.";

        public static StringResource NoSsdsText =
            "";

        /// <summary>
        /// {0} is the HDD spare total and {1} the SSD spare total, both including the unassigned
        /// counts taken from the first node's layout.
        /// </summary>
        public static StringResource SpareDisksWithFlashStatus =
            "You currently have {0} spare disks plus {1} SSD spare disks." +
            " How would you like to configure them?";

        public static StringResource SpareDisksStatus =
            "You currently have {0} spare disks."+
            " How would you like to configure them?";

        /// <summary>
        /// Asked by OnWizardNext when None is chosen on a cluster without data aggregates;
        /// answering no cancels the move to the next page.
        /// </summary>
        public static StringResource UnconfiguredQuestion =
            "Leaving the disks unconfigured means that you will need to "
            + "configure data networks and protocols outside of System Setup. "
            + "\nDo you want to continue with disks unconfigured?";
        public static StringResource UnexpectedError =
            "Problems showing disk layouts: {0}";
        
        /// <summary>
        /// Logger named after the declaring type, found through reflection on the currently running
        /// member.
        /// </summary>
        private readonly ILog _log =
            LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region Properties
        private PoolOption _none;
        private PoolOption _activePassive;
        private PoolOption _minimalOption;
        private PoolOption _fullOption;
        private string _poolStatus;
        /// <summary>
        /// One workflow per page instance; OnWizardNext asks it for a new storage configuration
        /// flow on every attempt to move on.
        /// </summary>
        private readonly ClusterSetupWorkflow _clusterSetupWorkflow = new ClusterSetupWorkflow();

        /// <summary>
        /// DefineCurrentConfiguration clears and refills this collection rather than replacing it,
        /// so a bound view keeps the same instance.
        /// </summary>
        private ObservableCollection<string> _warnings;
        public PoolOption None
        {
            get { return _none; }
            set { ChangeProperty(ref _none, value, () => None); }
        }

        public PoolOption ActivePassive
        {
            get { return _activePassive; }
            set { ChangeProperty(ref _activePassive, value, () => ActivePassive); }
        }

        public PoolOption MinimalOption
        {
            get { return _minimalOption; }
            set { ChangeProperty(ref _minimalOption, value, () => MinimalOption); }
        }

        public PoolOption FullOption
        {
            get { return _fullOption; }
            set { ChangeProperty(ref _fullOption, value, () => FullOption); }
        }

        public string PoolStatus
        {
            get { return _poolStatus; }
            set { ChangeProperty(ref _poolStatus, value, () => PoolStatus); }
        }

        public ObservableCollection<string> Warnings
        {
            get { return _warnings; }
            set { ChangeProperty(ref _warnings, value, () => Warnings); }
        }

        /// <summary>
        /// Within this class only SetOption writes this; OnWizardNext, SaveConfigurationData and
        /// UpdateSequenceMap read it.
        /// </summary>
        public StorageProvisioningOptions Option { get; set; }

        /// <summary>
        /// Set by DefineCurrentConfiguration before any PoolOption is built, because the PoolOption
        /// constructor reads it to choose the None message and to skip layout validation.
        /// </summary>
        public bool AlreadyConfigured { get; set; }
        #endregion

        #region Life Cycle
        /// <summary>
        /// Leaves the option slots and Warnings null, so the option helpers and
        /// DefineCurrentConfiguration need the two-argument constructor to have run.
        /// </summary>
        public ClusterStoragePoolConfigurationPageViewModel()
        {
        }

        public ClusterStoragePoolConfigurationPageViewModel(ISystemSetupWizardModel wizardModel, ISystemSetupWizardViewModel wizardViewModel)
            : base(wizardModel, wizardViewModel)
        {
            // Placeholder options with empty layout arrays give bindings and the helpers non-null
            // targets before PopulateView runs; with no layouts they stay enabled and visible.
            PoolStatus = string.Empty;
            None =
                new PoolOption(this, StorageProvisioningOptions.None,
                    new IClusterDiskLayout[0], null, 0, false);

            ActivePassive =
                new PoolOption(this, StorageProvisioningOptions.ActivePassive,
                    new IClusterDiskLayout[0], null, 0, false);

            MinimalOption =
                new PoolOption(this, StorageProvisioningOptions.Minimum,
                    new IClusterDiskLayout[0], null, 0, false);

            FullOption =
                new PoolOption(this, StorageProvisioningOptions.Full,
                    new IClusterDiskLayout[0], null, 0, false);

            Warnings = new ObservableCollection<string>();
        }
        #endregion

        public override string Name
        {
            get { return "ClusterStoragePoolConfigurationPage"; }
        }

        public override string Description
        {
            get { return DescriptionText; }
        }

        /// <summary>
        /// Steps run in order: validate, save, confirm a no-pool choice, run the storage flow, then
        /// route. Any failure cancels the move and leaves the user on this page.
        /// </summary>
        public override void OnWizardNext(WizardPageEventArgs e)
        {
            base.OnWizardNext(e);

            if (!ValidateAllInput())
            {
                e.Cancel = true;
                return;
            }

            SaveConfigurationData();

            // Only None on a cluster with no data aggregates counts as no pool; None on an already
            // configured cluster keeps the existing storage and takes the normal route.
            SystemSetupWizardModel.NoPoolConfigured = Option == StorageProvisioningOptions.None && !AlreadyConfigured;
            string title = (string)DescriptionText;

            if (SystemSetupWizardModel.NoPoolConfigured && !SystemSetupWizardViewModel.MVVMServices.ShowMessageBox(UnconfiguredQuestion, title,
                                                            MessageBoxButton.YesNo, MessageBoxImage.Question)) 
            {
                // Reset so a cancelled move does not leave the model marked as having no pool.
                SystemSetupWizardModel.NoPoolConfigured = false;
                e.Cancel = true;
                return;
            }

            // The flow is built from the no-pool flag, so the same call serves both the configure
            // and the leave-unconfigured cases.
            var newRun = _clusterSetupWorkflow.CreateStorageConfigurationFlow(
                SystemSetupWizardModel.NoPoolConfigured);

            // A false result from Run resets the flag and cancels, keeping the user here to choose
            // again.
            if (!Run(newRun, SystemSetupWizardModel.ClusterNodes, title))
            {
                SystemSetupWizardModel.NoPoolConfigured = false;
                e.Cancel = true;
                return;
            }

            if (SystemSetupWizardModel.NoPoolConfigured)
            {
                // With no pool configured the wizard jumps straight to the summary page, passing
                // the same event args to MoveToPage.
                SystemSetupWizardViewModel.MoveToPage("ClusterSummaryWizardPage", e);
            }
            // Cleared explicitly so the move proceeds once every step above has succeeded.
            e.Cancel = false;
        }

        public override void SaveConfigurationData()
        {
            SystemSetupWizardModel.ClusterNodes.Config.PoolOptions = Option;
        }

        public override void PopulateView()
        {
            try
            {
                DefineCurrentConfiguration();
            }
            catch (Exception e)
            {
                // Errors while reading layouts are logged and shown rather than rethrown, so the
                // page still opens with whatever options were set before the failure.
                _log.ErrorFormat(UnexpectedError.Format(e.Message));
                SystemSetupWizardViewModel.MVVMServices.ShowMessageBox(UnexpectedError.Format(e.Message),
                    DescriptionText, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        public void DefineCurrentConfiguration()
        {
            // Get the disk layout information available through Ontap Internal.
            var clusterContext = SystemSetupWizardModel.ClusterNodes;

            Warnings.Clear();
            // Any existing data aggregate means the cluster is treated as configured, which locks
            // the page to None further down.
            AlreadyConfigured = clusterContext.DiskCounts.GetDataAggregates().Any();

            // Already activated and nothing configured? Leave.
            if (WasActivated && !AlreadyConfigured)
                return;

            // Reached on first activation, or on a later one when data aggregates exist; a later
            // activation without aggregates keeps the options built the first time. Layouts are
            // one per node, in the order of clusterContext.Nodes.
            var layouts = clusterContext.Nodes
                            .Select(node => clusterContext.DiskCounts.GetCurrentLayout(node.Name))
                            .ToArray();
            // Unassigned counts are taken from the first node's layout alone and are added only
            // once to the spare totals below.
            var unassigned = layouts.FirstOrDefault();
            // Null when there are no unassigned disks, so the None option shows no unassigned row.
            var unassignedDiskLayout = unassigned.HddUnassignedCount > 0 || unassigned.SsdUnassignedCount > 0
                                           ? new ClusterDiskLayout { HddSpareCount = unassigned.HddUnassignedCount, SsdSpareCount = unassigned.SsdUnassignedCount }
                                           : null;

            // Spares from every node plus the first layout's unassigned count: nodes with 4 and 6
            // HDD spares and 3 unassigned HDDs give 13.
            var hddSpareDisks = layouts.Sum(layout => layout.HddSpareCount) + unassigned.HddUnassignedCount;
            var ssdSpareDisks = layouts.Sum(layout => layout.SsdSpareCount) + unassigned.SsdUnassignedCount;

            // True for an entry-level model with a low-end disk configuration, or whenever the
            // ACTIVEPASSIVE environment variable is set to a non-empty value.
            var lowEndFewDisks = (clusterContext.IsEntryLevelModel && clusterContext.DiskCounts.IsLowEndDiskConfig) ||
                                 !String.IsNullOrEmpty(Environment.GetEnvironmentVariable("ACTIVEPASSIVE"));

            // Pool options; optionally add or remove them.
            var enabledOptions = new List<PoolOption>();

            // Initial activation.
            if (!WasActivated)
            {
                // If two-node cluster then active-passive or full.
                if (clusterContext.IsTwoNodeCluster)
                {
                    // New PoolOption instances start visible, so after this call any slot not
                    // rebuilt in this branch stays collapsed, such as MinimalOption on the low-end
                    // path.
                    HideAllOptions();
                    // One layout per node, covering both nodes; it is shared by the Full option in
                    // both branches below.
                    var layout = clusterContext.DiskCounts.CreateFullLayout(clusterContext.PrimaryNode.Name, clusterContext.SecondaryNode.Name);

                    if (lowEndFewDisks)
                    {
                        // Added before Full, so on this path the one-pool option becomes the
                        // default whenever it is enabled.
                        ActivePassive = new PoolOption(this, StorageProvisioningOptions.ActivePassive,
                            clusterContext.DiskCounts.CreateActivePassiveLayout(clusterContext.PrimaryNode.Name, clusterContext.SecondaryNode.Name),
                            null, ssdSpareDisks, lowEndFewDisks);
                        enabledOptions.Add(ActivePassive);

                        // Provision all available
                        FullOption = new PoolOption(this, StorageProvisioningOptions.Full, layout, null, ssdSpareDisks, lowEndFewDisks);
                        // With two layouts and lowEndFewDisks set, the PoolOption constructor
                        // labels this Full option as two equal pools.
                        enabledOptions.Add(FullOption);
                    }
                    else
                    {
                        var minimalLayout = clusterContext.DiskCounts.CreateMinimumLayout(clusterContext.PrimaryNode.Name, clusterContext.SecondaryNode.Name);
                        // Basic is offered only when some node's full layout is not already
                        // minimal; if both nodes' full layouts are minimal, Basic would match Full
                        // and only Full is shown.
                        if (!layout.All(l => l.IsMinimal))
                        {
                            MinimalOption = new PoolOption(this, StorageProvisioningOptions.Minimum, minimalLayout, null,
                                                      ssdSpareDisks, lowEndFewDisks);
                            enabledOptions.Add(MinimalOption);
                        }

                        FullOption = new PoolOption(this, StorageProvisioningOptions.Full, layout, null, ssdSpareDisks, lowEndFewDisks);
                        enabledOptions.Add(FullOption);
                    }
                }
                // Standalone, minimal or full (base on done-ness).
                else
                {
                    // Single-node path: layouts for the primary node only, using the single-layout
                    // PoolOption constructor.
                    HideAllOptions();
                    var minimum = clusterContext.DiskCounts.CreateMinimumLayout(clusterContext.PrimaryNode.Name);
                    var layout = clusterContext.DiskCounts.CreateFullLayout(clusterContext.PrimaryNode.Name);

                    if (!layout.IsMinimal)
                    {
                        // Visibility set explicitly here, although new options are visible by
                        // default.
                        MinimalOption = new PoolOption(this, StorageProvisioningOptions.Minimum, minimum, ssdSpareDisks, lowEndFewDisks) { Visibility = Visibility.Visible };
                        enabledOptions.Add(MinimalOption);
                    }

                    // Built with one layout, so its label is the plain Full text regardless of
                    // lowEndFewDisks.
                    FullOption = new PoolOption(this, StorageProvisioningOptions.Full, layout, ssdSpareDisks, lowEndFewDisks);
                    enabledOptions.Add(FullOption);
                }
            }

            // Always add a configure later option.
            None = new PoolOption(this, StorageProvisioningOptions.None, layouts, unassignedDiskLayout, ssdSpareDisks, lowEndFewDisks);
            // None is rebuilt on every pass and added last, so it becomes the default only when no
            // earlier option is enabled.
            enabledOptions.Add(None);

            // Enable the preferred option.
            if (AlreadyConfigured)
            {
                // Every option is disabled, None included, so the choice cannot change; SetOption
                // still marks None because the new None instance is visible.
                DisableAllOptions();
                SetOption(StorageProvisioningOptions.None);

                PoolStatus = AlreadyConfiguredText;
            }
            else
            {
                // The first enabled option in the order added wins. First throws when every option
                // is disabled, and PopulateView then catches and shows the error.
                SetOption(enabledOptions.First(option => option.Enabled).Option);

                // The SSD form is used only when SSD spares exist, e.g. 13 HDD and 2 SSD spares
                // give the two-count message.
                PoolStatus = ssdSpareDisks > 0
                    ? SpareDisksWithFlashStatus.Format(hddSpareDisks, ssdSpareDisks)
                    : SpareDisksStatus.Format(hddSpareDisks);

                // One or two SSD spares are too few for the cache, so the warning is shown; zero
                // or three and more add nothing.
                if (ssdSpareDisks < 3 && ssdSpareDisks > 0)
                {
                    Warnings.Add(NotEnoughSsdsWarning);
                }
            }
        }

        public void UpdateSequenceMap()
        {
            // Checks data aggregates directly rather than AlreadyConfigured, so the result follows
            // the disk counts as they are when called.
            if (Option == StorageProvisioningOptions.None && !SystemSetupWizardModel.ClusterNodes.DiskCounts.GetDataAggregates().Any())
            {
                WizardViewModel.DisablePage(4);
                WizardViewModel.DisablePage(5);
            }
            else
            {
                // Clears every disabled page, not only the two disabled above.
                WizardViewModel.DisabledPages.Clear();
            }
            // Rebuilt after each change so the wizard's page order matches the current choice.
            WizardViewModel.RebuildSequenceMap();
        }

        public void HideAllOptions()
        {
            // Acts on the instances in the slots at call time; options assigned afterwards are not
            // affected.
            var options = new List<PoolOption> { ActivePassive, MinimalOption, FullOption, None };
            options.ForEach(option => option.Visibility = Visibility.Collapsed);
        }

        public void DisableAllOptions()
        {
            var options = new List<PoolOption> { ActivePassive, MinimalOption, FullOption, None };
            options.ForEach(option => option.Enabled = false);
        }

        /// <summary>
        /// Called on rebuild and from the Radio setter whenever a radio changes.
        /// </summary>
        public void SetOption(StorageProvisioningOptions options)
        {
            Option = options;

            var opts = new List<PoolOption> { ActivePassive, MinimalOption, FullOption, None };
            // SetRadio writes the field directly, avoiding the Radio setter that would call back
            // into SetOption. Hidden options never get marked, so a hidden requested option leaves
            // every radio cleared.
            opts.ForEach(option => option.SetRadio(option.Option == Option && option.Visibility == Visibility.Visible));

            UpdateSequenceMap();
        }

        public PoolOption GetSelectedOption()
        {
            var opts = new List<PoolOption> { ActivePassive, MinimalOption, FullOption, None };
            // Returns null when no radio is set.
            return opts.FirstOrDefault(option => option.Radio);
        }

        public List<PoolOption> GetAllOptions()
        {
            var options = new List<PoolOption> { ActivePassive, MinimalOption, FullOption, None };
            return options;
        }

        /// <summary>
        /// The options the user can choose: shown and enabled, in the page's order (None last).
        /// </summary>
        public List<PoolOption> GetValidOptions()
        {
            return GetAllOptions().Where(option => option.Visibility == Visibility.Visible && option.Enabled).ToList();
        }

        /// <summary>
        /// One selectable choice on the page: its label and message are fixed at construction from
        /// the option kind, layouts and SSD counts, and its Enabled flag reports whether every
        /// layout passed validation.
        /// </summary>
        public class PoolOption : ViewModelBase
        {
            /// <summary>
            /// Single-node form: wraps the one layout in an array and passes no unassigned layout.
            /// </summary>
            public PoolOption(ClusterStoragePoolConfigurationPageViewModel viewModel, StorageProvisioningOptions options,
                              IClusterDiskLayout nodeDiskLayout, int ssdSpareDisks, bool lowEndFewDisks)
                : this(viewModel, options, new[] {nodeDiskLayout}, null, ssdSpareDisks, lowEndFewDisks)
            {
            }

            public PoolOption(ClusterStoragePoolConfigurationPageViewModel viewModel, StorageProvisioningOptions options,
                              IClusterDiskLayout[] nodeDiskLayouts, IClusterDiskLayout unassignedDiskLayout, int ssdSpareDisks, bool lowEndFewDisks)
            {
                // Node1 is the first layout, or null for an empty array; Node2 is the last one
                // only when there are at least two.
                Node1DiskLayout = nodeDiskLayouts.FirstOrDefault();
                Node2DiskLayout = nodeDiskLayouts.Length > 1 ? nodeDiskLayouts.Last() : null;

                UnassignedDiskLayout = unassignedDiskLayout;

                Radio = false;
                ParentViewModel = viewModel;
                Option = options;
                Enabled = true;

                // True when any layout puts SSDs in data aggregates; it selects the flash wording
                // when SSD spares exist.
                var usingFlash = nodeDiskLayouts.Sum(layout => layout.SsdDataCount) > 0;
                switch (options)
                {
                    case StorageProvisioningOptions.Full:
                        // Full is labelled two equal pools only with several layouts and
                        // lowEndFewDisks; one layout, or several without the low-end flag, keep
                        // the Full label.
                        if (nodeDiskLayouts.Length == 1)
                        {
                            RadioText = FullRadio;
                            Message = FullFormat.Format(ssdSpareDisks == 0 ? NoSsdsText : usingFlash ? WithFlashText : SsdLaterText);
                        }
                        else if (lowEndFewDisks)
                        {
                            RadioText = TwoPoolsRadio;
                            Message = TwoPoolsFormat.Format(ssdSpareDisks == 0 ? NoSsdsText : usingFlash ? WithFlashText : SsdLaterText);
                        }
                        else
                        {
                            RadioText = FullRadio;
                            Message = FullFormat.Format(ssdSpareDisks == 0 ? NoSsdsText : usingFlash ? WithFlashText : SsdLaterText);
                        }
                        break;

                    case StorageProvisioningOptions.Minimum:
                        RadioText = BasicRadio;
                        Message = BasicText;
                        break;

                    case StorageProvisioningOptions.ActivePassive:
                        RadioText = OnePoolRadio;
                        Message = OnePoolFormat.Format(ssdSpareDisks == 0 ? NoSsdsText : usingFlash ? WithFlashText : SsdLaterText);
                        break;

                    // Reads the parent's AlreadyConfigured, so the parent must set it before
                    // building this option.
                    case StorageProvisioningOptions.None:
                        RadioText = NoneRadio;
                        Message = viewModel.AlreadyConfigured ? AlreadyConfiguredText : ConfigureLaterText;
                        break;
                    default:
                        // Any other provisioning value is rejected, which PopulateView reports
                        // through its catch.
                        throw new ArgumentException("Pool option");
                }                

                // If it's already configured, leave it enabled.
                if (viewModel.AlreadyConfigured)
                    return;

                // Low-level check: if the pool is not valid, can't go ahead.
                if (nodeDiskLayouts.Any(layout => !layout.IsValid))
                {
                    // The message is replaced by each invalid layout's validation error, one per
                    // line; valid layouts add nothing.
                    Enabled = false;
                    Message = string.Join(Environment.NewLine,
                                          nodeDiskLayouts.Where(layout => !layout.IsValid)
                                                         .Select(layout => layout.ValidationError)
                                                         .ToArray());
                }
            }

            public ClusterStoragePoolConfigurationPageViewModel ParentViewModel { get; set; }
            public StorageProvisioningOptions Option { get; set; }
            
            public int SpareSsdCount { get; set; }

            private IClusterDiskLayout _node1DiskLayout;
            public IClusterDiskLayout Node1DiskLayout
            {
                get { return _node1DiskLayout; }
                set { ChangeProperty(ref _node1DiskLayout, value, () => Node1DiskLayout);}
            }

            private IClusterDiskLayout _node2DiskLayout;
            public IClusterDiskLayout Node2DiskLayout
            {
                get { return _node2DiskLayout; }
                set { ChangeProperty(ref _node2DiskLayout, value, () => Node2DiskLayout); }
            }

            private IClusterDiskLayout _unassignedDiskLayout;
            public IClusterDiskLayout UnassignedDiskLayout
            {
                get { return _unassignedDiskLayout; }
                set { ChangeProperty(ref _unassignedDiskLayout, value, () => UnassignedDiskLayout); }
            }

            /// <summary>
            /// The layouts shown under the option, one row each: the first node, the second node,
            /// then the unassigned disks (those that are set).
            /// </summary>
            public List<Layout> Layouts
            {
                // Builds a new list on every read; rows follow the order node 1, node 2,
                // unassigned, skipping null layouts.
                get
                {
                    var layouts = new List<Layout>();
                    if (Node1DiskLayout != null)
                        layouts.Add(new Layout(this, Node1DiskLayout, true));
                    if (Node2DiskLayout != null)
                        layouts.Add(new Layout(this, Node2DiskLayout, false));
                    if (UnassignedDiskLayout != null)
                        layouts.Add(new Layout(this, UnassignedDiskLayout, "Unassigned disks"));
                    return layouts;
                }
            }

            private string _radioText;
            public string RadioText
            {
                get { return _radioText; }
                set
                {
                    ChangeProperty(ref _radioText, value, () => RadioText);

                }
            }

            private string _message;
            public string Message
            {
                get { return _message; }
                set
                {
                    ChangeProperty(ref _message, value, () => Message);
                }
            }

            private bool _radio;
            public bool Radio
            {
                get { return _radio; }
                set
                {
                    // When ChangeProperty reports a change, to true or to false, the parent
                    // selects this option's value, which resets every option's radio.
                    if (ChangeProperty(ref _radio, value, () => Radio))
                        ParentViewModel.SetOption(Option);
                }
            }

            /// <summary>
            /// Updates the radio and notifies the view without calling back into the parent;
            /// SetOption uses it to avoid recursion.
            /// </summary>
            public void SetRadio(bool radio)
            {
                _radio = radio;
                RaisePropertyChanged("Radio");
            }

            private bool _enabled;
            public bool Enabled
            {
                get { return _enabled; }
                set { ChangeProperty(ref _enabled, value, () => Enabled); }
            }
                        
            private Visibility _visibility;
            public Visibility Visibility
            {
                get { return _visibility; }
                set { ChangeProperty(ref _visibility, value, () => Visibility); }
            }
        }
    }
}
