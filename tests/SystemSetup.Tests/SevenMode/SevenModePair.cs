using System.Linq;
using System.Net;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service;
using Stubs.Simulator;

namespace DataONTAP.SystemSetup.Tests.SevenMode
{
    /// <summary>
    /// A factory-fresh HA pair of simulated 7-mode controllers on loopback addresses (prefix + "10"
    /// and prefix + "11", as the wizard found them on e0M), and the wizard's context for them.
    /// </summary>
    internal class SevenModePair
    {
        public const long DiskSize = 100L << 30;

        public readonly SimSevenModeSystem SimA;
        public readonly SimSevenModeSystem SimB;
        public readonly SevenModeSystem System = new SevenModeSystem();
        public readonly string Prefix;

        public SevenModePair(string prefix, string version = "8.1.2", params string[] licenses)
        {
            Prefix = prefix;
            var id = "1873" + prefix.Split('.')[2].PadLeft(3, '0');
            SimA = NewSim(prefix + "10", id + "0", id + "1", "A", version, licenses);
            SimB = NewSim(prefix + "11", id + "1", id + "0", "B", version, licenses);
            System.Add(NewNode(SimA));
            System.Add(NewNode(SimB));
        }

        public ControllerContext A { get { return System.Nodes[0]; } }
        public ControllerContext B { get { return System.Nodes[1]; } }

        private static SimSevenModeSystem NewSim(string address, string id, string partnerId, string slot, string version, string[] licenses)
        {
            var sim = new SimSevenModeSystem(null, address)
                      {
                          SerialNumber = "70000" + id, SystemId = id, PartnerSystemId = partnerId, ChassisSlot = slot, Version = version
                      };
            sim.Licenses.AddRange(licenses);
            sim.AddAggregateDisks("aggr0", 3, DiskSize);
            sim.AddSpareDisks(6, DiskSize);
            SimRegistry.Register(sim);
            return sim;
        }

        private static ControllerContext NewNode(SimSevenModeSystem sim)
        {
            var address = IPAddress.Parse(sim.Addresses[0]);
            return new ControllerContext
                   {
                       Info = new ControllerInfo
                              {
                                  Address = address, SerialNumber = sim.SerialNumber, SystemID = sim.SystemId, PartnerSystemId = sim.PartnerSystemId,
                                  Model = sim.Model, Version = new GaldalorVersion(sim.Version), IsFactoryFresh = true, Password = ""
                              },
                       Config = new ControllerConfigData(),
                       Service = new ControllerServiceFactory().Connect7MAsRoot(address, "")
                   };
        }

        /// <summary>
        /// What the network page saves: names, the new password, port e0a with its address (prefix
        /// + "20"/"21"), the gateway and the DNS server. An earlier pass of the page put the same
        /// address on port e0b, so the controller already holds it: this computer's ping check leaves
        /// the controllers' own addresses out (on loopback any other address would answer).
        /// </summary>
        public void EnterNetworkSettings()
        {
            Enter(SimA, A, "filer-a", Prefix + "20", Prefix + "21");
            Enter(SimB, B, "filer-b", Prefix + "21", Prefix + "20");
        }

        private void Enter(SimSevenModeSystem sim, ControllerContext node, string name, string address, string partnerAddress)
        {
            sim.Interfaces.Single(i => i.Name == "e0b").Address = address;
            sim.Interfaces.Single(i => i.Name == "e0b").Netmask = "255.255.255.0";
            sim.Addresses.Add(address);
            node.Info.Interfaces = node.Service.Net.GetSimpleInterfaces();
            var config = node.Config;
            config.PreviouslyConfiguredInterface = "e0b";
            config.SystemName = name;
            config.DnsDomainName = "example.test";
            config.NewPassword = "Secret-123";
            config.MgmtAddress = IPAddress.Parse(address);
            config.MgmtSubnetMask = IPAddress.Parse("255.255.255.0");
            config.MgmtDefaultGateway = IPAddress.Parse(Prefix + "1");
            config.DataDefaultGateway = IPAddress.Parse(Prefix + "1");
            config.DnsServers.Add(IPAddress.Parse(Prefix + "53"));
            config.ConfiguredInterface = "e0a";
            config.DataAddress["e0a"] = IPAddress.Parse(address);
            config.DataSubnet["e0a"] = IPAddress.Parse("255.255.255.0");
            config.PartnerDataAddress["e0a"] = IPAddress.Parse(partnerAddress);
        }
    }
}
