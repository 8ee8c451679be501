// Stands in for the DHCP server interface of WinDHCP.Library (a third-party library that can't be had).
using System;

namespace WinDHCP.Library
{
    public interface IDhcpServer
    {
        /// <summary>Raised when a client's request for an address is acknowledged.</summary>
        event EventHandler<AddressAssignedEventArgs> AddressAssigned;

        /// <summary>Raised when serving fails while running; the server has stopped then.</summary>
        event Action<object, Exception> DhcpExceptionOccured;

        bool IsRunning { get; }

        void Configure(DhcpServerSettings settings);

        /// <summary>Starts serving with the settings given to Configure.</summary>
        void Start();

        void Start(DhcpServerSettings settings);

        void Stop();
    }
}
