using System.Collections.Generic;
using System.Net;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.UI;

namespace DataONTAP.SystemSetup.Model
{
    /// <summary>
    /// The settings entered for one 7-mode controller; the 7-mode counterpart of ClusterConfig.
    /// </summary>
    public class ControllerConfigData
    {
        public ControllerConfigData()
        {
            DnsServers = new List<IPAddress>();
            DataAddress = new Dictionary<string, IPAddress>();
            DataSubnet = new Dictionary<string, IPAddress>();
            PartnerDataAddress = new Dictionary<string, IPAddress>();

            StorageProvisioningOption = StorageProvisioningOptions.None;

            CifsUser = ClusterConfig.WindowsDefaultAdminUser;
            CifsShareSize = ZapiExtensions.ToGB(100);
            NfsExportSize = ZapiExtensions.ToGB(100);
            IscsiVolumeSize = ZapiExtensions.ToGB(100);
        }

        public string SystemName { get; set; }
        public string DnsDomainName { get; set; }
        public string NewPassword { get; set; }
        public IPAddress MgmtAddress { get; set; }
        public IPAddress MgmtSubnetMask { get; set; }
        public IPAddress MgmtDefaultGateway { get; set; }
        public List<IPAddress> DnsServers { get; set; }

        /// <summary>
        /// The port the data address is set on; DataAddress and DataSubnet are keyed by port name.
        /// </summary>
        public string ConfiguredInterface { get; set; }
        public string PreviouslyConfiguredInterface { get; set; }
        public Dictionary<string, IPAddress> DataAddress { get; set; }
        public Dictionary<string, IPAddress> DataSubnet { get; set; }
        /// <summary>
        /// The HA partner's data address on the same port, for takeover.
        /// </summary>
        public Dictionary<string, IPAddress> PartnerDataAddress { get; set; }
        public IPAddress DataDefaultGateway { get; set; }
        /// <summary>
        /// Set before a reboot: the address on the e0M management port is to be cleared.
        /// </summary>
        public bool ShouldClearE0mIP { get; set; }

        public StorageProvisioningOptions StorageProvisioningOption { get; set; }
        /// <summary>
        /// False when the controller holds more than one aggregate, which System Setup cannot lay
        /// out.
        /// </summary>
        public bool CanConfigureStorage { get; set; }
        public bool SetupRootAggr { get; set; }
        public bool PassiveNode { get; set; }

        public bool AutoSupportIsEnabled { get; set; }

        public bool EnableCifs { get; set; }
        public string CifsDomain { get; set; }
        public string CifsUser { get; set; }
        public string CifsPassword { get; set; }
        public string CifsShareName { get; set; }
        public long CifsShareSize { get; set; }

        public bool EnableNfs { get; set; }
        public string NfsExportName { get; set; }
        public long NfsExportSize { get; set; }
        /// <summary>
        /// Null exports to every host.
        /// </summary>
        public string[] NfsExportHosts { get; set; }

        public bool EnableIscsi { get; set; }
        public string IscsiVolumeName { get; set; }
        public long IscsiVolumeSize { get; set; }

        public bool HasIscsiVolume
        {
            get { return IsVolPresent(EnableIscsi, IscsiVolumeName, IscsiVolumeSize); }
        }

        public bool HasCifsVolume
        {
            get { return IsVolPresent(EnableCifs, CifsShareName, CifsShareSize); }
        }

        public bool HasNfsVolume
        {
            get { return IsVolPresent(EnableNfs, NfsExportName, NfsExportSize); }
        }

        private bool IsVolPresent(bool enabled, string name, long size)
        {
            return enabled && !string.IsNullOrEmpty(name) && size > 0;
        }
    }
}
