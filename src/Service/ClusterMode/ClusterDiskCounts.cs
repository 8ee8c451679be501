/*
 * Works out how the disks of a one- or two-node cluster can be split into aggregates, spares and
 * flash pools, and reports the layout that already exists. An instance wraps a list of disk
 * records and, optionally, aggregate records. Most queries filter that list by container type,
 * RAID position, disk class or owner, and many build narrower instances over a subset.
 * GetDiskLayouts picks a planner by option and node count. Each planner decides which disks a node
 * keeps as spares and which it may take, cuts aggregates from that pool, sets the message, may add
 * SSDs as a flash pool, then totals the counts on each layout. Lists moved between layouts are
 * fresh copies from the filters, so the Disks list itself is never changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataONTAP.C.Types.Aggr;
using DataONTAP.C.Types.StorageDisk;
using static DataONTAP.SystemSetup.Model.ClusterConfig;
using DataONTAP.SystemSetup.Model;
using ApiAggrAttributes = DataONTAP.Api.Cluster.Aggr.AggrAttributes;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    /// <summary>
    /// Child instances built by GetCountsByType, GetHddCountsByType, GetCountsByOwner and
    /// GetAggregatesToCreate carry no aggregate records, so their root-aggregate lookups return an
    /// empty name and callers pass root aggregate names in explicitly.
    /// </summary>
    public class ClusterDiskCounts : IClusterDiskCounts
    {
        /// <summary>
        /// One logger per class, named after the declaring type; it is used for the planner choice
        /// in GetDiskLayouts and for the per-disk dump in LogCounts.
        /// </summary>
        private readonly log4net.ILog _log =
                log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Container types are compared case-sensitively by IsSpare, IsAggregate, IsUnassigned and
        /// IsUnknown, while the position constants below are matched ignoring case, except in
        /// IsRaid4.
        /// </summary>
        public const string SpareContainerType = "spare";
        public const string AggregateContainerType = "aggregate";
        public const string UnassignedContainerType = "unassigned";
        public const string UnknownContainerType = "unknown";
        public const string DParityPosition = "dparity";
        public const string ParityPosition = "parity";
        public const string DataPosition = "data";
        public const string PresentPosition = "present";
        public const string SSD = "ssd";

        // A valid aggregate constitues of at least 5 disks
        public const int MinAggrDisks = 5;
        // 400GB for SSD aggregate to be valid
        public const long DefaultMaxFlashPoolCapacity = 429496729600;
        /// <summary>
        /// The largest flash pool the layout plans for: 400GB unless the caller sets the nodes' limit.
        /// </summary>
        public long MaxFlashPoolCapacity { get; set; } = DefaultMaxFlashPoolCapacity;

        // Maximum number of disks per RAID4 group
        public const int MaxRaid4SsdCount = 8;

        /// <summary>
        /// The working set every query reads; the constructors store the given list reference as
        /// is.
        /// </summary>
        public IList<StorageDiskInfo> Disks { get; set; }
        public IList<AggrAttributes> Aggregates { get; set; }

        /// <summary>
        /// Returns aggregates hosting neither a local nor a partner root, with a missing flag taken
        /// as false; SetMessage uses this to tell an already configured system from one to
        /// configure later.
        /// </summary>
        public IList<AggrAttributes> GetDataAggregates()
        {
            // Without aggregate records, as in every child instance, there are no data aggregates.
            if (Aggregates == null)
            {
                return new List<AggrAttributes>();
            }
            return Aggregates.Where(ag => !(ag.AggrRaidAttributes.HasLocalRoot ?? false) &&
                                         !(ag.AggrRaidAttributes.HasPartnerRoot ?? false))
                    .ToList();
        }

        /// <summary>
        /// Finds the aggregate owned by nodeName that holds a local or partner root and returns its
        /// name, or an empty string when there are no aggregate records or no match.
        /// </summary>
        private string GetRootAggregate(string nodeName)
        {
            if (Aggregates == null)
            {
                return String.Empty;
            }
            var aggr = Aggregates.FirstOrDefault(ag => ((ag.AggrRaidAttributes.HasLocalRoot ?? false)
                                                     || (ag.AggrRaidAttributes.HasPartnerRoot ?? false))
                    && (string)ag.AggrOwnershipAttributes.OwnerName == nodeName);
            return aggr != null ? aggr.Name : String.Empty;
        }

        /// <summary>
        /// maximumAggregateSize is later divided by right-size sectors times bytes per sector, so
        /// it must be in bytes; it is handed on unchanged to every child instance.
        /// </summary>
        public ClusterDiskCounts(IList<StorageDiskInfo> disks, IList<AggrAttributes> aggegates, ulong maximumAggregateSize)
        {
            Disks = disks;
            Aggregates = aggegates;
            MaximumAggregateSize = maximumAggregateSize;
        }

        /// <summary>
        /// Counts over the later client library's records (DataONTAP.Api disks, as DiskDetails holds
        /// them, and aggregates), read into the disk and aggregate records the layout works on.
        /// </summary>
        public ClusterDiskCounts(IEnumerable<IDiskDetails> disks, IEnumerable<ApiAggrAttributes> aggregates, ulong maximumAggregateSize)
            : this(disks.Select(ToStorageDiskInfo).ToList(), aggregates == null ? null : aggregates.Select(ToAggrAttributes).ToList(), maximumAggregateSize)
        {
        }

        /// <summary>
        /// Converts one disk record to the shape the counters read; a missing capacity or
        /// right-size sector count becomes 0, and DiskAggregateInfo stays null for a disk with no
        /// aggregate name.
        /// </summary>
        private static StorageDiskInfo ToStorageDiskInfo(IDiskDetails disk)
        {
            return new StorageDiskInfo
                {
                    DiskName = disk.Name,
                    DiskUid = disk.Uid,
                    DiskInventoryInfo = new DiskInventoryInfo
                        {
                            DiskType = disk.DiskType,
                            BytesPerSector = disk.BytesPerSector,
                            CapacitySectors = (long)disk.CapacitySectors.GetValueOrDefault(),
                            RightSizeSectors = (long)disk.RightSizeSectors.GetValueOrDefault(),
                            Capacity = disk.Capacity,
                            Rpm = (int?)disk.Rpm
                        },
                    DiskOwnershipInfo = new DiskOwnershipInfo
                        {
                            OwnerNodeName = disk.OwnerNodeName,
                            OwnerNodeId = disk.OwnerNodeId,
                            DataOwner = disk.DataOwnerName
                        },
                    DiskRaidInfo = new DiskRaidInfo
                        {
                            ContainerType = disk.ContainerType,
                            EffectiveDiskType = disk.EffectiveDiskType,
                            Position = disk.Position,
                            PhysicalBlocks = (long?)disk.PhysicalBlocks,
                            DiskAggregateInfo = disk.AggregateName == null ? null : new DiskAggregateInfo { AggregateName = disk.AggregateName }
                        }
                };
        }

        /// <summary>
        /// Copies only the ownership, root flags, state and space totals the layout reads; a null
        /// ownership, RAID or space record on the source stays null here.
        /// </summary>
        private static AggrAttributes ToAggrAttributes(ApiAggrAttributes aggr)
        {
            var owner = aggr.AggrOwnershipAttributes;
            var raid = aggr.AggrRaidAttributes;
            var space = aggr.AggrSpaceAttributes;
            return new AggrAttributes
                {
                    AggregateName = aggr.AggregateName,
                    AggrOwnershipAttributes = owner == null ? null : new AggrOwnershipAttributes { OwnerName = owner.OwnerName, OwnerId = owner.OwnerId },
                    AggrRaidAttributes = raid == null ? null : new AggrRaidAttributes
                        {
                            HasLocalRoot = raid.HasLocalRoot,
                            HasPartnerRoot = raid.HasPartnerRoot,
                            State = raid.State
                        },
                    AggrSpaceAttributes = space == null ? null : new AggrSpaceAttributes
                        {
                            SizeTotal = (long?)space.SizeTotal,
                            SizeAvailable = (long?)space.SizeAvailable
                        }
                };
        }

        /// <summary>
        /// Groups disks into classes keyed by DiskTypeKey, so disks share a class only if their
        /// effective type, right-size sectors and rpm all match; each class becomes its own
        /// instance without aggregate records.
        /// </summary>
        public ClusterDiskCounts[] GetCountsByType()
        {
            var arr = Disks.GroupBy(DiskTypeKey);

            return arr.Select(group => new ClusterDiskCounts(group.ToList(), null, MaximumAggregateSize)).ToArray();
        }

        /// <summary>
        /// Same grouping as GetCountsByType but over HDDs only, so SSDs never form a class for HDD
        /// aggregate planning.
        /// </summary>
        public ClusterDiskCounts[] GetHddCountsByType()
        {
            var arr = Disks.Where(d => IsHdd(d)).GroupBy(DiskTypeKey);

            return arr.Select(group => new ClusterDiskCounts(group.ToList(), null, MaximumAggregateSize)).ToArray();
        }

        public IList<StorageDiskInfo> GetSsds()
        {
            return Disks.Where(d => IsSsd(d)).ToList();
        }

        /// <summary>
        /// Byte limit on one aggregate's data capacity, fed to GetMaximumDisksPerAggr.
        /// </summary>
        public ulong MaximumAggregateSize { get; private set; }

        public int HddCount { get { return Disks.Count(IsHdd); } }
        public int SsdCount { get { return Disks.Count(IsSsd); } }

        /// <summary>
        /// Returns every disk in an aggregate container; despite the name, SSDs are included, and
        /// GetAggregateNames relies on that to see all aggregate names.
        /// </summary>
        public IList<StorageDiskInfo> GetHddAggrDisks()
        {
            return Disks.Where(d =>  IsAggregate(d)).ToList();
        }

        /// <summary>
        /// Unassigned disks of the whole instance, with no owner filter; CreateLayout and the
        /// active-passive planner hand all of them to the node being planned.
        /// </summary>
        public IList<StorageDiskInfo> GetUnassignedDisks()
        {
            return Disks.Where(IsUnassigned).ToList();
        }

        public int GetSsdUnassignedDisksCount()
        {
            return GetUnassignedDisks().Count(IsSsd);
        }

        public int GetHddUnassignedDisksCount()
        {
            return GetUnassignedDisks().Count(IsHdd);
        }

        public IList<StorageDiskInfo> GetUnknownDisks()
        {
            return Disks.Where(IsUnknown).ToList();
        }

        public int GetSsdUnknownDisksCount()
        {
            return GetUnknownDisks().Count(IsSsd);
        }

        public int GetHddUnknownDisksCount()
        {
            return GetUnknownDisks().Count(IsHdd);
        }

        public IList<StorageDiskInfo> GetSpares()
        {
            return Disks.Where(d => IsSpare(d)).ToList();
        }

        /// <summary>
        /// A disk counts as available when it is a spare or unassigned; EvenlyAssignSpares sizes
        /// its split from this, and the SSD steps choose flash candidates from it.
        /// </summary>
        public IList<StorageDiskInfo> GetAvailableDisks()
        {
            return Disks.Where(d => IsSpare(d) || IsUnassigned(d)).ToList();
        }

        /// <summary>
        /// Counts HDDs at data position in any aggregate except rootAggrName, so a node's root
        /// aggregate disks show up only in GetRootDisksCount.
        /// </summary>
        public int GetHddDataDisksCount(string rootAggrName)
        {
            return Disks.Count(d => IsAggregate(d) && IsHdd(d) &&
                                   IsData(d) && rootAggrName != (string)d.DiskRaidInfo.DiskAggregateInfo.AggregateName);
        }

        /// <summary>
        /// A null or empty nodeName disables the owner filter and counts SSD data disks of every
        /// owner.
        /// </summary>
        public int GetSsdDataDisksCount(string nodeName)
        {
            return Disks.Count(d => IsAggregate(d) && IsSsd(d) &&
                                   IsData(d) && (String.IsNullOrEmpty(nodeName) || (string)d.DiskOwnershipInfo.OwnerNodeName == nodeName));
        }

        /// <summary>
        /// Parity and dparity HDDs both count, and disks of rootAggrName are left out as in
        /// GetHddDataDisksCount.
        /// </summary>
        public int GetHddParityDisksCount(string rootAggrName)
        {
            return Disks.Count(d => IsAggregate(d) && 
                                   IsHdd(d) && IsParity(d) && rootAggrName != (string)d.DiskRaidInfo.DiskAggregateInfo.AggregateName);
        }

        public int GetSsdParityDisksCount(string nodeName)
        {
            return Disks.Count(d => IsAggregate(d) && IsSsd(d) && 
                                   IsParity(d) && (String.IsNullOrEmpty(nodeName) || (string)d.DiskOwnershipInfo.OwnerNodeName == nodeName));
        }

        public int GetRootDisksCount(string rootAggrName)
        {
            return Disks.Count(d => IsAggregate(d) && rootAggrName == (string)d.DiskRaidInfo.DiskAggregateInfo.AggregateName);
        }

        /// <summary>
        /// Distinct names of aggregates that currently hold disks; GetAggregatesToCreate lowers
        /// them and skips any planned name that matches one.
        /// </summary>
        public string[] GetAggregateNames()
        {
            return GetHddAggrDisks().Select(d => (string)d.DiskRaidInfo.DiskAggregateInfo.AggregateName).Distinct().ToArray();
        }

        /// <summary>
        /// Dispatches on node count and option: one node supports Full, Minimum and None and throws
        /// for anything else, while two nodes add ActivePassive. Two-node planners return the
        /// primary or active layout first.
        /// </summary>
        public IList<IClusterDiskLayout> GetDiskLayouts(StorageProvisioningOptions poolOption,
                                                        ClusterNodeContext primaryNode, ClusterNodeContext secondaryNode = null)
        {
            var ret = new List<IClusterDiskLayout>();
            if (secondaryNode == null &&
                poolOption == StorageProvisioningOptions.Full)  // Standalone full
            {
                _log.InfoFormat("Calculating full standalone disk provisioning layout");
                ret.Add(CreateFullLayout(primaryNode.Name));
            }
            else if (secondaryNode == null &&
                    poolOption == StorageProvisioningOptions.Minimum)   // Standalone minimal
            {
                _log.InfoFormat("Calculating minimum standalone disk provisioning layout");
                ret.Add(CreateMinimumLayout(primaryNode.Name));
            }
            else if (secondaryNode == null &&
                    poolOption == StorageProvisioningOptions.None)
            {
                _log.InfoFormat("Calculating current disk layout");
                ret.Add(GetCurrentLayout(primaryNode.Name));
            }
            else if (secondaryNode == null) throw new Exception("Invalid option " + poolOption + " selected for standalone config");
            else if (poolOption == StorageProvisioningOptions.ActivePassive)
            {
                _log.InfoFormat("Calculating active-passive disk provisioning layout");
                ret.AddRange(CreateActivePassiveLayout(primaryNode.Name, secondaryNode.Name));
            } else if (poolOption == StorageProvisioningOptions.Full)
            {
                _log.InfoFormat("Calculating full active-active disk provisioning layout");
                ret.AddRange(CreateFullLayout(primaryNode.Name, secondaryNode.Name));
            }
            else if (poolOption == StorageProvisioningOptions.Minimum)
            {
                _log.InfoFormat("Calculating minimum active-active disk provisioning layout");
                ret.AddRange(CreateMinimumLayout(primaryNode.Name, secondaryNode.Name));
            }
            else if (poolOption == StorageProvisioningOptions.None)
            {
                _log.InfoFormat("Calculating current disk layout");
                ret.Add(GetCurrentLayout(primaryNode.Name));
                ret.Add(GetCurrentLayout(secondaryNode.Name));
            }
            return ret;
        }

        /// <summary>
        /// True when there are at most 24 HDDs and at most 12 SSDs.
        /// </summary>
        public bool IsLowEndDiskConfig { get { return HddCount <= (2 * 12) && !(SsdCount > 2*6); } }

        public IClusterDiskLayout CreateMinimumLayout(string nodeName)
        {
            const bool minimal = true;
            return CreateLayout(nodeName, minimal);
        }

        public IClusterDiskLayout CreateFullLayout(string nodeName)
        {
            const bool minimal = false;
            return CreateLayout(nodeName, minimal);
        }

        /// <summary>
        /// Plans a single node. It takes every unassigned disk in the instance plus the node's own
        /// spares. Minimal plans only one RAID group per disk class and adds no flash pool.
        /// </summary>
        private IClusterDiskLayout CreateLayout(string nodeName, bool minimal)
        {
            var layout = new ClusterDiskLayout
                    {
                        NodeName = nodeName,
                        DisksToAssign = GetUnassignedDisks(),
                        Spares = GetSparesByOwner(nodeName),
                        RequiresMinSpare = true
                    };
            // With more than 72 disks the full plan is still computed but carries a validation
            // error; later aggregate planning may replace that error with its own.
            if (Disks.Count > 72 && !minimal)
            {
                layout.ValidationError = "This option is not available for systems with more than 72 disks.";
            }

            // Aggregates must be planned before AssignSsds, which only builds a flash pool when
            // exactly one aggregate was planned. SetMessage runs first so the messages AssignSsds
            // writes for multiple aggregates or SSD types are not overwritten.
            GetAggregatesToCreate(layout, minimal);
            SetMessage(layout, StorageProvisioningOptions.Full, 1);
            if (!minimal)
            {
                AssignSsds(layout);
            }
            ExtractAllCounts(layout);
            return layout;
        }

        /// <summary>
        /// Plans one node to hold the data while the other keeps only a minimum of spares. The
        /// passive node keeps a spare per disk class when there are more than 16 HDDs or no disk
        /// sits at dparity position.
        /// </summary>
        public IClusterDiskLayout[] CreateActivePassiveLayout(string activeNodeName, string passiveNodeName)
        {
            bool passiveNonRaid4 = HddCount > 16 || IsRaid4();

            var passiveLayout = new ClusterDiskLayout
                    {
                        NodeName = passiveNodeName,
                        RequiresMinSpare = passiveNonRaid4
                    };
            var activeLayout = new ClusterDiskLayout
                    {
                        NodeName = activeNodeName,
                        Spares = GetSparesByOwner(activeNodeName),
                        RequiresMinSpare = true
                    };
            // The active node may use every unassigned disk; ReassignPassiveNodeSpares then
            // appends the passive node's surplus spares to the same list.
            activeLayout.DisksToAssign.AddRange(GetUnassignedDisks());

            // This must run before GetAggregatesToCreate, or the active node's pool would not
            // include the spares taken from the passive node.
            ReassignPassiveNodeSpares(passiveLayout, activeLayout);
            const bool minimal = false;
            GetAggregatesToCreate(activeLayout, minimal);
            SetMessage(activeLayout, StorageProvisioningOptions.ActivePassive, 2);
            AssignSsds(activeLayout);
            ExtractAllCounts(activeLayout);
            ExtractAllCounts(passiveLayout);
            return new IClusterDiskLayout[] { activeLayout, passiveLayout };
        }

        public IClusterDiskLayout[] CreateFullLayout(string primaryNodeName, string secondaryNodeName)
        {
            const bool minimal = false;
            return CreateLayout(primaryNodeName, secondaryNodeName, minimal);
        }

        /// <summary>
        /// Plans both nodes of a pair. Spares and unassigned disks are split evenly per disk class
        /// first, then aggregates are cut per node with one shared name counter. The two-node plan
        /// adds no flash pool.
        /// </summary>
        private IClusterDiskLayout[] CreateLayout(string primaryNodeName, string secondaryNodeName, bool minimal = false)
        {
            var primaryLayout = new ClusterDiskLayout
                {
                    NodeName = primaryNodeName,
                    RequiresMinSpare = true
                };
            var secondaryLayout = new ClusterDiskLayout
                {
                    NodeName = secondaryNodeName,
                    RequiresMinSpare = true
                };
            
            if (Disks.Count > 72 && !minimal)
            {
                // Only the primary layout gets the 72-disk error, so callers must check it to see
                // the pair rejected.
                primaryLayout.ValidationError = "This option is not available for systems with more than 72 disks.";
            }

            EvenlyAssignSpares(primaryLayout, secondaryLayout);
            int index = 1;
            // index is passed by reference so the secondary's names continue the numbering: if the
            // primary creates sas_data_1 and sas_data_2, the secondary starts at sas_data_3.
            GetAggregatesToCreate(primaryLayout, ref index, minimal);
            GetAggregatesToCreate(secondaryLayout, ref index, minimal);
            // Only the primary layout receives a message.
            SetMessage(primaryLayout, StorageProvisioningOptions.Full, 2);

            ExtractAllCounts(primaryLayout);
            ExtractAllCounts(secondaryLayout);
            return new IClusterDiskLayout[] {primaryLayout, secondaryLayout};
        }

        public IClusterDiskLayout[] CreateMinimumLayout(string primaryNodeName, string secondaryNodeName)
        {
            const bool minimal = true;
            return CreateLayout(primaryNodeName, secondaryNodeName, minimal);
        }

        /// <summary>
        /// Reports what the node has now instead of planning. Root, HDD parity and HDD data counts
        /// come from the node's disks per class, with the root aggregate kept apart from data.
        /// Unassigned and unknown counts cover the whole instance, not just this node.
        /// </summary>
        public IClusterDiskLayout GetCurrentLayout(string nodeName)
        {
            var layout = new ClusterDiskLayout
            {
                NodeName = nodeName,
                RequiresMinSpare = true,
            };

            var rootAggrName = GetRootAggregate(nodeName);
            // The class instances have no aggregate records, so the root aggregate name found here
            // on the full instance is passed into each class query.
            var diskAgClasses = GetCountsByOwner(nodeName).GetCountsByType();

            foreach (var diskClass in diskAgClasses)
            {
                layout.RootCount += diskClass.GetRootDisksCount(rootAggrName);
                layout.HddParityCount += diskClass.GetHddParityDisksCount(rootAggrName);
                layout.HddDataCount += diskClass.GetHddDataDisksCount(rootAggrName);
            }

            layout.SsdDataCount = GetSsdDataDisksCount(nodeName);
            layout.SsdParityCount = GetSsdParityDisksCount(nodeName);
            layout.HddSpareCount = GetSparesByOwner(nodeName).Count(IsHdd);
            layout.SsdSpareCount = GetSparesByOwner(nodeName).Count(IsSsd);
            layout.HddUnassignedCount = GetHddUnassignedDisksCount();
            layout.SsdUnassignedCount = GetSsdUnassignedDisksCount();
            layout.HddUnknownCount = GetHddUnknownDisksCount();
            layout.SsdUnknownCount = GetSsdUnknownDisksCount();
            SetMessage(layout, StorageProvisioningOptions.None, 0);
            return layout;
        }

        /// <summary>
        /// A disk with no RAID record or no effective type is neither SSD nor HDD and is skipped by
        /// both counts.
        /// </summary>
        public static bool IsSsd(StorageDiskInfo disk)
        {
            return disk.DiskRaidInfo != null && disk.DiskRaidInfo.EffectiveDiskType != null
                && ((string)disk.DiskRaidInfo.EffectiveDiskType).ToLower() == SSD;
        }

        /// <summary>
        /// Every effective type other than ssd, compared in lower case, counts as HDD.
        /// </summary>
        public static bool IsHdd(StorageDiskInfo disk)
        {
            return disk.DiskRaidInfo != null && disk.DiskRaidInfo.EffectiveDiskType != null
                && ((string)disk.DiskRaidInfo.EffectiveDiskType).ToLower() != SSD;
        }

        public static bool IsSpare(StorageDiskInfo disk)
        {
            return SpareContainerType == (string)disk.DiskRaidInfo.ContainerType;
        }

        public static bool IsAggregate(StorageDiskInfo disk)
        {
            return AggregateContainerType == (string)disk.DiskRaidInfo.ContainerType;
        }

        public static bool IsUnassigned(StorageDiskInfo disk)
        {
            return UnassignedContainerType == (string)disk.DiskRaidInfo.ContainerType;
        }

        public static bool IsUnknown(StorageDiskInfo disk)
        {
            return UnknownContainerType == (string)disk.DiskRaidInfo.ContainerType;
        }

        public static bool IsData(StorageDiskInfo disk)
        {
            return String.Equals(DataPosition, (string) disk.DiskRaidInfo.Position, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsPresent(StorageDiskInfo disk)
        {
            return String.Equals(PresentPosition, (string)disk.DiskRaidInfo.Position, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Both single parity and dparity positions count as parity.
        /// </summary>
        public static bool IsParity(StorageDiskInfo disk)
        {
            return String.Equals(ParityPosition, (string) disk.DiskRaidInfo.Position, StringComparison.OrdinalIgnoreCase) ||
                            String.Equals(DParityPosition, (string) disk.DiskRaidInfo.Position, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True only when ownership data exists and the owner name matches exactly.
        /// </summary>
        public static bool IsAssigned(StorageDiskInfo disk, string nodeName)
        {
            return disk.DiskOwnershipInfo != null && (string)disk.DiskOwnershipInfo.OwnerNodeName == nodeName;
        }

        /// <summary>
        /// Safe on disks outside any aggregate, whose DiskAggregateInfo is null after conversion.
        /// </summary>
        public static bool IsAdded(StorageDiskInfo disk, string aggrName)
        {
            return disk.DiskRaidInfo != null && disk.DiskRaidInfo.DiskAggregateInfo != null 
                && (string)disk.DiskRaidInfo.DiskAggregateInfo.AggregateName == aggrName;
        }

        /// <summary>
        /// Chooses the message from the option, node count and available SSDs anywhere in the
        /// instance; an invalid layout keeps its message untouched. For standalone and
        /// active-passive, fewer than 3 SSDs select the without-flash text, the same threshold
        /// AssignSsds uses. The two-node Full case only checks for any SSD.
        /// </summary>
        private void SetMessage(ClusterDiskLayout layout, StorageProvisioningOptions options, int nodes)
        {
            if (!layout.IsValid) return;
            var ssds = GetAvailableDisks().Where(IsSsd).ToList();
            // Minimum layouts are also sent in as Full, so they get the same texts as full
            // layouts.
            if (options == StorageProvisioningOptions.Full && nodes > 1)
                layout.Message = ssds.Any() ? ResourceStrings.ClusterStoragePoolConfigurationPage_ActiveActiveWithFlash() :
                                              ResourceStrings.ClusterStoragePoolConfigurationPage_ActiveActive();
            else if (options == StorageProvisioningOptions.Full && nodes == 1)
                layout.Message = !ssds.Any() ? ResourceStrings.ClusterStoragePoolConfigurationPage_Standalone() :
                                               ssds.Count < 3 ? ResourceStrings.ClusterStoragePoolConfigurationPage_StandaloneWithoutFlash() :
                                                                ResourceStrings.ClusterStoragePoolConfigurationPage_StandaloneWithFlash();
            else if (options == StorageProvisioningOptions.None)
                layout.Message = GetDataAggregates().Any() ? ResourceStrings.ClusterStoragePoolConfigurationPage_AlreadyConfigured() :
                                                             ResourceStrings.ClusterStoragePoolConfigurationPage_ConfigureLater();
            else if (options == StorageProvisioningOptions.ActivePassive)
                layout.Message = !ssds.Any() ? ResourceStrings.ClusterStoragePoolConfigurationPage_ActivePassive() :
                                                ssds.Count < 3 ? ResourceStrings.ClusterStoragePoolConfigurationPage_ActivePassiveWithoutFlash() :
                                                ResourceStrings.ClusterStoragePoolConfigurationPage_ActivePassiveWithFlash();
        }

        /// <summary>
        /// Turns available SSDs into a flash pool on the single planned aggregate when possible;
        /// otherwise all of them count as spares, with a message for multiple aggregates or mixed
        /// sizes. Fewer than 3 SSDs are only counted as spares.
        /// </summary>
        private void AssignSsds(ClusterDiskLayout layout)
        {
            if (!layout.IsValid)
                return;
            
            var ssds = GetAvailableDisks().Where(d => IsSsd(d)).ToList();
            if (!ssds.Any())
                return;

            if (ssds.Count < 3)
            {
                layout.SsdSpareCount += ssds.Count;
                return;
            }

            // SSDs are used only when every available SSD has the same capacity; one differing
            // size sends all of them to spares.
            if (ssds.GroupBy(d => d.DiskInventoryInfo.Capacity).Count() == 1)
            {
                if (layout.AggregatesToCreate.Count == 1)
                {
                    // Capacity must be in the same unit as MaxFlashPoolCapacity for the quotient
                    // to be a disk count.
                    var capGb = Decimal.ToInt64(ssds.First().DiskInventoryInfo.Capacity.Value);
                    // Example with 100 GB SSDs against the 400 GB default: 4 SSDs fit, so
                    // parityDisks is 1 and attempt is 5; with 4 SSDs available, available is 3 and
                    // finalCount is 3, giving raid4.
                    var maxSsdsPerAggr = (int)(MaxFlashPoolCapacity / capGb);

                    // A second parity disk is planned only when the data SSDs that fit would
                    // exceed MaxRaid4SsdCount.
                    var parityDisks = maxSsdsPerAggr - 1 > MaxRaid4SsdCount ? 2 : 1;
                    var attempt = maxSsdsPerAggr + parityDisks;
                    // One available SSD is always held back from the pool.
                    var available = ssds.Count - 1;
                    var finalCount = Math.Min(attempt, available);

                    var aggrParams = layout.AggregatesToCreate.FirstOrDefault();
                    // Keeps the last seven characters of the planned name, so a planned sas_data_1
                    // with HddType sas becomes sas_ssd_data_1.
                    aggrParams.Name = aggrParams.HddType.ToLowerInvariant() + "_ssd" + aggrParams.Name.Substring(aggrParams.Name.Length - 7);
                    // Pools of more than 8 SSDs use raid_dp; 8 or fewer use raid4.
                    aggrParams.SsdRaidType = finalCount > 8 ? "raid_dp" : "raid4";
                    aggrParams.SsdDisks = new List<StorageDiskInfo>(ssds.Take(finalCount));
                }
                else
                {
                    layout.SsdSpareCount += ssds.Count;
                    layout.Message = ResourceStrings.ClusterDiskCounts_MultipleAggregates();
                }
                return;
            }
            layout.SsdSpareCount += ssds.Count;
            layout.Message = ResourceStrings.ClusterDiskCounts_MultipleSsdTypes();
        }

        /// <summary>
        /// Fills the layout's counts from its plan: root disks from what the node owns now, spares
        /// from the layout itself, and data and parity totals summed over planned aggregates. It
        /// adds to the data and parity totals, so it expects a fresh layout.
        /// </summary>
        private void ExtractAllCounts(ClusterDiskLayout layout)
        {
            layout.RootCount = GetRootCountByOwner(layout.NodeName);
            layout.HddSpareCount = layout.GetHddSpareCount();
            layout.SsdSpareCount = layout.GetSsdSpareCount();
            foreach (ClusterAggrParameters aggr in layout.AggregatesToCreate)
            {
                layout.HddDataCount += aggr.GetHddDataDisks();
                layout.HddParityCount += aggr.GetMinParity();
                layout.SsdDataCount += aggr.GetSsdDataDisks();
                layout.SsdParityCount += aggr.GetSsdParityDisks();
            }
        }

        /// <summary>
        /// Per HDD class the passive node owns: a class with spares but no aggregate disks gives
        /// every spare to the active node without keeping one; otherwise all but one spare move
        /// when RequiresMinSpare is set (4 spares: 3 move, 1 stays), or all move when it is not.
        /// All passive SSD spares then move.
        /// </summary>
        private void ReassignPassiveNodeSpares(ClusterDiskLayout passiveLayout, ClusterDiskLayout activeLayout)
        {
            var passiveDiskAgClasses = GetCountsByOwner(passiveLayout.NodeName).GetHddCountsByType();
            foreach (var diskClass in passiveDiskAgClasses)
            {
                var diskAggr = diskClass.GetHddAggrDisks();
                var spares = diskClass.GetSpares();

                if (spares.Count == 0)
                    continue;

                if (diskAggr.Count == 0) activeLayout.DisksToAssign.AddRange(spares);
                else
                {
                    var minSpareCount = passiveLayout.RequiresMinSpare ? 1 : 0;
                    MoveSpares(spares, activeLayout.DisksToAssign, spares.Count - minSpareCount);
                    // After MoveSpares removed the moved disks from the front, this list holds
                    // only the spares the passive node keeps.
                    passiveLayout.Spares.AddRange(spares);
                }
            }

            var spareSsds = GetSparesByOwner(passiveLayout.NodeName).Where(IsSsd).ToList();
            MoveSpares(spareSsds, activeLayout.DisksToAssign, spareSsds.Count);
        }

        /// <summary>
        /// For each disk class, the N available disks are split so the primary gets ceil(N/2) and
        /// the secondary floor(N/2). Surplus spares of one node and unassigned disks fill the other
        /// node's assignments. Example: N = 5, primary owns 4 spares and 1 disk is unassigned; the
        /// primary keeps 3, its fourth spare and the unassigned disk go to the secondary.
        /// </summary>
        private void EvenlyAssignSpares(ClusterDiskLayout primaryLayout, ClusterDiskLayout secondaryLayout)
        {
            var diskAgClasses = GetCountsByType();
            foreach (var diskClass in diskAgClasses)
            {
                var unassignedDisks = diskClass.GetAvailableDisks();
                var minPrimarySpares = (int)Math.Ceiling(unassignedDisks.Count / 2D);
                var primarySpares = diskClass.GetSparesByOwner(primaryLayout.NodeName);
                var extraPrimarySpares = new List<StorageDiskInfo>();
                while (primarySpares.Count > minPrimarySpares)
                {
                    MoveSpare(primarySpares, extraPrimarySpares);
                }
                primaryLayout.Spares.AddRange(primarySpares);

                var minSecondarySpares = (int)Math.Floor(unassignedDisks.Count / 2D);
                var secondarySpares = diskClass.GetSparesByOwner(secondaryLayout.NodeName);
                var extraSecondarySpares = new List<StorageDiskInfo>();
                while (secondarySpares.Count > minSecondarySpares)
                {
                    MoveSpare(secondarySpares, extraSecondarySpares);
                }
                secondaryLayout.Spares.AddRange(secondarySpares);

                var availableDisks = diskClass.GetUnassignedDisks();
                // A zero or negative count moves nothing. Disks placed in extraSecondarySpares end
                // up in the primary's DisksToAssign, so this tops the primary up to its share.
                MoveSpares(availableDisks, extraSecondarySpares, minPrimarySpares - primarySpares.Count - extraSecondarySpares.Count);
                MoveSpares(availableDisks, extraPrimarySpares, minSecondarySpares - secondarySpares.Count - extraPrimarySpares.Count);
                primaryLayout.DisksToAssign.AddRange(extraSecondarySpares);
                secondaryLayout.DisksToAssign.AddRange(extraPrimarySpares);
            }
        }

        /// <summary>
        /// A count of zero or less moves nothing; each move takes the first remaining disk, so
        /// fromDisks must hold at least count disks.
        /// </summary>
        private static void MoveSpares(IList<StorageDiskInfo> fromDisks, IList<StorageDiskInfo> toDisks, int count)
        {
            for (; count > 0; count--)
            {
                MoveSpare(fromDisks, toDisks);
            }
        }

        /// <summary>
        /// Throws when fromDisks is empty, because index 0 does not exist.
        /// </summary>
        private static void MoveSpare(IList<StorageDiskInfo> fromDisks, IList<StorageDiskInfo> toDisks)
        {
            toDisks.Add(fromDisks[0]);
            fromDisks.RemoveAt(0);
        }

        private void GetAggregatesToCreate(ClusterDiskLayout layout, bool minimal)
        {
            int index = 1;
            GetAggregatesToCreate(layout, ref index, minimal);
        }

        /// <summary>
        /// Cuts HDD aggregates from the layout's pool of assignable disks plus kept spares. Per
        /// class, MinSpares disks are skipped first, and the rest are cut into groups of up to the
        /// per-aggregate limit while at least 5 remain. Example: 20 like disks keep 2 spares; with
        /// a limit of 10 the other 18 make aggregates of 10 and 8.
        /// </summary>
        private void GetAggregatesToCreate(ClusterDiskLayout layout, ref int index, bool minimal)
        {
            var disks = new List<StorageDiskInfo>();
            disks.AddRange(layout.DisksToAssign);
            disks.AddRange(layout.Spares);

            // A pool of 5 or fewer disks records an error and returns before AggregatesToCreate is
            // replaced, so the layout keeps whatever list it had.
            if (disks.Count <= MinAggrDisks)
            {
                layout.ValidationError = ResourceStrings.ClusterDiskCounts_InsufficientDisks(layout.NodeName,
                                                                                             ClusterDiskCounts.SpareContainerType);
                return;
            }

            var diskCounts = new ClusterDiskCounts(disks, null, MaximumAggregateSize);
            layout.AggregatesToCreate = new List<IClusterAggrParameters>();

            var existingAggrNames = GetAggregateNames().Select(an => an.ToLowerInvariant()).ToArray();

            foreach (var diskClass in diskCounts.GetHddCountsByType())
            {
                var diskType = (string)diskClass.Disks[0].DiskRaidInfo.EffectiveDiskType;
                // A class too small for an aggregate sets the error but does not stop other
                // classes from being planned, so a later small class overwrites an earlier error.
                if (diskClass.HddCount <= MinAggrDisks)
                {
                    layout.ValidationError = ResourceStrings.ClusterDiskCounts_InsufficientDisks(layout.NodeName, diskType);
                    continue;
                }
                var maxDiskPerAggr = GetMaximumDisksPerAggr(diskClass.Disks[0]);
                // Skipped disks come from the front of the combined list, which starts with
                // DisksToAssign, so kept spares are taken from assignable disks first.
                var availableDisks = diskClass.Disks.Skip(diskClass.MinSpares()).ToList();
                if (minimal)
                {
                    var minDisks = ClusterAggrParameters.DefaultRaidGroupSize(diskType);
                    // Minimal plans use at most one default RAID group per class, so a group
                    // shorter than 5 disks creates no aggregate there.
                    availableDisks = availableDisks.Take(minDisks).ToList();
                }
                while (availableDisks.Count >= MinAggrDisks)
                {
                    var aggrDisks = availableDisks.Take(maxDiskPerAggr).ToList();
                    var aggrParams = new ClusterAggrParameters(aggrDisks, null);
                    availableDisks = availableDisks.Skip(aggrDisks.Count).ToList();
                    aggrParams.HddType = diskType;
                    // The counter advances until the name is not an existing aggregate name,
                    // lowered for the comparison, and it also advances past every name it uses.
                    do
                    {
                        aggrParams.Name = aggrParams.HddType.ToLowerInvariant() + "_data_" + index++;
                    }
                    while (existingAggrNames.Contains(aggrParams.Name));

                    layout.AggregatesToCreate.Add(aggrParams);
                }
            }
        }

        /// <summary>
        /// Disk size in bytes is right-size sectors times bytes per sector; a zero in either makes
        /// the divisor zero and the integer division below throws.
        /// </summary>
        public int GetMaximumDisksPerAggr(StorageDiskInfo sampleDisk)
        {
            var diskCap = Convert.ToUInt64(sampleDisk.DiskInventoryInfo.RightSizeSectors) * 
                          Convert.ToUInt64(sampleDisk.DiskInventoryInfo.BytesPerSector);
            return GetMaximumDisksPerAggr(diskCap, (string)sampleDisk.DiskRaidInfo.EffectiveDiskType);
        }

        /// <summary>
        /// Data disks that fit are the byte limit divided by disk size, rounded down, and the
        /// parity for that many disks and type is added on top.
        /// </summary>
        public int GetMaximumDisksPerAggr(ulong diskCap, string effectiveDiskType)
        {
            var maxDisks = (int)(MaximumAggregateSize/diskCap);
            var maxDiskPerAggr = maxDisks + ClusterAggrParameters.GetRequiredParity(maxDisks, effectiveDiskType);
            return maxDiskPerAggr;
        }

        /// <summary>
        /// Sums, over the node's disk classes, the disks in the node's root aggregate as found on
        /// this instance's aggregate records.
        /// </summary>
        public int GetRootCountByOwner(string nodeName)
        {
            var rootAggrName = GetRootAggregate(nodeName);
            var clusterDisks = GetCountsByOwner(nodeName);
            return clusterDisks.GetCountsByType().Sum(diskClass => diskClass.GetRootDisksCount(rootAggrName));
        }

        /// <summary>
        /// Spares whose owner name matches exactly; spares with no owner name match only a null
        /// nodeName.
        /// </summary>
        public IList<StorageDiskInfo> GetSparesByOwner(string nodeName)
        {
            return GetSpares().Where(d => nodeName == (string)d.DiskOwnershipInfo.OwnerNodeName).ToList();
        }

        public ClusterDiskCounts GetCountsByOwner(string nodeName)
        {
            var disks = Disks.Where(d => nodeName == (string)d.DiskOwnershipInfo.OwnerNodeName).ToList();
            return new ClusterDiskCounts(disks, null, MaximumAggregateSize);
        }

        /// <summary>
        /// Spares kept per class: 1 for up to 12 disks, 2 below 300, 4 below 1200 and 6 above,
        /// doubled when the first disk's type is msata in any case. 20 msata disks keep 4. The
        /// class must not be empty.
        /// </summary>
        private int MinSpares()
        {
            var count = 0;
            if (Disks.Count <= 12)
                count = 1;
            else if (Disks.Count < 300)
                count = 2;
            else if (Disks.Count < 1200)
                count = 4;
            else
                count = 6;
            if ("msata" == ((string)Disks[0].DiskInventoryInfo.DiskType ?? "").ToLower())
                count *= 2;

            return count;
        }

        /// <summary>
        /// An exception while formatting one disk, such as a missing RAID or ownership record, is
        /// swallowed so the remaining disks are still logged.
        /// </summary>
        public void LogCounts()
        {
            foreach (var disk in Disks)
            {
                try
                {
                    _log.InfoFormat("\tDisk {0}, type {1}, right size sectors {2}, state {3}, owner {4}({5})",
                        disk.Name, disk.DiskRaidInfo.EffectiveDiskType, disk.DiskInventoryInfo.RightSizeSectors,
                        DiskState(disk), disk.DiskOwnershipInfo.OwnerNodeName, disk.DiskOwnershipInfo.OwnerNodeId);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Builds the container type and position as one string, for example spare/present.
        /// </summary>
        private static object DiskState(StorageDiskInfo disk)
        {
            return disk.DiskRaidInfo.ContainerType + "/" + disk.DiskRaidInfo.Position;
        }

        /// <summary>
        /// True when no disk sits at dparity position, including when there are no disks; the
        /// comparison is case-sensitive.
        /// </summary>
        private bool IsRaid4()
        {
            return Disks.All(d => DParityPosition != (string)d.DiskRaidInfo.Position);
        }

        /// <summary>
        /// Joins the lowered effective type, right-size sectors and rpm with no separator, using
        /// empty text for missing parts; sas with 1000 sectors and 10000 rpm gives sas100010000.
        /// </summary>
        private static string DiskTypeKey(StorageDiskInfo d)
        {
            return (((object)d.DiskRaidInfo.EffectiveDiskType ?? "").ToString().ToLowerInvariant())
                + ((object)d.DiskInventoryInfo.RightSizeSectors ?? "")
                + ((object)d.DiskInventoryInfo.Rpm ?? "");
        }
    }
}
