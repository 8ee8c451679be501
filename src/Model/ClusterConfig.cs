/*
 * Holds every setting gathered for setting up a cluster: the management network, DNS, licensing,
 * storage provisioning, the storage virtual machine, and the CIFS, NFS and iSCSI volumes it
 * serves. The cluster tasks read these settings through `context.Config`. For example, the CIFS
 * and NFS tasks check the Enable flags and names, and the DNS tasks send `DnsServers` to the
 * service.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using WinDHCP.Library;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.Service.ClusterMode;

namespace DataONTAP.SystemSetup.Model
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses",
        Justification = "This class is internal but mocked in tests")]
    public class ClusterConfig
    {
        public enum StorageProvisioningOptions
        {
            None,
            Full,
            Minimum,
            ActivePassive
        }

        public const string WindowsDefaultAdminUser = "Administrator";
        /// <summary>
        /// Every list starts empty rather than null, so pages can add entries without first
        /// creating the list. `VserverName` starts as an empty string, which the vserver DNS task's
        /// `IsNullorWhitespace` check treats as "no storage virtual machine" and skips.
        /// </summary>
        public ClusterConfig()
        {
            DnsServers = new List<IPAddress>();
            Subnets = new List<Subnet>();
            IscsiAccessNetworks = new List<Subnet>();
            InUseAddresses = new List<IPAddress>();

            PoolOptions = StorageProvisioningOptions.None;

            VserverName = string.Empty;
            VserverNetworkMask = null;
            VserverGateway = null;
            VserverPassword = null;

            // The CIFS user is preset to the Windows administrator account. The CIFS configuration
            // task fails when the domain, user or password is blank, so this default leaves only
            // the domain and password for the user to fill in.
            CifsUser = WindowsDefaultAdminUser;

            // Each volume size is whatever `ZapiExtensions.ToGB(100)` returns. The CIFS share task
            // passes `CifsShareSize` unchanged to `CreateVolume` and logs it as a byte count.
            CifsShareSize = ZapiExtensions.ToGB(100);
            NfsExportSize = ZapiExtensions.ToGB(100);
            IscsiVolumeSize = ZapiExtensions.ToGB(100);
        }

        public string ClusterName { get; set; }
        public string DnsDomainName { get; set; }
        public string NewPassword { get; set; }
        public IPAddress ClusterMgmtAddress { get; set; }
        public IPAddress MgmtSubnetMask { get; set; }
        public IPAddress MgmtDefaultGateway { get; set; }
        public List<IPAddress> DnsServers { get; set; }
        public string ClusterBaseLicense { get; set; }
        public StorageProvisioningOptions PoolOptions { get; set; }

        public string VserverName { get; set; }
        public IPAddress VserverPrimaryAddress { get; set; }
        public IPAddress VserverNetworkMask { get; set; }
        public IPAddress VserverGateway { get; set; }
        /// <summary>
        /// Read-only, with no setter, so the storage virtual machine's account name is always
        /// "vsadmin".
        /// </summary>
        public string VserverUserName
        {
            get { return "vsadmin"; }
        }

        public string VserverPassword { get; set; }

        public bool EnableCifs { get; set; }
        public string CifsDomain { get; set; }
        public string CifsUser { get; set; }
        public string CifsPassword { get; set; }
        public string CifsShareName { get; set; }
        public long CifsShareSize { get; set; }

        public bool EnableNfs { get; set; }
        public string NfsExportName { get; set; }
        public long NfsExportSize { get; set; }

        public bool EnableIscsi { get; set; }
        public string IscsiVolumeName { get; set; }
        public long IscsiVolumeSize { get; set; }

        public bool AutoSupportIsEnabled { get; set; }

        public string ManagementFailoverGroup { get; set; }

        /// <summary>
        /// The networks of the subnet-based pages: each names its roles, address ranges and ports.
        /// </summary>
        public List<Subnet> Subnets { get; set; }
        public List<Subnet> IscsiAccessNetworks { get; set; }
        public Subnet DefaultDataManagementNetwork { get; set; }
        /// <summary>
        /// Addresses the cluster already uses; addresses taken from the subnets' ranges are added.
        /// </summary>
        public List<IPAddress> InUseAddresses { get; set; }
        public string ManagementPort { get; set; }
        public bool ConfigureServiceProcessor { get; set; }
        public string NtpServerMain { get; set; }
        public string NtpServerAlternate { get; set; }
        public bool CreateVserver { get; set; }

        /// <summary>
        /// Returns false for a null or empty list. Otherwise it returns true as soon as one entry
        /// is not null-or-empty according to `IPAddressUtils`. For example, a list holding only one
        /// empty address gives false.
        /// </summary>
        public bool HasDnsServer()
        {
            if (DnsServers == null || DnsServers.Count == 0)
            {
                return false;
            }
            return DnsServers.Any(ip => !IPAddressUtils.IsNullOrEmpty(ip));
        }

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

        /// <summary>
        /// All three conditions must hold. For example, `EnableNfs` true with name "vol1" and size
        /// 0 gives false, and so does enabled with size 100 but an empty name.
        /// </summary>
        private bool IsVolPresent(bool enabled, string name, long size)
        {
            return enabled && !string.IsNullOrEmpty(name) && size > 0;
        }
    }
}
