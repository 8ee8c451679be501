/*
 * Contract that probes one IP address and returns the ControllerInfo found there.
 */
using System.Net;
using DataONTAP.SystemSetup.Model;

namespace DataONTAP.SystemSetup.Service
{
    public interface IControllerDiscoveryEngine
    {
        ControllerInfo DiscoverController(IPAddress address);
    }
}
