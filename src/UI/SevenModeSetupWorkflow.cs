/*
 * Builds the three task runners for the seven-mode setup: discovery, network configuration and
 * storage configuration. Each runner gets a name and its tasks appended in sequence, and each ends
 * with a LogFailuresCompletionTask as its completion task. The flags passed in only decide whether
 * the HA-specific or version-specific tasks are added.
 */
using DataONTAP.SystemSetup.Tasks;
using DataONTAP.SystemSetup.Tasks.SevenMode;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.Service.SevenMode;

namespace DataONTAP.SystemSetup.UI
{
    public class SevenModeSetupWorkflow
    {
        public TaskRunner<SevenModeSystem> CreateDiscoveryFlow()
        {
            var taskRunner = new TaskRunner<SevenModeSystem>("Discovery");

            taskRunner.AddTasks(new CheckPartnerTask(),
                                new SortControllersTask(),
                                new GetNetworkInterfacesTask(),
                                new WriteDiscoveryEmsMessageTask());

            taskRunner.CompletionTask = new LogFailuresCompletionTask();

            return taskRunner;
        }

        public TaskRunner<SevenModeSystem> CreateNetworkingTaskRunner(bool isHaPairConfig, bool isOntap81)
        {
            // A single provider instance is shared by every ApplyLicenseTask in this runner.
            var licenseProvider = new LicenseProvider();

            var taskRunner = new TaskRunner<SevenModeSystem>("Network Configuration");

            taskRunner.AddTasks(new WaitForRebootTask(),
                                new PingWindowsTask(null),
                                new SetRootPasswordTask());

            // The CF license is added only when both flags are true. An HA pair on any other
            // version skips it.
            if (isHaPairConfig && isOntap81)
            {
                taskRunner.AddTask(new ApplyLicenseTask(licenseProvider, Feature.CF));
            }

            // The rc file is written before SourceFileTask reads /etc/rc. The list ends with
            // RebootTask, and CreateStorageFlow begins with WaitForRebootTask. Each of the two
            // service-factory tasks gets its own ControllerServiceFactory instance.
            taskRunner.AddTasks(new SetHaModeTask(),
                                new ResetNetworkConfigurationTask(new ControllerServiceFactory()),
                                new WriteRcFileTask(),
                                new WriteHostsFileTask(),
                                new WriteResolvConfTask(),
                                new SourceFileTask("/etc/rc"),
                                new ValidateNetworkSettingsTask(new ControllerServiceFactory()),
                                new CheckIfStorageConfigIsSupportedTask(),
                                new GetNetworkInterfacesTask(),
                                new WriteEmsMessageTask("Status", "System Setup completed all network configuration tasks.", SystemSetupEmsEvents.NetworkConfigComplete),
                                new RebootTask());

            taskRunner.CompletionTask = new LogFailuresCompletionTask();

            return taskRunner;
        }

        public TaskRunner<SevenModeSystem> CreateStorageFlow(bool isHaPairConfig)
        {
            var licenseProvider = new LicenseProvider();

            var taskRunner = new TaskRunner<SevenModeSystem>("Storage Configuration");

            // Added first, before any HA or storage task, matching the reboot that closes the
            // networking flow.
            taskRunner.AddTask(new WaitForRebootTask());

            // Failover validation and CF configuration are added only for an HA pair. A single
            // controller goes straight on to the passive-node step.
            if (isHaPairConfig)
            {
                taskRunner.AddTasks(new FailoverValidationTask(),
                                    new ConfigureCFTask());
            }

            // WaitForLicenseServiceTask and the CIFS, iSCSI and NFS licenses come before the
            // matching configure and share/export/volume tasks in this list. Deconfiguring e0M is
            // the final step.
            taskRunner.AddTasks(new ConfigurePassiveNodeTask(),
                                new SetupSshTask(),
                                new AddDisksToRootAggrTask(),
                                new SetRootVolumeOptionsTask(),
                                new GetDataAggrTask(),
                                new WaitForLicenseServiceTask(),
                                new ApplyLicenseTask(licenseProvider, Feature.CIFS),
                                new ApplyLicenseTask(licenseProvider, Feature.ISCSI),
                                new ApplyLicenseTask(licenseProvider, Feature.NFS),
                                new ConfigureNfsTask(),
                                new ConfigureIscsiTask(),
                                new ConfigureCifsTask(),
                                new CreateNfsExportTask(),
                                new CreateIscsiVolumeTask(),
                                new CreateCifsShareTask(),
                                new SetTimeZoneTask(),
                                new SetTimeTask(),
                                new WriteSummaryEmsTask(),
                                new DeconfigureE0mTask());

            taskRunner.CompletionTask = new LogFailuresCompletionTask();

            return taskRunner;
        }
    }
}
