/*
 * Holds a fixed table of numeric ids for the tasks that each wizard page runs, and looks one up by
 * page name and task name. The outer dictionary is keyed by the short type name of a page or page
 * view, and the inner one by the short type name of a task, so an id depends on both names
 * together. The table is built once in the static initializer of Instance and read through GetId,
 * which throws when either name is absent. Within each page the ids rise in the order listed, and
 * each page keeps to its own band of numbers.
 */
using DataONTAP.SystemSetup.UI;

namespace DataONTAP.SystemSetup.Tasks
{
    /// <summary>
    /// Provides the ids of the tasks run on each wizard page.
    /// </summary>
    public class Tasks : System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, int>>
    {
        /// <summary>
        /// The collection initializer calls Add for every pair, so a repeated key in the outer
        /// dictionary or in any one inner dictionary throws ArgumentException while the type
        /// initializes. Every later use of Tasks then fails with TypeInitializationException. Keys
        /// come from Type.Name, which has no namespace, so two types with the same short name would
        /// collide. The same task may sit under several pages with different ids: WaitForRebootTask
        /// is 20030, 110010 and 120010 on pages 2, 3 and 4. The bands are 10000s for page 1, 20000s
        /// for page 2, 110000s and 120000s for pages 3 and 4, and 210000s to 240000s for pages 5 to
        /// 8. Gaps such as 210022 to 210029 leave room to insert a task without renumbering.
        /// </summary>
        public static Tasks Instance = new Tasks()
        {
            { typeof(ControllerDiscoveryWizardPage).Name      , new System.Collections.Generic.Dictionary<string, int>()
                /* Page 1 (Discover storage controllers) - ids in range of 10000-19999 */
                {
                    { typeof(SevenMode.CheckPartnerTask).Name               , 10010 },
                    { typeof(SevenMode.SortControllersTask).Name            , 10020 },
                    { typeof(SevenMode.GetNetworkInterfacesTask).Name       , 10030 },
                    { typeof(SevenMode.WriteDiscoveryEmsMessageTask).Name   , 10040 },
                    {
                        typeof(ClusterMode.ClusterCheckPartnerTask).Name              ,
                        10050
                    },
                    {
                        typeof(ClusterMode.ClusterSortControllersTask).Name           ,
                        10060
                    },
                    {
                        typeof(ClusterMode.ClusterWriteDiscoveryEmsMessageTask).Name  ,
                        10070
                    }
                } 
            }                                                 , { typeof(MVVM.View.ClusterSupportConfigurationPageView).Name, new System.Collections.Generic.Dictionary<string, int>()
                /* Page 2 (Configure support) - ids in range of 20000-29999 */
                {
                    { 
                        typeof(ClusterMode.ClusterConfigureAutoSupportTask).Name,
                        20010
                    },
                    { 
                        typeof(ClusterMode.ClusterWriteAutoSupportEmsMessageTask).Name,
                        20020
                    },
                    { typeof(SevenMode.WaitForRebootTask).Name              , 20030 },
                    { typeof(SevenMode.ConfigureAutoSupportTask).Name       , 20040 },
                    {
                        typeof(ClusterMode.ClusterQueryLicensesTask).Name, 
                        20045
                    },
                    { typeof(SevenMode.LogFailuresCompletionTask).Name      , 20050 }
                }
            }                                                 , { typeof(NetworkConfigurationWizardPage).Name   , new System.Collections.Generic.Dictionary<string, int>()
                /* Page 3 (Configure network) */
                {
                    { typeof(SevenMode.WaitForRebootTask).Name              , 110010 },
                    { typeof(SevenMode.PingWindowsTask).Name                , 110020 },
                    { typeof(SevenMode.SetRootPasswordTask).Name            , 110030 },
                    { typeof(SevenMode.ApplyLicenseTask).Name               , 110040 },
                    { typeof(SevenMode.SetHaModeTask).Name                  , 110050 },
                    { typeof(SevenMode.ResetNetworkConfigurationTask).Name  , 110060 },
                    { typeof(SevenMode.WriteRcFileTask).Name                , 110070 },
                    { typeof(SevenMode.WriteHostsFileTask).Name             , 110080 },
                    { typeof(SevenMode.WriteResolvConfTask).Name            , 110090 },
                    { typeof(SevenMode.SourceFileTask).Name                 , 110100 },
                    { 
                        typeof(SevenMode.ValidateNetworkSettingsTask).Name, 
                        110110
                    },
                    { typeof(SevenMode.CheckIfStorageConfigIsSupportedTask).Name, 110120 },
                    { typeof(SevenMode.GetNetworkInterfacesTask).Name       , 110130 },
                    { typeof(SevenMode.WriteEmsMessageTask).Name            , 110140 },
                    { typeof(SevenMode.RebootTask).Name                     , 110150 },
                    { typeof(SevenMode.LogFailuresCompletionTask).Name      , 110160 }
                }
            }                                                 , { typeof(StorageConfigurationWizardPage).Name   , new System.Collections.Generic.Dictionary<string, int>()
                /* Page 4 (Configure storage) */
                {
                    { typeof(SevenMode.WaitForRebootTask).Name              , 120010 },
                    { typeof(SevenMode.FailoverValidationTask).Name         , 120020 },
                    { typeof(SevenMode.ConfigureCFTask).Name                , 120030 },
                    { typeof(SevenMode.ConfigurePassiveNodeTask).Name       , 120040 },
                    { typeof(SevenMode.SetupSshTask).Name                   , 120050 },
                    { typeof(SevenMode.AddDisksToRootAggrTask).Name         , 120060 },
                    { typeof(SevenMode.SetRootVolumeOptionsTask).Name       , 120070 },
                    { typeof(SevenMode.GetDataAggrTask).Name                , 120080 },
                    { typeof(SevenMode.WaitForLicenseServiceTask).Name      , 120090 },
                    { typeof(SevenMode.ApplyLicenseTask).Name               , 120100 },
                    { typeof(SevenMode.ConfigureNfsTask).Name               , 120110 },
                    { typeof(SevenMode.ConfigureIscsiTask).Name             , 120120 },
                    { typeof(SevenMode.ConfigureCifsTask).Name              , 120130 },
                    { typeof(SevenMode.CreateNfsExportTask).Name            , 120140 },
                    { typeof(SevenMode.CreateIscsiVolumeTask).Name          , 120150 },
                    { typeof(SevenMode.CreateCifsShareTask).Name            , 120160 },
                    { typeof(SevenMode.SetTimeZoneTask).Name                , 120170 },
                    { typeof(SevenMode.SetTimeTask).Name                    , 120180 },
                    { typeof(SevenMode.WriteSummaryEmsTask).Name            , 120190 },
                    { typeof(SevenMode.DeconfigureE0mTask).Name             , 120200 },
                    { typeof(SevenMode.LogFailuresCompletionTask).Name      , 120210 }
                   // end of page
                }
            }                                                 , { typeof(MVVM.View.ClusterNetworkConfigurationPageView).Name   , new System.Collections.Generic.Dictionary<string, int>()
                /* Page 5 (Cluster network configuration) */
                {
                    {
                        typeof(ClusterMode.ClusterPingWindowsClusterTask).Name, 
                        210010
                    },
                    { 
                        typeof(ClusterMode.ClusterCreatePortsTask).Name,
                        210022
                    },
                    { 
                        typeof(ClusterMode.ClusterCreateInterfacesTask).Name,
                        210024
                    },
                    { 
                        typeof(ClusterMode.ValidateClusterSwitchesTask).Name,
                        210025
                    },
                    { 
                        typeof(ClusterMode.ClusterConfigure2NodeSwitchlessTask).Name,
                        210026
                    },
                    { 
                        typeof(ClusterMode.ConfigureClusterSwitchesTask).Name,
                        210028
                    },
                    { 
                        typeof(ClusterMode.ClusterReroleStandaloneClusterPortsTask).Name,
                        210029
                    },
                    { 
                        typeof(ClusterMode.ClusterSetAdminPasswordTask).Name,
                        210030
                    },
                    {
                        typeof(ClusterMode.ClusterCreateTask).Name                   ,
                        210040
                    },
                    {
                        typeof(ClusterMode.ClusterJoinTask).Name                     ,
                        210050 },
                    {
                        typeof(ClusterMode.ClusterEnableAdminSshTask).Name           ,
                        210060
                    },
                    {
                        typeof(ClusterMode.ClusterNodeNameTask).Name                 ,
                        210070
                    },
                    { 
                        typeof(ClusterMode.ClusterManagementNetworkingTask).Name,
                        210080
                    },
                    {
                        typeof(ClusterMode.ClusterConfigureFailoverGroupsTask).Name  ,
                        210090
                    },
                    {
                        typeof(ClusterMode.ClusterConfigureDnsTask).Name             ,
                        210100
                    },
                    {
                        typeof(ClusterMode.ClusterConfigureHaTask).Name              ,
                        210110
                    },
                    {
                        typeof(ClusterMode.ClusterPingOnTapClusterTask).Name         ,
                        210120
                    },
                    {
                        typeof(ClusterMode.ClusterSetTimeZoneTask).Name              ,
                        210130
                    },
                    {
                        typeof(ClusterMode.ClusterSetTimeTask).Name                  ,
                        210140
                    },
                    {
                        typeof(ClusterMode.ClusterEndConsoleSetupTask).Name          ,
                        210150
                    },
                    {
                        typeof(ClusterMode.ClusterQueryNodeInfoTask).Name,
                        210155
                    },
                    {
                       typeof(ClusterMode.ClusterGetDiskCountsTask).Name, 
                       210160
                    },
                    {
                        typeof(ClusterMode.ClusterWriteNetworkEmsMessageTask).Name   ,
                        210170
                    }
                }
            }                                                 , { typeof(MVVM.View.ClusterStoragePoolConfigurationPageView).Name, new System.Collections.Generic.Dictionary<string, int>()
                /* Page 6 (Assign disks and create aggregates) */
                {
                    {
                        typeof(ClusterMode.ClusterAddLicenseKeysTask).Name           ,
                        220010
                    },
                    {
                        typeof(ClusterMode.ClusterTestAutoSupportTask).Name          ,
                        220020
                    },
                    {
                        typeof(ClusterMode.ClusterAssignDisksTask).Name              ,
                        220030
                    },
                    {
                        typeof(ClusterMode.ClusterCreateAggregatesTask).Name         ,
                        220040
                    },
                    {
                        typeof(ClusterMode.ClusterGetDiskCountsTask).Name, 
                        220050
                    },
                    {
                        typeof(ClusterMode.ClusterQueryDataPortsTask).Name, 
                        220060
                    },
                    { 
                        typeof(ClusterMode.ClusterWritePoolEmsMessageTask).Name,
                        220070
                    }
                }
            }                                                 , { typeof(MVVM.View.ClusterDataNetworkConfigurationPageView).Name, new System.Collections.Generic.Dictionary<string, int>()
                /* Page 7 (Network Settings) */
                {
                    {
                        typeof(ClusterMode.ClusterPingWindowsVserverTask).Name, 
                        230010
                    },
                    {
                        typeof(ClusterMode.ClusterCreateVserverTask).Name            ,
                        230020
                    },
                    {
                        typeof(ClusterMode.ClusterSetVserverAuthTask).Name           ,
                        230030
                    },
                    { 
                        typeof(ClusterMode.ClusterVserverNetworkingTask).Name,
                        230040
                    },
                    { typeof(ClusterMode.ClusterPingOnTapVserverTask).Name, 
                        230050
                    },
                    { typeof(ClusterMode.ClusterConfigureVserverDnsTask).Name, 
                        230060
                    },
                    { 
                        typeof(ClusterMode.ClusterWriteVserverEmsMessageTask).Name  ,
                        230070
                    }
                }
            }                                                 , { typeof(MVVM.View.ClusterProtocolsConfigurationPageView).Name  , new System.Collections.Generic.Dictionary<string, int>()
                /* Page 8 (Apply Configuration - Protocol configuration) */
                {
                    {
                        typeof(ClusterMode.ClusterValidateIscsiAddressesTask).Name,
                        240010
                    },
                    {
                         typeof(ClusterMode.ClusterValidateCapacityTask).Name,
                         240020
                    },
                    { typeof(ClusterMode.ClusterConfigureCifsTask).Name, 
                        240030
                    },
                    { typeof(ClusterMode.ClusterConfigureNfsTask).Name, 
                        240040
                    },
                    { typeof(ClusterMode.ClusterConfigureIscsiTask).Name, 
                        240050
                    },
                    { typeof(ClusterMode.ClusterConfigureIscsiLifsTask).Name, 
                        240060
                    },
                    { 
                        typeof(ClusterMode.ClusterCifsShareTask).Name,
                        240070
                    },
                    { 
                        typeof(ClusterMode.ClusterNfsExportTask).Name,
                        240080
                    },
                    {
                        typeof(ClusterMode.ClusterIscsiVolumeTask).Name              ,
                        240090
                    },
                    { 
                        typeof(ClusterMode.ClusterCreateDedupScheduleTask).Name,
                        240100
                    },
                    { 
                        typeof(ClusterMode.ClusterWriteProtocolsEmsMessageTask).Name,
                        240110
                    },
                    {
                        typeof(ClusterMode.ClusterWriteSummaryEmsMessageTask).Name,
                        240120
                    },
                    {
                        typeof(ClusterMode.ClusterTestAutoSupportTask).Name          ,
                        240130
                    },
                    {
                        typeof(ClusterMode.ClusterLogFailuresCompletionTask).Name    ,
                        240140
                   }
                   // end of page
                }
            }
        };


        /// <summary>
        /// Both arguments must match the stored keys exactly: the short type name such as
        /// typeof(NetworkConfigurationWizardPage).Name, not a FullName or a page title. The default
        /// string comparer is ordinal and case-sensitive. Example:
        /// GetId("NetworkConfigurationWizardPage", "WaitForRebootTask") returns 110010, and the
        /// same task with "StorageConfigurationWizardPage" returns 120010. With
        /// "ClusterNetworkConfigurationPageView" it throws, because that page's inner dictionary
        /// has no such key.
        /// </summary>
        public static int GetId(string page, string task)
        {
            // A null page makes ContainsKey throw ArgumentNullException before the formatted
            // exception below is reached. An unknown page skips the block and falls through to the
            // throw. Testing membership first, instead of using the indexer directly, sends a
            // missing page and a missing task to the same message rather than to a
            // KeyNotFoundException.
            if (Instance.ContainsKey(page))
            {
                // d refers to the inner dictionary stored in Instance, not a copy, so anything
                // that changes it changes every later lookup for this page.
                var d = Instance[page];
                // Only the tasks registered under this page are found, even if the task has ids
                // under other pages. ClusterTestAutoSupportTask has 220020 under
                // ClusterStoragePoolConfigurationPageView and 240130 under
                // ClusterProtocolsConfigurationPageView, but it fails under
                // ClusterDataNetworkConfigurationPageView. A null task throws
                // ArgumentNullException here.
                if (d.ContainsKey(task))
                {
                    // The id returned for a task depends on the page. ClusterGetDiskCountsTask
                    // gives 210160 under ClusterNetworkConfigurationPageView and 220050 under
                    // ClusterStoragePoolConfigurationPageView.
                    return d[task];
                }
            }
            // Both a missing page and a missing task end here. The exception is the base
            // System.Exception, so catch blocks for KeyNotFoundException or ArgumentException do
            // not catch it. The message names both inputs, for example "Could not find id for
            // page=Foo, task=Bar". A caller that only wants to test whether an id exists must
            // check Instance itself or catch Exception.
            throw new System.Exception(
                string.Format(
                    "Could not find id for page={0}, task={1}",
                    page,
                    task
                )
            );
        }
    }
}
