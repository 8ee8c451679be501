/*
 * Creates one iSCSI volume through the primary node when iSCSI is enabled and a volume name is
 * configured. It records the creation in the context, so later runs of the task skip it.
 */
using System.Reflection;

using DataONTAP.C.Types.Clusters;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Service;

using log4net;

using GaldaLor.Ontapi;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
   [Task.Id(typeof(ClusterProtocolsConfigurationPageView), typeof(ClusterIscsiVolumeTask))]
   public class ClusterIscsiVolumeTask : Task, ITask<ClusterContext>
   {
      private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

      public string Description
      {
         get
         {
            return ResourceStrings.ClusterIscsiVolumeTask_Description();
         }
      }

      public TaskResult Run(ClusterContext context)
      {
         // Disabled iSCSI, a blank volume name or an already-created volume all return success
         // without calling the cluster.
         if (!context.Config.EnableIscsi)
         {
            return TaskResult.Success();
         }

         var volumeName = context.Config.IscsiVolumeName;
         if (volumeName.IsNullorWhitespace())
         {
            return TaskResult.Success();
         }
         // The flag is set only after CreateVolume returns, so it is true only for a creation that
         // completed.
         if (context.IscsiVolumeCreated)
         {
            // If at the cluster level we threw an API failure exception,
            // we can end up here and no longer need to do any of this.
            _log.InfoFormat("iSCSI volume already provisioned");
            return TaskResult.Success();
         }

         // The aggregate name is read from the context, while the volume name and size come from
         // the config.
         string aggregateName = context.IscsiAggregate;
         var volumeSize = context.Config.IscsiVolumeSize;
         _log.InfoFormat(
            "Creating {0} iSCSI volume {1} on aggregate {2}",
            volumeSize.FormatDataSize(),
            volumeName,
            aggregateName);

         // The junction path is the name with a leading slash, e.g. vol1 gives /vol1, and the
         // volume is created in the configured vserver with unix security style. If this call
         // throws, IscsiVolumeCreated stays false and the next run tries again.
         context.PrimaryNode.Service.Volume.CreateVolume(
            context.Config.VserverName,
            volumeName,
            aggregateName,
            volumeSize,
            "/" + volumeName,
            VolSecurityStyle.unix,
            "Created with System Setup");

         context.IscsiVolumeCreated = true;

         return TaskResult.Success();
      }

      #region Events

      public event StatusUpdateHandler StatusUpdated = (a, b) => { };

      #endregion

      public void Cancel()
      {
      }

      public TaskEstimate GetTaskEstimate(ClusterContext context)
      {
         return TaskEstimate.FromSeconds(3.0);
      }
   }
}
