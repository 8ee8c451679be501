/*
 * Applies a deduplication policy to the volumes the setup created, driven by three pairs of
 * context flags: CifsShareCreated/CifsDedupConfigured, NfsExportCreated/NfsDedupConfigured and
 * IscsiVolumeCreated/IscsiDedupConfigured. The same pairs decide both the estimate and the work.
 * Run sets each DedupConfigured flag after applying the policy, so a later run skips volumes
 * already done. The schedule comes before the policy and the policy before the volumes because
 * each step names the one before it.
 */
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    /// <summary>
    /// Puts the volumes the setup created (CIFS share, NFS export, iSCSI volume) under a nightly
    /// deduplication policy, creating the schedule and the policy first when they are missing.
    /// </summary>
    [Task.Id(typeof(ClusterProtocolsConfigurationPageView), typeof(ClusterCreateDedupScheduleTask))]
    public class ClusterCreateDedupScheduleTask : Task, ITask<ClusterContext>
    {
        public const string ScheduleName = "SystemSetupDedupSchedule";
        public const string PolicyName = "SystemSetupDedupPolicy";
        public const long ScheduleHour = 0;
        private const string Comment = "Created with System Setup";

        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Description
        {
            get { return "Configuring deduplication schedule"; }
        }

        public TaskResult Run(ClusterContext context)
        {
            if (!GetTaskEstimate(context).Required)
            {
                return TaskResult.Success();
            }

            var vserver = context.VserverName;
            var service = context.Service;

            // Each existence check makes its step repeatable, so a rerun after a partial failure
            // resumes without creating the schedule or policy again.
            if (!service.ScheduleApi.ScheduleExists(vserver, ScheduleName))
            {
                _log.InfoFormat("Creating schedule {0}", ScheduleName);
                service.ScheduleApi.CreateSchedule(vserver, ScheduleName, ScheduleHour, Comment);
            }

            if (!service.SisApi.PolicyExists(vserver, PolicyName))
            {
                _log.InfoFormat("Creating deduplication policy {0} on {1}", PolicyName, vserver);
                service.SisApi.CreatePolicy(vserver, PolicyName, ScheduleName, Comment);
            }
            else if (!service.SisApi.PolicyHasSchedule(vserver, PolicyName, ScheduleName))
            {
                // An existing policy that does not hold this schedule is modified to use it rather
                // than created anew.
                service.SisApi.ModifyPolicy(vserver, PolicyName, ScheduleName, Comment);
            }

            // The three volume blocks are independent. A volume whose Created flag is false is
            // skipped, even when another volume made the task required.
            if (NeedsPolicy(context.CifsShareCreated, context.CifsDedupConfigured))
            {
                // The configured share, export and iSCSI volume names are passed to SetPolicy as
                // volume names.
                SetPolicy(context, context.Config.CifsShareName);
                context.CifsDedupConfigured = true;
            }
            if (NeedsPolicy(context.NfsExportCreated, context.NfsDedupConfigured))
            {
                SetPolicy(context, context.Config.NfsExportName);
                context.NfsDedupConfigured = true;
            }
            if (NeedsPolicy(context.IscsiVolumeCreated, context.IscsiDedupConfigured))
            {
                SetPolicy(context, context.Config.IscsiVolumeName);
                context.IscsiDedupConfigured = true;
            }
            return TaskResult.Success();
        }

        private static bool NeedsPolicy(bool volumeCreated, bool dedupConfigured)
        {
            return volumeCreated && !dedupConfigured;
        }

        private void SetPolicy(ClusterContext context, string volume)
        {
            // Skips the set call when the policy is already on the volume. This covers a run that
            // failed between SetPolicyOnVolume and setting the flag, so the policy is not set a
            // second time.
            if (!context.Service.SisApi.PolicySetOnVolume(context.VserverName, PolicyName, volume))
            {
                _log.InfoFormat("Setting deduplication policy {0} on volume {1}", PolicyName, volume);
                context.Service.SisApi.SetPolicyOnVolume(context.VserverName, PolicyName, volume);
            }
        }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            // Requires a storage virtual machine name and at least one volume that still needs the
            // policy. Example: CIFS share created and configured, NFS export created but not
            // configured, so the task is required with 3 seconds.
            return !string.IsNullOrWhiteSpace(context.VserverName)
                   && (NeedsPolicy(context.CifsShareCreated, context.CifsDedupConfigured)
                       || NeedsPolicy(context.NfsExportCreated, context.NfsDedupConfigured)
                       || NeedsPolicy(context.IscsiVolumeCreated, context.IscsiDedupConfigured))
                ? TaskEstimate.FromSeconds(3)
                : TaskEstimate.NotRequiredEstimate();
        }
    }
}
