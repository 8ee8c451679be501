using System.ComponentModel;
using System.Globalization;
using System.Resources;
namespace DataONTAP.SystemSetup {
  #region ResourceStrings Class
  /// <summary>
  /// Static accessors for the wizard's localized texts. Each public method looks up one resource
  /// key, named in Names, for the culture in Culture. Methods that take parameters also fill the
  /// text's numbered placeholders with those values, in argument order.
  /// </summary>
  public class ResourceStrings {
    #region Class fields
    /// <summary>
    /// Holds the single ResourceManager for this class. It stays null until ResourceManager is
    /// first read, and is then reused by every lookup.
    /// </summary>
    private static global::System.Resources.ResourceManager _resourceManager;
    #endregion
    #region Class properties
    /// <summary>
    /// EditorBrowsable Advanced only changes how IntelliSense lists the member; it has no effect at
    /// run time.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    static ResourceManager ResourceManager {
      // The manager is built on first access and cached, so the resource set is not located until
      // the first text is requested.
      get {
        // ReferenceEquals compares to null without calling any equality operator, so the only test
        // is whether the field has been set.
        if(object.ReferenceEquals(_resourceManager, null)) {
          // The base name must match the manifest name of the embedded resource in this assembly.
          // If it differs, every GetString call fails with MissingManifestResourceException and no
          // text is available.
          ResourceManager resourceManager = new ResourceManager(
              "DataONTAP.SystemSetup.Properties.ResourceStrings"
            , typeof(ResourceStrings).Assembly);
          // The new manager is assigned to the field only after it is fully constructed, so later
          // reads never see a half-built instance.
          _resourceManager = resourceManager;
        }
        return _resourceManager;
      }
    }
    /// <summary>
    /// When Culture is null, ResourceManager.GetString looks up the text for the thread's
    /// CurrentUICulture. Setting Culture makes every text use that culture instead, whatever the
    /// thread's culture is. It has no effect on how numbers or dates inside the values are
    /// formatted.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static CultureInfo Culture { get; set; }
    #endregion
    #region General methods
    /// <summary>
    /// This is the shared path for every text that takes values. Methods without values call
    /// ResourceManager.GetString directly, so their texts are returned unformatted and any braces
    /// in them appear literally.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    static string GetResourceString(string key, params string[] tokens) {
      // string.Format throws ArgumentNullException when the key has no text in any culture and
      // GetString returns null. It throws FormatException when the text has a placeholder index at
      // or beyond the number of tokens, or an unescaped brace. Literal braces in these texts must
      // be written as {{ and }}. Extra tokens that the text never references are ignored.
      // Formatting uses the thread's current culture, not Culture.
      return string.Format(
          ResourceManager.GetString(key, Culture)
        , tokens);
    }
    #endregion

    /// <summary>
    /// Resource keys, one per text. Each value is identical to its field name and must match a key
    /// in the resource file exactly, including its spelling, for example CreatedWithSystepSetup or
    /// ConfigureNfsTask_Run_UnableToCongure. Renaming a key in the resource file without changing
    /// the value here makes that text's lookup return null. The fields are static but not readonly,
    /// so assigning one at run time changes which key every later call looks up.
    /// </summary>
    public static class Names {
      public static string AddDisksToRootAggrTask_ConfiguringRootAggregate = "AddDisksToRootAggrTask_ConfiguringRootAggregate";
      public static string AddDisksToRootAggrTask_UnableToConfigureRootAggregate = "AddDisksToRootAggrTask_UnableToConfigureRootAggregate";
      public static string ApplyLicenseTask_ApplyLicense = "ApplyLicenseTask_ApplyLicense";
      public static string ApplyLicenseTask_UnableToLicense = "ApplyLicenseTask_UnableToLicense";
      public static string CheckIfStorageConfigIsSupportedTask_Description = "CheckIfStorageConfigIsSupportedTask_Description";
      public static string CheckPartnerTask_Description = "CheckPartnerTask_Description";
      public static string ClusterAddLicenseKeysTask_Description = "ClusterAddLicenseKeysTask_Description";
      public static string ClusterAddStoragePoolTask_Description = "ClusterAddStoragePoolTask_Description";
      public static string ClusterAssignDisksTask_Description = "ClusterAssignDisksTask_Description";
      public static string ClusterAssignDisksTask_TwoStoragePoolsForOneNode = "ClusterAssignDisksTask_TwoStoragePoolsForOneNode";
      public static string ClusterAssignDisksTask_UnableToCreateAggregate = "ClusterAssignDisksTask_UnableToCreateAggregate";
      public static string ClusterCheckPartnerTask_Description = "ClusterCheckPartnerTask_Description";
      public static string ClusterCifsShareTask_Description = "ClusterCifsShareTask_Description";
      public static string ClusterConfigureCifsTask_CIFSErrorMessage = "ClusterConfigureCifsTask_CIFSErrorMessage";
      public static string ClusterConfigureCifsTask_CIFSRequiresCredentials = "ClusterConfigureCifsTask_CIFSRequiresCredentials";
      public static string ClusterConfigureCifsTask_Description = "ClusterConfigureCifsTask_Description";
      public static string ClusterConfigureDnsTask_Description = "ClusterConfigureDnsTask_Description";
      public static string ClusterConfigureFailoverGroupsTask_ClusterLIFDoesNotExist = "ClusterConfigureFailoverGroupsTask_ClusterLIFDoesNotExist";
      public static string ClusterConfigureFailoverGroupsTask_Description = "ClusterConfigureFailoverGroupsTask_Description";
      public static string ClusterConfigureHaTask_Description = "ClusterConfigureHaTask_Description";
      public static string ClusterConfigureInterfacesTask_CannotProvideClusterInterface = "ClusterConfigureInterfacesTask_CannotProvideClusterInterface";
      public static string ClusterConfigureInterfacesTask_ClusterPortsNotReachable = "ClusterConfigureInterfacesTask_ClusterPortsNotReachable";
      public static string ClusterConfigureInterfacesTask_Description = "ClusterConfigureInterfacesTask_Description";
      public static string ClusterConfigureInterfacesTask_NotEnoughOperationalPorts = "ClusterConfigureInterfacesTask_NotEnoughOperationalPorts";
      public static string ClusterConfigureInterfacesTask_NotEnoughPorts = "ClusterConfigureInterfacesTask_NotEnoughPorts";
      public static string ClusterConfigureInterfacesTask_PortsAreDown = "ClusterConfigureInterfacesTask_PortsAreDown";
      public static string ClusterConfigureInterfacesTask_PortsConfiguredIncorrectly = "ClusterConfigureInterfacesTask_PortsConfiguredIncorrectly";
      public static string ClusterConfigureIscsiLifsTask_Description = "ClusterConfigureIscsiLifsTask_Description";
      public static string ClusterConfigureIscsiLifsTask_InsufficientPortsErrorMessage = "ClusterConfigureIscsiLifsTask_InsufficientPortsErrorMessage";
      public static string ClusterConfigureIscsiTask_Description = "ClusterConfigureIscsiTask_Description";
      public static string ClusterConfigureNfsTask_Description = "ClusterConfigureNfsTask_Description";
      public static string ClusterConfigureVserverDnsTask_Description = "ClusterConfigureVserverDnsTask_Description";
      public static string ClusterCreateAggregatesTask_CreatingAggregate = "ClusterCreateAggregatesTask_CreatingAggregate";
      public static string ClusterCreateAggregatesTask_Description = "ClusterCreateAggregatesTask_Description";
      public static string ClusterCreateAggregatesTask_TwoStoragePoolForSingleNode = "ClusterCreateAggregatesTask_TwoStoragePoolForSingleNode";
      public static string ClusterCreateAggregatesTask_UnableToCreateAggregates = "ClusterCreateAggregatesTask_UnableToCreateAggregates";
      public static string ClusterCreateTask_Description = "ClusterCreateTask_Description";
      public static string ClusterCreateTask_Run_UserCancelled = "ClusterCreateTask_Run_UserCancelled";
      public static string ClusterCreateVserverTask_NoDataAggregateForVserver = "ClusterCreateVserverTask_NoDataAggregateForVserver";
      public static string ClusterDataNetworkConfigurationPage_Title = "ClusterDataNetworkConfigurationPage_Title";
      public static string ClusterDiskCounts_InsufficientDisks = "ClusterDiskCounts_InsufficientDisks";
      public static string ClusterDiskCounts_MultipleAggregates = "ClusterDiskCounts_MultipleAggregates";
      public static string ClusterDiskCounts_MultipleSsdTypes = "ClusterDiskCounts_MultipleSsdTypes";
      public static string ClusterEnableAdminSshTask_Description = "ClusterEnableAdminSshTask_Description";
      public static string ClusterGetDiskCountsTask_Description = "ClusterGetDiskCountsTask_Description";
      public static string ClusterIscsiVolumeTask_Description = "ClusterIscsiVolumeTask_Description";
      public static string ClusterJoinTask_Description = "ClusterJoinTask_Description";
      public static string ClusterJoinTask_Run_NoClusterPort = "ClusterJoinTask_Run_NoClusterPort";
      public static string ClusterJoinTask_Run_UserCancelled = "ClusterJoinTask_Run_UserCancelled";
      public static string ClusterLogFailuresCompletionTask_Description = "ClusterLogFailuresCompletionTask_Description";
      public static string ClusterManagementNetworkingTask_Description = "ClusterManagementNetworkingTask_Description";
      public static string ClusterNetworkConfiguration = "ClusterNetworkConfiguration";
      public static string ClusterNfsExportTask_AddingPolicy = "ClusterNfsExportTask_AddingPolicy";
      public static string ClusterNfsExportTask_AddingPolicyToVolume = "ClusterNfsExportTask_AddingPolicyToVolume";
      public static string ClusterNfsExportTask_CreatedWithSystemSetup = "ClusterNfsExportTask_CreatedWithSystemSetup";
      public static string ClusterNfsExportTask_CreatingExportPolicy = "ClusterNfsExportTask_CreatingExportPolicy";
      public static string ClusterNfsExportTask_CreatingExportRule = "ClusterNfsExportTask_CreatingExportRule";
      public static string ClusterNfsExportTask_CreatingNewVolume = "ClusterNfsExportTask_CreatingNewVolume";
      public static string ClusterNfsExportTask_CreatingRootPolicy = "ClusterNfsExportTask_CreatingRootPolicy";
      public static string ClusterNfsExportTask_CreatingRuleForExportPolicy = "ClusterNfsExportTask_CreatingRuleForExportPolicy";
      public static string ClusterNfsExportTask_Description = "ClusterNfsExportTask_Description";
      public static string ClusterNfsExportTask_QueryExportPolicies = "ClusterNfsExportTask_QueryExportPolicies";
      public static string ClusterNfsExportTask_Warning = "ClusterNfsExportTask_Warning";
      public static string ClusterNodeNameTask_Description = "ClusterNodeNameTask_Description";
      public static string ClusterPingOnTapClusterTask_Description = "ClusterPingOnTapClusterTask_Description";
      public static string ClusterPingOnTapClusterTask_UnableToPing = "ClusterPingOnTapClusterTask_UnableToPing";
      public static string ClusterPingOnTapTask_NotReachable = "ClusterPingOnTapTask_NotReachable";
      public static string ClusterPingOnTapTask_Pinging = "ClusterPingOnTapTask_Pinging";
      public static string ClusterPingOnTapVserverTask_Description = "ClusterPingOnTapVserverTask_Description";
      public static string ClusterPingWindowsClusterTask_Description = "ClusterPingWindowsClusterTask_Description";
      public static string ClusterPingWindowsTask_AddressesInUse = "ClusterPingWindowsTask_AddressesInUse";
      public static string ClusterPingWindowsTask_UnableToPing = "ClusterPingWindowsTask_UnableToPing";
      public static string ClusterPingWindowsVserverTask_Description = "ClusterPingWindowsVserverTask_Description";
      public static string ClusterProtocolsConfigurationPage_NoDataPortConnections = "ClusterProtocolsConfigurationPage_NoDataPortConnections";
      public static string ClusterProtocolsConfigurationPage_Title = "ClusterProtocolsConfigurationPage_Title";
      public static string ClusterQueryDataPortsTask_Description = "ClusterQueryDataPortsTask_Description";
      public static string ClusterQueryStorageInfoTask_Description = "ClusterQueryStorageInfoTask_Description";
      public static string ClusterSetAdminPasswordTask_Description = "ClusterSetAdminPasswordTask_Description";
      public static string ClusterSetAdminPasswordTask_UnableToSetAdminPassword = "ClusterSetAdminPasswordTask_UnableToSetAdminPassword";
      public static string ClusterSetTimeTask_Description = "ClusterSetTimeTask_Description";
      public static string ClusterSetTimeZoneTask_Description = "ClusterSetTimeZoneTask_Description";
      public static string ClusterSetVserverAuthTask_Description = "ClusterSetVserverAuthTask_Description";
      public static string ClusterSortControllersTask_Description = "ClusterSortControllersTask_Description";
      public static string ClusterStoragePoolConfigurationPage_ActiveActive = "ClusterStoragePoolConfigurationPage_ActiveActive";
      public static string ClusterStoragePoolConfigurationPage_ActiveActiveWithFlash = "ClusterStoragePoolConfigurationPage_ActiveActiveWithFlash";
      public static string ClusterStoragePoolConfigurationPage_ActivePassive = "ClusterStoragePoolConfigurationPage_ActivePassive";
      public static string ClusterStoragePoolConfigurationPage_ActivePassiveWithFlash = "ClusterStoragePoolConfigurationPage_ActivePassiveWithFlash";
      public static string ClusterStoragePoolConfigurationPage_ActivePassiveWithoutFlash = "ClusterStoragePoolConfigurationPage_ActivePassiveWithoutFlash";
      public static string ClusterStoragePoolConfigurationPage_AlreadyConfigured = "ClusterStoragePoolConfigurationPage_AlreadyConfigured";
      public static string ClusterStoragePoolConfigurationPage_ConfigureLater = "ClusterStoragePoolConfigurationPage_ConfigureLater";
      public static string ClusterStoragePoolConfigurationPage_DiskInformationIncorrect = "ClusterStoragePoolConfigurationPage_DiskInformationIncorrect";
      public static string ClusterStoragePoolConfigurationPage_DiskLayoutError = "ClusterStoragePoolConfigurationPage_DiskLayoutError";
      public static string ClusterStoragePoolConfigurationPage_DiskLayoutProblems = "ClusterStoragePoolConfigurationPage_DiskLayoutProblems";
      public static string ClusterStoragePoolConfigurationPage_DoNotConfigure = "ClusterStoragePoolConfigurationPage_DoNotConfigure";
      public static string ClusterStoragePoolConfigurationPage_LeavingDisksUnconfigured = "ClusterStoragePoolConfigurationPage_LeavingDisksUnconfigured";
      public static string ClusterStoragePoolConfigurationPage_OnePool = "ClusterStoragePoolConfigurationPage_OnePool";
      public static string ClusterStoragePoolConfigurationPage_SpareDisks = "ClusterStoragePoolConfigurationPage_SpareDisks";
      public static string ClusterStoragePoolConfigurationPage_SpareDisksWithFlash = "ClusterStoragePoolConfigurationPage_SpareDisksWithFlash";
      public static string ClusterStoragePoolConfigurationPage_Standalone = "ClusterStoragePoolConfigurationPage_Standalone";
      public static string ClusterStoragePoolConfigurationPage_StandaloneWithFlash = "ClusterStoragePoolConfigurationPage_StandaloneWithFlash";
      public static string ClusterStoragePoolConfigurationPage_StandaloneWithoutFlash = "ClusterStoragePoolConfigurationPage_StandaloneWithoutFlash";
      public static string ClusterStoragePoolConfigurationPage_Title = "ClusterStoragePoolConfigurationPage_Title";
      public static string ClusterStoragePoolConfigurationPage_TwoPools = "ClusterStoragePoolConfigurationPage_TwoPools";
      public static string ClusterSummary_Disabled = "ClusterSummary_Disabled";
      public static string ClusterSummary_Enabled = "ClusterSummary_Enabled";
      public static string ClusterSummary_Failed = "ClusterSummary_Failed";
      public static string ClusterSummary_NotConfigured = "ClusterSummary_NotConfigured";
      public static string ClusterSupportConfigurationPage_AllNodesLicense = "ClusterSupportConfigurationPage_AllNodesLicense";
      public static string ClusterSupportConfigurationPage_ApplyingLicense = "ClusterSupportConfigurationPage_ApplyingLicense";
      public static string ClusterSupportConfigurationPage_AreYouSure = "ClusterSupportConfigurationPage_AreYouSure";
      public static string ClusterSupportConfigurationPage_AskingOnRemove = "ClusterSupportConfigurationPage_AskingOnRemove";
      public static string ClusterSupportConfigurationPage_DoesNotExpire = "ClusterSupportConfigurationPage_DoesNotExpire";
      public static string ClusterSupportConfigurationPage_DuplicateLicenseKey = "ClusterSupportConfigurationPage_DuplicateLicenseKey";
      public static string ClusterSupportConfigurationPage_DuplicateLicenseKeys = "ClusterSupportConfigurationPage_DuplicateLicenseKeys";
      public static string ClusterSupportConfigurationPage_ExpiresOn = "ClusterSupportConfigurationPage_ExpiresOn";
      public static string ClusterSupportConfigurationPage_InvalidNodeLicense = "ClusterSupportConfigurationPage_InvalidNodeLicense";
      public static string ClusterSupportConfigurationPage_InvalidNodeLicenses = "ClusterSupportConfigurationPage_InvalidNodeLicenses";
      public static string ClusterSupportConfigurationPage_LicenseFailed = "ClusterSupportConfigurationPage_LicenseFailed";
      public static string ClusterSupportConfigurationPage_LicenseTitle = "ClusterSupportConfigurationPage_LicenseTitle";
      public static string ClusterSupportConfigurationPage_LicenseWasApplied = "ClusterSupportConfigurationPage_LicenseWasApplied";
      public static string ClusterSupportConfigurationPage_LicenseWasRemoved = "ClusterSupportConfigurationPage_LicenseWasRemoved";
      public static string ClusterSupportConfigurationPage_LicenseWasRemoved1 = "ClusterSupportConfigurationPage_LicenseWasRemoved1";
      public static string ClusterSupportConfigurationPage_NoClusterLicense = "ClusterSupportConfigurationPage_NoClusterLicense";
      public static string ClusterSupportConfigurationPage_NodeLicense = "ClusterSupportConfigurationPage_NodeLicense";
      public static string ClusterSupportConfigurationPage_RemovingLicense = "ClusterSupportConfigurationPage_RemovingLicense";
      public static string ClusterSupportConfigurationPage_Title = "ClusterSupportConfigurationPage_Title";
      public static string ClusterSupportConfigurationPage_Title7 = "ClusterSupportConfigurationPage_Title7";
      public static string ClusterSupportConfigurationPage_TitleCluster = "ClusterSupportConfigurationPage_TitleCluster";
      public static string ClusterSupportConfigurationPage_UnexpectedErrorOnKey = "ClusterSupportConfigurationPage_UnexpectedErrorOnKey";
      public static string ClusterSupportConfigurationPage_UnexpectedErrorOnLicense = "ClusterSupportConfigurationPage_UnexpectedErrorOnLicense";
      public static string ClusterSupportConfigurationPage_WrongLicenses = "ClusterSupportConfigurationPage_WrongLicenses";
      public static string ClusterValidateCapacityTask_Description = "ClusterValidateCapacityTask_Description";
      public static string ClusterValidateCapacityTask_InsufficientSpace = "ClusterValidateCapacityTask_InsufficientSpace";
      public static string ClusterValidateIscsiAddressesTask_Description = "ClusterValidateIscsiAddressesTask_Description";
      public static string ClusterVserverNetworkingTask_Description = "ClusterVserverNetworkingTask_Description";
      public static string ClusterVserverNetworkingTask_NetworkingInfoMissing = "ClusterVserverNetworkingTask_NetworkingInfoMissing";
      public static string ClusterVserverNetworkingTask_NoConnectedDataPort = "ClusterVserverNetworkingTask_NoConnectedDataPort";
      public static string ClusterWriteDiscoveryEmsMessageTask_Message = "ClusterWriteDiscoveryEmsMessageTask_Message";
      public static string ClusterWriteEmsMessageTask_Description = "ClusterWriteEmsMessageTask_Description";
      public static string CompletedAutoSupport = "CompletedAutoSupport";
      public static string CompletedConfiguration = "CompletedConfiguration";
      public static string CompletedDataNetwork = "CompletedDataNetwork";
      public static string CompletedNetworkConfiguration = "CompletedNetworkConfiguration";
      public static string CompletedProtocolsConfiguration = "CompletedProtocolsConfiguration";
      public static string CompletedStorageConfiguration = "CompletedStorageConfiguration";
      public static string ConfigureCFTask_Description = "ConfigureCFTask_Description";
      public static string ConfigureCifsTask_Description = "ConfigureCifsTask_Description";
      public static string ConfigureCifsTask_UnableToConfigure = "ConfigureCifsTask_UnableToConfigure";
      public static string ConfigureIscsiTask_Description = "ConfigureIscsiTask_Description";
      public static string ConfigureIscsiTask_UnableToConfigure = "ConfigureIscsiTask_UnableToConfigure";
      public static string ConfigureNfsTask_Description = "ConfigureNfsTask_Description";
      public static string ConfigureNfsTask_Run_UnableToCongure = "ConfigureNfsTask_Run_UnableToCongure";
      public static string ConfigurePassiveNodeTask_Description = "ConfigurePassiveNodeTask_Description";
      public static string ConfiguringAutoSupport = "ConfiguringAutoSupport";
      public static string ControllerDiscoveryWizardPage_DiscoverTimeoutMessage = "ControllerDiscoveryWizardPage_DiscoverTimeoutMessage";
      public static string CreateCifsShareTask_Description = "CreateCifsShareTask_Description";
      public static string CreateCifsShareTask_Run_UnableToCreate = "CreateCifsShareTask_Run_UnableToCreate";
      /// <summary>
      /// Both the key and the method use the spelling CreatedWithSystepSetup; the resource file
      /// must use the same spelling for the lookup to succeed.
      /// </summary>
      public static string CreatedWithSystepSetup = "CreatedWithSystepSetup";
      public static string CreateIscsiVolumeTask_Description = "CreateIscsiVolumeTask_Description";
      public static string CreateIscsiVolumeTask_Run_UnableToCreate = "CreateIscsiVolumeTask_Run_UnableToCreate";
      public static string CreateIscsiVolumeTask_Run_UnableToDetermineAggregate = "CreateIscsiVolumeTask_Run_UnableToDetermineAggregate";
      public static string CreateNfsExportTask_Description = "CreateNfsExportTask_Description";
      public static string CreateNfsExportTask_Run_UnableToCreate = "CreateNfsExportTask_Run_UnableToCreate";
      public static string CreateNfsExportTask_Run_UnableToDetermineAggregate = "CreateNfsExportTask_Run_UnableToDetermineAggregate";
      public static string CreatingVserver = "CreatingVserver";
      public static string DeconfigureE0mTask_Description = "DeconfigureE0mTask_Description";
      public static string ErrorConfiguringAutoSupport = "ErrorConfiguringAutoSupport";
      public static string FailoverValidationTask_Description = "FailoverValidationTask_Description";
      public static string FailoverValidationTask_Run_UnableToEnableFailover = "FailoverValidationTask_Run_UnableToEnableFailover";
      public static string GetDataAggrTask_Description = "GetDataAggrTask_Description";
      public static string GetDataAggrTask_InsufficientSpaceMessage = "GetDataAggrTask_InsufficientSpaceMessage";
      public static string GetDataAggrTask_Run_UnableToDetermineAggregate = "GetDataAggrTask_Run_UnableToDetermineAggregate";
      public static string IsNumberRule_IsNotNumber = "IsNumberRule_IsNotNumber";
      public static string LogFailuresCompletionTask_Description = "LogFailuresCompletionTask_Description";
      public static string MinSizeRule_MustBeGreateOrEqual = "MinSizeRule_MustBeGreateOrEqual";
      public static string NetworkConfigurationWizardPage_NotSameSubnet = "NetworkConfigurationWizardPage_NotSameSubnet";
      public static string NetworkConfigurationWizardPage_NotUnique = "NetworkConfigurationWizardPage_NotUnique";
      public static string NoDataPortConnections = "NoDataPortConnections";
      public static string NotEmptyRule_MustNotBeEmpty = "NotEmptyRule_MustNotBeEmpty";
      public static string PasswordDialog_PasswordNotCorrect = "PasswordDialog_PasswordNotCorrect";
      public static string PasswordDialog_Title = "PasswordDialog_Title";
      public static string PasswordHelper_CapsLockOn = "PasswordHelper_CapsLockOn";
      public static string PingWindowsTask_AddressesInUse = "PingWindowsTask_AddressesInUse";
      public static string PingWindowsTask_Description = "PingWindowsTask_Description";
      public static string PingWindowsTask_UnableToPing = "PingWindowsTask_UnableToPing";
      public static string QueryAutoSupportTask_Description = "QueryAutoSupportTask_Description";
      public static string RebootTask_Description = "RebootTask_Description";
      public static string RebootTask_Run_UnableToReboot = "RebootTask_Run_UnableToReboot";
      public static string ResetNetworkConfigurationTask_Description = "ResetNetworkConfigurationTask_Description";
      public static string SetHaModeTask_Description = "SetHaModeTask_Description";
      public static string SetRootPasswordTask_Description = "SetRootPasswordTask_Description";
      public static string SetRootPasswordTask_UnableToSetRootPassword = "SetRootPasswordTask_UnableToSetRootPassword";
      public static string SetRootPasswordTask_UnableToSetRootPasswordNoDetails = "SetRootPasswordTask_UnableToSetRootPasswordNoDetails";
      public static string SetRootVolumeOptionsTask_Description = "SetRootVolumeOptionsTask_Description";
      public static string SetTimeTask_Description = "SetTimeTask_Description";
      public static string SetupSshTask_Description = "SetupSshTask_Description";
      public static string SetupSshTask_UnableToSetupSSH = "SetupSshTask_UnableToSetupSSH";
      public static string SetupSshTask_UnableToSetupSSHNoDetails = "SetupSshTask_UnableToSetupSSHNoDetails";
      public static string SortControllersTask_Description = "SortControllersTask_Description";
      public static string SourceFileTask_Description = "SourceFileTask_Description";
      public static string SourceFileTask_UnableToSourceFile = "SourceFileTask_UnableToSourceFile";
      public static string StorageDisksAlreadyConfigured = "StorageDisksAlreadyConfigured";
      public static string SystemSetupWizard_DoYouWantToCancel = "SystemSetupWizard_DoYouWantToCancel";
      public static string SystemSetupWizard_Title = "SystemSetupWizard_Title";
      public static string TaskRunnerUI_HasErrors = "TaskRunnerUI_HasErrors";
      public static string TaskRunnerUI_HasUnexpectedError = "TaskRunnerUI_HasUnexpectedError";
      public static string TaskRunnerUI_HasWarnings = "TaskRunnerUI_HasWarnings";
      public static string TaskRunnerUI_Question = "TaskRunnerUI_Question";
      public static string TaskRunnerUI_ResultTitleError = "TaskRunnerUI_ResultTitleError";
      public static string TaskRunnerUI_ResultTitleWarning = "TaskRunnerUI_ResultTitleWarning";
      public static string UnableToEnableFailoverException0 = "UnableToEnableFailoverException0";
      public static string UnableToEnableFailoverException1 = "UnableToEnableFailoverException1";
      public static string UpdateFailedDialog_CouldNotOpenLink = "UpdateFailedDialog_CouldNotOpenLink";
      public static string UseThesePorts = "UseThesePorts";
      public static string ValidateNetworkSettingsTask_Description = "ValidateNetworkSettingsTask_Description";
      public static string ValidateNetworkSettingsTask_UnableToReachDNSServer = "ValidateNetworkSettingsTask_UnableToReachDNSServer";
      public static string ValidationErrorsDialog_Default = "ValidationErrorsDialog_Default";
      public static string WaitForLicenseServiceTask_Description = "WaitForLicenseServiceTask_Description";
      public static string WaitForLicenseServiceTask_LicenseServiceNotAvailable = "WaitForLicenseServiceTask_LicenseServiceNotAvailable";
      public static string WaitForRebootTask_Description = "WaitForRebootTask_Description";
      public static string WriteEmsMessageTask_Description = "WriteEmsMessageTask_Description";
      public static string WriteEtcFileTask_UnableToWriteFile = "WriteEtcFileTask_UnableToWriteFile";
      public static string WriteHostsFileTask_Description = "WriteHostsFileTask_Description";
      public static string WriteRcFileTask_Description = "WriteRcFileTask_Description";
      public static string WriteResolvConfTask_Description = "WriteResolvConfTask_Description";
      public static string WrongLettersRule_ContainsWrongCharacter = "WrongLettersRule_ContainsWrongCharacter";
    }

    #region AddDisksToRootAggrTask_ConfiguringRootAggregate
    public static string AddDisksToRootAggrTask_ConfiguringRootAggregate() {
      return ResourceManager.GetString(
          Names.AddDisksToRootAggrTask_ConfiguringRootAggregate
         , Culture);
    }
    #endregion

    #region AddDisksToRootAggrTask_UnableToConfigureRootAggregate
    /// <summary>
    /// Pattern for every method that takes values: each argument is converted with ToString before
    /// formatting, so a null argument throws NullReferenceException before any lookup happens. The
    /// number of parameters is the number of values the text can fill, {0} through {n-1}.
    /// </summary>
    public static string AddDisksToRootAggrTask_UnableToConfigureRootAggregate(object param0) {
      return GetResourceString(
          Names.AddDisksToRootAggrTask_UnableToConfigureRootAggregate
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ApplyLicenseTask_ApplyLicense
    public static string ApplyLicenseTask_ApplyLicense(object param0) {
      return GetResourceString(
          Names.ApplyLicenseTask_ApplyLicense
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ApplyLicenseTask_UnableToLicense
    /// <summary>
    /// param0 fills {0} and param1 fills {1}. Where the two appear in the sentence is decided by
    /// the translated text, not by this method.
    /// </summary>
    public static string ApplyLicenseTask_UnableToLicense(object param0, object param1) {
      return GetResourceString(
          Names.ApplyLicenseTask_UnableToLicense
          , new string[] { 
            param0.ToString(),
            param1.ToString()
           });
    }
    #endregion

    #region CheckIfStorageConfigIsSupportedTask_Description
    public static string CheckIfStorageConfigIsSupportedTask_Description() {
      return ResourceManager.GetString(
          Names.CheckIfStorageConfigIsSupportedTask_Description
         , Culture);
    }
    #endregion

    #region CheckPartnerTask_Description
    public static string CheckPartnerTask_Description() {
      return ResourceManager.GetString(
          Names.CheckPartnerTask_Description
         , Culture);
    }
    #endregion

    #region ClusterAddLicenseKeysTask_Description
    public static string ClusterAddLicenseKeysTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterAddLicenseKeysTask_Description
         , Culture);
    }
    #endregion

    #region ClusterAddStoragePoolTask_Description
    public static string ClusterAddStoragePoolTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterAddStoragePoolTask_Description
         , Culture);
    }
    #endregion

    #region ClusterAssignDisksTask_Description
    public static string ClusterAssignDisksTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterAssignDisksTask_Description
         , Culture);
    }
    #endregion

    #region ClusterAssignDisksTask_TwoStoragePoolsForOneNode
    public static string ClusterAssignDisksTask_TwoStoragePoolsForOneNode() {
      return ResourceManager.GetString(
          Names.ClusterAssignDisksTask_TwoStoragePoolsForOneNode
         , Culture);
    }
    #endregion

    #region ClusterAssignDisksTask_UnableToCreateAggregate
    public static string ClusterAssignDisksTask_UnableToCreateAggregate(object param0) {
      return GetResourceString(
          Names.ClusterAssignDisksTask_UnableToCreateAggregate
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterCheckPartnerTask_Description
    public static string ClusterCheckPartnerTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterCheckPartnerTask_Description
         , Culture);
    }
    #endregion

    #region ClusterCifsShareTask_Description
    public static string ClusterCifsShareTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterCifsShareTask_Description
         , Culture);
    }
    #endregion

    #region ClusterConfigureCifsTask_CIFSErrorMessage
    public static string ClusterConfigureCifsTask_CIFSErrorMessage() {
      return ResourceManager.GetString(
          Names.ClusterConfigureCifsTask_CIFSErrorMessage
         , Culture);
    }
    #endregion

    #region ClusterConfigureCifsTask_CIFSRequiresCredentials
    public static string ClusterConfigureCifsTask_CIFSRequiresCredentials() {
      return ResourceManager.GetString(
          Names.ClusterConfigureCifsTask_CIFSRequiresCredentials
         , Culture);
    }
    #endregion

    #region ClusterConfigureCifsTask_Description
    public static string ClusterConfigureCifsTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterConfigureCifsTask_Description
         , Culture);
    }
    #endregion

    #region ClusterConfigureDnsTask_Description
    public static string ClusterConfigureDnsTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterConfigureDnsTask_Description
         , Culture);
    }
    #endregion

    #region ClusterConfigureFailoverGroupsTask_ClusterLIFDoesNotExist
    public static string ClusterConfigureFailoverGroupsTask_ClusterLIFDoesNotExist(object param0) {
      return GetResourceString(
          Names.ClusterConfigureFailoverGroupsTask_ClusterLIFDoesNotExist
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterConfigureFailoverGroupsTask_Description
    public static string ClusterConfigureFailoverGroupsTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterConfigureFailoverGroupsTask_Description
         , Culture);
    }
    #endregion

    #region ClusterConfigureHaTask_Description
    public static string ClusterConfigureHaTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterConfigureHaTask_Description
         , Culture);
    }
    #endregion

    #region ClusterConfigureInterfacesTask_CannotProvideClusterInterface
    public static string ClusterConfigureInterfacesTask_CannotProvideClusterInterface(object param0) {
      return GetResourceString(
          Names.ClusterConfigureInterfacesTask_CannotProvideClusterInterface
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterConfigureInterfacesTask_ClusterPortsNotReachable
    public static string ClusterConfigureInterfacesTask_ClusterPortsNotReachable() {
      return ResourceManager.GetString(
          Names.ClusterConfigureInterfacesTask_ClusterPortsNotReachable
         , Culture);
    }
    #endregion

    #region ClusterConfigureInterfacesTask_Description
    public static string ClusterConfigureInterfacesTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterConfigureInterfacesTask_Description
         , Culture);
    }
    #endregion

    #region ClusterConfigureInterfacesTask_NotEnoughOperationalPorts
    public static string ClusterConfigureInterfacesTask_NotEnoughOperationalPorts(object param0, object param1) {
      return GetResourceString(
          Names.ClusterConfigureInterfacesTask_NotEnoughOperationalPorts
          , new string[] { 
            param0.ToString(),
            param1.ToString()
           });
    }
    #endregion

    #region ClusterConfigureInterfacesTask_NotEnoughPorts
    public static string ClusterConfigureInterfacesTask_NotEnoughPorts(object param0) {
      return GetResourceString(
          Names.ClusterConfigureInterfacesTask_NotEnoughPorts
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterConfigureInterfacesTask_PortsAreDown
    public static string ClusterConfigureInterfacesTask_PortsAreDown() {
      return ResourceManager.GetString(
          Names.ClusterConfigureInterfacesTask_PortsAreDown
         , Culture);
    }
    #endregion

    #region ClusterConfigureInterfacesTask_PortsConfiguredIncorrectly
    public static string ClusterConfigureInterfacesTask_PortsConfiguredIncorrectly() {
      return ResourceManager.GetString(
          Names.ClusterConfigureInterfacesTask_PortsConfiguredIncorrectly
         , Culture);
    }
    #endregion

    #region ClusterConfigureIscsiLifsTask_Description
    public static string ClusterConfigureIscsiLifsTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterConfigureIscsiLifsTask_Description
         , Culture);
    }
    #endregion

    #region ClusterConfigureIscsiLifsTask_InsufficientPortsErrorMessage
    /// <summary>
    /// Three values, filling {0}, {1} and {2} in argument order. A translation that refers to {3}
    /// would throw FormatException.
    /// </summary>
    public static string ClusterConfigureIscsiLifsTask_InsufficientPortsErrorMessage(object param0, object param1, object param2) {
      return GetResourceString(
          Names.ClusterConfigureIscsiLifsTask_InsufficientPortsErrorMessage
          , new string[] { 
            param0.ToString(),
            param1.ToString(),
            param2.ToString()
           });
    }
    #endregion

    #region ClusterConfigureIscsiTask_Description
    public static string ClusterConfigureIscsiTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterConfigureIscsiTask_Description
         , Culture);
    }
    #endregion

    #region ClusterConfigureNfsTask_Description
    public static string ClusterConfigureNfsTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterConfigureNfsTask_Description
         , Culture);
    }
    #endregion

    #region ClusterConfigureVserverDnsTask_Description
    public static string ClusterConfigureVserverDnsTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterConfigureVserverDnsTask_Description
         , Culture);
    }
    #endregion
    
    #region ClusterCreateAggregatesTask_CreatingAggregate
    public static string ClusterCreateAggregatesTask_CreatingAggregate(object param0) {
      return GetResourceString(
          Names.ClusterCreateAggregatesTask_CreatingAggregate
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterCreateAggregatesTask_Description
    public static string ClusterCreateAggregatesTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterCreateAggregatesTask_Description
         , Culture);
    }
    #endregion

    #region ClusterCreateAggregatesTask_TwoStoragePoolForSingleNode
    public static string ClusterCreateAggregatesTask_TwoStoragePoolForSingleNode() {
      return ResourceManager.GetString(
          Names.ClusterCreateAggregatesTask_TwoStoragePoolForSingleNode
         , Culture);
    }
    #endregion

    #region ClusterCreateAggregatesTask_UnableToCreateAggregates
    public static string ClusterCreateAggregatesTask_UnableToCreateAggregates(object param0) {
      return GetResourceString(
          Names.ClusterCreateAggregatesTask_UnableToCreateAggregates
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterCreateTask_Description
    public static string ClusterCreateTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterCreateTask_Description
         , Culture);
    }
    #endregion

    #region ClusterCreateTask_Run_UserCancelled
    public static string ClusterCreateTask_Run_UserCancelled() {
      return ResourceManager.GetString(
          Names.ClusterCreateTask_Run_UserCancelled
         , Culture);
    }
    #endregion

    #region ClusterCreateVserverTask_NoDataAggregateForVserver
    public static string ClusterCreateVserverTask_NoDataAggregateForVserver(object param0) {
      return GetResourceString(
          Names.ClusterCreateVserverTask_NoDataAggregateForVserver
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterDataNetworkConfigurationPage_Title
    public static string ClusterDataNetworkConfigurationPage_Title() {
      return ResourceManager.GetString(
          Names.ClusterDataNetworkConfigurationPage_Title
         , Culture);
    }
    #endregion

    #region ClusterDiskCounts_InsufficientDisks
    public static string ClusterDiskCounts_InsufficientDisks(object param0, object param1) {
      return GetResourceString(
          Names.ClusterDiskCounts_InsufficientDisks
          , new string[] { 
            param0.ToString(),
            param1.ToString()
           });
    }
    #endregion

    #region ClusterDiskCounts_MultipleAggregates
    public static string ClusterDiskCounts_MultipleAggregates() {
      return ResourceManager.GetString(
          Names.ClusterDiskCounts_MultipleAggregates
         , Culture);
    }
    #endregion

    #region ClusterDiskCounts_MultipleSsdTypes
    public static string ClusterDiskCounts_MultipleSsdTypes() {
      return ResourceManager.GetString(
          Names.ClusterDiskCounts_MultipleSsdTypes
         , Culture);
    }
    #endregion

    #region ClusterEnableAdminSshTask_Description
    public static string ClusterEnableAdminSshTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterEnableAdminSshTask_Description
         , Culture);
    }
    #endregion

    #region ClusterGetDiskCountsTask_Description
    public static string ClusterGetDiskCountsTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterGetDiskCountsTask_Description
         , Culture);
    }
    #endregion

    #region ClusterIscsiVolumeTask_Description
    public static string ClusterIscsiVolumeTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterIscsiVolumeTask_Description
         , Culture);
    }
    #endregion

    #region ClusterJoinTask_Description
    public static string ClusterJoinTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterJoinTask_Description
         , Culture);
    }
    #endregion

    #region ClusterJoinTask_Run_NoClusterPort
    public static string ClusterJoinTask_Run_NoClusterPort(object param0) {
      return GetResourceString(
          Names.ClusterJoinTask_Run_NoClusterPort
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterJoinTask_Run_UserCancelled
    public static string ClusterJoinTask_Run_UserCancelled() {
      return ResourceManager.GetString(
          Names.ClusterJoinTask_Run_UserCancelled
         , Culture);
    }
    #endregion

    #region ClusterLogFailuresCompletionTask_Description
    public static string ClusterLogFailuresCompletionTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterLogFailuresCompletionTask_Description
         , Culture);
    }
    #endregion

    #region ClusterManagementNetworkingTask_Description
    public static string ClusterManagementNetworkingTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterManagementNetworkingTask_Description
         , Culture);
    }
    #endregion
    
    #region ClusterNetworkConfiguration
    public static string ClusterNetworkConfiguration() {
      return ResourceManager.GetString(
          Names.ClusterNetworkConfiguration
         , Culture);
    }
    #endregion

    #region ClusterNfsExportTask_AddingPolicy
    public static string ClusterNfsExportTask_AddingPolicy(object param0) {
      return GetResourceString(
          Names.ClusterNfsExportTask_AddingPolicy
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterNfsExportTask_AddingPolicyToVolume
    public static string ClusterNfsExportTask_AddingPolicyToVolume(object param0, object param1) {
      return GetResourceString(
          Names.ClusterNfsExportTask_AddingPolicyToVolume
          , new string[] { 
            param0.ToString(),
            param1.ToString()
           });
    }
    #endregion

    #region ClusterNfsExportTask_CreatedWithSystemSetup
    public static string ClusterNfsExportTask_CreatedWithSystemSetup() {
      return ResourceManager.GetString(
          Names.ClusterNfsExportTask_CreatedWithSystemSetup
         , Culture);
    }
    #endregion

    #region ClusterNfsExportTask_CreatingExportPolicy
    public static string ClusterNfsExportTask_CreatingExportPolicy(object param0) {
      return GetResourceString(
          Names.ClusterNfsExportTask_CreatingExportPolicy
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterNfsExportTask_CreatingExportRule
    public static string ClusterNfsExportTask_CreatingExportRule(object param0) {
      return GetResourceString(
          Names.ClusterNfsExportTask_CreatingExportRule
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterNfsExportTask_CreatingNewVolume
    /// <summary>
    /// Three values, filling {0} to {2}. Callers must pass them in the order the resource text
    /// expects, because all parameters are plain objects and a swap is not caught at compile time.
    /// </summary>
    public static string ClusterNfsExportTask_CreatingNewVolume(object param0, object param1, object param2) {
      return GetResourceString(
          Names.ClusterNfsExportTask_CreatingNewVolume
          , new string[] { 
            param0.ToString(),
            param1.ToString(),
            param2.ToString()
           });
    }
    #endregion

    #region ClusterNfsExportTask_CreatingRootPolicy
    public static string ClusterNfsExportTask_CreatingRootPolicy(object param0) {
      return GetResourceString(
          Names.ClusterNfsExportTask_CreatingRootPolicy
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion
    
    #region ClusterNfsExportTask_CreatingRuleForExportPolicy
    public static string ClusterNfsExportTask_CreatingRuleForExportPolicy(object param0) {
      return GetResourceString(
          Names.ClusterNfsExportTask_CreatingRuleForExportPolicy
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterNfsExportTask_Description
    public static string ClusterNfsExportTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterNfsExportTask_Description
         , Culture);
    }
    #endregion

    #region ClusterNfsExportTask_QueryExportPolicies
    public static string ClusterNfsExportTask_QueryExportPolicies() {
      return ResourceManager.GetString(
          Names.ClusterNfsExportTask_QueryExportPolicies
         , Culture);
    }
    #endregion

    #region ClusterNfsExportTask_Warning
    /// <summary>
    /// Three values, filling {0} to {2}. Swapped arguments compile without error and only show up
    /// as a wrong sentence.
    /// </summary>
    public static string ClusterNfsExportTask_Warning(object param0, object param1, object param2) {
      return GetResourceString(
          Names.ClusterNfsExportTask_Warning
          , new string[] { 
            param0.ToString(),
            param1.ToString(),
            param2.ToString()
           });
    }
    #endregion

    #region ClusterNodeNameTask_Description
    public static string ClusterNodeNameTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterNodeNameTask_Description
         , Culture);
    }
    #endregion

    #region ClusterPingOnTapClusterTask_Description
    public static string ClusterPingOnTapClusterTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterPingOnTapClusterTask_Description
         , Culture);
    }
    #endregion

    #region ClusterPingOnTapClusterTask_UnableToPing
    public static string ClusterPingOnTapClusterTask_UnableToPing(object param0) {
      return GetResourceString(
          Names.ClusterPingOnTapClusterTask_UnableToPing
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterPingOnTapTask_NotReachable
    /// <summary>
    /// Four values, filling {0} to {3}. This is the widest text in the class, so its resource entry
    /// must not refer to {4} or higher.
    /// </summary>
    public static string ClusterPingOnTapTask_NotReachable(object param0, object param1, object param2, object param3) {
      return GetResourceString(
          Names.ClusterPingOnTapTask_NotReachable
          , new string[] { 
            param0.ToString(),
            param1.ToString(),
            param2.ToString(),
            param3.ToString()
           });
    }
    #endregion

    #region ClusterPingOnTapTask_Pinging
    /// <summary>
    /// Four values, filling {0} to {3}, as in ClusterPingOnTapTask_NotReachable. The two texts are
    /// separate keys, so each translation must keep its own placeholders within that range.
    /// </summary>
    public static string ClusterPingOnTapTask_Pinging(object param0, object param1, object param2, object param3) {
      return GetResourceString(
          Names.ClusterPingOnTapTask_Pinging
          , new string[] { 
            param0.ToString(),
            param1.ToString(),
            param2.ToString(),
            param3.ToString()
           });
    }
    #endregion

    #region ClusterPingOnTapVserverTask_Description
    public static string ClusterPingOnTapVserverTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterPingOnTapVserverTask_Description
         , Culture);
    }
    #endregion

    #region ClusterPingWindowsClusterTask_Description
    public static string ClusterPingWindowsClusterTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterPingWindowsClusterTask_Description
         , Culture);
    }
    #endregion

    #region ClusterPingWindowsTask_AddressesInUse
    public static string ClusterPingWindowsTask_AddressesInUse(object param0) {
      return GetResourceString(
          Names.ClusterPingWindowsTask_AddressesInUse
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterPingWindowsTask_UnableToPing
    public static string ClusterPingWindowsTask_UnableToPing(object param0) {
      return GetResourceString(
          Names.ClusterPingWindowsTask_UnableToPing
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterPingWindowsVserverTask_Description
    public static string ClusterPingWindowsVserverTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterPingWindowsVserverTask_Description
         , Culture);
    }
    #endregion

    #region ClusterProtocolsConfigurationPage_NoDataPortConnections
    public static string ClusterProtocolsConfigurationPage_NoDataPortConnections() {
      return ResourceManager.GetString(
          Names.ClusterProtocolsConfigurationPage_NoDataPortConnections
         , Culture);
    }
    #endregion

    #region ClusterProtocolsConfigurationPage_Title
    public static string ClusterProtocolsConfigurationPage_Title() {
      return ResourceManager.GetString(
          Names.ClusterProtocolsConfigurationPage_Title
         , Culture);
    }
    #endregion

    #region ClusterQueryDataPortsTask_Description
    public static string ClusterQueryDataPortsTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterQueryDataPortsTask_Description
         , Culture);
    }
    #endregion

    #region ClusterQueryStorageInfoTask_Description
    public static string ClusterQueryStorageInfoTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterQueryStorageInfoTask_Description
         , Culture);
    }
    #endregion

    #region ClusterSetAdminPasswordTask_Description
    public static string ClusterSetAdminPasswordTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterSetAdminPasswordTask_Description
         , Culture);
    }
    #endregion

    #region ClusterSetAdminPasswordTask_UnableToSetAdminPassword
    public static string ClusterSetAdminPasswordTask_UnableToSetAdminPassword(object param0, object param1) {
      return GetResourceString(
          Names.ClusterSetAdminPasswordTask_UnableToSetAdminPassword
          , new string[] { 
            param0.ToString(),
            param1.ToString()
           });
    }
    #endregion

    #region ClusterSetTimeTask_Description
    public static string ClusterSetTimeTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterSetTimeTask_Description
         , Culture);
    }
    #endregion

    #region ClusterSetTimeZoneTask_Description
    public static string ClusterSetTimeZoneTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterSetTimeZoneTask_Description
         , Culture);
    }
    #endregion

    #region ClusterSetVserverAuthTask_Description
    public static string ClusterSetVserverAuthTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterSetVserverAuthTask_Description
         , Culture);
    }
    #endregion

    #region ClusterSortControllersTask_Description
    public static string ClusterSortControllersTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterSortControllersTask_Description
         , Culture);
    }
    #endregion
    
    #region ClusterStoragePoolConfigurationPage_ActiveActive
    public static string ClusterStoragePoolConfigurationPage_ActiveActive() {
      return ResourceManager.GetString(
          Names.ClusterStoragePoolConfigurationPage_ActiveActive
         , Culture);
    }
    #endregion

    #region ClusterStoragePoolConfigurationPage_ActiveActiveWithFlash
    public static string ClusterStoragePoolConfigurationPage_ActiveActiveWithFlash() {
      return ResourceManager.GetString(
          Names.ClusterStoragePoolConfigurationPage_ActiveActiveWithFlash
         , Culture);
    }
    #endregion

    #region ClusterStoragePoolConfigurationPage_ActivePassive
    public static string ClusterStoragePoolConfigurationPage_ActivePassive() {
      return ResourceManager.GetString(
          Names.ClusterStoragePoolConfigurationPage_ActivePassive
         , Culture);
    }
    #endregion

    #region ClusterStoragePoolConfigurationPage_ActivePassiveWithFlash
    public static string ClusterStoragePoolConfigurationPage_ActivePassiveWithFlash() {
      return ResourceManager.GetString(
          Names.ClusterStoragePoolConfigurationPage_ActivePassiveWithFlash
         , Culture);
    }
    #endregion

    #region ClusterStoragePoolConfigurationPage_ActivePassiveWithoutFlash
    public static string ClusterStoragePoolConfigurationPage_ActivePassiveWithoutFlash() {
      return ResourceManager.GetString(
          Names.ClusterStoragePoolConfigurationPage_ActivePassiveWithoutFlash
         , Culture);
    }
    #endregion

    #region ClusterStoragePoolConfigurationPage_AlreadyConfigured
    public static string ClusterStoragePoolConfigurationPage_AlreadyConfigured() {
      return ResourceManager.GetString(
          Names.ClusterStoragePoolConfigurationPage_AlreadyConfigured
         , Culture);
    }
    #endregion

    #region ClusterStoragePoolConfigurationPage_ConfigureLater
    public static string ClusterStoragePoolConfigurationPage_ConfigureLater() {
      return ResourceManager.GetString(
          Names.ClusterStoragePoolConfigurationPage_ConfigureLater
         , Culture);
    }
    #endregion

    #region ClusterStoragePoolConfigurationPage_DiskInformationIncorrect
    /// <summary>
    /// The single value is converted with ToString in the thread's culture before it is inserted as
    /// {0}.
    /// </summary>
    public static string ClusterStoragePoolConfigurationPage_DiskInformationIncorrect(object param0) {
      return GetResourceString(
          Names.ClusterStoragePoolConfigurationPage_DiskInformationIncorrect
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterStoragePoolConfigurationPage_DiskLayoutError
    public static string ClusterStoragePoolConfigurationPage_DiskLayoutError(object param0) {
      return GetResourceString(
          Names.ClusterStoragePoolConfigurationPage_DiskLayoutError
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterStoragePoolConfigurationPage_DiskLayoutProblems
    public static string ClusterStoragePoolConfigurationPage_DiskLayoutProblems(object param0) {
      return GetResourceString(
          Names.ClusterStoragePoolConfigurationPage_DiskLayoutProblems
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterStoragePoolConfigurationPage_DoNotConfigure
    public static string ClusterStoragePoolConfigurationPage_DoNotConfigure() {
      return ResourceManager.GetString(
          Names.ClusterStoragePoolConfigurationPage_DoNotConfigure
         , Culture);
    }
    #endregion

    #region ClusterStoragePoolConfigurationPage_LeavingDisksUnconfigured
    public static string ClusterStoragePoolConfigurationPage_LeavingDisksUnconfigured() {
      return ResourceManager.GetString(
          Names.ClusterStoragePoolConfigurationPage_LeavingDisksUnconfigured
         , Culture);
    }
    #endregion

    #region ClusterStoragePoolConfigurationPage_OnePool
    public static string ClusterStoragePoolConfigurationPage_OnePool() {
      return ResourceManager.GetString(
          Names.ClusterStoragePoolConfigurationPage_OnePool
         , Culture);
    }
    #endregion

    #region ClusterStoragePoolConfigurationPage_SpareDisks
    public static string ClusterStoragePoolConfigurationPage_SpareDisks(object param0) {
      return GetResourceString(
          Names.ClusterStoragePoolConfigurationPage_SpareDisks
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterStoragePoolConfigurationPage_SpareDisksWithFlash
    /// <summary>
    /// Unlike ClusterStoragePoolConfigurationPage_SpareDisks, which fills only {0}, this text takes
    /// two values, {0} and {1}.
    /// </summary>
    public static string ClusterStoragePoolConfigurationPage_SpareDisksWithFlash(object param0, object param1) {
      return GetResourceString(
          Names.ClusterStoragePoolConfigurationPage_SpareDisksWithFlash
          , new string[] { 
            param0.ToString(),
            param1.ToString()
           });
    }
    #endregion

    #region ClusterStoragePoolConfigurationPage_Standalone
    public static string ClusterStoragePoolConfigurationPage_Standalone() {
      return ResourceManager.GetString(
          Names.ClusterStoragePoolConfigurationPage_Standalone
         , Culture);
    }
    #endregion

    #region ClusterStoragePoolConfigurationPage_StandaloneWithFlash
    public static string ClusterStoragePoolConfigurationPage_StandaloneWithFlash() {
      return ResourceManager.GetString(
          Names.ClusterStoragePoolConfigurationPage_StandaloneWithFlash
         , Culture);
    }
    #endregion

    #region ClusterStoragePoolConfigurationPage_StandaloneWithoutFlash
    public static string ClusterStoragePoolConfigurationPage_StandaloneWithoutFlash() {
      return ResourceManager.GetString(
          Names.ClusterStoragePoolConfigurationPage_StandaloneWithoutFlash
         , Culture);
    }
    #endregion

    #region ClusterStoragePoolConfigurationPage_Title
    public static string ClusterStoragePoolConfigurationPage_Title() {
      return ResourceManager.GetString(
          Names.ClusterStoragePoolConfigurationPage_Title
         , Culture);
    }
    #endregion

    #region ClusterStoragePoolConfigurationPage_TwoPools
    public static string ClusterStoragePoolConfigurationPage_TwoPools() {
      return ResourceManager.GetString(
          Names.ClusterStoragePoolConfigurationPage_TwoPools
         , Culture);
    }
    #endregion

    #region ClusterSummary_Disabled
    public static string ClusterSummary_Disabled() {
      return ResourceManager.GetString(
          Names.ClusterSummary_Disabled
         , Culture);
    }
    #endregion

    #region ClusterSummary_Enabled
    public static string ClusterSummary_Enabled() {
      return ResourceManager.GetString(
          Names.ClusterSummary_Enabled
         , Culture);
    }
    #endregion

    #region ClusterSummary_Failed
    public static string ClusterSummary_Failed() {
      return ResourceManager.GetString(
          Names.ClusterSummary_Failed
         , Culture);
    }
    #endregion

    #region ClusterSummary_NotConfigured
    public static string ClusterSummary_NotConfigured() {
      return ResourceManager.GetString(
          Names.ClusterSummary_NotConfigured
         , Culture);
    }
    #endregion

    #region ClusterSupportConfigurationPage_AllNodesLicense
    public static string ClusterSupportConfigurationPage_AllNodesLicense() {
      return ResourceManager.GetString(
          Names.ClusterSupportConfigurationPage_AllNodesLicense
         , Culture);
    }
    #endregion

    #region ClusterSupportConfigurationPage_ApplyingLicense
    public static string ClusterSupportConfigurationPage_ApplyingLicense() {
      return ResourceManager.GetString(
          Names.ClusterSupportConfigurationPage_ApplyingLicense
         , Culture);
    }
    #endregion

    #region ClusterSupportConfigurationPage_AreYouSure
    public static string ClusterSupportConfigurationPage_AreYouSure() {
      return ResourceManager.GetString(
          Names.ClusterSupportConfigurationPage_AreYouSure
         , Culture);
    }
    #endregion

    #region ClusterSupportConfigurationPage_AskingOnRemove
    public static string ClusterSupportConfigurationPage_AskingOnRemove(object param0) {
      return GetResourceString(
          Names.ClusterSupportConfigurationPage_AskingOnRemove
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterSupportConfigurationPage_DoesNotExpire
    public static string ClusterSupportConfigurationPage_DoesNotExpire() {
      return ResourceManager.GetString(
          Names.ClusterSupportConfigurationPage_DoesNotExpire
         , Culture);
    }
    #endregion

    #region ClusterSupportConfigurationPage_DuplicateLicenseKey
    public static string ClusterSupportConfigurationPage_DuplicateLicenseKey(object param0) {
      return GetResourceString(
          Names.ClusterSupportConfigurationPage_DuplicateLicenseKey
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterSupportConfigurationPage_DuplicateLicenseKeys
    public static string ClusterSupportConfigurationPage_DuplicateLicenseKeys(object param0) {
      return GetResourceString(
          Names.ClusterSupportConfigurationPage_DuplicateLicenseKeys
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterSupportConfigurationPage_ExpiresOn
    /// <summary>
    /// A date or number passed here is converted with its own ToString, which uses the thread's
    /// current culture, before insertion; Culture does not affect that conversion.
    /// </summary>
    public static string ClusterSupportConfigurationPage_ExpiresOn(object param0) {
      return GetResourceString(
          Names.ClusterSupportConfigurationPage_ExpiresOn
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterSupportConfigurationPage_InvalidNodeLicense
    public static string ClusterSupportConfigurationPage_InvalidNodeLicense() {
      return ResourceManager.GetString(
          Names.ClusterSupportConfigurationPage_InvalidNodeLicense
         , Culture);
    }
    #endregion

    #region ClusterSupportConfigurationPage_InvalidNodeLicenses
    public static string ClusterSupportConfigurationPage_InvalidNodeLicenses(object param0) {
      return GetResourceString(
          Names.ClusterSupportConfigurationPage_InvalidNodeLicenses
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterSupportConfigurationPage_LicenseFailed
    public static string ClusterSupportConfigurationPage_LicenseFailed(object param0, object param1) {
      return GetResourceString(
          Names.ClusterSupportConfigurationPage_LicenseFailed
          , new string[] { 
            param0.ToString(),
            param1.ToString()
           });
    }
    #endregion

    #region ClusterSupportConfigurationPage_LicenseTitle
    public static string ClusterSupportConfigurationPage_LicenseTitle() {
      return ResourceManager.GetString(
          Names.ClusterSupportConfigurationPage_LicenseTitle
         , Culture);
    }
    #endregion

    #region ClusterSupportConfigurationPage_LicenseWasApplied
    public static string ClusterSupportConfigurationPage_LicenseWasApplied(object param0) {
      return GetResourceString(
          Names.ClusterSupportConfigurationPage_LicenseWasApplied
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterSupportConfigurationPage_LicenseWasRemoved
    public static string ClusterSupportConfigurationPage_LicenseWasRemoved(object param0) {
      return GetResourceString(
          Names.ClusterSupportConfigurationPage_LicenseWasRemoved
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterSupportConfigurationPage_LicenseWasRemoved1
    /// <summary>
    /// This is a separate key from ClusterSupportConfigurationPage_LicenseWasRemoved and takes two
    /// values, {0} and {1}, where that one takes only {0}.
    /// </summary>
    public static string ClusterSupportConfigurationPage_LicenseWasRemoved1(object param0, object param1) {
      return GetResourceString(
          Names.ClusterSupportConfigurationPage_LicenseWasRemoved1
          , new string[] { 
            param0.ToString(),
            param1.ToString()
           });
    }
    #endregion

    #region ClusterSupportConfigurationPage_NoClusterLicense
    public static string ClusterSupportConfigurationPage_NoClusterLicense() {
      return ResourceManager.GetString(
          Names.ClusterSupportConfigurationPage_NoClusterLicense
         , Culture);
    }
    #endregion

    #region ClusterSupportConfigurationPage_NodeLicense
    public static string ClusterSupportConfigurationPage_NodeLicense(object param0, object param1) {
      return GetResourceString(
          Names.ClusterSupportConfigurationPage_NodeLicense
          , new string[] { 
            param0.ToString(),
            param1.ToString()
           });
    }
    #endregion

    #region ClusterSupportConfigurationPage_RemovingLicense
    public static string ClusterSupportConfigurationPage_RemovingLicense() {
      return ResourceManager.GetString(
          Names.ClusterSupportConfigurationPage_RemovingLicense
         , Culture);
    }
    #endregion

    #region ClusterSupportConfigurationPage_Title
    public static string ClusterSupportConfigurationPage_Title() {
      return ResourceManager.GetString(
          Names.ClusterSupportConfigurationPage_Title
         , Culture);
    }
    #endregion

    #region ClusterSupportConfigurationPage_Title7
    public static string ClusterSupportConfigurationPage_Title7() {
      return ResourceManager.GetString(
          Names.ClusterSupportConfigurationPage_Title7
         , Culture);
    }
    #endregion

    #region ClusterSupportConfigurationPage_TitleCluster
    public static string ClusterSupportConfigurationPage_TitleCluster() {
      return ResourceManager.GetString(
          Names.ClusterSupportConfigurationPage_TitleCluster
         , Culture);
    }
    #endregion

    #region ClusterSupportConfigurationPage_UnexpectedErrorOnKey
    public static string ClusterSupportConfigurationPage_UnexpectedErrorOnKey(object param0) {
      return GetResourceString(
          Names.ClusterSupportConfigurationPage_UnexpectedErrorOnKey
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterSupportConfigurationPage_UnexpectedErrorOnLicense
    public static string ClusterSupportConfigurationPage_UnexpectedErrorOnLicense(object param0) {
      return GetResourceString(
          Names.ClusterSupportConfigurationPage_UnexpectedErrorOnLicense
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterSupportConfigurationPage_WrongLicenses
    public static string ClusterSupportConfigurationPage_WrongLicenses() {
      return ResourceManager.GetString(
          Names.ClusterSupportConfigurationPage_WrongLicenses
         , Culture);
    }
    #endregion

    #region ClusterValidateCapacityTask_Description
    public static string ClusterValidateCapacityTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterValidateCapacityTask_Description
         , Culture);
    }
    #endregion

    #region ClusterValidateCapacityTask_InsufficientSpace
    public static string ClusterValidateCapacityTask_InsufficientSpace(object param0) {
      return GetResourceString(
          Names.ClusterValidateCapacityTask_InsufficientSpace
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterValidateIscsiAddressesTask_Description
    public static string ClusterValidateIscsiAddressesTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterValidateIscsiAddressesTask_Description
         , Culture);
    }
    #endregion

    #region ClusterVserverNetworkingTask_Description
    public static string ClusterVserverNetworkingTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterVserverNetworkingTask_Description
         , Culture);
    }
    #endregion

    #region ClusterVserverNetworkingTask_NetworkingInfoMissing
    public static string ClusterVserverNetworkingTask_NetworkingInfoMissing() {
      return ResourceManager.GetString(
          Names.ClusterVserverNetworkingTask_NetworkingInfoMissing
         , Culture);
    }
    #endregion

    #region ClusterVserverNetworkingTask_NoConnectedDataPort
    public static string ClusterVserverNetworkingTask_NoConnectedDataPort(object param0) {
      return GetResourceString(
          Names.ClusterVserverNetworkingTask_NoConnectedDataPort
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ClusterWriteDiscoveryEmsMessageTask_Message
    public static string ClusterWriteDiscoveryEmsMessageTask_Message() {
      return ResourceManager.GetString(
          Names.ClusterWriteDiscoveryEmsMessageTask_Message
         , Culture);
    }
    #endregion

    #region ClusterWriteEmsMessageTask_Description
    public static string ClusterWriteEmsMessageTask_Description() {
      return ResourceManager.GetString(
          Names.ClusterWriteEmsMessageTask_Description
         , Culture);
    }
    #endregion

    #region CompletedAutoSupport
    public static string CompletedAutoSupport() {
      return ResourceManager.GetString(
          Names.CompletedAutoSupport
         , Culture);
    }
    #endregion

    #region CompletedConfiguration
    public static string CompletedConfiguration() {
      return ResourceManager.GetString(
          Names.CompletedConfiguration
         , Culture);
    }
    #endregion

    #region CompletedDataNetwork
    public static string CompletedDataNetwork() {
      return ResourceManager.GetString(
          Names.CompletedDataNetwork
         , Culture);
    }
    #endregion

    #region CompletedNetworkConfiguration
    public static string CompletedNetworkConfiguration() {
      return ResourceManager.GetString(
          Names.CompletedNetworkConfiguration
         , Culture);
    }
    #endregion

    #region CompletedProtocolsConfiguration
    public static string CompletedProtocolsConfiguration() {
      return ResourceManager.GetString(
          Names.CompletedProtocolsConfiguration
         , Culture);
    }
    #endregion

    #region CompletedStorageConfiguration
    /// <summary>
    /// Unlike the other Completed… texts, this one takes a value, so its resource text may contain
    /// {0} and its braces must be escaped.
    /// </summary>
    public static string CompletedStorageConfiguration(object param0) {
      return GetResourceString(
          Names.CompletedStorageConfiguration
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion
    
    #region ConfigureCFTask_Description
    public static string ConfigureCFTask_Description() {
      return ResourceManager.GetString(
          Names.ConfigureCFTask_Description
         , Culture);
    }
    #endregion

    #region ConfigureCifsTask_Description
    public static string ConfigureCifsTask_Description() {
      return ResourceManager.GetString(
          Names.ConfigureCifsTask_Description
         , Culture);
    }
    #endregion

    #region ConfigureCifsTask_UnableToConfigure
    public static string ConfigureCifsTask_UnableToConfigure(object param0, object param1) {
      return GetResourceString(
          Names.ConfigureCifsTask_UnableToConfigure
          , new string[] { 
            param0.ToString(),
            param1.ToString()
           });
    }
    #endregion

    #region ConfigureIscsiTask_Description
    public static string ConfigureIscsiTask_Description() {
      return ResourceManager.GetString(
          Names.ConfigureIscsiTask_Description
         , Culture);
    }
    #endregion

    #region ConfigureIscsiTask_UnableToConfigure
    public static string ConfigureIscsiTask_UnableToConfigure(object param0, object param1) {
      return GetResourceString(
          Names.ConfigureIscsiTask_UnableToConfigure
          , new string[] { 
            param0.ToString(),
            param1.ToString()
           });
    }
    #endregion
    
    #region ConfigureNfsTask_Description
    public static string ConfigureNfsTask_Description() {
      return ResourceManager.GetString(
          Names.ConfigureNfsTask_Description
         , Culture);
    }
    #endregion

    #region ConfigureNfsTask_Run_UnableToCongure
    public static string ConfigureNfsTask_Run_UnableToCongure(object param0, object param1) {
      return GetResourceString(
          Names.ConfigureNfsTask_Run_UnableToCongure
          , new string[] { 
            param0.ToString(),
            param1.ToString()
           });
    }
    #endregion
    
    #region ConfigurePassiveNodeTask_Description
    public static string ConfigurePassiveNodeTask_Description() {
      return ResourceManager.GetString(
          Names.ConfigurePassiveNodeTask_Description
         , Culture);
    }
    #endregion
    
    #region ConfiguringAutoSupport
    public static string ConfiguringAutoSupport() {
      return ResourceManager.GetString(
          Names.ConfiguringAutoSupport
         , Culture);
    }
    #endregion

    #region ControllerDiscoveryWizardPage_DiscoverTimeoutMessage
    public static string ControllerDiscoveryWizardPage_DiscoverTimeoutMessage() {
      return ResourceManager.GetString(
          Names.ControllerDiscoveryWizardPage_DiscoverTimeoutMessage
         , Culture);
    }
    #endregion

    #region CreateCifsShareTask_Description
    public static string CreateCifsShareTask_Description() {
      return ResourceManager.GetString(
          Names.CreateCifsShareTask_Description
         , Culture);
    }
    #endregion

    #region CreateCifsShareTask_Run_UnableToCreate
    public static string CreateCifsShareTask_Run_UnableToCreate(object param0, object param1) {
      return GetResourceString(
          Names.CreateCifsShareTask_Run_UnableToCreate
          , new string[] { 
            param0.ToString(),
            param1.ToString()
           });
    }
    #endregion
    
    #region CreatedWithSystepSetup
    public static string CreatedWithSystepSetup() {
      return ResourceManager.GetString(
          Names.CreatedWithSystepSetup
         , Culture);
    }
    #endregion

    #region CreateIscsiVolumeTask_Description
    public static string CreateIscsiVolumeTask_Description() {
      return ResourceManager.GetString(
          Names.CreateIscsiVolumeTask_Description
         , Culture);
    }
    #endregion

    #region CreateIscsiVolumeTask_Run_UnableToCreate
    public static string CreateIscsiVolumeTask_Run_UnableToCreate(object param0, object param1) {
      return GetResourceString(
          Names.CreateIscsiVolumeTask_Run_UnableToCreate
          , new string[] { 
            param0.ToString(),
            param1.ToString()
           });
    }
    #endregion

    #region CreateIscsiVolumeTask_Run_UnableToDetermineAggregate
    public static string CreateIscsiVolumeTask_Run_UnableToDetermineAggregate(object param0) {
      return GetResourceString(
          Names.CreateIscsiVolumeTask_Run_UnableToDetermineAggregate
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion
    
    #region CreateNfsExportTask_Description
    public static string CreateNfsExportTask_Description() {
      return ResourceManager.GetString(
          Names.CreateNfsExportTask_Description
         , Culture);
    }
    #endregion

    #region CreateNfsExportTask_Run_UnableToCreate
    public static string CreateNfsExportTask_Run_UnableToCreate(object param0, object param1) {
      return GetResourceString(
          Names.CreateNfsExportTask_Run_UnableToCreate
          , new string[] { 
            param0.ToString(),
            param1.ToString()
           });
    }
    #endregion

    #region CreateNfsExportTask_Run_UnableToDetermineAggregate
    public static string CreateNfsExportTask_Run_UnableToDetermineAggregate(object param0) {
      return GetResourceString(
          Names.CreateNfsExportTask_Run_UnableToDetermineAggregate
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion
    
    #region CreatingVserver
    public static string CreatingVserver() {
      return ResourceManager.GetString(
          Names.CreatingVserver
         , Culture);
    }
    #endregion

    #region DeconfigureE0mTask_Description
    public static string DeconfigureE0mTask_Description() {
      return ResourceManager.GetString(
          Names.DeconfigureE0mTask_Description
         , Culture);
    }
    #endregion

    #region ErrorConfiguringAutoSupport
    public static string ErrorConfiguringAutoSupport(object param0, object param1) {
      return GetResourceString(
          Names.ErrorConfiguringAutoSupport
          , new string[] { 
            param0.ToString(),
            param1.ToString()
           });
    }
    #endregion

    #region FailoverValidationTask_Description
    public static string FailoverValidationTask_Description() {
      return ResourceManager.GetString(
          Names.FailoverValidationTask_Description
         , Culture);
    }
    #endregion

    #region FailoverValidationTask_Run_UnableToEnableFailover
    public static string FailoverValidationTask_Run_UnableToEnableFailover(object param0, object param1) {
      return GetResourceString(
          Names.FailoverValidationTask_Run_UnableToEnableFailover
          , new string[] { 
            param0.ToString(),
            param1.ToString()
           });
    }
    #endregion

    #region GetDataAggrTask_Description
    public static string GetDataAggrTask_Description() {
      return ResourceManager.GetString(
          Names.GetDataAggrTask_Description
         , Culture);
    }
    #endregion

    #region GetDataAggrTask_InsufficientSpaceMessage
    public static string GetDataAggrTask_InsufficientSpaceMessage(object param0, object param1, object param2) {
      return GetResourceString(
          Names.GetDataAggrTask_InsufficientSpaceMessage
          , new string[] { 
            param0.ToString(),
            param1.ToString(),
            param2.ToString()
           });
    }
    #endregion

    #region GetDataAggrTask_Run_UnableToDetermineAggregate
    public static string GetDataAggrTask_Run_UnableToDetermineAggregate(object param0) {
      return GetResourceString(
          Names.GetDataAggrTask_Run_UnableToDetermineAggregate
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion
    
    #region IsNumberRule_IsNotNumber
    public static string IsNumberRule_IsNotNumber() {
      return ResourceManager.GetString(
          Names.IsNumberRule_IsNotNumber
         , Culture);
    }
    #endregion

    #region LogFailuresCompletionTask_Description
    public static string LogFailuresCompletionTask_Description() {
      return ResourceManager.GetString(
          Names.LogFailuresCompletionTask_Description
         , Culture);
    }
    #endregion

    #region MinSizeRule_MustBeGreateOrEqual
    public static string MinSizeRule_MustBeGreateOrEqual(object param0) {
      return GetResourceString(
          Names.MinSizeRule_MustBeGreateOrEqual
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion
    
    #region NetworkConfigurationWizardPage_NotSameSubnet
    public static string NetworkConfigurationWizardPage_NotSameSubnet() {
      return ResourceManager.GetString(
          Names.NetworkConfigurationWizardPage_NotSameSubnet
         , Culture);
    }
    #endregion

    #region NetworkConfigurationWizardPage_NotUnique
    public static string NetworkConfigurationWizardPage_NotUnique() {
      return ResourceManager.GetString(
          Names.NetworkConfigurationWizardPage_NotUnique
         , Culture);
    }
    #endregion

    #region NoDataPortConnections
    public static string NoDataPortConnections() {
      return ResourceManager.GetString(
          Names.NoDataPortConnections
         , Culture);
    }
    #endregion
    
    #region NotEmptyRule_MustNotBeEmpty
    public static string NotEmptyRule_MustNotBeEmpty() {
      return ResourceManager.GetString(
          Names.NotEmptyRule_MustNotBeEmpty
         , Culture);
    }
    #endregion

    #region PasswordDialog_PasswordNotCorrect
    public static string PasswordDialog_PasswordNotCorrect() {
      return ResourceManager.GetString(
          Names.PasswordDialog_PasswordNotCorrect
         , Culture);
    }
    #endregion

    #region PasswordDialog_Title
    public static string PasswordDialog_Title() {
      return ResourceManager.GetString(
          Names.PasswordDialog_Title
         , Culture);
    }
    #endregion

    #region PasswordHelper_CapsLockOn
    public static string PasswordHelper_CapsLockOn() {
      return ResourceManager.GetString(
          Names.PasswordHelper_CapsLockOn
         , Culture);
    }
    #endregion
    
    #region PingWindowsTask_AddressesInUse
    public static string PingWindowsTask_AddressesInUse(object param0) {
      return GetResourceString(
          Names.PingWindowsTask_AddressesInUse
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region PingWindowsTask_Description
    public static string PingWindowsTask_Description() {
      return ResourceManager.GetString(
          Names.PingWindowsTask_Description
         , Culture);
    }
    #endregion

    #region PingWindowsTask_UnableToPing
    public static string PingWindowsTask_UnableToPing(object param0) {
      return GetResourceString(
          Names.PingWindowsTask_UnableToPing
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion
    
    #region QueryAutoSupportTask_Description
    public static string QueryAutoSupportTask_Description() {
      return ResourceManager.GetString(
          Names.QueryAutoSupportTask_Description
         , Culture);
    }
    #endregion

    #region RebootTask_Description
    public static string RebootTask_Description() {
      return ResourceManager.GetString(
          Names.RebootTask_Description
         , Culture);
    }
    #endregion
  
    #region RebootTask_Run_UnableToReboot
    public static string RebootTask_Run_UnableToReboot(object param0) {
      return GetResourceString(
          Names.RebootTask_Run_UnableToReboot
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion
    
    #region ResetNetworkConfigurationTask_Description
    public static string ResetNetworkConfigurationTask_Description() {
      return ResourceManager.GetString(
          Names.ResetNetworkConfigurationTask_Description
         , Culture);
    }
    #endregion
    
    #region SetHaModeTask_Description
    public static string SetHaModeTask_Description() {
      return ResourceManager.GetString(
          Names.SetHaModeTask_Description
         , Culture);
    }
    #endregion
    
    #region SetRootPasswordTask_Description
    public static string SetRootPasswordTask_Description() {
      return ResourceManager.GetString(
          Names.SetRootPasswordTask_Description
         , Culture);
    }
    #endregion

    #region SetRootPasswordTask_UnableToSetRootPassword
    /// <summary>
    /// Two-value form, filling {0} and {1}. The NoDetails variant below takes only {0}, so the two
    /// resource texts must not share placeholders beyond {0}.
    /// </summary>
    public static string SetRootPasswordTask_UnableToSetRootPassword(object param0, object param1) {
      return GetResourceString(
          Names.SetRootPasswordTask_UnableToSetRootPassword
          , new string[] { 
            param0.ToString(),
            param1.ToString()
           });
    }
    #endregion

    #region SetRootPasswordTask_UnableToSetRootPasswordNoDetails
    public static string SetRootPasswordTask_UnableToSetRootPasswordNoDetails(object param0) {
      return GetResourceString(
          Names.SetRootPasswordTask_UnableToSetRootPasswordNoDetails
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region SetRootVolumeOptionsTask_Description
    public static string SetRootVolumeOptionsTask_Description() {
      return ResourceManager.GetString(
          Names.SetRootVolumeOptionsTask_Description
         , Culture);
    }
    #endregion
    
    #region SetTimeTask_Description
    public static string SetTimeTask_Description() {
      return ResourceManager.GetString(
          Names.SetTimeTask_Description
         , Culture);
    }
    #endregion

    #region SetupSshTask_Description
    public static string SetupSshTask_Description() {
      return ResourceManager.GetString(
          Names.SetupSshTask_Description
         , Culture);
    }
    #endregion

    #region SetupSshTask_UnableToSetupSSH
    /// <summary>
    /// Two-value form, filling {0} and {1}. SetupSshTask_UnableToSetupSSHNoDetails below takes only
    /// {0}.
    /// </summary>
    public static string SetupSshTask_UnableToSetupSSH(object param0, object param1) {
      return GetResourceString(
          Names.SetupSshTask_UnableToSetupSSH
          , new string[] { 
            param0.ToString(),
            param1.ToString()
           });
    }
    #endregion

    #region SetupSshTask_UnableToSetupSSHNoDetails
    public static string SetupSshTask_UnableToSetupSSHNoDetails(object param0) {
      return GetResourceString(
          Names.SetupSshTask_UnableToSetupSSHNoDetails
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion
    
    #region SortControllersTask_Description
    public static string SortControllersTask_Description() {
      return ResourceManager.GetString(
          Names.SortControllersTask_Description
         , Culture);
    }
    #endregion
    
    #region SourceFileTask_Description
    /// <summary>
    /// This is the only Description text here that takes a value, so braces in its resource text
    /// are treated as placeholders.
    /// </summary>
    public static string SourceFileTask_Description(object param0) {
      return GetResourceString(
          Names.SourceFileTask_Description
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion
    
    #region SourceFileTask_UnableToSourceFile
    public static string SourceFileTask_UnableToSourceFile(object param0, object param1) {
      return GetResourceString(
          Names.SourceFileTask_UnableToSourceFile
          , new string[] { 
            param0.ToString(),
            param1.ToString()
           });
    }
    #endregion
    
    #region StorageDisksAlreadyConfigured
    public static string StorageDisksAlreadyConfigured() {
      return ResourceManager.GetString(
          Names.StorageDisksAlreadyConfigured
         , Culture);
    }
    #endregion

    #region SystemSetupWizard_DoYouWantToCancel
    public static string SystemSetupWizard_DoYouWantToCancel() {
      return ResourceManager.GetString(
          Names.SystemSetupWizard_DoYouWantToCancel
         , Culture);
    }
    #endregion

    #region SystemSetupWizard_Title
    public static string SystemSetupWizard_Title() {
      return ResourceManager.GetString(
          Names.SystemSetupWizard_Title
         , Culture);
    }
    #endregion

    #region TaskRunnerUI_HasErrors
    public static string TaskRunnerUI_HasErrors() {
      return ResourceManager.GetString(
          Names.TaskRunnerUI_HasErrors
         , Culture);
    }
    #endregion

    #region TaskRunnerUI_HasUnexpectedError
    public static string TaskRunnerUI_HasUnexpectedError(object param0) {
      return GetResourceString(
          Names.TaskRunnerUI_HasUnexpectedError
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region TaskRunnerUI_HasWarnings
    public static string TaskRunnerUI_HasWarnings() {
      return ResourceManager.GetString(
          Names.TaskRunnerUI_HasWarnings
         , Culture);
    }
    #endregion

    #region TaskRunnerUI_Question
    public static string TaskRunnerUI_Question() {
      return ResourceManager.GetString(
          Names.TaskRunnerUI_Question
         , Culture);
    }
    #endregion

    #region TaskRunnerUI_ResultTitleError
    public static string TaskRunnerUI_ResultTitleError(object param0) {
      return GetResourceString(
          Names.TaskRunnerUI_ResultTitleError
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region TaskRunnerUI_ResultTitleWarning
    public static string TaskRunnerUI_ResultTitleWarning(object param0) {
      return GetResourceString(
          Names.TaskRunnerUI_ResultTitleWarning
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion
    
    #region UnableToEnableFailoverException0
    /// <summary>
    /// This text and UnableToEnableFailoverException1 are returned without formatting, so any
    /// braces in them are shown as written.
    /// </summary>
    public static string UnableToEnableFailoverException0() {
      return ResourceManager.GetString(
          Names.UnableToEnableFailoverException0
         , Culture);
    }
    #endregion

    #region UnableToEnableFailoverException1
    public static string UnableToEnableFailoverException1() {
      return ResourceManager.GetString(
          Names.UnableToEnableFailoverException1
         , Culture);
    }
    #endregion

    #region UpdateFailedDialog_CouldNotOpenLink
    public static string UpdateFailedDialog_CouldNotOpenLink() {
      return ResourceManager.GetString(
          Names.UpdateFailedDialog_CouldNotOpenLink
         , Culture);
    }
    #endregion

    #region UseThesePorts
    public static string UseThesePorts() {
      return ResourceManager.GetString(
          Names.UseThesePorts
         , Culture);
    }
    #endregion    

    #region ValidateNetworkSettingsTask_Description
    public static string ValidateNetworkSettingsTask_Description() {
      return ResourceManager.GetString(
          Names.ValidateNetworkSettingsTask_Description
         , Culture);
    }
    #endregion

    #region ValidateNetworkSettingsTask_UnableToReachDNSServer
    public static string ValidateNetworkSettingsTask_UnableToReachDNSServer(object param0) {
      return GetResourceString(
          Names.ValidateNetworkSettingsTask_UnableToReachDNSServer
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion

    #region ValidationErrorsDialog_Default
    public static string ValidationErrorsDialog_Default() {
      return ResourceManager.GetString(
          Names.ValidationErrorsDialog_Default
         , Culture);
    }
    #endregion

    #region WaitForLicenseServiceTask_Description
    public static string WaitForLicenseServiceTask_Description() {
      return ResourceManager.GetString(
          Names.WaitForLicenseServiceTask_Description
         , Culture);
    }
    #endregion

    #region WaitForLicenseServiceTask_LicenseServiceNotAvailable
    public static string WaitForLicenseServiceTask_LicenseServiceNotAvailable(object param0) {
      return GetResourceString(
          Names.WaitForLicenseServiceTask_LicenseServiceNotAvailable
          , new string[] { 
            param0.ToString()
           });
    }
    #endregion
    
    #region WaitForRebootTask_Description
    public static string WaitForRebootTask_Description() {
      return ResourceManager.GetString(
          Names.WaitForRebootTask_Description
         , Culture);
    }
    #endregion

    #region WriteEmsMessageTask_Description
    public static string WriteEmsMessageTask_Description() {
      return ResourceManager.GetString(
          Names.WriteEmsMessageTask_Description
         , Culture);
    }
    #endregion

    #region WriteEtcFileTask_UnableToWriteFile
    public static string WriteEtcFileTask_UnableToWriteFile(object param0, object param1) {
      return GetResourceString(
          Names.WriteEtcFileTask_UnableToWriteFile
          , new string[] { 
            param0.ToString(),
            param1.ToString()
           });
    }
    #endregion

    #region WriteHostsFileTask_Description
    public static string WriteHostsFileTask_Description() {
      return ResourceManager.GetString(
          Names.WriteHostsFileTask_Description
         , Culture);
    }
    #endregion

    #region WriteRcFileTask_Description
    public static string WriteRcFileTask_Description() {
      return ResourceManager.GetString(
          Names.WriteRcFileTask_Description
         , Culture);
    }
    #endregion

    #region WriteResolvConfTask_Description
    public static string WriteResolvConfTask_Description() {
      return ResourceManager.GetString(
          Names.WriteResolvConfTask_Description
         , Culture);
    }
    #endregion
    
    #region WrongLettersRule_ContainsWrongCharacter
    /// <summary>
    /// Returned unformatted, like all texts without parameters; a placeholder in this resource text
    /// would be shown literally rather than filled.
    /// </summary>
    public static string WrongLettersRule_ContainsWrongCharacter() {
      return ResourceManager.GetString(
          Names.WrongLettersRule_ContainsWrongCharacter
         , Culture);
    }
    #endregion
        
  }
  #endregion
}
