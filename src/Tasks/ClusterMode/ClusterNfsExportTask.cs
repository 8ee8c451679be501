/*
 * Provisions an NFS export volume on the storage virtual machine and wires up export access for
 * it. Run returns early unless a vserver name is set, NFS is enabled and an export name is given;
 * it then creates the volume once and ensures two export policies exist with a rule each. One is
 * the fixed "rootvol_readonly" policy, attached to the vserver root volume; the other is the
 * export's own policy, attached to the new volume. Each create step first checks for existing
 * state, so a rerun after a partial failure only adds what is missing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DataONTAP.C.Types.Exports;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.Service.ClusterMode;
using GaldaLor.Ontapi;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(ClusterProtocolsConfigurationPageView), typeof(ClusterNfsExportTask))]
    public class ClusterNfsExportTask : Task, ITask<ClusterContext>
    {
        private readonly log4net.ILog _log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Description { get { return ResourceStrings.ClusterNfsExportTask_Description(); } }

        /// <summary>
        /// Each service exception inside the try becomes a Warn result rather than a failure, and
        /// context.NfsPolicy is set only when every step finished.
        /// </summary>
        public TaskResult Run(ClusterContext context)
        {
            var vserver = context.VserverName;
            if (vserver.IsNullorWhitespace())
            {
                _log.InfoFormat("No storage virtual machine specified, skipping NFS export provisioning");
                return TaskResult.Success();
            }
            if (!context.Config.EnableNfs || context.Config.NfsExportName.IsNullorWhitespace())
            {
                _log.InfoFormat("NFS export share provisioning not selected");
                return TaskResult.Success();
            }
            var exportname = context.Config.NfsExportName;
            var exportsize = context.Config.NfsExportSize;

            // Names derive from the export name: for "data" the junction path is "/data" and the
            // policy is "data_policy".
            const string security = "unix";
            string path = "/" + exportname;
            string policyname = exportname + "_policy";
            // The root volume is looked up before any changes because both the root-policy check
            // and its assignment need it.
            string vserverroot = context.PrimaryNode.Service.Vserver.GetVserverRoot(vserver);

            // Volume creation sits outside the try, so a service error here escapes Run instead of
            // producing a warning. NfsExportCreated is set only after CreateVolume returns, so a
            // later rerun skips creation only if it succeeded.
            if (!context.NfsExportCreated)
            {
                StatusUpdated(this, ResourceStrings.ClusterNfsExportTask_CreatingNewVolume(exportsize.FormatDataSize(), exportname, context.NfsAggregate));

                _log.InfoFormat(ResourceStrings.ClusterNfsExportTask_CreatingNewVolume(exportsize.FormatDataSize(), exportname,
                                                                                       context.NfsAggregate));
                context.PrimaryNode.Service.Volume.CreateVolume(vserver, exportname, context.NfsAggregate, exportsize, path,
                                                                security,
                                                                ResourceStrings.ClusterNfsExportTask_CreatedWithSystemSetup());
                context.NfsExportCreated = true;
            }
            try
            {
                StatusUpdated(this, ResourceStrings.ClusterNfsExportTask_QueryExportPolicies());

                // Policies and rules are read once up front. Policies created further down are
                // therefore absent from these lists, but their rules cannot exist yet, so the rule
                // checks still give the right answer.
                IList<ExportPolicyInfo> allpolicies = context.PrimaryNode.Service.Policy.GetExportPolicies(vserver);
                var rules = context.PrimaryNode.Service.Policy.GetExportRules(vserver);

                bool adminpolicyexists = allpolicies.Any(info => info.PolicyName == "rootvol_readonly");
                if (adminpolicyexists)
                    _log.InfoFormat("NFS export readonly root policy has already been created.");
                else
                {
                    StatusUpdated(this, ResourceStrings.ClusterNfsExportTask_CreatingRootPolicy("rootvol_readonly"));
                    _log.InfoFormat(ResourceStrings.ClusterNfsExportTask_CreatingRootPolicy("rootvol_readonly"));
                    context.PrimaryNode.Service.Policy.CreateExportPolicy(vserver, "rootvol_readonly");
                }

                bool rootpolicyexists = rules.Any(rule => rule.PolicyName == "rootvol_readonly" && rule.ClientMatch == "0.0.0.0/0");
                if (rootpolicyexists)
                    _log.InfoFormat("NFS export rule already exists for root policy {0}.", "rootvol_readonly");
                else
                {
                    StatusUpdated(this, ResourceStrings.ClusterNfsExportTask_CreatingExportRule("rootvol_readonly"));
                    _log.InfoFormat(ResourceStrings.ClusterNfsExportTask_CreatingExportRule("rootvol_readonly"));
                    // The two CreateExportRule calls differ only in their last three arguments:
                    // "any", "never", "none" here and "any", "any", "sys" for the export policy.
                    context.PrimaryNode.Service.Policy.CreateExportRule(vserver, "rootvol_readonly", "0.0.0.0/0", "any", "never", "none");
                }

                // The root policy is attached only after the policy and its rule exist, so the
                // root volume never refers to a policy that is missing.
                bool exists = context.PrimaryNode.Service.Volume.VolumeExportPolicyExists(vserver, vserverroot, "rootvol_readonly");
                if (exists)
                    _log.InfoFormat("Root already has policy {1}.", exportname, "rootvol_readonly");
                else
                {
                    StatusUpdated(this, ResourceStrings.ClusterNfsExportTask_AddingPolicy("rootvol_readonly"));
                    _log.InfoFormat(ResourceStrings.ClusterNfsExportTask_AddingPolicy("rootvol_readonly"));
                    context.PrimaryNode.Service.Volume.ModifyVolumePolicy(vserver, vserverroot, "rootvol_readonly");
                }

                bool policyexists = allpolicies.Any(info => info.PolicyName == policyname);
                if (policyexists)
                    _log.InfoFormat("NFS export policy has already been created.");
                else
                {
                    StatusUpdated(this, ResourceStrings.ClusterNfsExportTask_CreatingExportPolicy(policyname));
                    _log.InfoFormat(ResourceStrings.ClusterNfsExportTask_CreatingExportPolicy(policyname));
                    context.PrimaryNode.Service.Policy.CreateExportPolicy(vserver, policyname);
                }

                bool ruleexists = rules.Any(rule => rule.PolicyName == policyname && rule.ClientMatch == "0.0.0.0/0");
                if (ruleexists)
                    _log.InfoFormat("NFS export rule already exists for policy {0}.", policyname);
                else
                {
                    StatusUpdated(this, ResourceStrings.ClusterNfsExportTask_CreatingRuleForExportPolicy(policyname));
                    _log.InfoFormat(ResourceStrings.ClusterNfsExportTask_CreatingRuleForExportPolicy(policyname));
                    context.PrimaryNode.Service.Policy.CreateExportRule(vserver, policyname, "0.0.0.0/0", "any", "any", "sys");
                }

                // This checks the new volume by its name, exportname, the same name passed to
                // CreateVolume.
                bool volumeexists = context.PrimaryNode.Service.Volume.VolumeExportPolicyExists(vserver, exportname, policyname);
                if (volumeexists)
                    _log.InfoFormat("Volume {0} already has policy {1}.", exportname, policyname);
                else
                {
                    StatusUpdated(this, ResourceStrings.ClusterNfsExportTask_AddingPolicyToVolume(policyname, exportname));
                    _log.InfoFormat(ResourceStrings.ClusterNfsExportTask_AddingPolicyToVolume(policyname, exportname));

                    context.PrimaryNode.Service.Volume.ModifyVolumePolicy(vserver, exportname, policyname);
                }

                // Stored in the context so later steps can learn which policy the export uses.
                context.NfsPolicy = policyname;

                return TaskResult.Success();
            }
            catch (NaException ex)
            {
                // The message carries the export name, policy name and service error text; volume
                // creation is not rolled back.
                return TaskResult.Warn(ResourceStrings.ClusterNfsExportTask_Warning(exportname, policyname, ex.Message));
            }
        }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        public void Cancel() { }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            // A fixed eight-second estimate, independent of which steps actually run.
            return TaskEstimate.FromSeconds(8);
        }
    }
}
