/*
 * Backs the wizard page where the user turns AutoSupport on or off, keeps a list of e-mail address
 * rows, and reviews licenses through a child ClusterLicensesViewModel. When the page becomes
 * active it refreshes the license view. On Next it validates input and requires a cluster license
 * when IsClustered is set. It then copies the AutoSupport choice into either the cluster model or
 * the seven-mode model and runs a task flow that applies it. The choice of model and flow depends
 * only on whether SystemSetupWizardModel.ClusterNodes holds any nodes, and a failed flow
 * repopulates the view and cancels the page change.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using DataONTAP.SystemSetup.MVVM.Framework;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Tasks;
using DataONTAP.SystemSetup.Tasks.SevenMode;
using DataONTAP.SystemSetup.MVVM.Wizard;
using log4net;

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
    /// <summary>
    /// ViewModel for the support configuration page.
    /// </summary>
    public class ClusterSupportConfigurationPageViewModel : SystemSetupPageViewModel
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Builds the cluster task flow used by Run and is kept for the page's lifetime.
        /// </summary>
        private readonly ClusterSetupWorkflow _clusterSetupWorkflow = new ClusterSetupWorkflow();

        private ICommand _navigateCommand;
        private bool _autoSupportIsEnabled;
        private Visibility _warningVisibility;
        private bool _isClustered;
        /// <summary>
        /// Starts empty and is filled through AddEmail; UpdateEmailAddresses renumbers the rows
        /// after each add or remove.
        /// </summary>
        private ObservableCollection<EmailAddressViewModel> _emailAddresses = new ObservableCollection<EmailAddressViewModel>();

        public ClusterLicensesViewModel ClusterLicenseViewModel { get; private set; }

        /// <summary>
        /// This constructor is used only to by the design tool to create a sample model. 
        /// It should not be used for anything else.
        /// </summary>
        public ClusterSupportConfigurationPageViewModel()
        {
        }

        /// <summary>
        /// Normal constructor. Note that this constructor uses the constructor in the base class 
        /// that specifiesthe data and createw objects common to all pages in the wizard.
        /// </summary>
        /// <param name="wizardModel">The data model for the wizard.</param>
        public ClusterSupportConfigurationPageViewModel(ISystemSetupWizardModel wizardModel, ISystemSetupWizardViewModel wizardViewModel) : base (wizardModel, wizardViewModel)
        {
            // Passes this page as owner; OnSetActive refreshes the license view each time the page
            // becomes active.
            ClusterLicenseViewModel = new ClusterLicensesViewModel(this);
        }

        /// <summary>
        /// The NavigateCommand property returns the ICommand object that we are bound to.
        /// </summary>
        public ICommand NavigateCommand
        {
            // Created on first access and reused afterwards; the bound command parameter is the
            // link text, which DoNavigate hands to Util.Instance.StartProcess.
            get { return _navigateCommand ?? (_navigateCommand = new RelayCommand<string>(DoNavigate)); }
        }

        private void DoNavigate(string link)
        {
            Util.Instance.StartProcess(link);
        }

        public bool AutoSupportIsEnabled
        {
            get
            {
                return _autoSupportIsEnabled;
            }
            set
            {
                // Only a change from enabled to disabled needs confirmation; enabling, or setting
                // the same value again, goes straight to ChangeProperty.
                if (!value && _autoSupportIsEnabled)
                {
                    // ask the user
                    bool check = WizardViewModel.MVVMServices.
                        ShowMessageBox(ResourceStrings.ClusterSupportConfigurationPage_AreYouSure(),
                                       ResourceStrings.ClusterSupportConfigurationPage_Title(),
                                       MessageBoxButton.YesNo, MessageBoxImage.Warning);
                    // On No the field keeps true, but the bound control already shows the
                    // unchecked state. A PropertyChanged is therefore posted at ApplicationIdle,
                    // so the binding reads the stored value back once its current update has
                    // finished.
                    if (!check)
                    {
                        // change back
                        Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, 
                            (Action) (() => RaisePropertyChanged(() => AutoSupportIsEnabled)));

                        return;
                    }
                }
                ChangeProperty(ref _autoSupportIsEnabled, value, () => AutoSupportIsEnabled);
            }
        }

        public Visibility WarningVisibility
        {
            get { return _warningVisibility; }
            set { ChangeProperty(ref _warningVisibility, value, () => WarningVisibility); }
        }

        /// <summary>
        /// Set by PopulateView from whether cluster nodes exist; OnWizardNext uses it to decide
        /// whether a cluster license is required.
        /// </summary>
        public bool IsClustered
        {
            get { return _isClustered; }
            set { ChangeProperty(ref _isClustered, value, () => IsClustered); }
        }

        /// <summary>
        /// The e-mail address rows, each validated as a child of this page.
        /// </summary>
        public ObservableCollection<EmailAddressViewModel> EmailAddresses
        {
            get { return _emailAddresses; }
            set { ChangeProperty(ref _emailAddresses, value, () => EmailAddresses); }
        }

        /// <summary>
        /// Adds a row holding the address; null gives an empty row for the user to fill in.
        /// </summary>
        public void AddEmail(string emailAddress)
        {
            // The index given here is provisional, because UpdateEmailAddresses renumbers every
            // row straight after.
            EmailAddresses.Add(new EmailAddressViewModel(this, EmailAddresses.Count + 1) { EmailAddress = emailAddress });
            UpdateEmailAddresses();
        }

        public void RemoveEmail(EmailAddressViewModel email)
        {
            // Removing a row that is not in the list changes nothing, but renumbering and
            // validation still run.
            EmailAddresses.Remove(email);
            UpdateEmailAddresses();
        }

        /// <summary>
        /// Renumbers the rows so their validation names stay distinct, marks a single row as the
        /// only one, and collects the rows' validation again.
        /// </summary>
        private void UpdateEmailAddresses()
        {
            // Example: rows 1, 2, 3 with row 2 removed become 1, 2. With one row left its
            // IsTheOnlyOne becomes true; with two or more, every row gets false.
            for (int i = 0; i < EmailAddresses.Count; i++)
            {
                EmailAddresses[i].Index = i + 1;
                EmailAddresses[i].IsTheOnlyOne = EmailAddresses.Count == 1;
            }
            UpdateValidationProperties();
        }

        public override string Name
        {
            get { return "ClusterSupportConfigurationPage"; }
        }

        public override string Description
        {
            get { return "Support"; }
        }

        public override void OnSetActive(CancelEventArgs e)
        {
            base.OnSetActive(e);
            // License visibility follows the wizard-wide IsClustered flag, not this page's own
            // IsClustered property that PopulateView sets.
            ClusterLicenseViewModel.LicenseVisibility = SystemSetupWizardViewModel.IsClustered ? Visibility.Visible : Visibility.Collapsed;
            ClusterLicenseViewModel.ForceTextValidation();
            ClusterLicenseViewModel.RefreshLicenses();
        }

        /// <summary>
        /// The steps run in a fixed order and each failure stops before the next one: input
        /// validation, the cluster license check, saving the AutoSupport choice into the model,
        /// then running the task flow. The model is written only after both checks pass.
        /// </summary>
        public override void OnWizardNext(WizardPageEventArgs e)
        {
            base.OnWizardNext(e);

            if (!ValidateAllInput())
            {
                e.Cancel = true;
                return;
            }

            // Any applied license with IsClusterLicense set satisfies the check; with no applied
            // licenses at all, a clustered setup cannot move on.
            if (IsClustered && !ClusterLicenseViewModel.AppliedLicenses.Any(item => item.IsClusterLicense))
            {
                WizardViewModel.MVVMServices.ShowMessageBox(ResourceStrings.ClusterSupportConfigurationPage_NoClusterLicense(), ResourceStrings.ClusterSupportConfigurationPage_LicenseTitle(), MessageBoxButton.OK, MessageBoxImage.Error);
                e.Cancel = true;
                return;
            }
            
            SaveConfigurationData();
            
            // On failure the view is rebuilt from the model and the page stays put, so the user
            // can change the choice and press Next again.
            if (!Run())
            {
                PopulateView();
                e.Cancel = true;
                return;
            }
            e.Cancel = false;
        }

        public override void SaveConfigurationData()
        {
            // The presence of any cluster node selects the cluster config; otherwise the
            // seven-mode primary node receives the value.
            if (SystemSetupWizardModel.ClusterNodes.Nodes.Any())
            {
                SystemSetupWizardModel.ClusterNodes.Config.AutoSupportIsEnabled = AutoSupportIsEnabled;
            }
            else
            {
                SystemSetupWizardModel.SevenModeControllers.PrimaryNode.Config.AutoSupportIsEnabled = AutoSupportIsEnabled;
            }
        }

        /// <summary>
        /// Both branches set the same AutoSupport default and warning state and differ only in
        /// IsClustered. AutoSupport is forced to true only while WasActivated is false, so a choice
        /// already made is kept when the page is repopulated.
        /// </summary>
        public override void PopulateView()
        {
            if (SystemSetupWizardModel.ClusterNodes.Nodes.Any())
            {
                if (!WasActivated)
                {
                    AutoSupportIsEnabled = true;
                }
                WarningVisibility = Visibility.Collapsed;
                IsClustered = true;
            }
            else
            {   
                if (!WasActivated)
                {
                    AutoSupportIsEnabled = true;
                }
                WarningVisibility = Visibility.Collapsed;
                IsClustered = false;
            }
        }

        /// <summary>
        /// Uses the same node test as SaveConfigurationData, so the flow matches the model that was
        /// just written. Both branches pass the TitleCluster string as the title and return the
        /// result of the base Run.
        /// </summary>
        public virtual bool Run()
        {
            if (SystemSetupWizardModel.ClusterNodes.Nodes.Any())
            {
                TaskRunner<ClusterContext> taskRunner = _clusterSetupWorkflow.CreateSupportConfigurationFlow();
                return Run(taskRunner, SystemSetupWizardModel.ClusterNodes, ResourceStrings.ClusterSupportConfigurationPage_TitleCluster());
            }

            TaskRunner<SevenModeSystem> taskRunner7 = CreateTaskRunner7();
            return Run(taskRunner7, SystemSetupWizardModel.SevenModeControllers, ResourceStrings.ClusterSupportConfigurationPage_TitleCluster());
        }

        /// <summary>
        /// Builds the seven-mode flow: a wait-for-reboot task, then the AutoSupport configuration
        /// task, with a completion task that logs failures.
        /// </summary>
        private TaskRunner<SevenModeSystem> CreateTaskRunner7()
        {
            var taskRunner = new TaskRunner<SevenModeSystem>(ResourceStrings.ClusterSupportConfigurationPage_Title7());
            taskRunner.AddTasks(new WaitForRebootTask());
            taskRunner.AddTasks(new ConfigureAutoSupportTask());
            taskRunner.CompletionTask = new LogFailuresCompletionTask();
            return taskRunner;
        }
    }
}
