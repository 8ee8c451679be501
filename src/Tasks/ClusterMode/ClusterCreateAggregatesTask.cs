using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Service.ClusterMode;
using log4net;
using GaldaLor.Ontapi.ErrnoException;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    /// <summary>
    /// Task for creating 64-bit aggregates and adding storage (if required)
    /// </summary>
    [Task.Id(typeof(ClusterStoragePoolConfigurationPageView), typeof(ClusterCreateAggregatesTask))]
    public class ClusterCreateAggregatesTask : DiskProvisioningTaskBase, ITask<ClusterContext>
    {
        private readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public string Description
        {
            get { return ResourceStrings.ClusterCreateAggregatesTask_Description(); }
        }

        /// <summary>
        /// The parameterless constructor always supplies a disk-count task with a fixed log
        /// heading, so the same sub-task is reused for the re-count in Run and the diagnostic
        /// re-count after an SSD failure.
        /// </summary>
        public ClusterCreateAggregatesTask() : this(new ClusterGetDiskCountsTask("Disk layout before aggregate creation:"))
        {
            
        }

        /// <summary>
        /// Starts as an empty delegate so UpdateStatus can be invoked without a null check even
        /// when no listener has subscribed.
        /// </summary>
        StatusUpdateHandler UpdateStatus = (a,b) =>
            {  };

        private readonly ClusterGetDiskCountsTask _diskCountsSubTask;

        /// <summary>
        /// Constructs a task for initial disk count.
        /// </summary>
        /// <param name="diskCountsTask">The task for getting the disk counts.</param>
        public ClusterCreateAggregatesTask(ClusterGetDiskCountsTask diskCountsTask)
        {
            _diskCountsSubTask = diskCountsTask;
        }

        /// <summary>
        /// Runs the task with the provided context.
        /// </summary>
        /// <param name="context">The context for the task.</param>
        /// <returns>The result of task execution.</returns>
        public TaskResult Run(ClusterContext context)
        {
            if (context.Config.PoolOptions == ClusterConfig.StorageProvisioningOptions.None)
            {
                _log.InfoFormat("No storage provisioning specified, skipping aggregate creation");
                return TaskResult.Success();
            }

            // Active-passive layout needs a secondary node; without this guard GetDiskLayouts
            // would dereference a missing SecondaryNode.
            if (context.Config.PoolOptions == ClusterConfig.StorageProvisioningOptions.ActivePassive && !context.IsTwoNodeCluster)
            {
                return TaskResult.Fail(ResourceStrings.ClusterCreateAggregatesTask_TwoStoragePoolForSingleNode());
            }

            // re-get disk counts to capture any aggrs added already (R2 and Simulator)
            _diskCountsSubTask.Run(context);

            // Every layout is validated before any aggregate is created, so a bad layout on the
            // second node never leaves the first node half provisioned.
            var aggregatesToCreate = GetDiskLayouts(context);
            var invalidLayout = aggregatesToCreate.FirstOrDefault(l => !l.IsValid);
            if (invalidLayout != null)
            {
                return TaskResult.Fail(ResourceStrings.ClusterCreateAggregatesTask_UnableToCreateAggregates(invalidLayout.ValidationError));
            }

            // Create each node's disks
            foreach (var node in aggregatesToCreate)
            {
                // For each node the different aggregates for different operations
                foreach (var aggr in node.AggregatesToCreate)
                {
                    _log.InfoFormat("Creating aggregate {0} for node {1} (type:{2}, disks:{3}, RAID size:{4})", aggr.Name, node.NodeName, aggr.HddType, aggr.HddDiskCount, aggr.HddRaidGroupSize);
                    UpdateStatus(this, ResourceStrings.ClusterCreateAggregatesTask_CreatingAggregate(aggr.Name));
                    context.Service.Aggr.CreateAggr(aggr.Name, node.NodeName, aggr.HddPhysicalBlockCount, aggr.HddRaidDiskType,
                        aggr.HddDiskCount, aggr.HddRaidGroupSize);
                }

            }

            // For simulators, wait for each aggregate to finish creating.
            if (aggregatesToCreate.Any(l => l.AggregatesToCreate.Any()))
            {
                // A single fixed wait covers all aggregates together; it is skipped entirely when
                // no layout produced any aggregate.
                Util.Instance.ThreadSleep(TimeSpan.FromSeconds(10));
            }

            // add ssds
            foreach (var aggr in aggregatesToCreate.SelectMany(l => l.AggregatesToCreate))
            {
                // SSDs are added only after all HDD aggregates exist; the first failing result
                // stops the loop and later aggregates get no SSDs.
                var result = AddSsds(context, aggr);
                if (!result.Successful)
                {
                    return result;
                }
            }
            return TaskResult.Success();
        }

        /// <summary>
        /// Adds ssds to an aggregate
        /// </summary>
        /// <param name="context">The context for the task.</param>
        /// <param name="dataAggregate">The data aggregate</param>
        /// <returns>The result of task execution.</returns>
        private TaskResult AddSsds(ClusterContext context, IClusterAggrParameters dataAggregate)
        {
            // An aggregate with no SSDs is a success, not a skip with warning.
            if (dataAggregate.SsdDiskCount == 0)
            {
                _log.InfoFormat("No ssds to add");
                return TaskResult.Success();
            }
            var result = TaskResult.Success();

            try
            {
                _log.InfoFormat("Setting hybrid_enabled on aggregate {0}", dataAggregate.Name);
                var hybridEnabled = false;
                // Because we do not know 100% certain when ONTAP will say it is ready, retry a few times
                foreach (var _ in Enumerable.Range(1, 10))
                {
                    try
                    {
                        context.Service.Aggr.AggrModify(dataAggregate.Name, "hybrid_enabled", "true");
                        hybridEnabled = true;
                        // successful
                        break;
                    }
                    catch (EVOLUMEBUSY)
                    {
                        // not ready yet, just keep trying
                        _log.InfoFormat("Aggregate is not ready yet, waiting to set hybrid_enabled");
                    }
                    catch (EAGGR_HYBRID)
                    {
                        // already set
                        _log.InfoFormat("Aggregate is already was hybrid_enabled");
                        // Already hybrid counts as success so a re-run over an existing aggregate
                        // still proceeds to add SSDs.
                        hybridEnabled = true;
                        break;
                    }
                    catch (Exception e)
                    {
                        // some other problem
                        _log.InfoFormat("Could not set hybrid_enabled. Details: {0}", e);
                        // Any error other than busy or already-hybrid aborts the retries
                        // immediately and reaches the outer handler.
                        throw;
                    }
                    Util.Instance.ThreadSleep(TimeSpan.FromSeconds(2));
                }

                if (!hybridEnabled)
                {
                     result = TaskResult.Fail(string.Format("Could not set hybrid_enabled on aggregate {0}. Aggregate appears to be busy although ONTAP reported it's ready.", dataAggregate.Name));
                    return result;
                }

                _log.InfoFormat("Adding {0} ssd disks to the aggregate {1}", dataAggregate.SsdDiskCount, dataAggregate.Name);
                context.Service.Aggr.AggAddCacheDisks(dataAggregate.Name, dataAggregate.SsdDiskCount, dataAggregate.SsdRaidType);
                // The wait result only downgrades to a warning; a partial SSD add does not fail
                // the task.
                if (!context.Service.Aggr.WaitForSsdsToBeAdded(dataAggregate.Name, dataAggregate.SsdDiskCount, "ssd", 10))
                {
                    result = TaskResult.Warn("Some ssd disks were not added to the aggregate within the alloted time");
                }
                Util.Instance.ThreadSleep(TimeSpan.FromSeconds(10));
            }
            catch (Exception e)
            {
                result = TaskResult.Fail(e.Message);
                _log.ErrorFormat("Could not add ssd disks to the aggregate. Details: {0}", e);
                _log.ErrorFormat("Querying all the disks...");
                // Rethrows after building the failed result, so the caller sees the exception, not
                // the result; the finally block still runs the disk re-count first.
                throw;
            }
            finally
            {
                if (!result.Successful)
                {
                    // The disk layout is logged again only when the step did not fully succeed,
                    // including the warning case.
                    _diskCountsSubTask.Run(context);
                }
            }
            return result;
        }

        /// <summary>
        /// Does nothing
        /// </summary>
        public void Cancel()
        {
        }

        /// <summary>
        /// Providers a time estimate for the task.
        /// </summary>
        /// <param name="context">The context for the task.</param>
        /// <returns>The time estimate for the task</returns>
        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            if (context.Config.PoolOptions == ClusterConfig.StorageProvisioningOptions.None)
            {
                return TaskEstimate.NotRequiredEstimate();
            }
            if (context.DiskCounts == null)
            {
                return TaskEstimate.UnknownEstimate();
            }
            if (context.Config.PoolOptions == ClusterConfig.StorageProvisioningOptions.ActivePassive && !context.IsTwoNodeCluster)
            {
                return TaskEstimate.UnknownEstimate();
            }
            // Each aggregate costs 37 seconds plus 0.9 second per HDD; two aggregates of 20 disks
            // give 2 × (37 + 18) = 110 seconds.
            var estimate = GetDiskLayouts(context).SelectMany(l => l.AggregatesToCreate).Sum(aggr => 37 + aggr.HddDiskCount * 0.9);
            if (context.Config.PoolOptions == ClusterConfig.StorageProvisioningOptions.ActivePassive)
            {
                // The SSD add time is only estimated for active-passive, at one second per SSD
                // plus 15.
                estimate += context.DiskCounts.SsdCount + 15;
            }

            return TaskEstimate.FromSeconds(estimate);
        }

        /// <summary>
        /// Gets the parameters for how the disks should be apportioned.
        /// </summary>
        /// <param name="system">The configuration info</param>
        /// <returns>The disk layouts of the nodes</returns>
        private List<IClusterDiskLayout> GetDiskLayouts(ClusterContext system)
        {
            var list = new List<IClusterDiskLayout>();
            var diskCounts = system.DiskCounts;
            // fill in the list
            if (!system.IsTwoNodeCluster && system.Config.PoolOptions == ClusterConfig.StorageProvisioningOptions.Full) // standalone full
            {
                _log.InfoFormat("Provisioning disks for standalone configuration");
                list.Add(diskCounts.CreateFullLayout(system.PrimaryNode.Name));
            }
            else if (!system.IsTwoNodeCluster && system.Config.PoolOptions == ClusterConfig.StorageProvisioningOptions.Minimum) // standalone minimum
            {
                _log.InfoFormat("Provisioning disks for standalone configuration");
                list.Add(diskCounts.CreateMinimumLayout(system.PrimaryNode.Name));
            }
            else if (system.Config.PoolOptions == ClusterConfig.StorageProvisioningOptions.ActivePassive) // a/p
            {
                _log.InfoFormat("Provisioning disks for active-passive configuration");
                list.AddRange(diskCounts.CreateActivePassiveLayout(system.PrimaryNode.Name, system.SecondaryNode.Name));
            }
            else if (system.Config.PoolOptions == ClusterConfig.StorageProvisioningOptions.Full) // a/a full
            {
                _log.InfoFormat("Provisioning disks for active-active configuration");
                list.AddRange(diskCounts.CreateFullLayout(system.PrimaryNode.Name, system.SecondaryNode.Name));
            }
            else if (system.Config.PoolOptions == ClusterConfig.StorageProvisioningOptions.Minimum) // a/a minimum
            {
                _log.InfoFormat("Provisioning disks for active-active configuration");
                list.AddRange(diskCounts.CreateMinimumLayout(system.PrimaryNode.Name, system.SecondaryNode.Name));
            }
            // A combination matching no branch yields an empty list, which Run treats as nothing
            // to create.
            return list;
        }

        /// <summary>
        /// The name the disk layout gives a new aggregate: "&lt;disk type&gt;_data_&lt;index&gt;", the index
        /// counting on past the names the cluster already has (compared in lowercase); an aggregate
        /// with a flash pool takes the "&lt;disk type&gt;_ssd" form as ClusterDiskCounts renames it.
        /// </summary>
        public static string GenerateAggrName(ClusterContext context, IClusterAggrParameters aggr, ref int index)
        {
            var existingAggrNames = (context.DiskCounts.Aggregates ?? new List<DataONTAP.C.Types.Aggr.AggrAttributes>())
                .Select(a => a.Name.ToLowerInvariant()).ToArray();
            string name;
            do
            {
                name = aggr.HddType.ToLowerInvariant() + "_data_" + index++;
            }
            while (existingAggrNames.Contains(name));
            return aggr.SsdDiskCount > 0 ? aggr.HddType.ToLowerInvariant() + "_ssd" + name.Substring(name.Length - 7) : name;
        }

        /// <summary>
        /// Event to notify listeners of the updated status.
        /// </summary>
        public event StatusUpdateHandler StatusUpdated
        {
            // The event wraps the private delegate directly, so subscribers are combined onto the
            // empty starting delegate rather than replacing it.
            add { UpdateStatus = (StatusUpdateHandler)Delegate.Combine(UpdateStatus, value); }
            remove { UpdateStatus = (StatusUpdateHandler)Delegate.Remove(UpdateStatus, value); }
        }

    }
}
