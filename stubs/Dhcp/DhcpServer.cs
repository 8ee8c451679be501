// Stands in for the DHCP server of WinDHCP.Library (a third-party library that can't be had): a small
// DHCP server (RFC 2131) on UDP port 67 of the chosen card's IPv4 address. It answers DISCOVER with an
// OFFER and REQUEST with an ACK (or a NAK) from its address pool, to the clients the access control
// lets through, frees an address on RELEASE, and raises AddressAssigned on each ACK.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;

namespace WinDHCP.Library
{
    public class DhcpServer : IDhcpServer
    {
        private const int ServerPort = 67;
        private const int ClientPort = 68;
        private const uint LeaseSeconds = 3600;
        private static readonly TimeSpan OfferHoldTime = TimeSpan.FromSeconds(60);
        private static readonly byte[] MagicCookie = { 99, 130, 83, 99 };

        private const byte Discover = 1, Offer = 2, Request = 3, Decline = 4, Ack = 5, Nak = 6, Release = 7;
        private const byte OptionPad = 0, OptionSubnetMask = 1, OptionRequestedAddress = 50, OptionLeaseTime = 51,
            OptionMessageType = 53, OptionServerId = 54, OptionEnd = 255;

        private readonly object _lock = new object();
        /// <summary>Addresses offered or leased, by client hardware address.</summary>
        private readonly Dictionary<string, Lease> _leases = new Dictionary<string, Lease>();

        private DhcpServerSettings _settings;
        private IPAddress _serverAddress;
        private IPAddress _mask;
        private IPAddress _start;
        private IPAddress _end;
        private Socket _socket;
        private Thread _thread;
        private volatile bool _running;

        public event EventHandler<AddressAssignedEventArgs> AddressAssigned;
        public event Action<object, Exception> DhcpExceptionOccured;

        /// <summary>Which clients are answered; null answers every client.</summary>
        public MacBasedAccessControlFilter AccessControl { get; set; }

        public bool IsRunning { get { return _running; } }

        public void Configure(DhcpServerSettings settings)
        {
            _settings = settings;
        }

        public void Start(DhcpServerSettings settings)
        {
            Configure(settings);
            Start();
        }

        public void Start()
        {
            if (_settings == null)
            {
                throw new InvalidOperationException("The DHCP server has not been configured");
            }
            if (_running)
            {
                return;
            }

            var interfaceAddress = _settings.DhcpInterface.GetIPv4Address();
            if (interfaceAddress == null)
            {
                throw new InvalidOperationException(string.Format("Interface {0} has no IPv4 address", _settings.DhcpInterface.Name));
            }
            _serverAddress = interfaceAddress.Address;
            _mask = _settings.Subnet;
            _start = _settings.StartAddress;
            _end = _settings.EndAddress;
            if (_settings.AutoConfigureAddresses)
            {
                _mask = _mask ?? interfaceAddress.IPv4Mask;
                _start = _start ?? _serverAddress.GetFirstAddressInSubnet(_mask);
                _end = _end ?? _serverAddress.GetLastAddressInSubnet(_mask);
            }
            if (_mask == null || _start == null || _end == null)
            {
                throw new InvalidOperationException("The DHCP server needs a subnet mask and an address range");
            }

            lock (_lock)
            {
                _leases.Clear();
            }
            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            try
            {
                // Another program serving on port 67 makes Start fail instead of sharing the port.
                socket.ExclusiveAddressUse = true;
                socket.EnableBroadcast = true;
                socket.Bind(new IPEndPoint(_serverAddress, ServerPort));
            }
            catch
            {
                socket.Close();
                throw;
            }
            _socket = socket;
            _running = true;
            _thread = new Thread(Serve) { IsBackground = true, Name = "DhcpServer" };
            _thread.Start(socket);
        }

        public void Stop()
        {
            if (!_running)
            {
                return;
            }
            _running = false;
            _socket.Close();
            if (_thread != Thread.CurrentThread)
            {
                _thread.Join();
            }
        }

        private void Serve(object state)
        {
            var socket = (Socket)state;
            var buffer = new byte[1500];
            try
            {
                while (_running)
                {
                    EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    int length;
                    try
                    {
                        length = socket.ReceiveFrom(buffer, ref from);
                    }
                    catch (SocketException ex)
                    {
                        // Windows reports an earlier reply that found no listener on the next
                        // receive; that is no reason to stop serving.
                        if (ex.SocketErrorCode == SocketError.ConnectionReset && _running)
                        {
                            continue;
                        }
                        throw;
                    }
                    var packet = DhcpPacket.Parse(buffer, length);
                    if (packet != null)
                    {
                        HandlePacket(socket, packet);
                    }
                }
            }
            catch (Exception ex)
            {
                // Closing the socket in Stop ends the receive with an exception: that is no error.
                if (_running)
                {
                    _running = false;
                    socket.Close();
                    if (DhcpExceptionOccured != null)
                    {
                        DhcpExceptionOccured(this, ex);
                    }
                }
            }
        }

        private void HandlePacket(Socket socket, DhcpPacket packet)
        {
            if (packet.Op != 1 || packet.MessageType == 0)
            {
                return;
            }
            var mac = packet.ClientHardwareAddress;
            if (AccessControl != null && !AccessControl.IsAddressAllowed(mac))
            {
                return;
            }

            switch (packet.MessageType)
            {
                case Discover:
                    var offered = ChooseAddress(mac, packet.RequestedAddress);
                    if (offered != null)
                    {
                        Send(socket, packet.Reply(Offer, offered, _serverAddress, _mask, LeaseSeconds));
                    }
                    break;
                case Request:
                    HandleRequest(socket, packet, mac);
                    break;
                case Release:
                case Decline:
                    lock (_lock)
                    {
                        _leases.Remove(mac.ToString());
                    }
                    break;
            }
        }

        private void HandleRequest(Socket socket, DhcpPacket packet, PhysicalAddress mac)
        {
            var serverId = packet.ServerIdentifier;
            if (serverId != null && !serverId.Equals(_serverAddress))
            {
                // The client took another server's offer.
                lock (_lock)
                {
                    Lease lease;
                    if (_leases.TryGetValue(mac.ToString(), out lease) && !lease.Bound)
                    {
                        _leases.Remove(mac.ToString());
                    }
                }
                return;
            }

            var requested = packet.RequestedAddress ?? (IPAddressUtils.IsNullOrEmpty(packet.ClientAddress) ? null : packet.ClientAddress);
            bool granted;
            lock (_lock)
            {
                granted = requested != null && IsInPool(requested) && !IsTakenByOther(requested, mac.ToString());
                if (granted)
                {
                    _leases[mac.ToString()] = new Lease { Address = requested, Bound = true, Expires = DateTime.UtcNow.AddSeconds(LeaseSeconds) };
                }
            }

            if (!granted)
            {
                Send(socket, packet.Reply(Nak, IPAddress.Any, _serverAddress, null, 0));
                return;
            }
            Send(socket, packet.Reply(Ack, requested, _serverAddress, _mask, LeaseSeconds));
            // Raised on the thread pool, so a slow handler does not hold up serving (or Stop).
            var handler = AddressAssigned;
            if (handler != null)
            {
                var args = new AddressAssignedEventArgs(requested, mac);
                ThreadPool.QueueUserWorkItem(ignored => handler(this, args));
            }
        }

        /// <summary>
        /// The client's current address, else the address it asks for when free, else the first free
        /// address of the pool; null when the pool is used up. The address is held for the client.
        /// </summary>
        private IPAddress ChooseAddress(PhysicalAddress mac, IPAddress requested)
        {
            string key = mac.ToString();
            lock (_lock)
            {
                Lease lease;
                if (_leases.TryGetValue(key, out lease) && (lease.Bound || lease.Expires > DateTime.UtcNow))
                {
                    return lease.Address;
                }

                IPAddress address = null;
                if (requested != null && IsInPool(requested) && !IsTakenByOther(requested, key))
                {
                    address = requested;
                }
                else
                {
                    address = IPAddressUtils.ToEnumerable(_start)
                        .TakeWhile(a => IPAddressUtils.Compare(a, _end) <= 0)
                        .FirstOrDefault(a => IsInPool(a) && !IsTakenByOther(a, key));
                }
                if (address != null)
                {
                    _leases[key] = new Lease { Address = address, Bound = false, Expires = DateTime.UtcNow.Add(OfferHoldTime) };
                }
                return address;
            }
        }

        private bool IsInPool(IPAddress address)
        {
            return IPAddressUtils.IsInRange(address, _start, _end) && !address.Equals(_serverAddress)
                && !address.Equals(IPAddressUtils.GetNetworkAddress(address, _mask))
                && !address.Equals(IPAddressUtils.GetBroadcastAddress(address, _mask));
        }

        private bool IsTakenByOther(IPAddress address, string key)
        {
            var now = DateTime.UtcNow;
            return _leases.Any(pair => pair.Key != key && pair.Value.Address.Equals(address) && pair.Value.Expires > now);
        }

        /// <summary>
        /// To the relay agent when the request came through one, to the client's own address when it
        /// has one, else to everyone on the card's network.
        /// </summary>
        private void Send(Socket socket, DhcpPacket reply)
        {
            IPEndPoint to;
            if (!IPAddressUtils.IsNullOrEmpty(reply.RelayAddress))
            {
                to = new IPEndPoint(reply.RelayAddress, ServerPort);
            }
            else if (!IPAddressUtils.IsNullOrEmpty(reply.ClientAddress) && reply.MessageType != Nak)
            {
                to = new IPEndPoint(reply.ClientAddress, ClientPort);
            }
            else
            {
                to = new IPEndPoint(IPAddress.Broadcast, ClientPort);
            }
            var bytes = reply.ToBytes();
            socket.SendTo(bytes, to);
        }

        private class Lease
        {
            public IPAddress Address;
            public bool Bound;
            public DateTime Expires;
        }

        /// <summary>A BOOTP/DHCP message (RFC 2131 section 2, options of RFC 2132).</summary>
        private class DhcpPacket
        {
            public byte Op;
            public byte HardwareType;
            public byte HardwareLength;
            public uint TransactionId;
            public ushort Flags;
            public IPAddress ClientAddress = IPAddress.Any;
            public IPAddress YourAddress = IPAddress.Any;
            public IPAddress ServerAddress = IPAddress.Any;
            public IPAddress RelayAddress = IPAddress.Any;
            public byte[] ClientHardware = new byte[16];
            public readonly List<KeyValuePair<byte, byte[]>> Options = new List<KeyValuePair<byte, byte[]>>();

            public byte MessageType
            {
                get
                {
                    var value = GetOption(OptionMessageType);
                    return value != null && value.Length == 1 ? value[0] : (byte)0;
                }
            }

            public IPAddress RequestedAddress { get { return GetAddressOption(OptionRequestedAddress); } }

            public IPAddress ServerIdentifier { get { return GetAddressOption(OptionServerId); } }

            public PhysicalAddress ClientHardwareAddress
            {
                get { return new PhysicalAddress(ClientHardware.Take(Math.Min((int)HardwareLength, 16)).ToArray()); }
            }

            private byte[] GetOption(byte code)
            {
                return Options.Where(o => o.Key == code).Select(o => o.Value).FirstOrDefault();
            }

            private IPAddress GetAddressOption(byte code)
            {
                var value = GetOption(code);
                return value != null && value.Length == 4 ? new IPAddress(value) : null;
            }

            /// <summary>Null when the bytes are no DHCP message.</summary>
            public static DhcpPacket Parse(byte[] data, int length)
            {
                if (length < 240 || !data.Skip(236).Take(4).SequenceEqual(MagicCookie))
                {
                    return null;
                }
                var packet = new DhcpPacket
                {
                    Op = data[0],
                    HardwareType = data[1],
                    HardwareLength = data[2],
                    TransactionId = (uint)(data[4] << 24 | data[5] << 16 | data[6] << 8 | data[7]),
                    Flags = (ushort)(data[10] << 8 | data[11]),
                    ClientAddress = new IPAddress(data.Skip(12).Take(4).ToArray()),
                    YourAddress = new IPAddress(data.Skip(16).Take(4).ToArray()),
                    ServerAddress = new IPAddress(data.Skip(20).Take(4).ToArray()),
                    RelayAddress = new IPAddress(data.Skip(24).Take(4).ToArray()),
                    ClientHardware = data.Skip(28).Take(16).ToArray()
                };
                int i = 240;
                while (i < length)
                {
                    byte code = data[i++];
                    if (code == OptionPad)
                    {
                        continue;
                    }
                    if (code == OptionEnd || i >= length)
                    {
                        break;
                    }
                    int size = data[i++];
                    if (i + size > length)
                    {
                        return null;
                    }
                    packet.Options.Add(new KeyValuePair<byte, byte[]>(code, data.Skip(i).Take(size).ToArray()));
                    i += size;
                }
                return packet;
            }

            /// <summary>The server's answer to this request.</summary>
            public DhcpPacket Reply(byte messageType, IPAddress yourAddress, IPAddress serverAddress, IPAddress mask, uint leaseSeconds)
            {
                var reply = new DhcpPacket
                {
                    Op = 2,
                    HardwareType = HardwareType,
                    HardwareLength = HardwareLength,
                    TransactionId = TransactionId,
                    Flags = Flags,
                    ClientAddress = messageType == Ack ? ClientAddress : IPAddress.Any,
                    YourAddress = yourAddress,
                    ServerAddress = IPAddress.Any,
                    RelayAddress = RelayAddress,
                    ClientHardware = ClientHardware
                };
                reply.Options.Add(new KeyValuePair<byte, byte[]>(OptionMessageType, new[] { messageType }));
                reply.Options.Add(new KeyValuePair<byte, byte[]>(OptionServerId, serverAddress.GetAddressBytes()));
                if (messageType != Nak)
                {
                    reply.Options.Add(new KeyValuePair<byte, byte[]>(OptionLeaseTime, BitConverter.GetBytes(leaseSeconds).Reverse().ToArray()));
                    reply.Options.Add(new KeyValuePair<byte, byte[]>(OptionSubnetMask, mask.GetAddressBytes()));
                }
                return reply;
            }

            public byte[] ToBytes()
            {
                var data = new List<byte>(new byte[236]);
                data[0] = Op;
                data[1] = HardwareType;
                data[2] = HardwareLength;
                data[4] = (byte)(TransactionId >> 24);
                data[5] = (byte)(TransactionId >> 16);
                data[6] = (byte)(TransactionId >> 8);
                data[7] = (byte)TransactionId;
                data[10] = (byte)(Flags >> 8);
                data[11] = (byte)Flags;
                Put(data, 12, ClientAddress.GetAddressBytes());
                Put(data, 16, YourAddress.GetAddressBytes());
                Put(data, 20, ServerAddress.GetAddressBytes());
                Put(data, 24, RelayAddress.GetAddressBytes());
                Put(data, 28, ClientHardware);
                data.AddRange(MagicCookie);
                foreach (var option in Options)
                {
                    data.Add(option.Key);
                    data.Add((byte)option.Value.Length);
                    data.AddRange(option.Value);
                }
                data.Add(OptionEnd);
                while (data.Count < 300)
                {
                    data.Add(OptionPad);
                }
                return data.ToArray();
            }

            private static void Put(List<byte> data, int offset, byte[] bytes)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    data[offset + i] = bytes[i];
                }
            }
        }
    }
}
