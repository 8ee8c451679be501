/*
 * Storage-page tasks run per controller. When root aggregate setup is selected, one task adds all
 * but one spare disk to the aggregate holding the root volume, after resizing its RAID groups for
 * the new total. Another task, gated by the same flag, turns on autosize for the root volume. A
 * third picks the aggregate with the most free space and fails when that space is less than the
 * new volumes need.
 */
using System;
using System.Linq;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.UI;
using DataONTAP.Types.Aggr;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.SevenMode
{
    /// <summary>
    /// Grows the root aggregate with the controller's spare disks, keeping one spare.
    /// </summary>
    [Task.Id(typeof(StorageConfigurationWizardPage), typeof(AddDisksToRootAggrTask))]
    public class AddDisksToRootAggrTask : NodeTask<SevenModeSystem, ControllerContext>
    {
        /// <summary>
        /// Milliseconds to wait for the added disks to show in the aggregate.
        /// </summary>
        private const int AddDisksTimeout = 300000;

        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override string Description
        {
            get { return ResourceStrings.AddDisksToRootAggrTask_ConfiguringRootAggregate(); }
        }

        public override TaskResult Run(ControllerContext node)
        {
            if (!node.Config.SetupRootAggr)
            {
                return TaskResult.Success();
            }
            try
            {
                var volume = node.Service.Volume;
                // The root aggregate is found as the aggregate that contains the root volume, not
                // by name.
                var rootAggr = volume.GetVolume(volume.GetRootVolumeName()).ContainingAggregate;
                // One spare is held back, so 5 spares gives 4 to add, while 1 spare gives 0 and no
                // spares gives -1; the last two skip the add.
                var diskCount = node.Service.Disk.GetSpareDisks().Count - 1;
                if (diskCount > 0)
                {
                    // The total is the aggregate's size after the add. For example, 8 disks plus 5
                    // spares less one gives 4 added and a total of 12.
                    var totalDisks = node.Service.Aggregate.Get(rootAggr).DiskCount + diskCount;
                    _log.InfoFormat("Adding {0} disks to aggregate {1} on controller {2}", diskCount, rootAggr, node);
                    // The RAID size is set before the disks are added, sized from the post-add
                    // total.
                    node.Service.Aggregate.SetRaidSize(rootAggr, DiskCounts.GetRaidGroupSize(totalDisks));
                    // It waits up to AddDisksTimeout, 300000 ms or five minutes, for the added
                    // disks to show.
                    node.Service.Aggregate.AddSpareDisksToAggregate(rootAggr, diskCount, AddDisksTimeout);
                }
                // The controller is marked done even when too few spares meant no disk was added.
                node.StorageBeenConfigured = true;
                return TaskResult.Success();
            }
            catch (Exception e)
            {
                _log.ErrorFormat("Unable to configure the root aggregate on controller {0}: {1}", node, e);
                return TaskResult.Fail(ResourceStrings.AddDisksToRootAggrTask_UnableToConfigureRootAggregate(e.Message));
            }
        }

        public override TaskEstimate GetTaskEstimatePerNode(ControllerContext node)
        {
            return node.Config.SetupRootAggr ? TaskEstimate.FromSeconds(10) : TaskEstimate.NotRequiredEstimate();
        }
    }

    /// <summary>
    /// Lets the root volume grow into the space the root aggregate gained.
    /// </summary>
    [Task.Id(typeof(StorageConfigurationWizardPage), typeof(SetRootVolumeOptionsTask))]
    public class SetRootVolumeOptionsTask : NodeTask<SevenModeSystem, ControllerContext>
    {
        public override string Description
        {
            get { return ResourceStrings.SetRootVolumeOptionsTask_Description(); }
        }

        public override TaskResult Run(ControllerContext node)
        {
            // There is no try here, so a failing autosize call leaves Run by throwing.
            if (node.Config.SetupRootAggr)
            {
                node.Service.Volume.SetVolumeAutoSize(node.Service.Volume.GetRootVolumeName(), true);
            }
            return TaskResult.Success();
        }

        public override TaskEstimate GetTaskEstimatePerNode(ControllerContext node)
        {
            return node.Config.SetupRootAggr ? TaskEstimate.FromSeconds(1) : TaskEstimate.NotRequiredEstimate();
        }
    }

    /// <summary>
    /// Finds the aggregate that takes the new NFS, CIFS and iSCSI volumes and checks it has room
    /// for all of them.
    /// </summary>
    [Task.Id(typeof(StorageConfigurationWizardPage), typeof(GetDataAggrTask))]
    public class GetDataAggrTask : NodeTask<SevenModeSystem, ControllerContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override string Description
        {
            get { return ResourceStrings.GetDataAggrTask_Description(); }
        }

        /// <summary>
        /// The aggregate with the most free space, or null when the controller has none.
        /// </summary>
        internal static AggrInfo FindDataAggregate(ControllerContext node)
        {
            // A missing free-space value sorts as 0. FirstOrDefault returns null when the
            // controller reports no aggregates.
            return node.Service.Aggregate.GetAggregates().OrderByDescending(a => a.SizeAvailable ?? 0).FirstOrDefault();
        }

        public override TaskResult Run(ControllerContext node)
        {
            var required = node.GetSpaceRequiredForNewVolumes();
            // With nothing to place, no aggregate is looked up, so a controller without aggregates
            // still succeeds.
            if (required == 0)
            {
                return TaskResult.Success();
            }
            var aggregate = FindDataAggregate(node);
            if (aggregate == null)
            {
                return TaskResult.Fail(ResourceStrings.GetDataAggrTask_Run_UnableToDetermineAggregate(node.Name));
            }
            var available = aggregate.SizeAvailable ?? 0;
            _log.InfoFormat("Aggregate {0} on controller {1} has {2} free for {3} of new volumes", aggregate.Name, node, available.FormatDataSize(), required.FormatDataSize());
            // Needing 40 GB against 30 GB free fails, and the message names the aggregate with
            // both sizes.
            if (available < required)
            {
                return TaskResult.Fail(ResourceStrings.GetDataAggrTask_InsufficientSpaceMessage(aggregate.Name, required.FormatDataSize(), available.FormatDataSize()));
            }
            return TaskResult.Success();
        }

        public override TaskEstimate GetTaskEstimatePerNode(ControllerContext node)
        {
            return TaskEstimate.FromSeconds(1);
        }
    }
}
