/*
 * Shows message boxes on behalf of the controller discovery wizard page, using that page as the
 * owner window.
 */
using DataONTAP.SystemSetup.Wizard.UI;
using System.Windows.Forms;

namespace DataONTAP.SystemSetup.UI
{
    public class DisplayMessage : IDisplayMessage
    {
        private readonly DataONTAP.SystemSetup.Wizard.UI.WizardPage _view;

        public DisplayMessage(IControllerDiscoveryWizardPage view)
        {
            // The cast throws InvalidCastException at construction unless the supplied view is
            // actually a WizardPage.
            _view = (DataONTAP.SystemSetup.Wizard.UI.WizardPage)view;
        }

        public System.Windows.Forms.DialogResult Show(string message, string title, System.Windows.Forms.MessageBoxButtons buttons = System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon icon = System.Windows.Forms.MessageBoxIcon.Exclamation)
        {
            // Passing the page as owner makes the box modal to that page and keeps it in front of
            // it.
            return System.Windows.Forms.MessageBox.Show(_view, message, title, buttons, icon);
        }
    }
}
