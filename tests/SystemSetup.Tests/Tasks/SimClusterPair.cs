using System;
using System.Linq;
using System.Net;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.Tasks;
using DataONTAP.SystemSetup.Tasks.ClusterMode;
using Stubs.Simulator;

namespace DataONTAP.SystemSetup.Tests.Tasks
{
    /// <summary>
    /// Two factory-fresh nodes of one HA pair, simulated on loopback addresses (prefix + "11" and
    /// "12"), with the cluster base licence already installed, found by SNMP discovery and added
    /// to the wizard's model as the discovery page adds them; and the settings the cluster pages
    /// would enter.
    /// </summary>
    public class SimClusterPair
    {
        public SimClusterPair(string prefix, params string[] licenses)
        {
            Prefix = prefix;
            Sim1 = SimClusterNode.Create("node-01", "700001" + prefix.Replace(".", "").Substring(3), "41" + prefix.Replace(".", "").Substring(3), prefix + "11");
            Sim2 = SimClusterNode.Create("node-02", "700002" + prefix.Replace(".", "").Substring(3), "42" + prefix.Replace(".", "").Substring(3), prefix + "12");
            SimClusterNode.Partner(Sim1, Sim2);
            Sim1.Licenses.Add("base");
            Sim1.Licenses.AddRange(licenses);
            foreach (var sim in new[] { Sim1, Sim2 })
            {
                sim.Version = "8.2.1";
                sim.ReachableHosts.Add(prefix + "1");
                sim.ReachableHosts.Add(prefix + "53");
                SimRegistry.Register(sim);
            }

            var model = new SystemSetupWizardModel();
            foreach (var sim in new[] { Sim1, Sim2 })
            {
                var info = new SnmpControllerDiscoveryEngine().DiscoverController(IPAddress.Parse(sim.Addresses[0]));
                model.InitControllerInfo(info);
                model.AddController(info);
            }
            Cluster = model.ClusterNodes;
        }

        public string Prefix { get; private set; }
        public SimClusterNode Sim1 { get; private set; }
        public SimClusterNode Sim2 { get; private set; }
        public ClusterContext Cluster { get; private set; }

        /// <summary>The cluster as the network sees it now (after a join both nodes share it).</summary>
        public SimCluster State
        {
            get { return Sim1.Cluster; }
        }

        /// <summary>The event id of an EMS message the simulated cluster logged.</summary>
        public static int EventId(object emsMessage)
        {
            return (int)emsMessage.GetType().GetProperty("EventId").GetValue(emsMessage, null);
        }

        public IPAddress Address(string last)
        {
            return IPAddress.Parse(Prefix + last);
        }

        /// <summary>What the management network page enters.</summary>
        public void EnterManagementNetwork()
        {
            var config = Cluster.Config;
            config.ClusterName = "cluster1";
            config.NewPassword = "Secret-123";
            config.ClusterMgmtAddress = Address("20");
            config.MgmtSubnetMask = IPAddress.Parse("255.255.255.0");
            config.MgmtDefaultGateway = Address("1");
            config.DnsDomainName = "example.test";
            config.DnsServers.Add(Address("53"));
            Cluster.Nodes[0].Config.NodeName = "cluster1-01";
            Cluster.Nodes[0].Config.NodeMgmtAddress = Address("21");
            Cluster.Nodes[1].Config.NodeName = "cluster1-02";
            Cluster.Nodes[1].Config.NodeMgmtAddress = Address("22");
        }

        /// <summary>
        /// The workflow's ping tasks ping from this computer, where every loopback address answers;
        /// here they get a ping service that hears only the given addresses.
        /// </summary>
        public static Func<ITask<ClusterContext>, ITask<ClusterContext>> PingHearing(params IPAddress[] answering)
        {
            return task => task is ClusterPingWindowsTask
                ? (ITask<ClusterContext>)Activator.CreateInstance(task.GetType(), new FakePing(answering))
                : task;
        }

        public class FakePing : IPingService
        {
            private readonly IPAddress[] _answering;

            public FakePing(params IPAddress[] answering)
            {
                _answering = answering;
            }

            public System.Collections.Generic.IList<IPAddress> CheckAddresses(System.Collections.Generic.IList<IPAddress> addresses)
            {
                return addresses.Where(a => _answering.Contains(a)).ToList();
            }
        }
    }
}
