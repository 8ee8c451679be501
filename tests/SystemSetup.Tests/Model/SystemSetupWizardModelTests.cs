/*
 * Exercises the wizard model against simulated controllers registered in SimRegistry on loopback
 * addresses. Each test builds ControllerInfo values as discovery would, then calls
 * InitControllerInfo to read chassis data through the controller's service, AddController to file
 * it under the 7-mode or cluster context, and the password calls to reach configured controllers.
 * The registered systems are two factory-fresh HA partners, one configured controller with a
 * password and two clustered HA partners; nothing is registered at Nobody, so calls to it fail to
 * connect.
 */
using System.Linq;
using System.Net;
using DataONTAP.SystemSetup.Model;
using GaldaLor.Ontapi;
using Stubs.Simulator;
using Xunit;

namespace DataONTAP.SystemSetup.Tests.Model
{
    /// <summary>
    /// The discovery page's calls into the wizard model, against simulated 7-mode controllers on
    /// loopback addresses: reading where a controller sits, choosing controllers and checking the
    /// password of configured ones.
    /// </summary>
    public class SystemSetupWizardModelTests
    {
        /// <summary>
        /// The constructor registers every address here except Nobody.
        /// </summary>
        private const string FreshA = "127.5.3.11";
        private const string FreshB = "127.5.3.12";
        private const string Configured = "127.5.3.13";
        private const string NodeA = "127.5.3.21";
        private const string NodeB = "127.5.3.22";
        private const string Nobody = "127.5.3.99";

        public SystemSetupWizardModelTests()
        {
            // xUnit runs the constructor for each test, so every test sees the same systems; the
            // two fresh ones name each other as partners and sit in slots A and B.
            SimRegistry.Register(new SimSevenModeSystem("", FreshA)
            {
                SerialNumber = "500000000011", SystemId = "1700000011", PartnerSystemId = "1700000012", ChassisSlot = "A"
            });
            SimRegistry.Register(new SimSevenModeSystem("", FreshB)
            {
                SerialNumber = "500000000012", SystemId = "1700000012", PartnerSystemId = "1700000011", ChassisSlot = "B"
            });
            // The configured system has a name and a password, so it rejects the empty password
            // that Discovered supplies.
            SimRegistry.Register(new SimSevenModeSystem("filer3", Configured)
            {
                SerialNumber = "500000000013", SystemId = "1700000013", FactoryFresh = false, Password = "secret1"
            });
            SimRegistry.Register(new SimClusterNode
            {
                Addresses = { NodeA }, SerialNumber = "500000000021", SystemId = "1700000021", PartnerSystemId = "1700000022"
            });
            SimRegistry.Register(new SimClusterNode
            {
                Addresses = { NodeB }, SerialNumber = "500000000022", SystemId = "1700000022", PartnerSystemId = "1700000021"
            });
        }

        /// <summary>
        /// A controller counts as factory fresh when it has no name, and it starts with an empty
        /// password.
        /// </summary>
        private static ControllerInfo Discovered(string address, string serial, string name = "")
        {
            return new ControllerInfo
            {
                Address = IPAddress.Parse(address), SerialNumber = serial, Name = name, Model = "FAS2240-2",
                IsFactoryFresh = string.IsNullOrEmpty(name), Password = ""
            };
        }

        [Fact]
        public void BothControllersOfAPairGetOneChassisIdAndTheirSlots()
        {
            var model = new SystemSetupWizardModel();
            var a = Discovered(FreshA, "500000000011");
            var b = Discovered(FreshB, "500000000012");

            // Each call reads one controller's chassis data; partners end up sharing a ChassisId
            // while keeping their own slots.
            model.InitControllerInfo(a);
            model.InitControllerInfo(b);

            Assert.NotNull(a.ChassisId);
            Assert.Equal(a.ChassisId, b.ChassisId);
            Assert.Equal("A", a.ChassisLocation);
            Assert.Equal("B", b.ChassisLocation);

            var single = Discovered(Configured, "500000000013", "filer3");
            // Without this password the call fails with an authentication error, as the next test
            // shows.
            single.Password = "secret1";
            model.InitControllerInfo(single);
            Assert.NotEqual(a.ChassisId, single.ChassisId);
        }

        [Fact]
        public void ClusterNodesOfAnHaPairGetOneChassisIdAndAreFiledUnderTheCluster()
        {
            var model = new SystemSetupWizardModel();
            var a = Discovered(NodeA, "500000000021");
            var b = Discovered(NodeB, "500000000022");
            // Clustered controllers are filed into ClusterNodes instead of the 7-mode context.
            a.IsClustered = b.IsClustered = true;

            model.InitControllerInfo(a);
            model.InitControllerInfo(b);
            model.AddController(a);
            model.AddController(b);

            Assert.NotNull(a.ChassisId);
            Assert.Equal(a.ChassisId, b.ChassisId);
            Assert.False(model.SevenModeControllers.HasNodes);
            Assert.Equal(2, model.ClusterNodes.NodesNumber);
            Assert.Same(a, model.ClusterNodes.PrimaryNode.Info);
            // The cluster is reached through its primary node's address, while each node's service
            // answers for its own system.
            Assert.Equal(a.Address, model.ClusterNodes.Address);
            Assert.Equal("500000000021", model.ClusterNodes.Service.System.GetNodeInfos().Single().SystemSerialNumber);
            Assert.Equal("500000000022", model.ClusterNodes.SecondaryNode.Service.System.GetNodeInfos().Single().SystemSerialNumber);
        }

        [Fact]
        public void InitControllerInfoThrowsForAWrongPasswordOrAnAddressWhereNothingAnswers()
        {
            var model = new SystemSetupWizardModel();
            var configured = Discovered(Configured, "500000000013", "filer3");

            // The failed login leaves ChassisId unset.
            Assert.Throws<NaAuthException>(() => model.InitControllerInfo(configured));
            Assert.Null(configured.ChassisId);

            Assert.Throws<NaConnectionException>(() => model.InitControllerInfo(Discovered(Nobody, "500000000099")));
        }

        [Fact]
        public void ChosenSevenModeControllersAreFiledAsAnHaPair()
        {
            var model = new SystemSetupWizardModel();

            // The order of adding decides the roles: the first becomes primary.
            model.AddController(Discovered(FreshA, "500000000011"));
            model.AddController(Discovered(FreshB, "500000000012"));

            Assert.True(model.IsHaPairConfig());
            Assert.False(model.ClusterNodes.HasNodes);
            Assert.Equal("500000000011", model.SevenModeControllers.PrimaryNode.Info.SerialNumber);
            Assert.Equal("500000000012", model.SevenModeControllers.SecondaryNode.Info.SerialNumber);
            Assert.Equal("1700000012", model.SevenModeControllers.SecondaryNode.Service.System.GetSystemInfo().SystemId);
        }

        [Fact]
        public void AConfiguredControllerIsReachedWithItsPasswordOnceItIsChecked()
        {
            var model = new SystemSetupWizardModel();
            model.AddController(Discovered(Configured, "500000000013", "filer3"));
            var node = model.SevenModeControllers.PrimaryNode;

            // The checked password is stored on the node, and its service uses it to reach the
            // configured system.
            model.EnableReconfigurationUsingExistingPassword("secret1");

            Assert.Equal("secret1", node.Info.Password);
            Assert.Equal("filer3", node.Service.System.GetSystemInfo().SystemName);
        }

        [Fact]
        public void CheckPasswordFailsWhenTheControllerDoesNotAnswer()
        {
            var model = new SystemSetupWizardModel();
            model.AddController(Discovered(Nobody, "500000000099"));

            // No system answers at Nobody, so the check fails with a connection error rather than
            // an authentication error.
            Assert.Throws<NaConnectionException>(() => model.CheckPassword("secret1"));
        }
    }
}
