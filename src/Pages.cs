namespace DataONTAP.SystemSetup
{
    /// <summary>
    /// Indexes of the cluster-mode wizard pages, in the order SystemSetupWizardViewModel adds
    /// them: discovery 0, network 1, support 2, storage pool 3, data network 4, protocols 5,
    /// summary 6.
    /// </summary>
    public static class Pages
    {
        public const int ClusterStoragePoolConfigurationPage = 3;

        /// <summary>
        /// This version has no storage pool distribution page; DisablePage ignores an index
        /// outside the pages.
        /// </summary>
        public const int CustomClusterConfigurationStoragePoolDistributionPage = -1;
    }
}
