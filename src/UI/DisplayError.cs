/*
 * Shows error messages in a modal OK box owned by the discovery wizard page.
 */
using System.Windows.Forms;
using DataONTAP.SystemSetup.Wizard.UI;

namespace DataONTAP.SystemSetup.UI
{
    public class DisplayError : IDisplayError
    {
        private readonly WizardPage _view;

        public DisplayError(IControllerDiscoveryWizardPage view)
        {
            // The view must be a WizardPage; any other implementation throws InvalidCastException
            // here.
            _view = (WizardPage)view;
        }

        public DialogResult Show(string message)
        {
            return MessageBox.Show(_view, message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
