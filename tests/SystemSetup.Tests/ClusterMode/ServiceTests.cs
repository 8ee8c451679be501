/*
 * Runs ClusteredController and its API wrappers against simulated cluster nodes that are
 * registered in SimRegistry on loopback addresses. The constructor swaps the static Util.Instance
 * for a fake clock, creates two partnered nodes and registers them. Dispose undoes both. Tests
 * that need a cluster call CreateTwoNodeCluster, which creates the cluster on the first node and
 * joins the second. Util.Instance, SimRegistry and the ServicePointManager certificate callback
 * are process-wide state, so these tests run in a collection that is not parallelized.
 */
using System;
using System.Linq;
using System.Net.Security;
using DataONTAP.SystemSetup.Service.ClusterMode;
using DataONTAP.SystemSetup.Service.SevenMode;
using GaldaLor.Ontapi;
using GaldaLor.Ontapi.ErrnoException;
using GaldaLor.Ontapi.Filer.C.StorageDisk810;
using Stubs.Simulator;
using Xunit;

namespace DataONTAP.SystemSetup.Tests.ClusterMode
{
    /// <summary>
    /// The cluster-mode service layer (ClusteredController and its API wrappers) against simulated
    /// controllers on loopback addresses.
    /// </summary>
    [Collection(ServiceFixture.Collection)]
    public class ServiceTests : IDisposable
    {
        /// <summary>
        /// Kept so tests can change a node's behaviour, such as HttpsEnabled, or read its cluster
        /// state after the service calls.
        /// </summary>
        private readonly SimClusterNode _node1;
        private readonly SimClusterNode _node2;
        /// <summary>
        /// The Util.Instance in place before the test; Dispose puts it back because the property is
        /// static and later tests would otherwise inherit NoWaitUtil.
        /// </summary>
        private readonly IUtil _util;

        public ServiceTests()
        {
            _util = Util.Instance;
            // Sleeps now advance a fake clock instead of blocking, so retry and wait loops finish
            // at once.
            Util.Instance = new NoWaitUtil();
            // The second argument is the serial that GetNodeBySerial looks up in the rename test.
            _node1 = SimClusterNode.Create("node-01", "700000000001", "1873775101", "127.4.0.11", 24);
            _node2 = SimClusterNode.Create("node-02", "700000000002", "1873775102", "127.4.0.12", 24);
            SimClusterNode.Partner(_node1, _node2);
            _node1.Licenses.Add("base");
            SimRegistry.Register(_node1);
            SimRegistry.Register(_node2);
        }

        public void Dispose()
        {
            Util.Instance = _util;
            // Leaves no simulated controller behind for the next test.
            SimRegistry.Clear();
        }

        private static ClusteredController Connect(string address)
        {
            // HTTPS only, with no fallback to HTTP, unlike ManagementProtocol.Auto; the retry test
            // expects this helper to fail when HTTPS is off.
            return new ClusteredController(address, ClusteredController.ADMIN_USER, "", ManagementProtocol.HTTPS);
        }

        /// <summary>
        /// Node 2 joins through node 1's address, and the returned controller talks to node 1,
        /// which then sees both nodes' disks and aggregates.
        /// </summary>
        private static ClusteredController CreateTwoNodeCluster()
        {
            var first = Connect("127.4.0.11");
            first.Cluster.Create("cluster1", "");
            Connect("127.4.0.12").Cluster.Join("127.4.0.11");
            return first;
        }

        [Fact]
        public void GetIterPagesUntilEveryRecordIsRead()
        {
            var controller = CreateTwoNodeCluster();

            // A single raw call returns only one page with a tag for the next. GetDisks must
            // follow the tags: if every page holds 20, the 48 disks come in three pages of 20, 20
            // and 8. The distinct-uid count shows no page was read twice.
            var firstPage = controller.Invoke(new StorageDiskGetIter());
            Assert.Equal(20, firstPage.AttributesList.Length);
            Assert.NotNull(firstPage.NextTag);

            var disks = controller.Disk.GetDisks();
            Assert.Equal(48, disks.Count);
            Assert.Equal(48, disks.Select(d => d.DiskUid).Distinct().Count());
        }

        [Fact]
        public void CreatedAggregateAndVserverAreListedAndANodeAnswersUnderItsNewName()
        {
            var controller = CreateTwoNodeCluster();
            // The physical block count of a real simulated disk, passed to CreateAggr with every
            // aggregate below.
            var blocks = (long)_node1.Cluster.Disks[0].DiskRaidInfo.PhysicalBlocks;

            // 18 disks, as DiskCount confirms; read like the 5-and-4 case below, they form two
            // full groups of 9.
            controller.Aggr.CreateAggr("sas_data_1", "node-01", blocks, "SAS", 18, 9);
            var aggr = controller.Aggr.GetDataAggregates().Single();
            Assert.Equal("sas_data_1", aggr.Name);
            Assert.Equal(18, aggr.AggrRaidAttributes.DiskCount);
            Assert.Equal("node-01", aggr.AggrOwnershipAttributes.OwnerName);

            controller.Vserver.CreateVserver("vs1", "vs1_root", "sas_data_1", "data vserver");
            Assert.Equal("vs1_root", controller.Vserver.GetVserverRoot("vs1"));
            Assert.Contains(controller.Volume.GetVolumes(), v => v.Name == "vs1_root" && v.Vserver == "vs1");

            // After the rename, both the serial lookup and the aggregate's owner show the new
            // name, so ownership follows the node rather than its old name.
            controller.System.RenameNode("node-01", "east-01");
            Assert.Equal("east-01", controller.System.GetNodeBySerial("700000000001").Node);
            Assert.Equal("east-01", controller.Aggr.GetDataAggregates().Single().AggrOwnershipAttributes.OwnerName);

            // One disk beyond a full first group is added as a group of one.
            controller.Aggr.CreateAggr("sas_data_2", "node-02", blocks, "SAS", 5, 4);
            Assert.Equal(5, controller.Aggr.GetDataAggregates().Single(a => a.Name == "sas_data_2").AggrRaidAttributes.DiskCount);
        }

        [Fact]
        public void NoControllerAtTheAddressIsAConnectionError()
        {
            // With Auto, both HTTPS and HTTP are tried; neither answers, so the call throws and no
            // connection type is recorded.
            var controller = new ClusteredController("127.4.0.99", ClusteredController.ADMIN_USER, "", ManagementProtocol.Auto);

            Assert.Throws<NaConnectionException>(() => controller.Net.GetVersion());
            Assert.Equal(ConnectionType.None, controller.GetConnectionType());
        }

        [Fact]
        public void CertificateErrorsAreAcceptedOnlyFromTheControllersThatWereOpened()
        {
            // Opening a controller installs the process-wide validation callback, which is read
            // back here.
            Connect("127.4.0.11").Net.GetVersion();
            var check = System.Net.ServicePointManager.ServerCertificateValidationCallback;

            // A chain error is accepted for the opened controller's address but rejected for any
            // other host.
            Assert.True(check(System.Net.WebRequest.Create("https://127.4.0.11/"), null, null, SslPolicyErrors.RemoteCertificateChainErrors));
            Assert.False(check(System.Net.WebRequest.Create("https://localhost/updates"), null, null, SslPolicyErrors.RemoteCertificateChainErrors));
        }

        [Fact]
        public void WithAutomaticProtocolAnUnansweredHttpsCallIsRetriedOverHttp()
        {
            _node1.HttpsEnabled = false;

            // With HTTPS off on the node, an HTTPS-only controller fails, while an Auto controller
            // falls back and records Http.
            Assert.Throws<NaConnectionException>(() => Connect("127.4.0.11").Net.GetVersion());

            var controller = new ClusteredController("127.4.0.11", ClusteredController.ADMIN_USER, "", ManagementProtocol.Auto);
            Assert.Contains("8.1.2", controller.Net.GetVersion().Version);
            Assert.Equal(ConnectionType.Http, controller.GetConnectionType());
        }

        [Fact]
        public void WithAutomaticProtocolACallOnAVserverIsRetriedOverHttpOnThatVserver()
        {
            var cluster = CreateTwoNodeCluster();
            // Nine disks with a group size of nine make one full group.
            cluster.Aggr.CreateAggr("sas_data_1", "node-01", (long)_node1.Cluster.Disks[0].DiskRaidInfo.PhysicalBlocks, "SAS", 9, 9);
            cluster.Vserver.CreateVserver("vs1", "vs1_root", "sas_data_1", "data vserver");
            _node1.HttpsEnabled = false;

            // The vserver call is made over HTTPS first; with HTTPS off it must be retried over
            // HTTP against the same vserver for the password to land.
            new ClusteredController("127.4.0.11", ClusteredController.ADMIN_USER, "", ManagementProtocol.Auto)
                .Security.ModifyPassword("vs1", "vsadmin", "Vs-Secret-1");

            Assert.Contains(_node1.Cluster.Logins, l => l.Vserver == "vs1" && l.Password == "Vs-Secret-1");
        }

        [Fact]
        public void AWrongPasswordIsAnAuthenticationErrorUntilTheNewPasswordIsUsed()
        {
            var controller = Connect("127.4.0.11");
            // A null vserver targets the cluster admin. The controller still holds the old empty
            // password, so its next call fails authentication.
            controller.Security.ModifyPassword(null, ClusteredController.ADMIN_USER, "secret1");

            Assert.Throws<NaAuthException>(() => controller.Net.GetVersion());

            // Only after the credentials are replaced does the call succeed, still over HTTPS.
            controller.Credentials = new OntapiCredential(ClusteredController.ADMIN_USER, "secret1");
            Assert.Contains("8.1.2", controller.Net.GetVersion().Version);
            Assert.Equal(ConnectionType.Https, controller.GetConnectionType());
        }

        [Fact]
        public void AMissingObjectIsTheErrnoErrorItsCallersCatch()
        {
            var controller = CreateTwoNodeCluster();

            Assert.Throws<EOBJECTNOTFOUND>(() => controller.Net.DeleteLif("cluster1", "no_such_lif"));

            // Enabling failover twice is not an error: the second "already enabled" is swallowed.
            controller.Cf.Enable("node-01");
            // A second enable on an already enabled node must not throw.
            controller.Cf.Enable("node-01");
            Assert.True(controller.Cf.GetStatus("node-01").IsEnabled);
        }

        [Fact]
        public void TheClusterAnswersAtANewManagementAddressAfterSwitchAddress()
        {
            var controller = CreateTwoNodeCluster();
            // The default management port supplies the node and port for the new cluster
            // management LIF.
            var port = controller.Net.GetDefaultManagementPort();

            controller.Net.CreateClusterManagementLif("cluster1", port.Node, "cluster_mgmt", port.Port,
                System.Net.IPAddress.Parse("127.4.0.20"), System.Net.IPAddress.Parse("255.0.0.0"));
            // Everything after this goes through the new address, so the identity and interface
            // checks prove the cluster answers there.
            controller.SwitchAddress(System.Net.IPAddress.Parse("127.4.0.20"));

            Assert.True(controller.IsSameAddress(System.Net.IPAddress.Parse("127.4.0.20")));
            Assert.Equal("cluster1", controller.Cluster.GetIdentity().ClusterName);
            Assert.Contains(controller.Net.GetInterfaces(), i => i.InterfaceName == "cluster_mgmt" && i.Address == "127.4.0.20");
        }

        /// <summary>
        /// A fake clock that Now() reports: ThreadSleep only moves the clock forward, so waits
        /// measured against Now() elapse instantly. StartProcess launches nothing, and the XP check
        /// is always false.
        /// </summary>
        internal class NoWaitUtil : IUtil
        {
            /// <summary>
            /// A fixed start keeps Now() the same in every run.
            /// </summary>
            private DateTime _now = new DateTime(2026, 1, 1);

            public void ThreadSleep(TimeSpan sleepTime)
            {
                _now += sleepTime;
            }

            public DateTime Now()
            {
                return _now;
            }

            public bool IsWindowsXpFamily()
            {
                return false;
            }

            public void StartProcess(string file)
            {
            }
        }
    }

    /// <summary>Tests that set up simulated controllers or replace Util.Instance run one at a time.</summary>
    [CollectionDefinition(Collection, DisableParallelization = true)]
    public class ServiceFixture
    {
        /// <summary>
        /// The name that the Collection attribute on ServiceTests refers to.
        /// </summary>
        public const string Collection = "SimulatedControllers";
    }
}
