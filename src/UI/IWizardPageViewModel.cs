using DataONTAP.SystemSetup.Wizard.UI;

namespace DataONTAP.SystemSetup.UI
{
    /// <summary>
    /// Links a view model to its wizard page.
    /// </summary>
    public interface IWizardPageViewModel
    {
        /// <summary>
        /// Get access to the interface for working on a wizard page
        /// </summary>
        WizardPage GetWizardPage();

        /// <summary>
        /// Track if this page was viewed.
        /// </summary>
        bool WasActivated { get; set; }
    }
}
