/*
 * Fakes the parts the discovery view model talks to besides the controllers: a network card, the
 * page and the ping service. LoopbackCard reports a single static IPv4 address and mask through
 * nested properties, collection and address classes. Members it has no value for throw
 * NotSupportedException. RecordingDiscoveryPage keeps the statuses, errors and range the view
 * model reports, for the tests to assert on. SilentNetwork answers every ping request with an
 * empty list.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.Tasks;
using DataONTAP.SystemSetup.UI;

namespace DataONTAP.SystemSetup.Tests.Discovery
{
    /// <summary>
    /// A network card of this computer as the discovery page sees it: up, with a static IPv4
    /// address on loopback (Mono on Linux reports neither the status of "lo" nor address origins).
    /// </summary>
    internal class LoopbackCard : NetworkInterface
    {
        private readonly CardProperties _properties;

        public LoopbackCard(string address, string mask)
        {
            _properties = new CardProperties(new CardAddress(IPAddress.Parse(address), IPAddress.Parse(mask)));
        }

        public override string Id { get { return "test-card"; } }
        public override string Name { get { return "Local Area Connection"; } }
        public override string Description { get { return "test card"; } }
        /// <summary>
        /// Reported as Up whatever the state of the real loopback device.
        /// </summary>
        public override OperationalStatus OperationalStatus { get { return OperationalStatus.Up; } }
        /// <summary>
        /// In bits per second, so 1 Gbit/s.
        /// </summary>
        public override long Speed { get { return 1000000000; } }
        public override bool IsReceiveOnly { get { return false; } }
        public override bool SupportsMulticast { get { return false; } }
        public override NetworkInterfaceType NetworkInterfaceType { get { return NetworkInterfaceType.Ethernet; } }
        public override IPInterfaceProperties GetIPProperties() { return _properties; }
        /// <summary>
        /// No statistics are kept, so any caller gets NotSupportedException.
        /// </summary>
        public override IPv4InterfaceStatistics GetIPv4Statistics() { throw new NotSupportedException(); }
        /// <summary>
        /// A fixed hardware address; a new PhysicalAddress object is returned on each call.
        /// </summary>
        public override PhysicalAddress GetPhysicalAddress() { return new PhysicalAddress(new byte[] { 2, 0, 0, 0, 0, 1 }); }
        /// <summary>
        /// Claims only IPv4, matching the single IPv4 address.
        /// </summary>
        public override bool Supports(NetworkInterfaceComponent networkInterfaceComponent) { return networkInterfaceComponent == NetworkInterfaceComponent.IPv4; }

        private class CardProperties : IPInterfaceProperties
        {
            private readonly AddressList _unicast;

            public CardProperties(CardAddress address)
            {
                _unicast = new AddressList(address);
            }

            /// <summary>
            /// The only address collection with content; reading the other collections throws.
            /// </summary>
            public override UnicastIPAddressInformationCollection UnicastAddresses { get { return _unicast; } }
            public override IPAddressInformationCollection AnycastAddresses { get { throw new NotSupportedException(); } }
            public override IPAddressCollection DhcpServerAddresses { get { throw new NotSupportedException(); } }
            public override IPAddressCollection DnsAddresses { get { throw new NotSupportedException(); } }
            public override string DnsSuffix { get { return string.Empty; } }
            public override GatewayIPAddressInformationCollection GatewayAddresses { get { throw new NotSupportedException(); } }
            public override bool IsDnsEnabled { get { return false; } }
            public override bool IsDynamicDnsEnabled { get { return false; } }
            public override MulticastIPAddressInformationCollection MulticastAddresses { get { throw new NotSupportedException(); } }
            public override IPAddressCollection WinsServersAddresses { get { throw new NotSupportedException(); } }
            public override IPv4InterfaceProperties GetIPv4Properties() { throw new NotSupportedException(); }
            public override IPv6InterfaceProperties GetIPv6Properties() { throw new NotSupportedException(); }
        }

        /// <summary>
        /// A read-only collection over exactly one address; Count, the indexer and enumeration all
        /// read the same list.
        /// </summary>
        private class AddressList : UnicastIPAddressInformationCollection
        {
            private readonly List<UnicastIPAddressInformation> _addresses;

            public AddressList(UnicastIPAddressInformation address)
            {
                _addresses = new List<UnicastIPAddressInformation> { address };
            }

            public override int Count { get { return _addresses.Count; } }
            /// <summary>
            /// Any index other than 0 throws ArgumentOutOfRangeException from the list.
            /// </summary>
            public override UnicastIPAddressInformation this[int index] { get { return _addresses[index]; } }
            public override IEnumerator<UnicastIPAddressInformation> GetEnumerator() { return _addresses.GetEnumerator(); }
        }

        private class CardAddress : UnicastIPAddressInformation
        {
            private readonly IPAddress _address;
            private readonly IPAddress _mask;

            public CardAddress(IPAddress address, IPAddress mask)
            {
                _address = address;
                _mask = mask;
            }

            public override IPAddress Address { get { return _address; } }
            public override IPAddress IPv4Mask { get { return _mask; } }
            /// <summary>
            /// Manual origins mark the address as statically set rather than assigned by DHCP.
            /// </summary>
            public override PrefixOrigin PrefixOrigin { get { return PrefixOrigin.Manual; } }
            public override SuffixOrigin SuffixOrigin { get { return SuffixOrigin.Manual; } }
            public override bool IsDnsEligible { get { return false; } }
            public override bool IsTransient { get { return false; } }
            /// <summary>
            /// A static address: its lifetimes never run out and it has no lease, hence a
            /// DhcpLeaseLifetime of 0.
            /// </summary>
            public override long AddressPreferredLifetime { get { return long.MaxValue; } }
            public override long AddressValidLifetime { get { return long.MaxValue; } }
            public override long DhcpLeaseLifetime { get { return 0; } }
            public override DuplicateAddressDetectionState DuplicateAddressDetectionState { get { return DuplicateAddressDetectionState.Preferred; } }
        }
    }

    /// <summary>
    /// The discovery page as its view model drives it; records what it was told to show.
    /// </summary>
    internal class RecordingDiscoveryPage : IControllerDiscoveryWizardPage
    {
        /// <summary>
        /// Both lists are locked when written, because the view model can call in from background
        /// threads such as the DHCP server's.
        /// </summary>
        public readonly List<string> Statuses = new List<string>();
        public readonly List<string> Errors = new List<string>();

        public NetworkInterface SelectedInterface { get; set; }
        /// <summary>
        /// Only SetDiscoveryRange sets these, so they stay null until the view model calls it.
        /// </summary>
        public IPAddress RangeStart { get; private set; }
        public IPAddress RangeEnd { get; private set; }

        /// <summary>
        /// Keeps only the exception's message, which the DHCP test matches by prefix.
        /// </summary>
        public void ShowDhcpError(Exception exception) { lock (Errors) Errors.Add(exception.Message); }
        public void ShowDiscoverTimeout() { lock (Errors) Errors.Add("timeout"); }
        /// <summary>
        /// Runs nothing and reports success.
        /// </summary>
        public bool Run<T>(TaskRunner<T> taskRunner, T storageSystem) where T : ITaskState { return true; }
        public void SetDiscoveryRange(IPAddress startAddress, IPAddress endAddress) { RangeStart = startAddress; RangeEnd = endAddress; }
        public void UpdateStatus(string text) { lock (Statuses) Statuses.Add(text); }
        public void DisplayError(string message) { lock (Errors) Errors.Add(message); }
        /// <summary>
        /// Answers no each time it is asked.
        /// </summary>
        public bool PromptDiscoverExistingDhcp() { return false; }
        public void SelectSnmpDiscovery() { }
    }

    /// <summary>No address answers a ping, so a range scan finds nothing by itself.</summary>
    internal class SilentNetwork : IPingService
    {
        public IList<IPAddress> CheckAddresses(IList<IPAddress> addresses)
        {
            // Ignores the addresses it is given.
            return new List<IPAddress>();
        }
    }
}
