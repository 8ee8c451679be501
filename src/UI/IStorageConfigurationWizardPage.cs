/*
 * Declares the storage setup page: CIFS, NFS and iSCSI choices with names and sizes, a
 * provisioning option, parity, data and spare disk counts for two controllers, and switches that
 * allow or disallow storage configuration. StorageProvisioningOptions lists the pool layouts that
 * the page can offer.
 */
using System.Windows.Controls;
using WindowsFormsVersion = System.Windows.Forms.UserControl;
using DataONTAP.SystemSetup.Service.SevenMode;
using DataONTAP.SystemSetup.Tasks;
namespace DataONTAP.SystemSetup.UI
{
    public interface IStorageConfigurationWizardPage
    {
        /// <summary>
        /// Takes a reason string, while AllowStorageConfiguration takes no argument.
        /// </summary>
        void DisallowStorageConfiguration(string reason);

        string CifsShareName { get; set; }
        string CifsDomain { get; set; }
        string CifsDomainAdminName { get; set; }
        string CifsDomainAdminPassword { get; set; }
        bool CifsChecked { get; set; }
        bool CifsEnabled { get; set; }
        /// <summary>
        /// The three size members have getters only, so callers read sizes from the page but cannot
        /// set them through this interface.
        /// </summary>
        long CifsShareSize { get; }

        bool NfsChecked { get; set; }
        bool NfsEnabled { get; set; }
        string NfsExportName { get; set; }
        long NfsExportSize { get; }

        bool IscsiChecked { get; set; }
        bool IscsiEnabled { get; set; }
        string IscsiVolumeName { get; set; }
        long IscsiVolumeSize { get; }

        /// <summary>
        /// NfsExportEnabled, ProvisioningMessageFormat and StorageProvisioningOptionEnabled have
        /// setters only, so callers push these values into the page and can't read them back.
        /// </summary>
        bool NfsExportEnabled { set; }
        string ProvisioningMessageFormat { set; }
        StorageProvisioningOptions StorageProvisioningOption { get; set; }
        bool AllowTwoNodeConfiguration { get; set; }

        bool IsStorageConfigurationEnabled();

        bool StorageProvisioningOptionEnabled { set; }

        string Controller1Name { get; set; }
        string Controller2Name { get; set; }
        /// <summary>
        /// The parity, data and spare disk counts are kept separately for each of the two
        /// controllers.
        /// </summary>
        int Controller1ParityDiskCount { get; set; }
        int Controller1DataDiskCount { get; set; }
        int Controller1SpareDiskCount { get; set; }
        int Controller2ParityDiskCount { get; set; }
        int Controller2DataDiskCount { get; set; }
        int Controller2SpareDiskCount { get; set; }
        int AvailableSpareCount { get; set; }

        string SpareDiskSizeFormatted { get; set; }

        bool AllowTwoPoolsOption { get; set; }
        bool AllowOnePoolOption { get; set; }

        void AllowStorageConfiguration();
        bool Run<T>(TaskRunner<T> taskRunner, T system, string title) where T : ITaskState;
    }

    /// <summary>
    /// None comes first, so it is the default value of StorageProvisioningOptions.
    /// </summary>
    public enum StorageProvisioningOptions
    {
        None,
        TwoPools,
        OnePool
    }
}
