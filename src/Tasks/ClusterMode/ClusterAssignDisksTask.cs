/*
 * Assigns disks to cluster nodes according to the chosen storage provisioning option. Run checks
 * the option against the node count and runs the disk-count subtask. It then builds per-node
 * layouts from context.DiskCounts and stops at the first invalid layout, before anything is
 * changed. Next it assigns disks per layout, rescans ownership and waits for the assignments,
 * failing with the names of any disks still unowned. GetTaskEstimate reuses the same layout
 * building to size its estimate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataONTAP.C.Types.StorageDisk;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Service.ClusterMode;
using log4net;
using System.Reflection;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    /// <summary>
    /// Task to add HDD sparec-disks on the SSD partitioned systems which are spared disks.
    /// </summary>
    [Task.Id(typeof(ClusterStoragePoolConfigurationPageView), typeof(ClusterAssignDisksTask))]
    public class ClusterAssignDisksTask : Task, ITask<ClusterContext>
    {
        /// <summary>
        /// Logs the disk layout. Run invokes it once before planning and again when some disks stay
        /// unowned, so the log also shows the state after a partial assignment.
        /// </summary>
        private readonly ClusterGetDiskCountsTask _diskCountsSubTask;

        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Description
        {
            get { return ResourceStrings.ClusterAssignDisksTask_Description(); }
        }

        /// <summary>
        /// Wires a subtask whose log heading marks the counts as taken before assignment; the other
        /// constructor accepts any instance.
        /// </summary>
        public ClusterAssignDisksTask()
            : this(new ClusterGetDiskCountsTask("Disk layout before assignment:"))
        {
        }

        public ClusterAssignDisksTask(ClusterGetDiskCountsTask diskCountsTask)
        {
            _diskCountsSubTask = diskCountsTask;
        }

        #region Public members

        /// <summary>
        /// Run task to assign disks. For small systems, all disks are assignd to the first node.
        /// For larger systems, disks are split up to the nodes and HA pairs proportionally according
        /// to the available disk counts.
        /// </summary>
        /// <param name="context">the context to operate on</param>
        /// <returns>the task results</returns>
        public TaskResult Run(ClusterContext context)
        {
            // None needs no disks assigned; GetTaskEstimate makes the same check and reports the
            // task as not required.
            if (context.Config.PoolOptions == ClusterConfig.StorageProvisioningOptions.None)
            {
                _log.InfoFormat("No storage provisioning specified, skipping disk assignment");
                return TaskResult.Success();
            }

            // Active-passive needs two nodes, so any other node count fails here before any disk
            // work.
            if (context.Config.PoolOptions == ClusterConfig.StorageProvisioningOptions.ActivePassive
                && !context.IsTwoNodeCluster)
            {
                return TaskResult.Fail(ResourceStrings.ClusterAssignDisksTask_TwoStoragePoolsForOneNode());
            }

            _diskCountsSubTask.Run(context);

            // An empty list, such as a single-node system with an option other than Minimum or
            // Full, passes through every later step with nothing to do and ends in success.
            var layouts = GetDiskLayouts(context);

            // make sure the plan for assigning disks will work before trying
            foreach (var layout in layouts.Where(l => !l.IsValid))
            {
                // Returns on the first invalid layout, so only that layout's validation error is
                // reported, and no disks have been assigned yet.
                return TaskResult.Fail(ResourceStrings.ClusterAssignDisksTask_UnableToCreateAggregate(layout.ValidationError));
            }

            // first assign the disks
            AssignDisks(context, layouts);

            // Runs only after the assignment calls for every layout have been made.
            RescanDiskOwnership(context, layouts);

            // Any disk left unowned after the waits fails the whole task, although the other disks
            // keep their new owners.
            List<StorageDiskInfo> unownedDisks = WaitForAssignment(context, layouts);
            if (unownedDisks.Any())
            {
                _diskCountsSubTask.Run(context);
                string message = string.Format(
                    "The following disks could not be successfully assigned: {0}.\n You can retry the configuration with all other disks, but the specified disks may need to be provisioned later.",
                    string.Join(", ", unownedDisks.Select(disk => (string) disk.DiskName).ToArray()));
                return TaskResult.Fail(message);
            }

            return TaskResult.Success();
        }

        private static List<StorageDiskInfo> WaitForAssignment(ClusterContext context,
                                                        List<IClusterDiskLayout> layouts)
        {
            var unownedDisks = new List<StorageDiskInfo>();
            // The first layout waits up to 15 seconds and each later one 10 seconds less, so a
            // second layout gets 5 seconds. The decrement also applies to layouts skipped for
            // having no disks.
            int timeoutInSeconds = 15;
            foreach (IClusterDiskLayout layout in layouts)
            {
                if (layout.DisksToAssign != null && layout.DisksToAssign.Count > 0)
                {
                    // Collects only the disks the wait call returns, which Run treats as still
                    // unowned.
                    unownedDisks.AddRange(context.PrimaryNode.Service.Disk
                        .WaitForDisksToBeAssigned(layout.DisksToAssign, context, layout.NodeName, timeoutInSeconds));
                }
                timeoutInSeconds = timeoutInSeconds - 10;
            }

            return unownedDisks;
        }

        private void AssignDisks(ClusterContext context, List<IClusterDiskLayout> layouts)
        {
            foreach (IClusterDiskLayout layout in layouts)
            {
                // The min-spares option is set to 0 before the empty check below, so a node with
                // no disks to assign still gets it.
                if (layout.HddSpareCount == 0 && !layout.RequiresMinSpare)
                {
                    _log.InfoFormat("Setting min_spare_count option to 0 for node {0}", layout.NodeName);
                    context.PrimaryNode.Service.Disk.SetMinSparesOption(layout.NodeName, 0);
                }

                // Null and empty lists are treated alike here, in RescanDiskOwnership and in
                // WaitForAssignment.
                if (layout.DisksToAssign == null || layout.DisksToAssign.Count == 0)
                {
                    _log.InfoFormat("No disks to assign to node {0}", layout.NodeName);
                    continue;
                }

                _log.InfoFormat("Assigning {0} disks to node {1}", layout.DisksToAssign.Count, layout.NodeName);
                context.PrimaryNode.Service.Disk.AssignDisks(layout.DisksToAssign, layout.NodeName);
            }
        }

        private void RescanDiskOwnership(ClusterContext context, List<IClusterDiskLayout> layouts)
        {
            // short circuit if there's nothing to do
            if (!layouts.Any(l => l.DisksToAssign != null && l.DisksToAssign.Count > 0))
                return;

            // Pauses 5 seconds after assignment before asking for a rescan.
            Util.Instance.ThreadSleep(TimeSpan.FromSeconds(5));

            _log.InfoFormat("Rescanning disk ownership");
            try
            {
                // A failed rescan is only logged. WaitForAssignment still runs and reports any
                // disks that did not get owners.
                context.PrimaryNode.Service.Disk.RescanSanOwnership();
            }
            catch (Exception e)
            {
                _log.Warn("Error rescanning disk ownership", e);
            }
        }

        /// <summary>
        /// Fetches all the disk layouts for a cluster.
        /// </summary>
        /// <param name="system"></param>
        /// <returns></returns>
        private List<IClusterDiskLayout> GetDiskLayouts(ClusterContext system)
        {
            var layouts = new List<IClusterDiskLayout>();
            // Single-node systems get one layout for the primary node. Two-node systems get the
            // list produced for both the primary and secondary names.
            if (!system.IsTwoNodeCluster && system.Config.PoolOptions == ClusterConfig.StorageProvisioningOptions.Minimum)
            {
                _log.InfoFormat("Assigning disks for minimum standalone configuration");
                layouts.Add(system.DiskCounts.CreateMinimumLayout(system.PrimaryNode.Name));
            }
            else if (!system.IsTwoNodeCluster && system.Config.PoolOptions == ClusterConfig.StorageProvisioningOptions.Full)
            {
                _log.InfoFormat("Assigning disks for full standalone configuration");
                layouts.Add(system.DiskCounts.CreateFullLayout(system.PrimaryNode.Name));
            }
            else if (!system.IsTwoNodeCluster)
            {
                // Leaves the list empty, so Run ends in success without assigning anything.
                _log.WarnFormat("Invalid provisioning options selected {0}", system.Config.PoolOptions.ToString());
            }
            else if (system.Config.PoolOptions == ClusterConfig.StorageProvisioningOptions.ActivePassive)
            {
                _log.InfoFormat("Assigning disks for active-passive configuration");
                layouts.AddRange(system.DiskCounts.CreateActivePassiveLayout(system.PrimaryNode.Name, system.SecondaryNode.Name));
            }
            else if (system.Config.PoolOptions == ClusterConfig.StorageProvisioningOptions.Full)
            {
                _log.InfoFormat("Assigning disks for full active-active configuration");
                layouts.AddRange(system.DiskCounts.CreateFullLayout(system.PrimaryNode.Name, system.SecondaryNode.Name));
            }
            else if (system.Config.PoolOptions == ClusterConfig.StorageProvisioningOptions.Minimum)
            {
                _log.InfoFormat("Assigning disks for minimum active-active configuration");
                layouts.AddRange(system.DiskCounts.CreateMinimumLayout(system.PrimaryNode.Name, system.SecondaryNode.Name));
            }

            return layouts;
        }

        #endregion

        #region Events

        public event StatusUpdateHandler StatusUpdated = delegate { };

        #endregion

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            if (context.Config.PoolOptions == ClusterConfig.StorageProvisioningOptions.None)
            {
                return TaskEstimate.NotRequiredEstimate();
            }

            // Layouts are built from DiskCounts, so without counts no estimate can be made.
            if (context.DiskCounts == null)
            {
                return TaskEstimate.UnknownEstimate();
            }
            // Example: two layouts with 6 and 4 disks to assign give 2 + 10 = 12 seconds; a null
            // list counts as 0.
            int estimate = 2 + GetDiskLayouts(context).Sum(l => l.DisksToAssign == null ? 0 : l.DisksToAssign.Count);
            return TaskEstimate.FromSeconds(estimate);
        }
    }
}
