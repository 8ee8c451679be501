/*
 * Validates discovered storage systems and their nodes during controller discovery, collecting
 * each problem as a ValidationError merged into the ValidationErrors of the context or node being
 * checked. CheckContext and CheckNode are the entry points: each replaces the target's
 * ValidationErrors with a fresh result and then runs the individual checks in a fixed order,
 * delegating most of the work to task objects held in fields. Every check first consults the
 * shared Model's DiscoveryHasToStop flag and returns without recording anything once it is set, so
 * a stopped discovery leaves partial results.
 */
using System;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Tasks;
using DataONTAP.SystemSetup.Tasks.ClusterMode;
using IPAddressControlLib;
using DataONTAP.SystemSetup.Tasks.SevenMode;
using DataONTAP.SystemSetup.Properties;

namespace DataONTAP.SystemSetup.UI
{
    public class ControllerDiscoveryValidator : IControllerDiscoveryValidator
    {
        private readonly ClusterCheckPartnerTask _clusterCheckPartnerTask;
        private readonly CheckPartnerTask _checkPartnerTask;
        private readonly ValidateClusterSwitchesTask _validateClusterSwitchesTask;
        private readonly ClusterValidateClusterInterfacesTask _clusterValidateClusterInterfacesTask;
        private readonly ClusterCreatePortsTask _clusterCreatePortsTask;
        private readonly ClusterCreateInterfacesTask _clusterCreateInterfacesTask;

        /// <summary>
        /// Each task argument left null is replaced by a default instance, so callers can pass
        /// substitutes for only the tasks they need. The switch task's default takes its argument
        /// from the ValidateClusterSwitches application setting.
        /// </summary>
        public ControllerDiscoveryValidator(IControllerDiscoveryModel model,
                                            ValidateClusterSwitchesTask validateClusterSwitchesTask = null,
                                            ClusterValidateClusterInterfacesTask clusterValidateClusterInterfacesTask = null,
                                            ClusterCreatePortsTask clusterCreatePortsTask = null,
                                            ClusterCreateInterfacesTask clusterCreateInterfacesTask = null,
                                            CheckPartnerTask checkPartnerTask = null,
                                            ClusterCheckPartnerTask clusterCheckPartnerTask = null)
        {
            Model = model;
            _clusterCheckPartnerTask = clusterCheckPartnerTask ?? new ClusterCheckPartnerTask(false);
            _checkPartnerTask = checkPartnerTask ?? new CheckPartnerTask(false);
            _validateClusterSwitchesTask = validateClusterSwitchesTask ??
                                           new ValidateClusterSwitchesTask(Settings.Default.ValidateClusterSwitches);
            _clusterValidateClusterInterfacesTask = clusterValidateClusterInterfacesTask ??
                                                    new ClusterValidateClusterInterfacesTask();
            _clusterCreatePortsTask = clusterCreatePortsTask ?? new ClusterCreatePortsTask();
            _clusterCreateInterfacesTask = clusterCreateInterfacesTask ?? new ClusterCreateInterfacesTask();
        }

        public virtual IControllerDiscoveryModel Model { get; set; }

        public void CheckPartners(IStorageSystemContext context)
        {
            // The stop flag is checked before the null check, so a null context passed after
            // discovery has stopped returns quietly instead of throwing.
            if (Model.DiscoveryHasToStop)
            {
                return;
            }
            if (context == null)
            {
                throw new ArgumentException("context");
            }
            // Cluster and 7-Mode contexts use different partner tasks; a context of any other type
            // gets no partner check and no error.
            if (context is ClusterContext)
            {
                context.ValidationErrors.Merge(_clusterCheckPartnerTask.CheckIncompletePartnerInfo(context as ClusterContext));
                return;
            }
            if (context is SevenModeSystem)
            {
                context.ValidationErrors.Merge(_checkPartnerTask.CheckIncompletePartnerInfo(context as SevenModeSystem));
            }
        }

        public void CheckSwitches(ClusterContext context)
        {
            if (Model.DiscoveryHasToStop)
            {
                return;
            }
            // Switch results accumulate into the context's existing ValidationErrors; only
            // CheckContext resets them beforehand.
            context.ValidationErrors.Merge(_validateClusterSwitchesTask.ValidateSwitches(context));
        }

        public void CheckHaClusterPorts(ClusterContext context)
        {
            if (Model.DiscoveryHasToStop)
            {
                return;
            }
            context.ValidationErrors.Merge(_clusterValidateClusterInterfacesTask.ValidateHaClusterPorts(context));
        }

        public virtual void CheckNode(ControllerContextBase nodeContext)
        {
            // Resetting here discards errors from any earlier pass, so every call reports only
            // this run's findings, even for nodes that are not cluster nodes.
            nodeContext.ValidationErrors = new ValidationTaskResult();
            var node = nodeContext as ClusterNodeContext;
            if (node == null)
            {
                return;
            }
            // A failed version check, or a stop request, ends the node check before any port or
            // interface work.
            if (!CheckOntapVersion(node))
            {
                return;
            }
            if (node.HasPartnerInfo)
            {
                // Interfaces are created only when the port step recorded no PortsDown error,
                // since interfaces depend on those ports.
                CheckClusterPorts(node);
                if (!node.ValidationErrors.HasAlso(ValidationError.ErrorCategory.PortsDown))
                {
                    CheckClusterInterfaces(node);
                }
            }
        }

        public virtual void CheckContext(IStorageSystemContext context)
        {
            // Partners are always checked first; switch and HA port checks follow only for cluster
            // contexts, and all three merge into the result created here.
            context.ValidationErrors = new ValidationTaskResult();
            CheckPartners(context);
            if (context is ClusterContext)
            {
                CheckSwitches(context as ClusterContext);
                CheckHaClusterPorts(context as ClusterContext);
            }
        }

        /// <summary>
        /// Records a MissingPartnerNode failure and returns false whenever the node reports partner
        /// info, and returns true otherwise. It merges into the node's current ValidationErrors
        /// without resetting them.
        /// </summary>
        public bool CheckPartner(ControllerContextBase node)
        {
            if (node.HasPartnerInfo)
            {
                node.ValidationErrors.Merge(ValidationTaskResult.Fail(new ValidationError(ValidationError.ErrorCategory.MissingPartnerNode, node)
                {
                    Alert = "Missing high availability (HA) partner",
                    Issue = "This node has an HA partner that System Setup did not discover. System Setup must discover both nodes in this HA pair before you can continue.",
                    CorrectiveAction = "Verify the management/wrench port cabling to both controllers and to this computer and retry discovery. See the System Setup release notes for more troubleshooting information."
                }));
                return false;
            }
            return true;
        }

        private bool CheckOntapVersion(ClusterNodeContext nodeContext)
        {
            // Returning false here makes CheckNode stop as if the version had failed, although no
            // error is recorded.
            if (Model.DiscoveryHasToStop)
            {
                return false;
            }
            // A null, empty or default version skips the range test and counts as supported.
            if (nodeContext.Info.Version.IsNotNullEmptyOrDefault())
            {
                // The supported range includes Rr0 and excludes Lb0: a version equal to Rr0
                // passes, while one equal to Lb0 is rejected.
                if (nodeContext.Info.Version < GaldalorVersion.Rr0 || nodeContext.Info.Version >= GaldalorVersion.Lb0)
                {
                    nodeContext.ValidationErrors.Merge(ValidationTaskResult.Fail(new ValidationError(ValidationError.ErrorCategory.InvalidVersion, nodeContext)
                    {
                        Alert = "Unsupported Data ONTAP version",
                        Issue = string.Format("This version of System Setup does not support clustered Data ONTAP {0}", nodeContext.Info.Version.AsShortString()),
                        CorrectiveAction = "Check for a new version of System Setup or configure the storage system from the storage system command line (console)."
                    }));
                    return false;
                }
            }

            return true;
        }

        public virtual void CheckClusterPorts(ClusterNodeContext node)
        {
            if (Model.DiscoveryHasToStop)
            {
                return;
            }
            // The create-ports task's result is what CheckNode later inspects for a PortsDown
            // error.
            node.ValidationErrors.Merge(_clusterCreatePortsTask.CreateClusterPorts(node));
        }

        public virtual void CheckClusterInterfaces(ClusterNodeContext node)
        {
            if (Model.DiscoveryHasToStop)
            {
                return;
            }
            // The second argument is fixed at true for every interface check made through this
            // validator.
            node.ValidationErrors.Merge(_clusterCreateInterfacesTask.CreateClusterInterfaces(node, true));
        }
    }
}
