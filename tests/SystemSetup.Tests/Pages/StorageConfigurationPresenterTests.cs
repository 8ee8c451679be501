/*
 * Drives StorageConfigurationPresenter against RecordingStorageView and a real
 * SystemSetupWizardModel that holds 7-mode controllers built with SevenModeSystems. The SetActive
 * tests check what the presenter puts on the view, given the controllers' disk counts. The
 * CommitConfiguration tests fill the view as a user would, then check how the entries land in each
 * controller's config and that the view's Run received the storage task. The tests rely on the
 * first controller added becoming PrimaryNode and the second SecondaryNode.
 */
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.UI;
using Xunit;
using static DataONTAP.SystemSetup.Tests.Pages.SevenModeSystems;

namespace DataONTAP.SystemSetup.Tests.Pages
{
    /// <summary>
    /// The 7-mode storage page through its presenter.
    /// </summary>
    public class StorageConfigurationPresenterTests
    {
        private const long OneGB = 1024L * 1024 * 1024;

        private readonly SystemSetupWizardModel _model = new SystemSetupWizardModel();
        private readonly RecordingStorageView _view = new RecordingStorageView();
        private readonly TestStorageConfigurationPresenter _presenter;

        public StorageConfigurationPresenterTests()
        {
            _presenter = new TestStorageConfigurationPresenter(_model, _view);
        }

        /// <summary>
        /// Adds two controllers in primary-then-secondary order, both marked CanConfigureStorage,
        /// with the disk counts passed in.
        /// </summary>
        private void AddHaPair(DiskCounts primaryDisks, DiskCounts secondaryDisks)
        {
            var primary = Controller("700001", "127.9.1.1");
            var secondary = Controller("700002", "127.9.1.2");
            primary.Info.DiskCounts = primaryDisks;
            secondary.Info.DiskCounts = secondaryDisks;
            primary.Config.CanConfigureStorage = true;
            secondary.Config.CanConfigureStorage = true;
            _model.SevenModeControllers.Add(primary);
            _model.SevenModeControllers.Add(secondary);
        }

        /// <summary>
        /// CIFS and NFS are filled while iSCSI is left unchecked, which is why the commit tests
        /// expect EnableIscsi false and no iSCSI volume name.
        /// </summary>
        private void EnterShares(StorageProvisioningOptions option)
        {
            _view.StorageProvisioningOption = option;
            _view.CifsChecked = true;
            _view.CifsDomain = "example.com";
            _view.CifsDomainAdminName = "Administrator";
            _view.CifsDomainAdminPassword = "secret12";
            _view.CifsShareName = "share1";
            _view.CifsShareSize = 2 * OneGB;
            _view.NfsChecked = true;
            _view.NfsExportName = "export1";
            _view.NfsExportSize = 3 * OneGB;
        }

        [Fact]
        public void NextWithOnePoolPutsTheSharesOnThePrimaryAndLeavesTheSecondaryPassive()
        {
            // The primary has 2 parity, 3 data and 4 spare disks (9 in all); the secondary has 2
            // parity, 1 data and 3 spare (6 in all).
            AddHaPair(Disks(2, 3, 4), Disks(2, 1, 3));
            EnterShares(StorageProvisioningOptions.OnePool);

            Assert.True(_presenter.CommitConfiguration());

            var primary = _model.SevenModeControllers.PrimaryNode.Config;
            var secondary = _model.SevenModeControllers.SecondaryNode.Config;
            Assert.True(primary.SetupRootAggr);
            Assert.False(primary.PassiveNode);
            Assert.Equal("share1", primary.CifsShareName);
            Assert.Equal(2 * OneGB, primary.CifsShareSize);
            Assert.Equal("export1", primary.NfsExportName);
            Assert.Equal(3 * OneGB, primary.NfsExportSize);
            Assert.False(primary.EnableIscsi);
            Assert.Null(primary.IscsiVolumeName);

            // The passive secondary keeps the CIFS domain, EnableCifs and the pool option, but
            // gets no share name and a zero export size, so the shares exist only on the primary.
            Assert.False(secondary.SetupRootAggr);
            Assert.True(secondary.PassiveNode);
            Assert.True(secondary.EnableCifs);
            Assert.Equal("example.com", secondary.CifsDomain);
            Assert.Null(secondary.CifsShareName);
            Assert.Equal(0, secondary.NfsExportSize);
            Assert.Equal(StorageProvisioningOptions.OnePool, secondary.StorageProvisioningOption);

            // Run received the SevenModeControllers collection itself as its state: the same
            // instance, not a copy.
            Assert.Equal("Storage Configuration", _view.RunTitle);
            Assert.Same(_model.SevenModeControllers, _view.RunContext);
        }

        [Fact]
        public void NextWithTwoPoolsPutsTheSharesOnEachController()
        {
            AddHaPair(Disks(2, 3, 4), Disks(2, 3, 3));
            EnterShares(StorageProvisioningOptions.TwoPools);

            _presenter.CommitConfiguration();

            // With two pools, each node sets up its own root aggregate, is active, and carries the
            // same share and export names.
            foreach (var controller in _model.SevenModeControllers.Nodes)
            {
                Assert.True(controller.Config.SetupRootAggr);
                Assert.False(controller.Config.PassiveNode);
                Assert.Equal("share1", controller.Config.CifsShareName);
                Assert.Equal("export1", controller.Config.NfsExportName);
            }
        }

        [Fact]
        public void ActivatingAnHaPairOffersTwoPoolsWithOneSpareOnEachController()
        {
            AddHaPair(Disks(2, 3, 4), Disks(2, 3, 3));
            _model.SevenModeControllers.PrimaryNode.Config.SystemName = "filer1";
            _model.SevenModeControllers.PrimaryNode.Config.DnsDomainName = "example.com";

            _presenter.SetActive();

            Assert.Equal("filer1", _view.Controller1Name);
            Assert.Equal("example.com", _view.CifsDomain);
            Assert.Equal("Administrator", _view.CifsDomainAdminName);
            // Spares available across the pair: 4 on the primary plus 3 on the secondary gives 7.
            Assert.Equal(7, _view.AvailableSpareCount);
            // Disks sizes every spare at 1024^4 bytes, which is formatted as "1 TB".
            Assert.Equal("1 TB", _view.SpareDiskSizeFormatted);
            // The secondary holds data disks, so it cannot serve as the passive node.
            Assert.False(_view.AllowOnePoolOption);
            Assert.Equal(StorageProvisioningOptions.TwoPools, _view.StorageProvisioningOption);
            // Data, the spares but one, and parity make up the new aggregate: 3 + 3 + 2.
            Assert.Equal(DiskCounts.GetDataDisks(8), _view.Controller1DataDiskCount);
            // Parity for the primary's 8-disk aggregate comes from DiskCounts.GetMinParity, and
            // one spare is held back.
            Assert.Equal(DiskCounts.GetMinParity(8), _view.Controller1ParityDiskCount);
            Assert.Equal(1, _view.Controller1SpareDiskCount);
            // The secondary's aggregate: 3 data, 2 of its 3 spares and 2 parity gives 7, again
            // leaving one spare.
            Assert.Equal(DiskCounts.GetDataDisks(7), _view.Controller2DataDiskCount);
            Assert.Equal(1, _view.Controller2SpareDiskCount);
            // Null because the presenter allowed storage configuration for this pair.
            Assert.Null(_view.DisallowedReason);
        }

        [Fact]
        public void AControllerWithARaid4AggregateIsLeftAsItIs()
        {
            var controller = Controller("700001", "127.9.1.1");
            // A single parity disk is what makes this a Raid4 aggregate in this test, so the
            // presenter refuses to configure storage.
            controller.Info.DiskCounts = Disks(1, 3, 2);
            controller.Config.CanConfigureStorage = true;
            _model.SevenModeControllers.Add(controller);

            _presenter.SetActive();

            Assert.Equal("System Setup can not configure systems with Raid4 aggregates", _view.DisallowedReason);
            Assert.Equal(StorageProvisioningOptions.None, _view.StorageProvisioningOption);
            // The counts are shown as they are: 3 data and 2 spares, with no spare moved into a
            // new aggregate.
            Assert.Equal(3, _view.Controller1DataDiskCount);
            Assert.Equal(2, _view.Controller1SpareDiskCount);
        }
    }
}
