using System.ComponentModel;

namespace DataONTAP.SystemSetup.MVVM.Wizard
{
    /// <summary>
    /// The wizard page event argument contains the data needed to process a page change event.
    /// </summary>
    public class WizardPageEventArgs : CancelEventArgs 
    {
        /// <summary>
        /// Initializes a new instance of the WizardPageEventArgs class.
        /// </summary>
        public WizardPageEventArgs()
        {
        }

        /// <summary>
        /// Holds the target page name only; cancellation comes from the inherited
        /// CancelEventArgs.Cancel flag, so a handler that sets Cancel stops the page change.
        /// </summary>
        private string _newPage;

        /// <summary>
        /// Get and set the page being navigated to. When navigating to the 'next page'
        /// this will be the new page, and the current page will be the OldPage. When
        /// navigating to the 'previous page' this will be an old page, and the
        /// current page will be the new page.
        /// </summary>
        public string NewPage
        {
            // Returns null until a caller assigns a page name.
            get { return (_newPage); }
            set { _newPage = value; }
        }
    }
}
