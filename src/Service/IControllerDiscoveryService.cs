/*
 * Discovers controllers at a single address or across an IP range. Batch runs report through the
 * ControllerDiscovered and DiscoveryComplete events and can be stopped.
 */
using System;
using System.Net;
using DataONTAP.SystemSetup.Model;

namespace DataONTAP.SystemSetup.Service
{
	public interface IControllerDiscoveryService
	{
		event Action<object, ControllerDiscoveredEventArgs> ControllerDiscovered;
		event Action<object, EventArgs> DiscoveryComplete;

		void StartBatchDiscovery(IPAddress firstIpAddress, IPAddress lastIpAddress, bool repeat = false);
		ControllerInfo DiscoverController(IPAddress address);
		void StopBatchDiscovery();
	}
}
