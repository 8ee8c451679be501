/*
 * Sends aggregate and disk requests to a clustered controller: listing aggregates, creating them,
 * growing them by raid groups, setting options and raid types, and adding cache disks. The two
 * create requests wait at most five seconds, and connection failures are swallowed. The blocking
 * CreateAggr overloads therefore poll GetAggregate, which refetches the whole aggregate list on
 * every call, until the aggregate appears and IsAggrCreating reports it settled. The disk-count
 * overload then adds further raid groups one at a time and waits after each. WaitForSsdsToBeAdded
 * polls aggregate state and the disk list for a caller-given number of five-second rounds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DataONTAP.C.Types.Aggr;
using DataONTAP.C.Types.StorageDisk;
using DataONTAP.C.Types.Volume;
using log4net;
using GaldaLor.Ontapi;
using GaldaLor.Ontapi.Filer.C.Aggr820;
using GaldaLor.Ontapi.Filer.C.StorageDisk810;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public class AggrApi : IAggrApi
    {
        /// <summary>
        /// Sent as GroupSelectionMode in every AddRaidGroup request.
        /// </summary>
        private const string GroupSelectionModeNew = "new";

        private readonly IClusteredController _controller;
        private readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public AggrApi(IClusteredController controller)
        {
            _controller = controller;
        }

        public virtual IList<AggrAttributes> GetAggregates()
        {
            IList<AggrAttributes> aggrs = _controller.Iterator.GetItems<AggrGetIter, AggrAttributes, AggrGetIterResult>();
            return aggrs;
        }

        /// <summary>
        /// Returns the same list as the parameterless overload, with owner names replaced wherever
        /// the lookup resolves the owner system id.
        /// </summary>
        public virtual IList<AggrAttributes> GetAggregates(INodeNameLookup nodeNames)
        {
            IList<AggrAttributes> aggrs = _controller.Iterator.GetItems<AggrGetIter, AggrAttributes, AggrGetIterResult>();
            CalculateMissingOwnerNodeNames(aggrs, nodeNames);
            return aggrs;
        }

        /// <summary>
        /// Aggregates are changed in place, so the caller's list carries the new names. An
        /// aggregate is skipped if it has no ownership attributes, if its converted OwnerId is
        /// blank, or if the lookup returns a blank name; it then keeps the OwnerName the controller
        /// sent.
        /// </summary>
        private void CalculateMissingOwnerNodeNames(IEnumerable<AggrAttributes> aggrs, INodeNameLookup nodeNames)
        {
            foreach (AggrAttributes aggr in aggrs)
            {
                if (aggr.AggrOwnershipAttributes != null)
                {
                    string ownerSystemId = Convert.ToString(aggr.AggrOwnershipAttributes.OwnerId);
                    if (!ownerSystemId.IsNullorWhitespace())
                    {
                        string nodeName = nodeNames.GetNodeNameBySystemId(ownerSystemId);
                        if (!nodeName.IsNullorWhitespace())
                        {
                            aggr.AggrOwnershipAttributes.OwnerName = nodeName;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the two connection exceptions are caught, so the method can return without
        /// confirming that the aggregate exists. The blocking CreateAggr overload polls afterwards.
        /// Any other exception still propagates.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual void CreateAggrAsync(string aggrname, IList<StorageDiskInfo> disks, int raidSize)
        {
            var create = new AggrCreate
                {
                    Aggregate = aggrname,
                    RaidSize = raidSize,
                    Disks = CreateDiskInfos(disks)
                };

            try
            {
                _controller.Invoke(create, TimeSpan.FromSeconds(5));
            }
            catch (NaConnectionTimeoutException)
            {
                // the aggregate gets created though
            }
            catch (NaConnectionException)
            {
                // the aggregate still gets created though
            }
        }

        /// <summary>
        /// Asks for disks by size, type and count on the single given node rather than by disk
        /// name. Errors are handled the same way as in CreateAggrAsync.
        /// </summary>
        public virtual void CreateFirstRaidGroupAsync(string aggrname, string node, long diskSizeInBlocks, string diskType, int diskCount, int raidGroupSize)
        {
            var create = new AggrCreate
                {
                    Aggregate = aggrname,
                    RaidSize = raidGroupSize,
                    DiskSize = diskSizeInBlocks,
                    DiskType = diskType,
                    DiskCount = diskCount,
                    Nodes = new[] { node }
                };

            _log.DebugFormat("Creating aggregate {0}, block size {1}, type {2}, raidSize {3}", aggrname, diskSizeInBlocks, diskType, raidGroupSize);

            try
            {
                _controller.Invoke(create, TimeSpan.FromSeconds(5));
            }
            catch (NaConnectionTimeoutException)
            {
                // the aggregate gets created though
            }
            catch (NaConnectionException)
            {
                // the aggregate still gets created though
            }
        }

        /// <summary>
        /// Blocks until all disks are in. For example, with diskCount 14 and raidGroupSize 6, the
        /// first group gets Math.Min(14, 6) = 6 disks. The loop then adds 5 (8 % 6 is not 0), and
        /// then Math.Min(3, 5) = 3, which totals 14.
        /// </summary>
        public virtual void CreateAggr(string aggrname, string node, long diskSizeInBlocks, string diskType, int diskCount, int raidGroupSize)
        {
            CreateFirstRaidGroupAsync(aggrname, node, diskSizeInBlocks, diskType, Math.Min(diskCount, raidGroupSize), raidGroupSize);

            // If the aggregate is not listed within ten minutes, WaitForAggrCreate throws
            // NaException.
            var limit = Util.Instance.Now() + TimeSpan.FromMinutes(10);
            WaitForAggrCreate(aggrname, limit);

            // The first group must finish before more groups are requested. A growing or
            // initializing aggregate counts as busy.
            WaitForAggrGrow(aggrname);

            // Counts from raidGroupSize, not from the Math.Min value sent above. When diskCount is
            // at most raidGroupSize, the result is zero or negative and no group is added.
            int disksTodo = diskCount - raidGroupSize;
            while (disksTodo > 0)
            {
                // Takes a full group when the remainder divides evenly, otherwise one disk fewer,
                // never more than the disks remaining.
                // For example, 10 remaining with size 4 adds 3, 3, then 4.
                int add = Math.Min(disksTodo, disksTodo % raidGroupSize == 0 ? raidGroupSize : raidGroupSize - 1);

                AddRaidGroup(aggrname, diskType, diskSizeInBlocks, add);
                disksTodo = disksTodo - add;

                // Each added group must settle before the next AddRaidGroup request, so only one
                // grow runs at a time.
                WaitForAggrGrow(aggrname);
            }
        }

        /// <summary>
        /// Sleeps before each lookup, so even an aggregate that already exists is seen only after
        /// the first two seconds. Stops once the aggregate is found or the limit has passed, and
        /// throws NaException if it is still missing.
        /// </summary>
        private void WaitForAggrCreate(string aggrname, DateTime limit)
        {
            _log.DebugFormat("Waiting for aggregate {0} to be created", aggrname);
            AggrAttributes aggr;

            int s = 2;
            do
            {
                Util.Instance.ThreadSleep(TimeSpan.FromSeconds(s));
                aggr = GetAggregate(aggrname);
                // The backoff doubles up to eight seconds and then stays there: 2, 4, 8, 8, and so
                // on.
                s = s < 8 ? s * 2 : s;
            }
            while (aggr == null & Util.Instance.Now() < limit);

            if (aggr == null)
            {
                throw new NaException("Aggregate " + aggrname + " could not be created");
            }
        }

        /// <summary>
        /// Uses the same 2, 4, 8 backoff as WaitForAggrCreate but has no time limit. It loops until
        /// IsAggrCreating returns false, and a missing aggregate counts as still creating.
        /// </summary>
        private void WaitForAggrGrow(string aggrname)
        {
            _log.DebugFormat("Waiting for aggregate {0} to grow", aggrname);
            AggrAttributes aggr;

            int s = 2;
            do
            {
                Util.Instance.ThreadSleep(TimeSpan.FromSeconds(s));
                aggr = GetAggregate(aggrname);
                s = s < 8 ? s * 2 : s;
            }
            while (IsAggrCreating(aggr));

            // A fixed pause after polling ends, before control returns to the caller's next step.
            Util.Instance.ThreadSleep(TimeSpan.FromSeconds(2));
        }

        /// <summary>
        /// groupCount is sent as DiskCount. Unlike the create calls, this uses the default invoke
        /// with no custom timeout, and every exception reaches the caller.
        /// </summary>
        public virtual void AddRaidGroup(string aggrname, string diskType, long diskSizeInBlocks, int groupCount)
        {
            var add = new AggrAdd
                {
                    Aggregate = aggrname,
                    DiskType = diskType,
                    DiskCount = groupCount,
                    DiskSize = diskSizeInBlocks,
                    GroupSelectionMode = GroupSelectionModeNew
                };

            _log.DebugFormat("Adding raidgroup to aggr {0}, block size {1}, type {2}, groupCount {3}", aggrname, diskSizeInBlocks, diskType, groupCount);
            _controller.Invoke(add);
        }

        /// <summary>
        /// Polls every ten seconds, for up to ten minutes, for the aggregate to appear, and throws
        /// NaException if it does not. It then polls every five seconds, with no limit, until
        /// IsAggrCreating is false.
        /// </summary>
        public virtual void CreateAggr(string aggrname, IList<StorageDiskInfo> disks, int raidSize)
        {
            CreateAggrAsync(aggrname, disks, raidSize);

            var limit = Util.Instance.Now() + TimeSpan.FromMinutes(10);
            AggrAttributes aggr;
            do
            {
                Util.Instance.ThreadSleep(TimeSpan.FromSeconds(10));

                _log.DebugFormat("Waiting for aggregate {0} to be created", aggrname);

                aggr = GetAggregate(aggrname);
            } while (aggr == null & Util.Instance.Now() < limit);

            if (aggr == null)
            {
                throw new NaException("Aggregate " + aggrname + " could not be created");
            }

            do
            {
                Util.Instance.ThreadSleep(TimeSpan.FromSeconds(5));

                aggr = GetAggregate(aggrname);
            } while (IsAggrCreating(aggr));
        }

        /// <summary>
        /// A null aggregate counts as still creating. Otherwise it is busy when its total size is
        /// below 1L.ToMB(), its raid status contains "growing" or "initializing", or its state
        /// contains "creating". These are case-sensitive substring tests, so a status of "raid_dp,
        /// growing" counts as busy.
        /// </summary>
        private bool IsAggrCreating(AggrAttributes aggr)
        {
            long diskCount = 0;
            string raidStatus = "not created";
            string state = "not created";
            long size = 0;

            if (aggr != null)
            {
                raidStatus = aggr.AggrRaidAttributes.RaidStatus;
                diskCount = Convert.ToInt64(aggr.AggrRaidAttributes.DiskCount);
                state = aggr.AggrRaidAttributes.State;
                size = Convert.ToInt64(aggr.AggrSpaceAttributes.SizeTotal);
            }
            else
            {
                return true;
            }

            _log.DebugFormat("Aggregate {0}: status='{1}', state='{2}', #disks = {3}, size = {4}", aggr.Name, raidStatus, state, diskCount, size.FormatDataSize());

            return size < 1L.ToMB() || raidStatus.Contains("growing") || raidStatus.Contains("initializing") || state.Contains("creating");
        }

        /// <summary>
        /// Returns the first exact, case-sensitive name match, or null. Each call costs a full
        /// aggregate listing.
        /// </summary>
        public virtual AggrAttributes GetAggregate(string name)
        {
            return GetAggregates().FirstOrDefault(ag => ag.Name == name);
        }

        /// <summary>
        /// Each disk is reduced to its name alone, which is all AggrCreate receives.
        /// </summary>
        public virtual DiskInfo[] CreateDiskInfos(IList<StorageDiskInfo> disks)
        {
            return disks.Select(d => new DiskInfo { Name = d.DiskName }).ToArray();
        }

        /// <summary>
        /// Drops aggregates whose HasLocalRoot or HasPartnerRoot is true. A null flag counts as not
        /// root, so those aggregates are kept.
        /// </summary>
        public IList<AggrAttributes> GetDataAggregates()
        {
            return GetAggregates().Where(ag => ag.AggrRaidAttributes.HasLocalRoot != true && ag.AggrRaidAttributes.HasPartnerRoot != true).ToList();
        }

        public void AggrModify(string name, string option, string value)
        {
            var setAggrOption = new AggrSetOption
            {
                Aggregate = name,
                OptionName = option,
                OptionValue = value
            };
            _controller.Invoke(setAggrOption);
        }

        /// <summary>
        /// The disk type is always "ssd", and raidType is sent as CacheRaidType. No disk size or
        /// group selection mode is sent.
        /// </summary>
        public void AggAddCacheDisks(string aggrName, int diskCount, string raidType)
        {
            var add = new AggrAdd
                          {
                              Aggregate = aggrName,
                              DiskCount = diskCount,
                              DiskType = "ssd",
                              CacheRaidType = raidType
                          };

            _controller.Invoke(add);
        }

        public bool WaitForSsdsToBeAdded(string aggrName, int diskCount, string diskType, int @try)
        {
            bool aggrOnline = false;
            bool allSSDsAdded = false;
            string state = "";

            List<StorageDiskInfo> disksNotAdded = new List<StorageDiskInfo>();

            while (@try > 0 && !(aggrOnline && allSSDsAdded))
            {
                Util.Instance.ThreadSleep(TimeSpan.FromSeconds(5));
                --@try;

                if (!aggrOnline)
                {
                    var aggr = GetAggregate(aggrName);
                    if (aggr == null || aggr.AggrRaidAttributes == null || aggr.AggrRaidAttributes.State == null)
                    {
                        state = "Unknown";
                    }
                    else
                    {
                        state = aggr.AggrRaidAttributes.State;
                        aggrOnline = string.Equals(state, "online", StringComparison.OrdinalIgnoreCase);
                    }
                }

                if (!allSSDsAdded)
                {
                    var allSSDs = GetDisks(diskType);
                    // Keeps disks of diskType that pass IsAggregate and IsAdded for this aggregate
                    // and are data or parity. Completion needs that count to equal diskCount
                    // exactly, so a larger count also leaves the loop running.
                    disksNotAdded = allSSDs
                        .Where(d => d.IsAggregate() && d.IsAdded(aggrName) && (d.IsData() || d.IsParity()))
                        .ToList();

                    allSSDsAdded = disksNotAdded.Count == diskCount;
                }

                if (!aggrOnline)
                {
                    _log.InfoFormat("Aggregate state is not online but {0}", state);
                }

                if (!allSSDsAdded)
                {
                    _log.InfoFormat("{0} out of {1} disks are still not added to the aggregate",
                                    disksNotAdded.Count, diskCount);
                }
            }

            if (!aggrOnline)
            {
                _log.InfoFormat("Aggregate {0} is in state {1} and not online within the alloted time", aggrName, state);
                return false;
            }

            if (!allSSDsAdded)
            {
                _log.InfoFormat("Some {0} disks are not added to the aggregate within the allotted time:", diskType);

                // Logs each disk from the last round's list. A missing container type or position
                // is shown as "null".
                foreach (var disk in disksNotAdded)
                {
                    _log.InfoFormat("name:{0} type:{1} position:{2}",
                        disk.DiskName, disk.DiskRaidInfo.ContainerType ?? "null", disk.DiskRaidInfo.Position ?? "null");
                }

                return false;
            }

            _log.InfoFormat("Aggregate and disks are ready");

            return true;
        }

        /// <summary>
        /// Lists every disk through the iterator and keeps those whose effective type matches
        /// diskType, ignoring case. A null effective type never matches.
        /// </summary>
        private IEnumerable<StorageDiskInfo> GetDisks(string diskType)
        {
            return _controller.Iterator.GetItems<StorageDiskGetIter, StorageDiskInfo, StorageDiskGetIterResult>()
                .Where(d => d.DiskRaidInfo.EffectiveDiskType != null && string.Equals(d.DiskRaidInfo.EffectiveDiskType, diskType, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Sends one request changing the raid type for the given disk type of the named aggregate.
        /// </summary>
        public void AggrModifyRaidType(string name, string diskType, string raidType)
        {
            var modify = new AggrModifyRaidType
            {
                Aggregate = name,
                DiskType = diskType,
                RaidType = raidType
            };
            _controller.Invoke(modify);
        }
    }
}
