using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DataONTAP.SystemSetup.MVVM.Framework;

namespace DataONTAP.SystemSetup.MVVM.Wizard
{
    public interface IWizardViewModel : IWindowViewModel
    {
        // The title of the wizard
        string Title { get; }

        // The version of the wizard
        string Version { get; }

        // The currenty active page
        IWizardPage ActivePage { get; set; }
        /// <summary>
        /// Index into Pages, kept in step with ActivePage.
        /// </summary>
        int ActiveIndex { get; set; }

        // Defines if the wizard has been closed via a Close request
        bool Close { get; set; }

        // Set if the customer has clicked the "Back" button. Normally the 'ActivePage' will have
        // this flag set via an 'OnWizardBack' call to the page as well.
        // Defines if the customer has a back button context to work with
        bool BackEnabled { get; set; }

        // Set if the customer has clicked the "Next" button. Normally the 'ActivePage' will have
        // this flag set via an 'OnWizardNext' call to the page as well
        // Defines if an extra context has been provided to the customer
        bool NextEnabled { get; set; }

        // Define if the wizard has enabled closing buttons and status boxes (such as a progress page)
        // that are part of the wizard controls
        bool CloseEnabled { get; set; }

        // Define if the wizard has allowed the cancel button
        bool CancelEnabled { get; set; }

        // The following variables are used by the WizardUI to control the wizard control and cancel,
        // close, etc, buttons. The appropriate buttons can be enabled or disabled and the visibility
        // set accordingly
        Visibility BackVisibility { get; set; }
        /// <summary>
        /// These visibilities pair with the enabled flags above; hiding a button does not change
        /// whether it is enabled.
        /// </summary>
        Visibility NextVisibility { get; set; }
        Visibility CloseVisibility { get; set; }
        Visibility CancelVisibility { get; set; }

        // The current sequence items. These control what pages are visible, can be configured to customer
        // view.
        Visibility SequenceMapVisibility { get; set; }
        /// <summary>
        /// One entry per sequence map step, rebuilt by RebuildSequenceMap.
        /// </summary>
        ObservableCollection<SequenceItem> SequenceItems { get; set; }

        // The following commands are used by the wizard UI to communicate with the wizard control
        ICommand CancelCommand { get; }
        /// <summary>
        /// CloseCommand may also route through the page's OnWizardNext, because the final results
        /// page is left with Next.
        /// </summary>
        ICommand CloseCommand { get; }
        ICommand NextCommand { get; }
        ICommand BackCommand { get; }

        // The list of page indices that have been specifically disabled via the DisablePage method
        IList<int> DisabledPages { get; }

        // The list of page index pages for this wizard view model. Each page that is added to the Pages colleciton
        // will then be indexed sequentially
        IList<IWizardPage> Pages { get; }

        // A reference to the main window view model for this wizard
        IWindowViewModel WindowViewModel { get; set; }

        // A reference to the main dispatching thread application event loop for eventing updates to the wizard
        Dispatcher Dispatcher { get; }

        // This method is called by a page to rebuild the sequence map in response to an internal
        // state change; such as a button click or other context change that may affect the 
        // sequence map pages that are visible
        void RebuildSequenceMap();

        // Called by the wizard loop when the user has clicked 'finish' or 'close' and the last
        // page class that has an enabled constructor will be notified via this method
        event System.EventHandler SetActive;
        /// <summary>
        /// Raises SetActive for the page notified at finish or close.
        /// </summary>
        void OnSetActive(System.EventArgs e);

       // Sets the active page. When this method is changed, the interally tracked member
        // is also updated. The valid construct for post indexing is active indexing
        void SetActivePage(int pageIndex);
        /// <summary>
        /// Looks the page up by name; an unknown name finds no page because FindPage may return
        /// null.
        /// </summary>
        void SetActivePage(string newPageName);
        /// <summary>
        /// The overloads by index, name and page must all update ActivePage and ActiveIndex
        /// together.
        /// </summary>
        void SetActivePage(IWizardPage newPage);

        // Sets the wizard buttons and also updates the NextEnabled and BackEnabled flags
        void SetWizardButtons(WizardButtons buttons);

        // Unlike default Back and Next navigation state, this method will direct the wizard
        // to move to the closest page with the provided name in the new direction
        void MoveToPage(string pageName, WizardPageEventArgs args);

        // This method is called to enable or disable the wizard 'Next' button. Called by pages
        // that control the next button state visibililty
        void EnableNextButton(bool enabled);

        // This method is called to enable or disable the wizard 'Back' button. Called by pages
        // that control the back button state visibility
        void EnableBackButton(bool enabled);

        // Called by the wizard loop when the user has clicked 'cancel' and the current page will be
        // notified via this method
        void QueryCancel(CancelEventArgs e, IWizardPage viewModel);

        // Forces a dispatch
        void DoEvents();

        // Enables or disables the wizard navigation buttons depending on context
        void EnableNavigationButtons(bool enable);

        // Disables a sequence map pages, such as before update service
        void DisablePage(int index);

        // Searches the registered pages for a page with the name specified. May return null
        // if page isn't found.
        IWizardPage FindPage(string pageName);
    }
}
