/*
 * Shows a message box; left-out arguments give OK/Cancel buttons and an exclamation icon.
 */
using System.Windows.Forms;

namespace DataONTAP.SystemSetup.UI
{
    public interface IDisplayMessage
    {
        /// <summary>
        /// These defaults apply when calling through this interface.
        /// </summary>
        DialogResult Show(string message, string title, MessageBoxButtons buttons = MessageBoxButtons.OKCancel, MessageBoxIcon icon = MessageBoxIcon.Exclamation);
    }
}
