// ReSharper disable once CheckNamespace
namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public enum SystemSetupEmsEvents
    {
        Unknown = 0,
        /// <summary>
        /// The progress events use the values 100 through 106.
        /// </summary>
        DiscoveryConfigStarted = 100,
        NetworkConfigComplete = 101,
        StorageConfigComplete = 102,
        DataNetworkConfigComplete = 103,
        ProtocolsConfigComplete = 104,
        ConfigurationComplete = 105,
        AutoSupportConfigComplete = 106,
        /// <summary>
        /// The error event stands apart from the progress events at 200.
        /// </summary>
        ConfigurationError = 200
    }
}
