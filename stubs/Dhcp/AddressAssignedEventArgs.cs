// Stands in for the address-assigned event data of WinDHCP.Library (a third-party DHCP server library
// that can't be had).
using System;
using System.Net;
using System.Net.NetworkInformation;

namespace WinDHCP.Library
{
    public class AddressAssignedEventArgs : EventArgs
    {
        public AddressAssignedEventArgs(IPAddress address, PhysicalAddress physicalAddress)
        {
            IPAddress = address;
            PhysicalAddress = physicalAddress;
        }

        /// <summary>The address acknowledged to the client.</summary>
        public IPAddress IPAddress { get; private set; }

        /// <summary>The client's hardware (MAC) address.</summary>
        public PhysicalAddress PhysicalAddress { get; private set; }
    }
}
