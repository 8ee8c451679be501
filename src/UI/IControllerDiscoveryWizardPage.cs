/*
 * Declares the discovery page as setup logic sees it: show DHCP errors and timeouts, run a task
 * runner on a state-tracking system, give the selected interface, set an address range, update
 * status, and prompt about existing DHCP.
 */
using System.Net.NetworkInformation;
using System.Windows.Controls;
using System;
using System.Net;
using Microsoft.Win32;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Tasks;
using WindowsFormsVersion = System.Windows.Forms.UserControl;

namespace DataONTAP.SystemSetup.UI
{
    public interface IControllerDiscoveryWizardPage
    {
        void ShowDhcpError(Exception exception); 
        void ShowDiscoverTimeout();

        bool Run<T>(TaskRunner<T> taskRunner, T storageSystem) where T : ITaskState;

        NetworkInterface SelectedInterface { get; }

        void SetDiscoveryRange(IPAddress startAddress, IPAddress endAddress);
        void UpdateStatus(string text);

        void DisplayError(string message);
        bool PromptDiscoverExistingDhcp();
        void SelectSnmpDiscovery();
    }
}
