/*
 * Runs once per controller through NodeTask and stores what it reads in the controller's Config
 * and Info: whether storage can be configured, and a DiskCounts summary. It makes no changes on
 * the controller and returns success unless a query throws.
 */
using System.Linq;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service.SevenMode;
using DataONTAP.SystemSetup.UI;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.SevenMode
{
    /// <summary>
    /// Reads the disks and aggregates that the storage page works from: storage can be set up on a
    /// controller with no aggregate or only its root aggregate.
    /// </summary>
    [Task.Id(typeof(NetworkConfigurationWizardPage), typeof(CheckIfStorageConfigIsSupportedTask))]
    public class CheckIfStorageConfigIsSupportedTask : NodeTask<SevenModeSystem, ControllerContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override string Description
        {
            get { return ResourceStrings.CheckIfStorageConfigIsSupportedTask_Description(); }
        }

        public override TaskResult Run(ControllerContext node)
        {
            var aggregates = node.Service.Aggregate.GetAggregates();
            // True for zero or one aggregate; two or more turn storage configuration off.
            node.Config.CanConfigureStorage = aggregates.Count <= 1;

            // Disks whose RAID state equals DiskService.Partner are left out of every count below.
            var disks = node.Service.Disk.GetDisks().Where(d => d.RaidState != DiskService.Partner).ToList();
            var spares = disks.Where(d => d.RaidState == DiskService.SpareRaidState).ToList();
            // ParityDiskCount counts both RAID types compared against it. SpareDiskSize is the
            // largest spare's physical space, with a null size read as 0 and no spares giving 0:
            // spares of 100, null and 300 give 300.
            node.Info.DiskCounts = new DiskCounts
                                   {
                                       TotalDiskCount = disks.Count,
                                       ParityDiskCount = disks.Count(d => d.RaidType == DiskService.ParityRaidType || d.RaidType == DiskService.DParityRaidState),
                                       DataDiskCount = disks.Count(d => d.RaidType == DiskService.DataRaidType),
                                       SpareDiskCount = spares.Count,
                                       SpareDiskSize = spares.Select(d => d.PhysicalSpace ?? 0).DefaultIfEmpty(0).Max()
                                   };
            _log.InfoFormat("Controller {0}: {1} aggregates, {2} disks, {3} spares", node, aggregates.Count, disks.Count, spares.Count);
            return TaskResult.Success();
        }

        public override TaskEstimate GetTaskEstimatePerNode(ControllerContext node)
        {
            return TaskEstimate.FromSeconds(1);
        }
    }
}
