/*
 * Shows an error message and returns the DialogResult of the closed dialog.
 */
using System.Windows.Forms;

namespace DataONTAP.SystemSetup.UI
{
    public interface IDisplayError
    {
        DialogResult Show(string message);
    }
}
