/*
 * The base control for wizard pages. It holds the view model the wizard assigns, and each wizard
 * event is raised by its matching On method only when a handler is attached. Run installs a
 * TaskRunnerUI on the shared view model for the length of one task run and clears it afterwards.
 * PageVisibility maps the WinForms Visible flag onto WPF Visibility.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;
using DataONTAP.SystemSetup.MVVM.Wizard;
using DataONTAP.SystemSetup.MVVM.ViewModel;
using DataONTAP.SystemSetup.Tasks;
using DataONTAP.SystemSetup.UI;

namespace DataONTAP.SystemSetup.Wizard.UI
{
    [DefaultEvent("SetActive")]
    public class WizardPage : UserControl, IWizardPage
    {
        private readonly Container _components;

        /// <summary>
        /// SetWizardButtons, Run and SystemSetupWizardViewModel all dereference this property, so
        /// it must be assigned before any of them are used.
        /// </summary>
        public IWizardViewModel WizardViewModel { get; set; }

        public WizardPage()
        {
            InitializeComponent();
        }

		public bool WasActivated { get; set; }

		public virtual string Description { get; protected set; }

        /// <summary>
        /// This casts to the concrete SystemSetupWizardViewModel class, so a view model of any
        /// other type throws InvalidCastException.
        /// </summary>
        public ISystemSetupWizardViewModel SystemSetupWizardViewModel
        {
            get { return (SystemSetupWizardViewModel)WizardViewModel; }
        }


		/// <summary>
		/// Clean up any components being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (_components != null))
			{
				_components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region ITaskRuner implemntations
		/// <summary>
		/// The runner is stored on the view model only while the run executes. The finally block
		/// resets it to null even when Run throws, and the method returns the runner's own result.
		/// </summary>
		public bool Run<T>(TaskRunner<T> taskRunner, T context, string title) where T : ITaskState
		{
		    var systemSetupWizardViewModel = WizardViewModel as ISystemSetupWizardViewModel;
		    try
            {
                systemSetupWizardViewModel.TaskRunner = new TaskRunnerUI(title, systemSetupWizardViewModel);
                
		        var taskRunUi = systemSetupWizardViewModel.TaskRunner;
				var result = taskRunUi.Run(taskRunner, context);
				return result;
			}
			finally
			{
                systemSetupWizardViewModel.TaskRunner = null;
			}
		}
		#endregion

        void InitializeComponent()
        {
            SuspendLayout();
            BackColor = System.Drawing.Color.White;
            Name = "WizardPage";
            ResumeLayout(false);
        }        

        /// <summary>
        /// Reading gives only Visible or Collapsed. Setting Hidden turns the control off, but it
        /// reads back as Collapsed.
        /// </summary>
        public Visibility PageVisibility
        {
            get
            {
                return Visible ? Visibility.Visible : Visibility.Collapsed; 
            }
            set
            {
                Visible = (value == Visibility.Visible);
            }
        }


        protected void SetWizardButtons(WizardButtons buttons)
        {
            WizardViewModel.SetWizardButtons(buttons);
        }

        #region IWizardPage

        [Category("Wizard")] 
        public event CancelEventHandler SetActive;
        /// <summary>
        /// WasActivated is set after the handlers run, so a handler sees false on the first
        /// activation. It is set whatever the handlers do to e.Cancel.
        /// </summary>
        public virtual void OnSetActive (CancelEventArgs e)
        {
            if (SetActive != null)
            {
                SetActive(this, e);
            }
            WasActivated = true;
        }

        [Category("Wizard")] 
        public event WizardPageEventHandler WizardNext;

        public virtual void OnWizardNext(WizardPageEventArgs e)
        {
            if (WizardNext != null)
            {
                WizardNext(this, e);
            }
        }

        [Category("Wizard")] 
        public event WizardPageEventHandler WizardBack;

        public virtual void OnWizardBack(WizardPageEventArgs e)
        {
            if (WizardBack != null)
            {
                WizardBack(this, e);
            }
        }

        [Category("Wizard")] 
        public event WizardPageEventHandler WizardFinish;

        public virtual void OnWizardFinish(WizardPageEventArgs e)
        {
            if (WizardFinish != null)
            {              
                WizardFinish(this, e);
            }
		}

		[Category("Wizard")]
		public event CancelEventHandler WizardClose;

		/// <summary>
		/// Handlers may set e.Cancel, and the caller reads it after this returns.
		/// </summary>
		public virtual void OnWizardClose(CancelEventArgs e)
		{
			if (WizardClose != null)
			{
				WizardClose(this, e);
			}
		}

        [Category("Wizard")] 
        public event CancelEventHandler QueryCancel;
        public virtual void OnQueryCancel(CancelEventArgs e)

        {
            if (QueryCancel != null)
            {
                QueryCancel(this, e);
            }
        }

        [Category("Wizard")] 
        public event EventHandler ValidationError;
        public virtual void OnValidationError(EventArgs e)
        {
            if (ValidationError != null)
            {
                ValidationError(this, e);
            }
		}

		[Category("Wizard")]
		public event EventHandler RunTimeError;
		public virtual void OnRunTimeError(EventArgs e)
		{
			if (RunTimeError != null)
			{
				RunTimeError(this, e);
			}
		}

		[Category("Wizard")]
		public event EventHandler PageLeave;
		/// <summary>
		/// The WizardPageEventArgs reaches the handlers typed as EventArgs, so they must cast it to
		/// use its members.
		/// </summary>
		public virtual void OnPageLeave(WizardPageEventArgs e)
		{
			if (PageLeave != null)
			{
				PageLeave(this, e);
			}
		}

        #endregion

        #region IWizard

        /// <summary>
        /// Returns Control.Name, which is "WizardPage" unless a subclass sets it, as
        /// ClusterSummaryWizardPage does.
        /// </summary>
        string IWizardPage.Name
        {
            get { return Name; }
        }
        #endregion
    }
}
