using System;
using System.ComponentModel;
using System.Windows;

namespace DataONTAP.SystemSetup.MVVM.Wizard
{
    /// <summary>
    /// A wizard page; the view model calls OnPageLeave before OnWizardNext or OnWizardBack.
    /// </summary>
    public interface IWizardPage
    {
        // The event that is generated when this page is activated
        event CancelEventHandler SetActive;

        // The visibility state for this page
        Visibility PageVisibility { get; set; }

        // The name of the page that must match pages to rebuild the sequence map in response
        // to determine when this page has been enabled or disabled
        string Name { get; }

        // The description of this page used to build the sequence map. This is normally
        // one short line that will update the title bar during wizard operation
        string Description { get; }

        // Defines the wizard view model that this page belings to. Normally is set
        // when the page is instantiated by adding it to the wizard view model
        IWizardViewModel WizardViewModel { get; set; }

        // Called by the wizard view model when the user has clicked the Next button
        // on the wizard. This is also called if the user has clicked the wizard 'Close'
        // button since there is a special page type at the end of the wizard that lets
        // the user observe the results of the wizard and will be triggered with a call to
        // the 'Next' button in this case.
        void OnWizardNext(WizardPageEventArgs e);

        // Called by the wizard view model when the user has clicked the Back button
        // on the wizard.
        void OnWizardBack(WizardPageEventArgs e);

        // Called by the wizard view model when the user has clicked the Close button
        // on the wizard. This will be called after 'OnPageLeave'
        void OnWizardClose(CancelEventArgs e);

        // Called by the wizard view model when the wizard is about to switch to another page
        // via the 'MoveToPage(string,WizardPageEventArgs)' method or due to a
        // standard next/back navigation event. This will be called before OnWizardNext or
        // OnWizardBack is called. If you need to interrupt the wizard loop and take over navigation
        // of the wizard and not return to the wizard, then set the WizardPageEventHandler.Handled
        // flag to 'true'
        void OnPageLeave(WizardPageEventArgs e);

        // Called by the wizard view model when the current page is about to become active
        void OnSetActive(CancelEventArgs e);

        // The event that is generated when a command is blocked by validation rules
        event EventHandler ValidationError;

        // The event that is generated when a command is blocked by runtime system side validation
        event EventHandler RunTimeError;

        // Called by framework code when ValidationFailed is called
        void OnValidationError(EventArgs e);

        // Called by framework code when RuntimeFailed is called
        void OnRunTimeError(EventArgs e);

        // Called by the wizard view model when the user has clicked the Cancel button
        void OnQueryCancel(CancelEventArgs e);
    }
}
