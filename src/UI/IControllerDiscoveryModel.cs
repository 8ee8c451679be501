/*
 * Finds controllers on the network, either by running a DHCP server on a chosen interface that
 * leases addresses in a range, or by scanning a range with SNMP. It reports progress through
 * events: controller found, time remaining, time elapsed, DHCP exceptions, messages and
 * completion. Several methods take (sender, args) so they can be subscribed as event handlers.
 * Discovered controllers are then checked, tested for being factory fresh and selected into a
 * storage system context, and a Validator is exposed for those checks.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service;
using WinDHCP.Library;

namespace DataONTAP.SystemSetup.UI
{
    public interface IControllerDiscoveryModel
    {
        /// <summary>
        /// The delegate types are nested in the concrete ControllerDiscoveryModel class, so this
        /// interface cannot be used without that class.
        /// </summary>
        event ControllerDiscoveryModel.ControllerFoundDelegate ControllerFound;
        event ControllerDiscoveryModel.DiscoveryCompleteDelegate DiscoveryComplete;
        event ControllerDiscoveryModel.TimeRemainingDelegate TimeRemaining;
        event ControllerDiscoveryModel.DhcpExceptionOccuredDelegate DhcpExceptionOccured;
        event ControllerDiscoveryModel.TimeElapsedDelegate TimeElapsed;
        event ControllerDiscoveryModel.DiscoveryMessageOccuredDelegate DiscoveryMessage;
        /// <summary>
        /// IsDiscoveryRunning is writable here, while the view model's interface exposes it as
        /// read-only.
        /// </summary>
        bool IsDiscoveryRunning { get; set; }
        bool DiscoveryHasToStop { get; }
        IControllerDiscoveryValidator Validator { get; }
        void RegisterEvents();
        void DiscoveryTimeRemaining(TimeSpan remaining);
        void DiscoveryTimeoutElapsed();
        void OnDhcpExceptionOccured(object sender, Exception exception);
        void HandleAddressAssigned(object sender, AddressAssignedEventArgs e);
        ICollection<NetworkInterface> GetAvailableNetworkInterfaces();
        NetworkInterface GetDefaultInterfaceForDhcpServer();
        void HandleControllerDiscovered(object sender, ControllerDiscoveredEventArgs args);
        void HandleDiscoveryComplete(object sender, EventArgs args);
        void HandleDiscoveryFailure(string error);
        void StopDiscovery();
        void StartDiscovery(IPAddress min, IPAddress max);
        void StartDiscovery(NetworkInterface selectedInterface, IPAddress min, IPAddress max, Func<bool> dialog);
        bool CheckPassword(string password);
        void CheckContext(IStorageSystemContext context);
        void CheckNode(ControllerContextBase node);
        void EnableReconfigurationUsingExistingPassword(string password);
        void SelectControllers(IStorageSystemContext context);
        bool AreSelectedSystemsFactoryFresh();
        void ClearDiscoveredControllers();
        /// <summary>
        /// Because repeat defaults to false, a call that leaves it out requests a scan without
        /// repeat.
        /// </summary>
        void StartSnmpDiscovery(IPAddress start, IPAddress end, bool repeat = false);
        /// <summary>
        /// Start and end are out parameters, so every normal return assigns them whether the result
        /// is true or false.
        /// </summary>
        bool UpdateScanRange(NetworkInterface dhcpInterface, out IPAddress start, out IPAddress end);
        bool ConfigureAndStartDhcpServerIfPossible(NetworkInterface dhcpInterface, IPAddress start, IPAddress end);
        void StartExistingDhcpServer(IPAddress start, IPAddress end);
        /// <summary>
        /// Unlike ConfigureAndStartDhcpServerIfPossible, this overload takes the subnet explicitly.
        /// </summary>
        void StartDhcpServer(NetworkInterface dhcpInterface, IPAddress startAddress, IPAddress endAddress, IPAddress subnet);
        void StopDhcpServer();
    }
}
