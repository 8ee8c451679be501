/*
 * Keeps the cluster's state during setup: the nodes held by the base class, the values entered in
 * Config, and the names and flags recorded as steps run. AvailabilityUnits derives the HA pairs
 * from the nodes on every read and gives each pair the one DiskCounts object. Clear sets each
 * property here back to its value in a new instance, so the same object can be used again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using DataONTAP.C.Types.LicenseV2;
using DataONTAP.C.Types.Net;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.Service.ClusterMode;

namespace DataONTAP.SystemSetup.Model
{
    /// <summary>
    /// The cluster being set up: its nodes, the settings entered on the pages (Config) and what
    /// the tasks have found and done on it.
    /// </summary>
    public class ClusterContext : StorageSystemContext<ClusterNodeContext>, INodeNameLookup
    {
        public ClusterContext()
        {
            // Config starts as an object, not null, so values can be written into it at once;
            // Clear likewise replaces it instead of nulling it.
            Config = new ClusterConfig();
        }

        public ClusterConfig Config { get; set; }

        /// <summary>
        /// The connection the cluster-wide calls go through (the first node's).
        /// </summary>
        public IClusteredController Service { get; set; }

        /// <summary>
        /// The address the cluster is reached on.
        /// </summary>
        public IPAddress Address { get; set; }

        /// <summary>
        /// The gateway and network mask of the cluster management interface it is reached on.
        /// </summary>
        public IPAddress Gateway { get; set; }
        public IPAddress NetworkMask { get; set; }

        public ClusterNodeContext FirstNode
        {
            // Throws InvalidOperationException when there are no nodes yet.
            get { return Nodes.First(); }
        }

        public ClusterNodeContext GetNodeByName(string name)
        {
            // An exact, case-sensitive match. It returns null when no node has the name, and with
            // duplicate names the first in node order wins.
            return Nodes.FirstOrDefault(node => node.Name == name);
        }

        /// <summary>
        /// The HA pairs of the cluster in node order: a node and its partner, or a node alone.
        /// </summary>
        public override IList<AvailabilityUnit> AvailabilityUnits
        {
            get
            {
                // The list is built anew on each read, so it reflects the current nodes, and
                // callers get new AvailabilityUnit objects every time.
                var units = new List<AvailabilityUnit>();
                // A node taken as a partner is recorded here, so its own turn in the loop is
                // skipped and it never appears in two units.
                var placed = new HashSet<ClusterNodeContext>();
                foreach (var node in Nodes)
                {
                    if (placed.Contains(node))
                    {
                        continue;
                    }
                    var unitNodes = new List<ClusterNodeContext> { node };
                    placed.Add(node);
                    // The partner is the first unplaced node whose SystemId equals this node's
                    // PartnerSystemId. Info is read only when HasPartnerInfo is true. For example,
                    // with nodes A, B, C where A names C as its partner, the units are [A, C] and
                    // [B]. The pairing rests on the earlier node's partner id alone.
                    var partner = Nodes.FirstOrDefault(n => !placed.Contains(n) && node.HasPartnerInfo
                                                            && n.SystemId == node.Info.PartnerSystemId);
                    if (partner != null)
                    {
                        unitNodes.Add(partner);
                        placed.Add(partner);
                    }
                    // Every unit shares the same DiskCounts reference. Setting DiskCounts on one
                    // unit is lost on the next read, since new units are built.
                    units.Add(new AvailabilityUnit(unitNodes, DiskCounts));
                }
                return units;
            }
        }

        /// <summary>
        /// Null until set; units built before then carry null counts.
        /// </summary>
        public IClusterDiskCounts DiskCounts { get; set; }

        public bool IsClusterCreated { get; set; }
        public string TimeZone { get; set; }
        public List<NetInterfaceInfo> NetInterfaces { get; set; }

        public List<LicenseV2Info> AppliedLicenses { get; set; }
        public List<LicenseV2StatusInfo> LicenseStatuses { get; set; }

        /// <summary>
        /// True when the package (e.g. "cifs") is licensed on the cluster.
        /// </summary>
        public bool IsLicenseApplied(string package)
        {
            // False while LicenseStatuses is null. The package name ignores case ("CIFS" matches
            // "cifs"), but a status whose Method is exactly "none" does not count as licensed.
            return LicenseStatuses != null
                   && LicenseStatuses.Any(status => string.Equals(status.Package, package, StringComparison.OrdinalIgnoreCase)
                                                    && status.Method != "none");
        }

        public string VserverName { get; set; }
        public string VserverLifName { get; set; }
        public bool IsVserverCreated { get; set; }
        public bool HasVserverBeenFullyConfigured { get; set; }

        public string CifsServer { get; set; }
        public string CifsDomain { get; set; }
        public string CifsUser { get; set; }
        public string CifsPassword { get; set; }
        public bool CifsShareCreated { get; set; }
        public string CifsAggregate { get; set; }
        public bool CifsDedupConfigured { get; set; }

        public string NfsServer { get; set; }
        public bool NfsExportCreated { get; set; }
        public string NfsAggregate { get; set; }
        public string NfsPolicy { get; set; }
        public bool NfsDedupConfigured { get; set; }

        public bool IscsiEnabled { get; set; }
        public bool IscsiVolumeCreated { get; set; }
        public string IscsiAggregate { get; set; }
        public bool IscsiDedupConfigured { get; set; }

        public bool IsServiceProcessorConfigured { get; set; }
        public string ServiceProcessorConfiguredIPAddressFamily { get; set; }
        public Dictionary<string, string> ServiceProcessorPreConfiguredIpAddresses { get; set; }
        public Dictionary<string, string> ServiceProcessorConfiguredIpAddresses { get; set; }
        /// <summary>
        /// These dictionaries and lists stay null until a step assigns them, and Clear sets them
        /// back to null.
        /// </summary>
        public Dictionary<string, IPAddress> ConfiguredServiceProcessorsByNode { get; set; }

        /// <summary>
        /// Forgets the nodes, the settings and everything learned or done on the cluster.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            // Reset to a new object, as in the constructor, so code that reads Config after Clear
            // does not meet null.
            Config = new ClusterConfig();
            Service = null;
            Address = null;
            Gateway = null;
            NetworkMask = null;
            DiskCounts = null;
            IsClusterCreated = false;
            TimeZone = null;
            NetInterfaces = null;
            AppliedLicenses = null;
            LicenseStatuses = null;
            VserverName = null;
            VserverLifName = null;
            IsVserverCreated = false;
            HasVserverBeenFullyConfigured = false;
            // Chained assignments clear each CIFS text value, and the next line each CIFS flag,
            // together.
            CifsServer = CifsDomain = CifsUser = CifsPassword = CifsAggregate = null;
            CifsShareCreated = CifsDedupConfigured = false;
            NfsServer = NfsAggregate = NfsPolicy = null;
            NfsExportCreated = NfsDedupConfigured = false;
            IscsiAggregate = null;
            IscsiEnabled = IscsiVolumeCreated = IscsiDedupConfigured = false;
            IsServiceProcessorConfigured = false;
            ServiceProcessorConfiguredIPAddressFamily = null;
            ServiceProcessorPreConfiguredIpAddresses = null;
            ServiceProcessorConfiguredIpAddresses = null;
            ConfiguredServiceProcessorsByNode = null;
        }
    }
}
