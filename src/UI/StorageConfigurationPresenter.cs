using System.Linq;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Model.Validation;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.Tasks;
using DataONTAP.SystemSetup.Wizard.UI;

namespace DataONTAP.SystemSetup.UI
{
    public class StorageConfigurationPresenter : IWizardPageViewModel
    {
        private readonly ISystemSetupWizardModel _wizardModel;
        private readonly IStorageConfigurationWizardPage _view;
        private log4net.ILog _log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private SevenModeSetupWorkflow _workflow = new SevenModeSetupWorkflow();

        public StorageConfigurationPresenter(ISystemSetupWizardModel wizardModel)
        {
            _wizardModel = wizardModel;
            _view = new StorageConfigurationWizardPage(this);
        }

        public StorageConfigurationPresenter(ISystemSetupWizardModel wizardModel,
                                             IStorageConfigurationWizardPage view)
        {
            _wizardModel = wizardModel;
            _view = view;
        }
        public virtual WizardPage GetWizardPage()
        {
            return (WizardPage)_view;
        }

        public virtual bool WasActivated
        {
            get { return GetWizardPage().WasActivated; }
            set { GetWizardPage().WasActivated = value; }
        }

        public bool CommitConfiguration()
        {
            SaveViewConfig();
            TaskRunner<SevenModeSystem> taskRunner =
                _workflow.CreateStorageFlow(IsHaPairConfig);
            // Run returns true when the user cancelled, and CommitConfiguration passes that
            // straight back to its caller. The disk summary is re-read only after a run that was
            // not cancelled, so the page shows the counts left by the storage tasks.
            bool cancelled = _view.Run(taskRunner, _wizardModel.SevenModeControllers, "Storage Configuration");
            if (!cancelled)
            {
                SetupDiskSummary();
            }
            return cancelled;
        }

        public void SaveViewConfig()
        {
            foreach (var controller in _wizardModel.SevenModeControllers.Nodes)
            {
                var data = controller.Config;
                // This must be set before the share, export and volume fields below, because each
                // of them reads SetupRootAggr. A node that gets no root aggregate always gets size
                // 0 and a null name, even when the protocol box is checked.
                data.SetupRootAggr = ShouldConfigureRootAggr(controller);
                // In the one-pool layout every node other than the primary is marked passive. In
                // the two-pool layout no node is marked passive.
                data.PassiveNode = IsPassiveNode(controller);

                data.EnableCifs = _view.CifsChecked;
                data.CifsDomain = _view.CifsDomain;
                data.CifsUser = _view.CifsDomainAdminName;
                data.CifsPassword = _view.CifsDomainAdminPassword;
                // The Enable flags and the domain credentials are copied to every node, but only a
                // node that sets up its root aggregate receives share, export or volume names and
                // sizes.
                data.CifsShareSize = (data.SetupRootAggr && _view.CifsChecked) ? _view.CifsShareSize : 0;
                data.CifsShareName = (data.SetupRootAggr && _view.CifsChecked) ? _view.CifsShareName : null;

                data.StorageProvisioningOption = _view.StorageProvisioningOption;

                data.EnableNfs = _view.NfsChecked;
                data.NfsExportName = (data.SetupRootAggr && _view.NfsChecked) ? _view.NfsExportName : null;
                data.NfsExportSize = (data.SetupRootAggr && _view.NfsChecked) ? _view.NfsExportSize : 0;
                data.NfsExportHosts = null; // Only support default host for now ("*").

                data.EnableIscsi = _view.IscsiChecked;
                data.IscsiVolumeName = (data.SetupRootAggr && _view.IscsiChecked) ? _view.IscsiVolumeName : null;
                data.IscsiVolumeSize = (data.SetupRootAggr && _view.IscsiChecked) ? _view.IscsiVolumeSize : 0;
            }
        }

        private bool IsPassiveNode(ControllerContext controller)
        {
            // This holds only when OnePool is chosen and the node is not the primary. TwoPools and
            // None never mark a node passive.
            return (_view.StorageProvisioningOption == StorageProvisioningOptions.OnePool) &&
                   !IsPrimaryController(controller);
        }

        private bool ShouldConfigureRootAggr(ControllerContext controller)
        {
            // With TwoPools every node builds its own root aggregate. With OnePool only the
            // primary does. With None no node does.
            if (_view.StorageProvisioningOption == StorageProvisioningOptions.TwoPools)
            {
                return true;
            }
            else if ((_view.StorageProvisioningOption == StorageProvisioningOptions.OnePool)
                     && IsPrimaryController(controller))
            {
                return true;
            }
            return false;
        }
        private bool IsPrimaryController(ControllerContext controller)
        {
            // This compares references, so it is true only for the same ControllerContext object
            // that the model reports as PrimaryNode.
            return (_wizardModel.SevenModeControllers.PrimaryNode == controller);
        }
        private bool IsHaPairConfig
        {
            get { return _wizardModel.IsHaPairConfig(); }
        }

        internal void SetActive()
        {
            var config = _wizardModel.SevenModeControllers.PrimaryNode.Config;

            // On a later visit the page shows what the user entered before. On the first visit it
            // falls back to the DNS domain, if one is set, and suggests the default admin name.
            if (WasActivated)
            {
                _view.CifsDomain = config.CifsDomain;
                _view.CifsDomainAdminName = config.CifsUser;
                _view.CifsDomainAdminPassword = config.CifsPassword;
            }
            else if (!string.IsNullOrEmpty(config.DnsDomainName))
            {
                _view.CifsDomain = config.DnsDomainName;
                _view.CifsDomainAdminName = "Administrator";
            }

            // This must come before SetupDiskSummary, which reads IsHaPairConfig and the pool
            // options to choose the default provisioning layout.
            _view.AllowTwoNodeConfiguration = IsHaPairConfig;

            SetupDiskSummary();

            _view.CifsChecked = config.EnableCifs;
            _view.NfsChecked = config.EnableNfs;
            _view.IscsiChecked = config.EnableIscsi;

            // A protocol that is already configured on the primary is shown but cannot be edited.
            // Only the primary node's state is checked.
            _view.CifsEnabled = !_wizardModel.SevenModeControllers.PrimaryNode.CifsBeenConfigured;
            _view.NfsEnabled = !_wizardModel.SevenModeControllers.PrimaryNode.NfsBeenConfigured;
            _view.IscsiEnabled = !_wizardModel.SevenModeControllers.PrimaryNode.IscsiBeenConfigured;
        }

        internal void SetupDiskSummary()
        {
            //we assume that we can confgure the storage on every system in the HA pair, because we
            //have already checked that when the system is discovered. hence, we will only be checking
            //the disk counts on the primary, and doing all the spares math as if both systems in the
            //HA pair can be configured as such.

            _view.Controller1Name = _wizardModel.SevenModeControllers.PrimaryNode.Name;
            if (_wizardModel.SevenModeControllers.PrimaryNode.StorageBeenConfigured)
            {
                _view.ProvisioningMessageFormat = ResourceStrings.StorageDisksAlreadyConfigured();
            }
            _view.SpareDiskSizeFormatted =
                _wizardModel.SevenModeControllers.PrimaryNode.Info.DiskCounts.SpareDiskSize.FormatDataSize();
            _view.AvailableSpareCount = _wizardModel.SevenModeControllers.PrimaryNode.Info.DiskCounts.SpareDiskCount;
            _view.AllowStorageConfiguration();

            if (IsHaPairConfig)
            {
                _view.Controller2Name = _wizardModel.SevenModeControllers.SecondaryNode.Name;

                // The total spare count shown covers both controllers. For example, 3 spares on
                // the primary and 2 on the secondary show as 5.
                _view.AvailableSpareCount += _wizardModel.SevenModeControllers.SecondaryNode.Info.DiskCounts.SpareDiskCount;

                // Two pools need every node to be able to run as an active controller. One pool
                // only needs the secondary to be able to run passive.
                _view.AllowTwoPoolsOption = _wizardModel.SevenModeControllers.Nodes.All(c => c.Info.DiskCounts.CanBeActive);

                _view.AllowOnePoolOption = _wizardModel.SevenModeControllers.SecondaryNode.Info.DiskCounts.CanBePassive;
            }
            else if (!_wizardModel.SevenModeControllers.PrimaryNode.Info.DiskCounts.CanBeActive)
            {
                // If we get here, there is only one controller in the cluster (standalone), and the number of disks is
                // too small. We have already checked for the status of the disks on every node in the cluster with all
                // of the nodes in an active configuration. Therefore, there is no need to check for 
                // SecondaryNode != null && !CanBePassive.
                _view.DisallowStorageConfiguration("System Setup does not support" + "\n" +
                                                      "configuring storage on systems" + "\n" +
                                                      "with number of data disks/spare disks less than 2.");
            }

            // This check runs for both HA and standalone setups, after the disk-count check. When
            // more than one check fails, DisallowStorageConfiguration is called more than once,
            // with the later message last.
            if (!IsStorageConfigurationSupported())
            {
                _view.DisallowStorageConfiguration("System Setup does not support" + "\n" +
                                                      "configuring storage on systems" + "\n" +
                                                      "with more than one aggregate.");
            }
            else if (_wizardModel.SevenModeControllers.Nodes.Any(c => c.Info.DiskCounts.IsRaid4))
            {
                _view.DisallowStorageConfiguration(
                    "System Setup can not configure systems with Raid4 aggregates");
            }

            // On a return visit the saved layout is restored. It stays locked if storage was
            // already configured. On a first visit the default is TwoPools, then OnePool, then
            // None, depending on which options were allowed above.
            if (WasActivated)
            {
                _view.StorageProvisioningOption =
                    _wizardModel.SevenModeControllers.PrimaryNode.Config.StorageProvisioningOption;

                _view.StorageProvisioningOptionEnabled =
                    !_wizardModel.SevenModeControllers.PrimaryNode.StorageBeenConfigured;
            }
            else if (_view.AllowTwoPoolsOption)
            {
                _view.StorageProvisioningOption = StorageProvisioningOptions.TwoPools;
            }
            else if (_view.AllowOnePoolOption)
            {
                _view.StorageProvisioningOption = StorageProvisioningOptions.OnePool;
            }
            else
            {
                _view.StorageProvisioningOption = StorageProvisioningOptions.None;
            }
            // This must run after StorageProvisioningOption is set, because the counts it shows
            // depend on the chosen layout.
            UpdateDiskView();
        }

        public void UpdateDiskView()
        {
            // NOTE: Here we mimic the logic found in SPNAS_InterfaceLayer::SPNAS_SAL_ConfigureDisks() in the
            // storage provisioning NAS module (we are bypassing the shell because it is deprecated). 
            DiskCounts primaryNodeDisk = _wizardModel.SevenModeControllers.PrimaryNode.Info.DiskCounts;
            // This is every disk the primary could use. For example, 5 data disks, 2 usable spares
            // and 2 parity disks give 9, which GetDataDisks and GetMinParity then split.
            int primaryDiskCount = primaryNodeDisk.DataDiskCount + primaryNodeDisk.UsableSpares
                                      + primaryNodeDisk.ParityDiskCount;

            if (IsHaPairConfig)
            {
                DiskCounts secondaryNodeDisk = _wizardModel.SevenModeControllers.SecondaryNode.Info.DiskCounts;

                // IMPORTANT: Notice that we could display negative spares in the UI. This indicates that we have used up all
                // the spares on a particular system and is now attempting to reassign an additional disk from the other system
                // which will lead to a panic on the target system. System Setup does check for the disk existence on the target
                // system before beginning the disk reassignment. However, it could happend that the user have manually reassigned
                // the disks before System Setup runs. Either way this would cause a panic on the target system. Right now since
                // the addition of the ReassignabelSpare property, we should never see negative spares in the UI. But if we are to
                // have ownership of the disk representation in SystemSetup (Model.SevenModeSystem) we should not blindly trust
                // the data received from the data model. We should use readily available validation mechanism in SystemSetup
                // (.Model.Validation) for validating the correctness of this data.
                _view.Controller1ParityDiskCount = primaryNodeDisk.ParityDiskCount;
                // These parity values stay on screen for OnePool on controller 2 and for None on
                // both controllers, because those cases do not set parity again.
                _view.Controller2ParityDiskCount = secondaryNodeDisk.ParityDiskCount;



                switch (_view.StorageProvisioningOption)
                {
                    case StorageProvisioningOptions.TwoPools:
                        {
                            // Calculate the new value to display in SS.
                            _view.Controller1DataDiskCount = DiskCounts.GetDataDisks(primaryDiskCount);
                            // The spare shown is 1 if the controller has any spare and 0
                            // otherwise. For example, 4 spares still show as 1.
                            _view.Controller1SpareDiskCount = (primaryNodeDisk.SpareDiskCount > 0) ? 1 : 0; // We only allow setting up one spare disk per controller. Any other spare disks will be assigned to the other controller.
                            _view.Controller1ParityDiskCount = DiskCounts.GetMinParity(primaryDiskCount);

                            int secondaryDiskCount = secondaryNodeDisk.DataDiskCount + secondaryNodeDisk.UsableSpares
                                                     + secondaryNodeDisk.ParityDiskCount;
                            _view.Controller2DataDiskCount = DiskCounts.GetDataDisks(secondaryDiskCount);
                            _view.Controller2SpareDiskCount = (secondaryNodeDisk.SpareDiskCount > 0) ? 1 : 0; // We only allow setting up one spare disk per controller. Any other spare disks will be assigned to the other controller.
                            _view.Controller2ParityDiskCount = DiskCounts.GetMinParity(secondaryDiskCount);
                            break;
                        }
                    case StorageProvisioningOptions.OnePool:
                        {
                            // We are going to use up all the spare disks to add data disks to the primary controller understanding
                            // that the minimum number of data disks will be used for parity.
                            _view.Controller1DataDiskCount =
                                DiskCounts.GetDataDisks(primaryDiskCount + secondaryNodeDisk.ReassignableSpares);
                            _view.Controller1SpareDiskCount = (primaryNodeDisk.SpareDiskCount > 0) ? 1 : 0; // We only allow setting up one spare disk per controller. Any other spare disks will be assigned to the other controller.
                            _view.Controller1ParityDiskCount =
                                DiskCounts.GetMinParity(primaryDiskCount + secondaryNodeDisk.ReassignableSpares);

                            // The secondary's data disks are left as they are in one-pool mode. It
                            // keeps a spare only when it needs a minimum spare and has at least
                            // one.
                            _view.Controller2DataDiskCount = secondaryNodeDisk.DataDiskCount;
                            _view.Controller2SpareDiskCount = 
                                (secondaryNodeDisk.RequiresMinSpares && (secondaryNodeDisk.SpareDiskCount > 0)) ? 1 : 0;
                            break;
                        }
                    case StorageProvisioningOptions.None:
                        {
                            // No change to data, spares, or parity. View currently shows counts from properties - no need to update.
                            // We should, however, show useful information on the view, for example the existence of a minimum spare
                            // requirement on the secondary controller
                            _view.Controller1DataDiskCount = primaryNodeDisk.DataDiskCount;
                            _view.Controller1SpareDiskCount = primaryNodeDisk.SpareDiskCount;
                            _view.Controller2DataDiskCount = secondaryNodeDisk.DataDiskCount;
                            _view.Controller2SpareDiskCount = secondaryNodeDisk.SpareDiskCount;
                            break;
                        }
                    // If any other option value reaches this point, the counts already on the view
                    // are left unchanged.
                    default:
                        break;
                }
            }
            else
            {
                // One controller is SNV, until we understand more about distribution of numbers of 
                // disks zero out "secondary" values
                _view.Controller1ParityDiskCount = primaryNodeDisk.ParityDiskCount;
                // A standalone node only recomputes its counts for OnePool. Any other option shows
                // the counts as reported.
                if (_view.StorageProvisioningOption == StorageProvisioningOptions.OnePool)
                {
                    //By single pool configuration, we allow only one aggregate on the node. In this case,
                    //we set minimum spare property and maximum spare property both to 1 on the view.
                    _view.Controller1DataDiskCount = DiskCounts.GetDataDisks(primaryDiskCount);
                    _view.Controller1SpareDiskCount = (primaryNodeDisk.SpareDiskCount > 0) ? 1 : 0; // We only allow setting up one spare disk per controller. Any other spare disks will be assigned to the other controller.
                    _view.Controller1ParityDiskCount = DiskCounts.GetMinParity(primaryDiskCount);
                }
                else
                {
                    _view.Controller1DataDiskCount = primaryNodeDisk.DataDiskCount;
                    _view.Controller1SpareDiskCount = primaryNodeDisk.SpareDiskCount;
                }
            }
        }

        private bool IsStorageConfigurationSupported()
        {
            //returns true if the number of aggrs both 0 (add new wizard) or 1 (edit wizard)
            //on each controller
            return _wizardModel.SevenModeControllers.Nodes.All(controller => controller.Config.CanConfigureStorage);
        }

        public TextValidator CifsDomainAdminValidator
        {
            get { return _wizardModel.CifsDomainAdminValidator; }
        }
        public TextValidator CifsDomainValidator
        {
            get { return _wizardModel.CifsDomainValidator; }
        }
        public TextValidator CifsShareNameValidator
        {
            get { return _wizardModel.CifsShareNameValidator; }
        }
        public TextValidator NfsExportNameValidator
        {
            get { return _wizardModel.NfsExportNameValidator; }
        }
        public TextValidator VolumeNameValidator
        {
            get { return _wizardModel.VolumeNameValidator; }
        }
        public SpaceSizeValidator VolumeSizeValidator
        {
            get { return _wizardModel.VolumeSizeValidator; }
        }
    }
}
