// ReSharper disable once CheckNamespace
namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public enum SystemSetupEmsEvents
    {
        Unknown = 0,
        /// <summary>
        /// Shares the values 0, 101, 102 and 200 with the cluster enum, but names 100
        /// ConfigStarted.
        /// </summary>
        ConfigStarted = 100,
        NetworkConfigComplete = 101,
        StorageConfigComplete = 102,
        ConfigurationError = 200
    }
}
