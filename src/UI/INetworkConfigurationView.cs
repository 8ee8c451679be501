/*
 * Declares the network setup view: names, serial numbers and fully qualified names for one or two
 * systems, shared domain and password fields, data addresses, subnet mask, gateway, DNS servers,
 * and each system's chosen interface. INetworkInterfaceViewList holds each system's interface
 * list, which the view updates in place or clears.
 */
using System.Collections.Generic;
using System.Net;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.Tasks;
using WindowsFormsVersion = System.Windows.Forms.UserControl;

namespace DataONTAP.SystemSetup.UI
{
    public interface INetworkConfigurationView
    {
        string System1Name { get; set; }
        string System2Name { get; set; }
        string System1SerialNumber { get; set; }
        string System2SerialNumber { get; set; }
        string DomainName { get; set; }
        string Password { get; set; }
        string ConfirmPassword { get; set; }
        IPAddress System1DataAddress { get; set; }
        IPAddress System2DataAddress { get; set; }
        IPAddress DataSubnetMask { get; set; }
        IPAddress DataDefaultGateway { get; set; }
        IPAddress PrimaryDns { get; set; }
        IPAddress SecondaryDns { get; set; }
        SimpleInterface System1SelectedInterface { get; set; }
        SimpleInterface System2SelectedInterface { get; set; }

        /// <summary>
        /// Takes a flag saying whether the configuration is an HA pair.
        /// </summary>
        void ShowOrHideHaPairControls(bool isHaConfig);
        INetworkInterfaceViewList System1NetworkInterfaces { get; }
        INetworkInterfaceViewList System2NetworkInterfaces { get; }
        string System1Fqdn { get; set; }
        string System2Fqdn { get; set; }

	    /// <summary>
	    /// Takes a title as well as the runner and the system, and its T must implement ITaskState.
	    /// </summary>
	    bool Run<T>(TaskRunner<T> taskRunner, T system, string title) where T : ITaskState;
    }

    /// <summary>
    /// The list can be enumerated as SimpleInterface items and is changed only through UpdateOrAdd
    /// and Clear.
    /// </summary>
    public interface INetworkInterfaceViewList : IEnumerable<SimpleInterface>
    {
        void UpdateOrAdd(IEnumerable<SimpleInterface> interfaces);
        void Clear();
    }
}
