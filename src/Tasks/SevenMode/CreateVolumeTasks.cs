/*
 * Three per-controller tasks, each run through NodeTask, build the NFS, iSCSI and CIFS data
 * volumes. Each skips a controller whose configuration has no such volume or whose Info already
 * marks it created. Otherwise it finds the data aggregate through
 * GetDataAggrTask.FindDataAggregate, calls CreateFlexVolume there with the configured name and
 * size, and runs EnableSis on the volume's /vol path. Only NaException is caught and turned into a
 * failed result, and the first failing controller stops NodeTask from going on to the rest.
 */
using System.Linq;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.Service.SevenMode;
using DataONTAP.SystemSetup.UI;
using GaldaLor.Ontapi;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.SevenMode
{
    /// <summary>
    /// Creates the NFS volume on the data aggregate and exports it, to the hosts given or to all
    /// hosts.
    /// </summary>
    [Task.Id(typeof(StorageConfigurationWizardPage), typeof(CreateNfsExportTask))]
    public class CreateNfsExportTask : NodeTask<SevenModeSystem, ControllerContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override string Description
        {
            get { return ResourceStrings.CreateNfsExportTask_Description(); }
        }

        public override TaskResult Run(ControllerContext node)
        {
            var config = node.Config;
            // The created flag makes a later run skip this controller, so running the task again
            // after success creates nothing.
            if (!config.HasNfsVolume || node.Info.NfsVolumeCreated)
            {
                return TaskResult.Success();
            }
            var aggregate = GetDataAggrTask.FindDataAggregate(node);
            // With no data aggregate nothing is created, and the failure names the controller.
            if (aggregate == null)
            {
                return TaskResult.Fail(ResourceStrings.CreateNfsExportTask_Run_UnableToDetermineAggregate(node.Name));
            }
            try
            {
                _log.InfoFormat("Creating {0} NFS volume {1} on aggregate {2}", config.NfsExportSize.FormatDataSize(), config.NfsExportName, aggregate.Name);
                node.Service.Volume.CreateFlexVolume(config.NfsExportName, aggregate.Name, config.NfsExportSize, "volume");
                // Set right after the volume exists and before the later steps. If EnableSis or
                // the export then throws, a later run skips this controller rather than creating
                // the volume again.
                node.Info.NfsVolumeCreated = true;

                // The path is built from the volume name: volume data1 gives /vol/data1, which
                // both EnableSis and the export use.
                var path = "/vol/" + config.NfsExportName;
                node.Service.Sis.EnableSis(path);
                // A null or empty host list exports the path with AddUnsecuredExport; otherwise
                // AddExport gets the hosts as given.
                if (config.NfsExportHosts == null || !config.NfsExportHosts.Any())
                {
                    node.Service.Nfs.AddUnsecuredExport(path);
                }
                else
                {
                    node.Service.Nfs.AddExport(path, config.NfsExportHosts);
                }
                return TaskResult.Success();
            }
            catch (NaException e)
            {
                // The returned failure keeps only the NaException's message; the controller name
                // goes to the log.
                _log.ErrorFormat("Unable to create NFS export {0} on controller {1}: {2}", config.NfsExportName, node, e.Message);
                return TaskResult.Fail(ResourceStrings.CreateNfsExportTask_Run_UnableToCreate(config.NfsExportName, e.Message));
            }
        }

        public override TaskEstimate GetTaskEstimatePerNode(ControllerContext node)
        {
            // Three seconds per controller with an NFS volume configured. The time counts even
            // when the volume was already created and Run will skip it.
            return node.Config.HasNfsVolume ? TaskEstimate.FromSeconds(3) : TaskEstimate.NotRequiredEstimate();
        }
    }

    /// <summary>
    /// Creates the volume that will hold the iSCSI LUNs, with its space reserved.
    /// </summary>
    [Task.Id(typeof(StorageConfigurationWizardPage), typeof(CreateIscsiVolumeTask))]
    public class CreateIscsiVolumeTask : NodeTask<SevenModeSystem, ControllerContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override string Description
        {
            get { return ResourceStrings.CreateIscsiVolumeTask_Description(); }
        }

        public override TaskResult Run(ControllerContext node)
        {
            var config = node.Config;
            // Same skip rule as the NFS task, using the iSCSI flags.
            if (!config.HasIscsiVolume || node.Info.IscsiVolumeCreated)
            {
                return TaskResult.Success();
            }
            var aggregate = GetDataAggrTask.FindDataAggregate(node);
            if (aggregate == null)
            {
                return TaskResult.Fail(ResourceStrings.CreateIscsiVolumeTask_Run_UnableToDetermineAggregate(node.Name));
            }
            try
            {
                _log.InfoFormat("Creating {0} iSCSI volume {1} on aggregate {2}", config.IscsiVolumeSize.FormatDataSize(), config.IscsiVolumeName, aggregate.Name);
                node.Service.Volume.CreateFlexVolume(config.IscsiVolumeName, aggregate.Name, config.IscsiVolumeSize, "volume");
                // Marked before EnableSis for the same reason as in the NFS task: a failure after
                // creation does not lead to a second creation.
                node.Info.IscsiVolumeCreated = true;
                node.Service.Sis.EnableSis("/vol/" + config.IscsiVolumeName);
                return TaskResult.Success();
            }
            catch (NaException e)
            {
                _log.ErrorFormat("Unable to create iSCSI volume {0} on controller {1}: {2}", config.IscsiVolumeName, node, e.Message);
                return TaskResult.Fail(ResourceStrings.CreateIscsiVolumeTask_Run_UnableToCreate(config.IscsiVolumeName, e.Message));
            }
        }

        public override TaskEstimate GetTaskEstimatePerNode(ControllerContext node)
        {
            // Three seconds per controller with an iSCSI volume configured.
            return node.Config.HasIscsiVolume ? TaskEstimate.FromSeconds(3) : TaskEstimate.NotRequiredEstimate();
        }
    }

    /// <summary>
    /// Creates the CIFS volume with NTFS security and shares it under the share name.
    /// </summary>
    [Task.Id(typeof(StorageConfigurationWizardPage), typeof(CreateCifsShareTask))]
    public class CreateCifsShareTask : NodeTask<SevenModeSystem, ControllerContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override string Description
        {
            get { return ResourceStrings.CreateCifsShareTask_Description(); }
        }

        public override TaskResult Run(ControllerContext node)
        {
            var config = node.Config;
            if (!config.HasCifsVolume || node.Info.CifsVolumeCreated)
            {
                return TaskResult.Success();
            }
            var aggregate = GetDataAggrTask.FindDataAggregate(node);
            if (aggregate == null)
            {
                return TaskResult.Fail(ResourceStrings.GetDataAggrTask_Run_UnableToDetermineAggregate(node.Name));
            }
            try
            {
                _log.InfoFormat("Creating {0} CIFS volume {1} on aggregate {2}", config.CifsShareSize.FormatDataSize(), config.CifsShareName, aggregate.Name);
                node.Service.Volume.CreateFlexVolume(config.CifsShareName, aggregate.Name, config.CifsShareSize, "volume");
                node.Info.CifsVolumeCreated = true;
                node.Service.Sis.EnableSis("/vol/" + config.CifsShareName);
                // The steps run in order: create, mark created, EnableSis, NTFS security, then
                // AddShare. An error at any step after creation leaves the volume in place and
                // marked.
                node.Service.QTree.SetVolumeSecurity(config.CifsShareName, SecurityStyle.ntfs);
                node.Service.Cifs.AddShare(config.CifsShareName, "/vol/" + config.CifsShareName);
                return TaskResult.Success();
            }
            catch (NaException e)
            {
                // Both the log and the failure name the share, which is also the volume name.
                _log.ErrorFormat("Unable to create CIFS share {0} on controller {1}: {2}", config.CifsShareName, node, e.Message);
                return TaskResult.Fail(ResourceStrings.CreateCifsShareTask_Run_UnableToCreate(config.CifsShareName, e.Message));
            }
        }

        public override TaskEstimate GetTaskEstimatePerNode(ControllerContext node)
        {
            // Three seconds per controller with a CIFS volume configured.
            return node.Config.HasCifsVolume ? TaskEstimate.FromSeconds(3) : TaskEstimate.NotRequiredEstimate();
        }
    }
}
