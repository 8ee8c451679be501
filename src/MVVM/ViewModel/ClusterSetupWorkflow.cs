/*
 * Builds the ordered task lists that each page of the cluster setup wizard runs against a
 * ClusterContext. Each public method gets a titled TaskRunner from CreateTaskRunner, so all
 * runners carry the same failure-logging completion task, then appends task objects in the order
 * listed. One group of methods serves the classic pages and the FullSteam methods serve the
 * subnet-based pages. Optional paths (skipPages, or createVserver set to false) reduce a flow to
 * the shared SummaryTasks list. Each call builds new task objects, so no two runners share a task
 * instance.
 */
namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
    using System.Collections.Generic;
    using Model;
    using Tasks;
    using Tasks.ClusterMode;

    /// <summary>
    /// Has no fields; every method builds its result from scratch, so a flow can be rebuilt for
    /// each run of a page.
    /// </summary>
    public class ClusterSetupWorkflow
    {
        /// <summary>
        /// The switch validation task takes the application's ValidateClusterSwitches setting,
        /// which is read when this flow is built rather than when the task runs; the runner title
        /// is a literal, while the other flows take theirs from resources or page view models.
        /// </summary>
        public TaskRunner<ClusterContext> CreateDiscoveryFlow()
        {
            TaskRunner<ClusterContext> tasks = CreateTaskRunner("Preconfiguration Check");

            tasks.AddTasks(
                new ClusterCheckPartnerTask(), 
                new ClusterSortControllersTask(), 
                new ClusterCreatePortsTask(), 
                new ClusterCreateInterfacesTask(), 
                new ValidateClusterSwitchesTask(DataONTAP.SystemSetup.Properties.Settings.Default.ValidateClusterSwitches), 
                new ConfigureClusterSwitchesTask(),
                new ClusterWriteDiscoveryEmsMessageTask());

            return tasks;
        }

        /// <summary>
        /// Sets the admin password before cluster creation and join, and ends the console setup
        /// before node information, disk counts and licences are queried. The EMS message is
        /// written last.
        /// </summary>
        public TaskRunner<ClusterContext> CreateManagementNetworkFlow()
        {
            TaskRunner<ClusterContext> tasks = CreateTaskRunner(ResourceStrings.ClusterNetworkConfiguration());

            // The two ping tasks take a null argument here, as does the iSCSI address check in
            // CreateProtocolFlow.
            tasks.AddTasks(
                new ClusterPingWindowsClusterTask(null),
                new ClusterConfigure2NodeSwitchlessTask(),
                new ClusterReroleStandaloneClusterPortsTask(),
                new ClusterSetAdminPasswordTask(),
                new ClusterCreateTask(),
                new ClusterJoinTask(),
                new ClusterEnableAdminSshTask(),
                new ClusterNodeNameTask(),
                new ClusterManagementNetworkingTask(),
                new ClusterConfigureFailoverGroupsTask(),
                new ClusterConfigureDnsTask(),
                new ClusterConfigureHaTask(),
                new ClusterPingOnTapClusterTask(),
                new ClusterSetTimeZoneTask(),
                new ClusterSetTimeTask(),
                new ClusterEndConsoleSetupTask(),
                new ClusterQueryNodeInfoTask(),
                new ClusterGetDiskCountsTask("Initial disk layout:"),
                new ClusterAddLicenseKeysTask(),
                new ClusterQueryLicensesTask(),
                new ClusterWriteNetworkEmsMessageTask());

            return tasks;
        }

        /// <summary>
        /// Licences are queried again after AutoSupport is configured, and the EMS message is
        /// written after both.
        /// </summary>
        public TaskRunner<ClusterContext> CreateSupportConfigurationFlow()
        {
            TaskRunner<ClusterContext> tasks = CreateTaskRunner(ResourceStrings.ClusterSupportConfigurationPage_TitleCluster());

            tasks.AddTasks(
                new ClusterConfigureAutoSupportTask(),
                new ClusterQueryLicensesTask(),
                new ClusterWriteAutoSupportEmsMessageTask());

            return tasks;
        }

        public TaskRunner<ClusterContext> CreateProtocolFlow()
        {
            // iSCSI addresses and capacity are checked first, before any protocol is configured or
            // any share, export or volume is created.
            TaskRunner<ClusterContext> tasks = CreateTaskRunner(ResourceStrings.ClusterProtocolsConfigurationPage_Title());

            tasks.AddTasks(
                new ClusterValidateIscsiAddressesTask(null),
                new ClusterValidateCapacityTask(),
                new ClusterConfigureCifsTask(),
                new ClusterConfigureNfsTask(),
                new ClusterConfigureIscsiTask(),
                new ClusterConfigureIscsiLifsTask(),
                new ClusterCifsShareTask(),
                new ClusterNfsExportTask(),
                new ClusterIscsiVolumeTask(),
                new ClusterCreateDedupScheduleTask(),
                new ClusterWriteProtocolsEmsMessageTask(),
                new ClusterWriteSummaryEmsMessageTask()
            );

            // Appended after the summary EMS message, so the AutoSupport test is the last task in
            // the runner.
            tasks.AddTasks(SummaryTasks());

            return tasks;
        }

        /// <summary>
        /// The vserver is created and its authentication set before its networking, and its DNS is
        /// configured only after the vserver ping task.
        /// </summary>
        public TaskRunner<ClusterContext> CreateDataNetworkFlow()
        {
            TaskRunner<ClusterContext> tasks = CreateTaskRunner(ResourceStrings.ClusterDataNetworkConfigurationPage_Title());

            tasks.AddTasks(
                new ClusterPingWindowsVserverTask(null),
                new ClusterCreateVserverTask(),
                new ClusterSetVserverAuthTask(),
                new ClusterVserverNetworkingTask(),
                new ClusterPingOnTapVserverTask(),
                new ClusterConfigureVserverDnsTask(),
                new ClusterQueryDataPortsTask(),
                new ClusterWriteVserverEmsMessageTask());

            return tasks;
        }

        /// <summary>
        /// With the default skipPages of false, disks are assigned and aggregates created, and the
        /// disk counts are labelled as the post-configuration layout to set them apart from the
        /// initial layout read in the management flow.
        /// </summary>
        public TaskRunner<ClusterContext> CreateStorageConfigurationFlow(bool skipPages = false)
        {
            TaskRunner<ClusterContext> tasks = CreateTaskRunner(ResourceStrings.ClusterStoragePoolConfigurationPage_Title());

            // A skipped page runs only SummaryTasks, which is the AutoSupport test.
            if (skipPages)
            {
                tasks.AddTasks(SummaryTasks());
            }
            else
            {
                tasks.AddTasks(
                    new ClusterAssignDisksTask(),
                    new ClusterCreateAggregatesTask(),
                    new ClusterGetDiskCountsTask("Disk layout after configuration:"),
                    new ClusterQueryDataPortsTask(),
                    new ClusterWritePoolEmsMessageTask());
            }

            return tasks;
        }

        /// <summary>
        /// The subnet-based wizard's cluster page: the cluster is created under its name, password
        /// and base licence, then the ports, interfaces and service processors the networks page
        /// works from are read.
        /// </summary>
        public TaskRunner<ClusterContext> CreateFullSteamClusterFlow()
        {
            // Follows the management network flow without the ping, management networking,
            // failover group, DNS and EMS tasks, and uses the FullSteam port rerole task. Ports,
            // network addresses and service processor addresses are read at the end.
            TaskRunner<ClusterContext> tasks = CreateTaskRunner(FullSteamClusterPageViewModel.TitleCluster);

            tasks.AddTasks(
                new ClusterConfigure2NodeSwitchlessTask(),
                new FullSteamReroleStandaloneClusterPortsTask(),
                new ClusterSetAdminPasswordTask(),
                new ClusterCreateTask(),
                new ClusterJoinTask(),
                new ClusterEnableAdminSshTask(),
                new ClusterNodeNameTask(),
                new ClusterConfigureHaTask(),
                new ClusterSetTimeZoneTask(),
                new ClusterSetTimeTask(),
                new ClusterEndConsoleSetupTask(),
                new ClusterQueryNodeInfoTask(),
                new ClusterGetDiskCountsTask("Initial disk layout:"),
                new ClusterAddLicenseKeysTask(),
                new ClusterQueryLicensesTask(),
                new ClusterQueryPortsTask(),
                new ClusterGetNetworkAddressesTask(),
                new ClusterServiceProcessorIPaddresses());

            return tasks;
        }

        /// <summary>
        /// The subnet-based wizard's networks page: DNS and the service processor on the
        /// management network.
        /// </summary>
        public TaskRunner<ClusterContext> CreateFullSteamNetworksFlow()
        {
            TaskRunner<ClusterContext> tasks = CreateTaskRunner(FullSteamNetworksPageViewModel.TitleNetworks);

            // Network addresses and service processor addresses are read again, as in the cluster
            // flow, ahead of DNS and service processor configuration.
            tasks.AddTasks(
                new ClusterGetNetworkAddressesTask(),
                new ClusterConfigureDnsTask(),
                new ClusterServiceProcessorIPaddresses(),
                new ClusterConfigureServiceProcessor(),
                new FullSteamServiceProcessorsTask(),
                new ClusterWriteNetworkEmsMessageTask());

            return tasks;
        }

        /// <summary>
        /// The subnet-based wizard's storage virtual machine page. The machine gets an address of
        /// its default network, whose gateway must answer before the machine and its interface are
        /// created. Skipping it ends the wizard, so only the support test runs.
        /// </summary>
        public TaskRunner<ClusterContext> CreateFullSteamVirtualMachineFlow(bool createVserver)
        {
            TaskRunner<ClusterContext> tasks = CreateTaskRunner(FullSteamSvmConfigurationPageViewModel.TitleFullSteamSvmConfigurationPage);

            // Returning straight after SummaryTasks leaves out every vserver task.
            if (!createVserver)
            {
                tasks.AddTasks(SummaryTasks());
                return tasks;
            }

            // Existing vserver networking is deleted and addresses re-read before an IP is chosen.
            // The Windows ping and gateway ping run before the vserver is created.
            tasks.AddTasks(
                new FullSteamVserverNetworkingDeleteTask(),
                new ClusterGetNetworkAddressesTask(),
                new FullSteamVserverNetworkingChooseIpTask(),
                new ClusterPingWindowsVserverTask(null),
                new PingGatewayFullSteamTask(),
                new ClusterCreateVserverTask(),
                new ClusterSetVserverAuthTask(),
                new FullSteamVserverNetworkingCreateTask(),
                new ClusterPingOnTapVserverTask(),
                new ClusterConfigureVserverDnsTask(),
                new ClusterWriteVserverEmsMessageTask());

            return tasks;
        }

        /// <summary>
        /// The subnet-based wizard's protocols page: as CreateProtocolFlow, with the iSCSI
        /// interfaces taken from the iSCSI access networks.
        /// </summary>
        public TaskRunner<ClusterContext> CreateFullSteamProtocolFlow()
        {
            TaskRunner<ClusterContext> tasks = CreateTaskRunner(FullSteamProtocolsPageViewModel.TitleFullSteamProtocolsPage);

            // Unlike CreateProtocolFlow there is no iSCSI address check. Existing iSCSI interfaces
            // are deleted and network addresses re-read before the FullSteam task configures new
            // ones.
            tasks.AddTasks(
                new ClusterValidateCapacityTask(),
                new ClusterConfigureCifsTask(),
                new ClusterConfigureNfsTask(),
                new ClusterConfigureIscsiTask(),
                new FullSteamDeleteIscsiLifsTask(),
                new ClusterGetNetworkAddressesTask(),
                new FullSteamConfigureIscsiLifsTask(),
                new ClusterCifsShareTask(),
                new ClusterNfsExportTask(),
                new ClusterIscsiVolumeTask(),
                new ClusterCreateDedupScheduleTask(),
                new ClusterWriteProtocolsEmsMessageTask(),
                new ClusterWriteSummaryEmsMessageTask());

            // As in CreateProtocolFlow, the AutoSupport test runs after the summary EMS message.
            tasks.AddTasks(SummaryTasks());

            return tasks;
        }

        /// <summary>
        /// Every flow is built through this method, so each runner is given a new
        /// ClusterLogFailuresCompletionTask as its CompletionTask.
        /// </summary>
        private static TaskRunner<ClusterContext> CreateTaskRunner(string title)
        {
            return new TaskRunner<ClusterContext>(title) { CompletionTask = new ClusterLogFailuresCompletionTask() };
        }

        /// <summary>
        /// Returns a new one-element array on each call, so runners that both add it get separate
        /// AutoSupport test objects.
        /// </summary>
        private IList<ITask<ClusterContext>> SummaryTasks()
        {
            return new ITask<ClusterContext>[]
			{
				new ClusterTestAutoSupportTask()
			};
        }
    }
}
