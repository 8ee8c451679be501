/*
 * Base for wizard pages. It links a page to its hosting wizard, raises the SetActive,
 * ValidationError and RunTimeError events, and supplies empty hooks that pages override.
 * OnSetActive raises SetActive, refreshes validation, enables Back, Next and Cancel, and only then
 * sets WasActivated. Both OnWizardNext and OnWizardBack route to OnPageLeave. ValidateAllInput
 * turns the IDataErrorInfo error text into a deduplicated list shown by the wizard's services.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DataONTAP.SystemSetup.MVVM.Validation;

namespace DataONTAP.SystemSetup.MVVM.Wizard
{
    public class PageViewModel : ValidatingViewModelBase, IWizardPage
    {
        public IWizardViewModel WizardViewModel { get; set; }

        public virtual string Name { get; protected set; }

        public virtual string Description { get; protected set; }

        protected void SetWizardButtons(WizardButtons buttons)
        {
            WizardViewModel.SetWizardButtons(buttons);
        }

        public event CancelEventHandler SetActive;

        /// <summary>
        /// WasActivated is set last, so an override that does its own work before calling this
        /// method still sees false on the page's first activation. SetActive is raised with a new
        /// object as sender, not this page.
        /// </summary>
        public virtual void OnSetActive(CancelEventArgs e)
        {
            if (SetActive != null)
                SetActive(new object(), e);

            UpdateValidationProperties();

            SetWizardButtons(WizardButtons.Back | WizardButtons.Next | WizardButtons.Cancel);
            WasActivated = true;
        }

        public event EventHandler ValidationError;

        public virtual void OnValidationError(EventArgs e)
        {
            if (ValidationError != null)
                ValidationError(this, e);
        }

        public event EventHandler RunTimeError;

        public virtual void OnRunTimeError(EventArgs e)
        {
            if (RunTimeError != null)
                RunTimeError(this, e);
        }

        /// <summary>
        /// Overrides must call this base method to keep OnPageLeave running when the user moves on.
        /// </summary>
        public virtual void OnWizardNext(WizardPageEventArgs e)
        {
            OnPageLeave(e);
            // by default, do nothing.
        }

        /// <summary>
        /// Overrides must call this base method to keep OnPageLeave running when the user goes
        /// back.
        /// </summary>
        public virtual void OnWizardBack(WizardPageEventArgs e)
        {
            OnPageLeave(e);
            // by default, do nothing.
        }

        public virtual void OnWizardFinish(WizardPageEventArgs e)
        {
            // by default, do nothing.
        }

        public virtual void OnWizardClose(CancelEventArgs e)
        {
            // by default, do nothing.
        }

        public virtual void OnQueryCancel(System.ComponentModel.CancelEventArgs e)
        {
            // by default, do nothing.
        }

        public virtual void OnPageLeave(WizardPageEventArgs e)
        {
            // by default, do nothing.
        }


        private System.Windows.Visibility _pageVisibility;
        /// <summary>
        /// Expose UI property for showing/hiding wizard page.
        /// </summary>
        public System.Windows.Visibility PageVisibility
        {
            get
            {
                return _pageVisibility;
            }
            set
            {
                ChangeProperty(ref this._pageVisibility, value ,"PageVisibility");
            }
        }

        /// <summary>
        /// A null or empty Error means valid. Otherwise it raises ValidationError and splits the
        /// text on Environment.NewLine, dropping repeats: "A", "A", "B" shows as "A", "B". It then
        /// returns false.
        /// </summary>
        public bool ValidateAllInput()
        {
            //Validate for errors 
            string errors = ((IDataErrorInfo)this).Error;
            if (!String.IsNullOrEmpty(errors))
            {
                OnValidationError(EventArgs.Empty);
                List<string> errorList = errors.Split(new[] { Environment.NewLine }, StringSplitOptions.None).Distinct().ToList();
                WizardViewModel.MVVMServices.ShowValidationErrors(errorList, "");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compared by reference; with no pages FirstOrDefault gives null, so this is false.
        /// </summary>
        public bool IsFirst
        {
            get
            {
                var firstPage = WizardViewModel.Pages.FirstOrDefault();
                return (object.ReferenceEquals(firstPage, this));
            }
        }

        /// <summary>
        /// Compared by reference; with no pages LastOrDefault gives null, so this is false.
        /// </summary>
        public bool IsLast
        {
            get
            {
                var lastPage = WizardViewModel.Pages.LastOrDefault();
                return (object.ReferenceEquals(lastPage, this));
            }
        }

        public bool IsEnabled { get; set; }
    }
}
