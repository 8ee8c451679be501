/*
 * Connects the controller discovery wizard page to its logic. It covers page activation and Next
 * handling, choosing a network interface, starting, stopping or toggling discovery, selecting
 * controllers, status and control-state updates, IP validation messages, and dialogs that return
 * the button the user chose.
 */
using System.Net.NetworkInformation;
using System.Windows.Forms;
using DataONTAP.SystemSetup.Model;

namespace DataONTAP.SystemSetup.UI
{

    public interface IControllerDiscoveryViewModel
    {
        void SetActive();
        bool WizardNext();
        NetworkInterface SelectedInterface { get;}
        /// <summary>
        /// IsDiscoveryRunning is read-only here, although the model lets callers set it.
        /// </summary>
        bool IsDiscoveryRunning { get;}
        void StopDiscovery();
        void StartDiscovery();
        void RefreshNetworkInterfaces();
        void SelectedIndexChanged();
        void DiscoveryCommand();
        void SelectControllers();
        void UpdateStatus(string text);
        void UpdateControlState();
        string GetIPValidationErrorMessage();
        void CheckContext(IStorageSystemContext context);
        DialogResult DisplayError(string message);
        DialogResult DisplayMessage(string message, string title, MessageBoxButtons buttons, MessageBoxIcon icon);
    }
}
