/*
 * Checks whether the requested CIFS share, NFS export and iSCSI volume sizes fit onto the
 * cluster's data aggregates, and on success writes the chosen aggregate names back into the
 * context. Run builds a NameSize list from the aggregates. ExcludeExisting then charges storage
 * that already exists and strips those protocols from the shared _possibilities table. Run keeps
 * the three largest entries and tries each table row, which assigns protocol sets to those three
 * slots. The first row where every slot's total stays within COEFF of its available size wins; if
 * none fits, the task fails with a list of aggregates and their usable sizes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using DataONTAP.SystemSetup.Model;
using System.Linq;
using DataONTAP.SystemSetup.Service;
using DataONTAP.C.Types.Aggr;
using GaldaLor.Ontapi;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(DataONTAP.SystemSetup.MVVM.View.ClusterProtocolsConfigurationPageView),
        typeof(ClusterValidateCapacityTask))]
    public class ClusterValidateCapacityTask : Task, ITask<ClusterContext>
    {
        /// <summary>
        /// Bit flags, so one value can name any mix of the three protocols; the combined members
        /// are plain unions, e.g. cifs_nfs is 1|2 = 3.
        /// </summary>
        [Flags]
        public enum Protocols
        {
            none = 0,
            cifs = 1,
            nfs = 2,
            iscsi = 4,
            cifs_nfs = cifs | nfs,
            cifs_iscsi = cifs | iscsi,
            nfs_iscsi = nfs | iscsi,
            cifs_nfs_iscsi = cifs | nfs | iscsi
        }

        /// <summary>
        /// Only this fraction of an aggregate's available size counts as usable, both in the fit
        /// test and in the failure message; e.g. 1000 available gives 900 usable.
        /// </summary>
        public const double COEFF = 0.9;

        /// <summary>
        /// Each row is one way to spread the protocols over the three selected aggregates, with
        /// columns 0 to 2 matching the order Run leaves them in (largest first). The 25 rows cover
        /// all three on the first slot, a pair plus a single in six slot arrangements, and one per
        /// slot in all six orders. Run tries them top to bottom, so earlier rows win.
        /// ExcludeExisting clears bits here in place, so this instance's table changes once a
        /// protocol is marked as existing.
        /// </summary>
        readonly Protocols[,] _possibilities = {
                    {Protocols.cifs_nfs_iscsi, Protocols.none, Protocols.none},
                    {Protocols.cifs, Protocols.nfs_iscsi, Protocols.none},
                    {Protocols.cifs, Protocols.none, Protocols.nfs_iscsi},
                    {Protocols.none, Protocols.cifs, Protocols.nfs_iscsi},
                    {Protocols.nfs_iscsi, Protocols.cifs, Protocols.none},
                    {Protocols.none, Protocols.nfs_iscsi, Protocols.cifs},
                    {Protocols.nfs_iscsi, Protocols.none, Protocols.cifs},
                    {Protocols.nfs, Protocols.cifs_iscsi, Protocols.none},
                    {Protocols.nfs, Protocols.none, Protocols.cifs_iscsi},
                    {Protocols.none, Protocols.nfs, Protocols.cifs_iscsi},
                    {Protocols.cifs_iscsi, Protocols.nfs, Protocols.none},
                    {Protocols.none, Protocols.cifs_iscsi, Protocols.nfs},
                    {Protocols.cifs_iscsi, Protocols.none, Protocols.nfs},
                    {Protocols.iscsi, Protocols.cifs_nfs, Protocols.none},
                    {Protocols.iscsi, Protocols.none, Protocols.cifs_nfs},
                    {Protocols.none, Protocols.iscsi, Protocols.cifs_nfs},
                    {Protocols.cifs_nfs, Protocols.iscsi, Protocols.none},
                    {Protocols.none, Protocols.cifs_nfs, Protocols.iscsi},
                    {Protocols.cifs_nfs, Protocols.none, Protocols.iscsi},
                    {Protocols.cifs, Protocols.nfs, Protocols.iscsi},
                    {Protocols.cifs, Protocols.iscsi, Protocols.nfs},
                    {Protocols.nfs, Protocols.cifs, Protocols.iscsi},
                    {Protocols.nfs, Protocols.iscsi, Protocols.cifs},
                    {Protocols.iscsi, Protocols.cifs, Protocols.nfs},
                    {Protocols.iscsi, Protocols.nfs, Protocols.cifs},
                };

        private readonly log4net.ILog _log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Starts as a no-op delegate; the StatusUpdated accessors combine subscribers onto it.
        /// </summary>
        private StatusUpdateHandler _statusUpdated = (a, b) => { return; };

        /// <summary>
        /// Bitwise complement of the flags; ANDing with it clears those bits, e.g. masking with
        /// Invert(cifs) keeps nfs and iscsi but drops cifs.
        /// </summary>
        private static Protocols Invert(Protocols p)
        {
            return (Protocols)~((int)p);
        }

        /// <summary>
        /// True when p shares any bit with t, so Contains(cifs_nfs, nfs) is true and Contains(none,
        /// x) is false.
        /// </summary>
        private static bool Contains(Protocols p, Protocols t)
        {
            return ((p & t) != 0);
        }

        public string Description
        {
            get { return ResourceStrings.ClusterValidateCapacityTask_Description(); }
        }

        /// <summary>
        /// A protocol contributes its configured size only when it is enabled and has a non-empty
        /// name, otherwise 0. A size of 0 fits any slot, because the fit test is strictly greater
        /// than.
        /// </summary>
        public TaskResult Run(ClusterContext context)
        {
            long cifs = context.Config.EnableCifs && !String.IsNullOrEmpty(context.Config.CifsShareName)
                            ? context.Config.CifsShareSize : 0;
            long nfs = context.Config.EnableNfs && !String.IsNullOrEmpty(context.Config.NfsExportName)
                           ? context.Config.NfsExportSize : 0;
            long iscsi = context.Config.EnableIscsi && !String.IsNullOrEmpty(context.Config.IscsiVolumeName)
                             ? context.Config.IscsiVolumeSize : 0;

            // fetches details of aggregates
            var aggretgates = context.DiskCounts
                .GetDataAggregates()
                .Select(a => new NameSize
                    {
                        Name = a.Name,
                        Size = Convert.ToInt64(a.AggrSpaceAttributes.SizeAvailable),
                        TakenSize = 0
                    })
                .ToList();

            // adjust aggregates with already created storage
            ExcludeExisting(Protocols.cifs, context.Config.CifsShareSize, aggretgates, context.CifsShareCreated?context.CifsAggregate:"");
            // Each call does nothing unless that protocol's storage was already created. When it
            // was, the configured size is added to TakenSize of the matching aggregate and the
            // flag is removed from every row. Size + TakenSize is the sort key below, while the
            // fit test uses Size alone.
            ExcludeExisting(Protocols.nfs, context.Config.NfsExportSize, aggretgates, context.NfsExportCreated ? context.NfsAggregate : "");
            ExcludeExisting(Protocols.iscsi, context.Config.IscsiVolumeSize, aggretgates, context.IscsiVolumeCreated ? context.IscsiAggregate : "");

            // add empty aggregates so the algorithm will skip those that are not enough
            aggretgates.AddRange(new[] { new NameSize(), new NameSize(), new NameSize() });
            // sort with increasing size (thus last element will always be the biggest)
            aggretgates.Sort((a, b) => (a.Size + a.TakenSize).CompareTo(b.Size + b.TakenSize));

            // select biggest three from them
            // but if we need less, we will get garbage, empty elements in the list, which is just what we want
            aggretgates = aggretgates.ToArray().Reverse().Take(3).ToList();

            // The three zero-size padding entries guarantee exactly three entries here even with
            // fewer aggregates; their Name is null and shows as blank. Example: aggregates of 500
            // and 200 become [500, 200, pad], and the pad's Size of 0 rejects any nonzero
            // allocation.
            _log.InfoFormat("We select 3 (largest) aggregates: {0}", string.Join(", ", aggretgates.Select(ns => ns.Name).ToArray()));

            // override values with those that already exist
            if (context.CifsShareCreated)
            {
                // Zeroing after ExcludeExisting means already created storage is not placed again;
                // it was only charged to its aggregate.
                cifs = 0;
            }
            if (context.NfsExportCreated)
            {
                nfs = 0;
            }
            if (context.IscsiVolumeCreated)
            {
                iscsi = 0;
            }

            // for every combination we can form
            for (int i = 0; i < _possibilities.GetLength(0); i++)
            {
                // we need to now on which aggregate will be any of storage, in this combination
                string retrospective = "";

                // flag for potential problems
                bool ok = true;

                // for every storage onto aggregate
                for (int a = 0; a < 3; a++)
                {
                    // find what will go to this aggregate
                    var p = _possibilities[i, a];

                    // determine sizes
                    var cifsSize = Contains(p, Protocols.cifs) ? cifs : 0;
                    // A slot's total is the sum of the sizes of the protocols in its flag set; a
                    // protocol sized 0 adds nothing even when its flag is present.
                    var nfsSize = Contains(p, Protocols.nfs) ? nfs : 0;
                    var iscsiSize = Contains(p, Protocols.iscsi) ? iscsi : 0;

                    // format names
                    string cifsName = cifsSize == 0 ? "" : FormatProtocol(Protocols.cifs, context);
                    // Labels are built only for nonzero sizes, so the log lists just what is being
                    // placed; they are concatenated without separators.
                    string nfsName = nfsSize == 0 ? "" : FormatProtocol(Protocols.nfs, context);
                    string iscsiName = iscsiSize == 0 ? "" : FormatProtocol(Protocols.iscsi, context);


                    // this aggregates will hold total this much
                    long allocSize = cifsSize + nfsSize + iscsiSize;

                    // will it fit?
                    if (allocSize > aggretgates[a].Size*COEFF)
                    {
                        // adjust format
                        retrospective += (string.Format("\n{0}* {1}{2}{3}", aggretgates[a].Name, cifsName, nfsName, iscsiName));

                        // doesnt fit
                        ok = false;
                        // Stop at the first slot that overflows, so later slots are not tried; the
                        // row is logged with an asterisk on that aggregate. Example: Size 1000
                        // gives 900 usable, and with cifs 800 and nfs 200 both on it, 1000 > 900
                        // fails the row here.
                        break;
                    }

                    // adjust format
                    retrospective += (string.Format("\n{0}: {1}{2}{3}", aggretgates[a].Name, cifsName, nfsName, iscsiName));

                    // would make it
                    aggretgates[a].Placement = p;
                }

                // if this is a feasible solution
                if (ok)
                {
                    // select aggregate for these
                    _log.InfoFormat("Found good placement : " + retrospective);

                    // Placement was written for all three slots when the row succeeded, which
                    // overwrites values left by failed rows. Matching goes by flags, not size, so
                    // a zero-size protocol still gets the slot its flag lands on. A protocol
                    // cleared by ExcludeExisting matches nothing.
                    var aggrForCifs = aggretgates.FirstOrDefault(v => Contains(v.Placement, Protocols.cifs));
                    var aggrForNfs = aggretgates.FirstOrDefault(v => Contains(v.Placement, Protocols.nfs));
                    var aggrForIscsi = aggretgates.FirstOrDefault(v => Contains(v.Placement, Protocols.iscsi));

                    // A null lookup leaves the context's current aggregate name as it is, which is
                    // how already created storage keeps its aggregate.
                    if (aggrForCifs != null)
                        context.CifsAggregate = aggrForCifs.Name;
                    if (aggrForNfs != null)
                        context.NfsAggregate = aggrForNfs.Name;
                    if (aggrForIscsi != null)
                        context.IscsiAggregate = aggrForIscsi.Name;

                    return TaskResult.Success();
                }
                _log.InfoFormat("Placement does not work : " + retrospective);
            }

            // all beaten up? heh
            // lets list aggregates
            var strings = context.DiskCounts.GetDataAggregates()
                .Where(aggr => Convert.ToInt64(aggr.AggrSpaceAttributes.SizeAvailable) > 0)
                .Select(aggr => string.Format("\t{0} - approximate size {1}", aggr.AggregateName, (Convert.ToInt64(aggr.AggrSpaceAttributes.SizeAvailable)*COEFF).FormatDataSize()))
                .ToArray();
            // Reached only when no row fits. The list is rebuilt from the cluster data, so it
            // shows every aggregate with positive available space at 90 percent, ignoring
            // TakenSize and the three-way selection.
            return TaskResult.Fail(ResourceStrings.ClusterValidateCapacityTask_InsufficientSpace(string.Join("\n", strings)));
        }

        /// <summary>
        /// Lock-free add: read the current delegate, build a combined one, and swap it in with
        /// CompareExchange. If another thread replaced the field in between, the returned value
        /// differs and the loop retries with it.
        /// </summary>
        public event StatusUpdateHandler StatusUpdated
        {
            add
            {
                StatusUpdateHandler a;
                StatusUpdateHandler onStatusUpdated = _statusUpdated;
                do
                {
                    a = onStatusUpdated;
                    StatusUpdateHandler statusUpdateHandler = (StatusUpdateHandler)Delegate.Combine(a, value);
                    onStatusUpdated = Interlocked.CompareExchange<StatusUpdateHandler>(ref _statusUpdated, statusUpdateHandler, a);
                }
                while ((object)onStatusUpdated != (object)a);
            }
            // Same retry loop as add, using Delegate.Remove; removing a handler that is not
            // subscribed leaves the list unchanged.
            remove
            {
                StatusUpdateHandler a;
                StatusUpdateHandler onStatusUpdated = _statusUpdated;
                do
                {
                    a = onStatusUpdated;
                    StatusUpdateHandler statusUpdateHandler = (StatusUpdateHandler)Delegate.Remove(a, value);
                    onStatusUpdated = Interlocked.CompareExchange<StatusUpdateHandler>(ref _statusUpdated, statusUpdateHandler, a);
                }
                while ((object)onStatusUpdated != (object)a);
            }
        }

        public void Cancel()
        {
            // Cancel not supported yet
        }

        /// <summary>
        /// Fixed estimate, independent of the context.
        /// </summary>
        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            return TaskEstimate.FromSeconds(0.1);
        }

        /// <summary>
        /// Builds the log label for one protocol from its configured name and size; any value other
        /// than a single protocol flag gives an empty string.
        /// </summary>
        private string FormatProtocol(Protocols protocol, ClusterContext system)
        {
            switch (protocol)
            {
                case Protocols.cifs:
                    return String.Format("CIFS share {0} {1}",
                                         system.Config.CifsShareName,
                                         system.Config.CifsShareSize.FormatDataSize());
                case Protocols.nfs:
                    return String.Format("NFS export {0} {1}",
                                         system.Config.NfsExportName,
                                         system.Config.NfsExportSize.FormatDataSize());
                case Protocols.iscsi:
                    return String.Format("LUN volume {0} {1}",
                                         system.Config.IscsiVolumeName,
                                         system.Config.IscsiVolumeSize.FormatDataSize());
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Charges existing storage to its aggregate. Every aggregate whose name equals aggrName
        /// gets size added to TakenSize, and duplicates each get it. Whether or not a name matches,
        /// the flag is cleared from every cell of _possibilities, so Run never places that
        /// protocol. A null or empty aggrName returns early. Example: an existing 300 share on an
        /// aggregate with 1000 available sorts as 1300 but is still fit-tested against 900.
        /// </summary>
        private void ExcludeExisting(Protocols flag, long size, List<NameSize> aggregates, string aggrName)
        {
            if (string.IsNullOrEmpty(aggrName))
                return;

            // see if we can charge this aggregate
            bool found = false;
            for (int i = 0; i < aggregates.Count; i++)
            {
                if (aggregates[i].Name == aggrName)
                {
                    _log.InfoFormat("Aggregate {0} already used for {1}.", aggrName, flag);
                    aggregates[i].TakenSize += size;
                    found = true;
                }
                else
                {
                    // Logged for every non-matching aggregate, so one call writes a line per
                    // aggregate.
                    _log.InfoFormat("Aggregate {0} cannot be used for {1}.", aggregates[i].Name, flag);
                }
            }

            // adjust possibilities
            for (int i = 0; i < _possibilities.GetLength(0); i++)
            {
                for (int j = 0; j < _possibilities.GetLength(1); j++)
                {
                    // AND with the complement clears just this protocol's bit, e.g. cifs_nfs
                    // becomes nfs and cifs becomes none.
                    _possibilities[i, j] &= Invert(flag);
                }
            }

            // weird spot
            if (!found)
            {
                // A missing aggregate is only logged; the flag was already cleared above, so the
                // protocol is still left out of placement.
                _log.InfoFormat("Aggregate {0} used for {1} is not considered, but it does not matter.", aggrName, flag);
            }
        }
    }
}
