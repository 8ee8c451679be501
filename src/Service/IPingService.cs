/*
 * Contract that checks a list of IP addresses and returns an address list.
 */
using System.Collections.Generic;
using System.Net;

namespace DataONTAP.SystemSetup.Service
{
    public interface IPingService
    {
        IList<IPAddress> CheckAddresses(IList<IPAddress> addresses);
    }
}
