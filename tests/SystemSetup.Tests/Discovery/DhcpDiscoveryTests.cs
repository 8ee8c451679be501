/*
 * Starts the discovery view model's DHCP server on a loopback card and talks to it over raw UDP as
 * a relay agent. Send builds each DHCP packet by hand and Receive parses the answers. The first
 * test walks through Discover, Offer, Request and Ack, registers a simulated node at the offered
 * address between Offer and Request, and then waits for the view model to report that node. The
 * second test binds port 67 on the card address first, so the server cannot start and the view
 * model must report the failure to the page. Both tests stop discovery in a finally block, so a
 * failed assert does not leave it running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.UI;
using Stubs.Simulator;
using WinDHCP.Library;
using Xunit;

namespace DataONTAP.SystemSetup.Tests.Discovery
{
    /// <summary>
    /// "Discover normally" on the discovery page: the page's view model serves DHCP on the chosen
    /// card and discovers the controller that took an address. The card is on loopback, and the
    /// test talks to the server as a DHCP relay agent on another loopback address (RFC 2131: the
    /// server answers the relay, port 67).
    /// </summary>
    [Collection("Discovery")]
    public class DhcpDiscoveryTests
    {
        private const string CardAddress = "127.8.7.1";
        private const string RelayAddress = "127.8.7.2";
        /// <summary>
        /// Its first three bytes match the prefix the server's filter accepts, so the server
        /// answers this client.
        /// </summary>
        private static readonly byte[] ControllerMac = { 0x00, 0xa0, 0x98, 0x12, 0x34, 0x56 };

        /// <summary>
        /// Values of the DHCP message type option, code 53.
        /// </summary>
        private const byte Discover = 1, Offer = 2, Request = 3, Ack = 5;

        private static ControllerDiscoveryViewModel StartDhcpDiscovery(RecordingDiscoveryPage page)
        {
            page.SelectedInterface = new LoopbackCard(CardAddress, "255.255.255.0");
            // The same server the page makes: it answers only the controller maker's cards.
            var server = new DhcpServer { AccessControl = new MacBasedAccessControlFilter(new byte[] { 0x00, 0xa0, 0x98, 0x00, 0x00, 0x00 }) };
            var viewModel = new ControllerDiscoveryViewModel(new SystemSetupWizardModel(), page, server,
                new ControllerDiscoveryService(MultipleDiscoveryEngine.HttpAndSnmpDiscoveryEngine(), new SilentNetwork()));
            viewModel.ConfigureAndStartDhcpServer();
            // The server is started on the thread pool.
            for (int i = 0; i < 50 && !server.IsRunning; i++)
            {
                Thread.Sleep(100);
            }
            // If the server did not start, the failure message lists the errors the page was
            // shown.
            Assert.True(server.IsRunning, string.Join("; ", page.Errors.ToArray()));
            return viewModel;
        }

        [Fact]
        public void AControllerThatTakesAnAddressIsDiscoveredThere()
        {
            var page = new RecordingDiscoveryPage();
            var viewModel = StartDhcpDiscovery(page);
            var found = new List<ControllerInfo>();
            var discovered = new ManualResetEvent(false);
            // The handler can run on another thread, so the event lets the test block until it
            // fires.
            viewModel.ControllerFound += controller => { found.Add(controller); discovered.Set(); };
            try
            {
                Assert.Equal("127.8.7.1", page.RangeStart.ToString());
                Assert.Equal("127.8.7.254", page.RangeEnd.ToString());

                // The relay listens on port 67 of its own address, which is where the server sends
                // its answers to a relayed message.
                using (var relay = new UdpClient(new IPEndPoint(IPAddress.Parse(RelayAddress), 67)))
                {
                    // A 5-second timeout makes a missing answer throw from Receive instead of
                    // blocking forever.
                    relay.Client.ReceiveTimeout = 5000;
                    Send(relay, Discover, ControllerMac, 0x1234, null);
                    var offer = Receive(relay);
                    Assert.Equal(Offer, offer.Type);
                    // The server must echo the transaction id of the Discover.
                    Assert.Equal(0x1234u, offer.TransactionId);
                    var address = offer.YourAddress;
                    Assert.True(IPAddressUtils.IsInRange(address, page.RangeStart, page.RangeEnd), address.ToString());
                    // The card's own address lies inside the range, so the offer has to skip it.
                    Assert.NotEqual(CardAddress, address.ToString());
                    Assert.Equal(CardAddress, offer.ServerId.ToString());

                    // The controller takes the address and comes up there.
                    SimRegistry.Register(SimClusterNode.Create("node-d", "700000000071", "1873775071", address.ToString()));
                    // The Request carries a new transaction id, the offered address and the card
                    // as server id.
                    Send(relay, Request, ControllerMac, 0x1235, address);
                    var ack = Receive(relay);
                    Assert.Equal(Ack, ack.Type);
                    Assert.Equal(address, ack.YourAddress);

                    // Discovery runs in the background; 30 seconds bounds the wait.
                    Assert.True(discovered.WaitOne(TimeSpan.FromSeconds(30)), "the controller was not discovered");
                    Assert.Equal(address, found.Single().Address);
                    Assert.Equal("700000000071", found.Single().SerialNumber);
                }
            }
            finally
            {
                viewModel.StopDiscovery();
            }
            Assert.False(viewModel.IsDiscoveryRunning);
        }

        [Fact]
        public void APortAlreadyTakenIsReportedAsUnableToServeDhcp()
        {
            var page = new RecordingDiscoveryPage { SelectedInterface = new LoopbackCard(CardAddress, "255.255.255.0") };
            var server = new DhcpServer();
            var viewModel = new ControllerDiscoveryViewModel(new SystemSetupWizardModel(), page, server,
                new ControllerDiscoveryService(MultipleDiscoveryEngine.HttpAndSnmpDiscoveryEngine(), new SilentNetwork()));
            using (new UdpClient(new IPEndPoint(IPAddress.Parse(CardAddress), 67)))
            {
                try
                {
                    viewModel.ConfigureAndStartDhcpServer();
                    // Waits up to about 5 seconds for the server's failure to reach the page.
                    for (int i = 0; i < 50 && page.Errors.Count == 0; i++)
                    {
                        Thread.Sleep(100);
                    }
                    // Port 67 on the card address is held by the UdpClient above, so the server
                    // cannot bind it.
                    Assert.False(server.IsRunning);
                    Assert.StartsWith("System Setup is unable to serve DHCP addresses. Details: ", page.Errors.Single());
                }
                finally
                {
                    viewModel.StopDiscovery();
                }
            }
        }

        /// <summary>A DHCP message relayed for the client (RFC 2131 section 2).</summary>
        private static void Send(UdpClient relay, byte type, byte[] mac, uint xid, IPAddress requested)
        {
            // The fixed part of a BOOTP/DHCP message is 236 header bytes plus the 4-byte magic
            // cookie; fields not set here stay zero.
            var packet = new byte[240];
            // op 1 (request), hardware type 1 (Ethernet), hardware address length 6.
            packet[0] = 1;
            packet[1] = 1;
            packet[2] = 6;
            // The transaction id goes most significant byte first, so 0x1234 becomes 00 00 12 34
            // at offsets 4 to 7.
            packet[4] = (byte)(xid >> 24);
            packet[5] = (byte)(xid >> 16);
            packet[6] = (byte)(xid >> 8);
            packet[7] = (byte)xid;
            // Setting giaddr marks the message as relayed, so the server answers to this address
            // on port 67.
            IPAddress.Parse(RelayAddress).GetAddressBytes().CopyTo(packet, 24);
            // chaddr, the client hardware address that the server filters on.
            mac.CopyTo(packet, 28);
            // The DHCP magic cookie; options start right after it, at offset 240.
            new byte[] { 99, 130, 83, 99 }.CopyTo(packet, 236);
            var options = new List<byte> { 53, 1, type };
            // Only a Request passes an address: option 50 asks for that address and option 54
            // names the chosen server, here the card.
            if (requested != null)
            {
                options.AddRange(new byte[] { 50, 4 });
                options.AddRange(requested.GetAddressBytes());
                options.AddRange(new byte[] { 54, 4 });
                options.AddRange(IPAddress.Parse(CardAddress).GetAddressBytes());
            }
            // Option 255 ends the list.
            options.Add(255);
            var bytes = packet.Concat(options).ToArray();
            relay.Send(bytes, bytes.Length, new IPEndPoint(IPAddress.Parse(CardAddress), 67));
        }

        private static Reply Receive(UdpClient relay)
        {
            var from = new IPEndPoint(IPAddress.Any, 0);
            var data = relay.Receive(ref from);
            var reply = new Reply
            {
                TransactionId = (uint)(data[4] << 24 | data[5] << 16 | data[6] << 8 | data[7]),
                YourAddress = new IPAddress(data.Skip(16).Take(4).ToArray())
            };
            // Walks the options after the cookie until the end option 255. A 0 is a one-byte pad;
            // every other option is a code byte, a length byte and that many value bytes.
            for (int i = 240; i < data.Length && data[i] != 255; )
            {
                if (data[i] == 0)
                {
                    i++;
                    continue;
                }
                byte code = data[i], length = data[i + 1];
                var value = data.Skip(i + 2).Take(length).ToArray();
                // Only the message type and server identifier are kept; a reply without option 53
                // leaves Type at 0.
                if (code == 53) reply.Type = value[0];
                if (code == 54) reply.ServerId = new IPAddress(value);
                i += 2 + length;
            }
            return reply;
        }

        private class Reply
        {
            public byte Type;
            public uint TransactionId;
            public IPAddress YourAddress;
            public IPAddress ServerId;
        }
    }
}
