using System.ComponentModel;

using DataONTAP.SystemSetup.MVVM.Wizard;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Tasks;
using DataONTAP.SystemSetup.UI;

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
    /// <summary>
    /// Represents one execution page for the system setup.
    /// </summary>
    public class SystemSetupPageViewModel : PageViewModel
    {
        /// <summary>
        /// Leaves the wizard and model properties null until they are set.
        /// </summary>
        public SystemSetupPageViewModel()
        { }

        /// <summary>
        /// Creates a page bound to the given wizard model and wizard view model.
        /// </summary>
        /// <param name="wizardModel">The model for cluster and 7-mode systems.</param>
        /// <param name="wizardViewModel">The wizard view model hosting this page.</param>
        public SystemSetupPageViewModel(ISystemSetupWizardModel wizardModel, ISystemSetupWizardViewModel wizardViewModel)
        {
            WizardViewModel = wizardViewModel;
            SystemSetupWizardViewModel = wizardViewModel;
            SystemSetupWizardModel = wizardModel;
            // Pages start hidden.
            PageVisibility = System.Windows.Visibility.Collapsed;
        }

        public ISystemSetupWizardViewModel SystemSetupWizardViewModel { get; set; }
        public ISystemSetupWizardModel SystemSetupWizardModel { get; set; }

        public virtual bool Run<T>(TaskRunner<T> taskRunner, T cluster, string title) where T : ITaskState
        {
            try
            {
                // A new TaskRunnerUI is installed for each run and holds the given title.
                SystemSetupWizardViewModel.TaskRunner = new TaskRunnerUI(title, SystemSetupWizardViewModel);

                bool result = SystemSetupWizardViewModel.TaskRunner.Run(taskRunner, cluster);

                return result;
            }
            finally
            {
                // Always clear the task runner on the view model, also when the run fails.
                SystemSetupWizardViewModel.TaskRunner = null;
            }
        }

        #region Overridden PageViewModel and ViewModelBase methods.

        public override void OnQueryCancel(CancelEventArgs e)
        {
            SystemSetupWizardViewModel.QueryCancel(e, this);
        }

        public override void OnSetActive(System.ComponentModel.CancelEventArgs e)
        {
            // Fields are filled before base activation, so WasActivated is still false the first
            // time, and validation then sees the filled values.
            PopulateView();

            base.OnSetActive(e);
        }

        public override void OnWizardBack(WizardPageEventArgs e)
        {
            base.OnWizardBack(e);

            // Going back stores the current values without validating them.
            SaveConfigurationData();
        }
        #endregion

        /// <summary>
        /// False while the page fills its fields on its first activation, before its validation
        /// is set up; true on every later visit.
        /// </summary>
        public bool AllowValidation
        {
            get { return WasActivated; }
        }

        /// <summary>
        /// True once the cluster has been created: the pages before it can no longer be gone back
        /// to.
        /// </summary>
        public bool CannotQuit()
        {
            return SystemSetupWizardModel.ClusterNodes.IsClusterCreated;
        }

        public virtual void SaveConfigurationData() { }
        public virtual void PopulateView() { }
    }
}
