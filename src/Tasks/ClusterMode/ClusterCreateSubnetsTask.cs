/*
 * Reconciles the cluster's subnets with the subnet list in the configuration. Entries flagged as
 * deleted are removed from the cluster, if present there, and from the configuration. Each
 * remaining entry is then matched to a live subnet and created, renamed or modified to match. Its
 * SubnetInfo is refreshed from the cluster afterwards, even when handling fails. The first failure
 * ends the run with a failure result, and later entries are not processed.
 */
using System.Linq;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof (FullSteamClusterPageView), typeof (ClusterCreateSubnetsTask))]
    internal class ClusterCreateSubnetsTask : Task, ITask<ClusterContext>
    {
        #region Constants and Fields

        private static readonly StringResource TaskDescription =

            "Configuring cluster networking subnets";

        private static readonly StringResource InvalidGateway =
            "Invalid Gateway ({0}) for subnet {1}.";

        private static readonly StringResource IpRangeNotWithinSubnet =
            "The IP address range is not within the subnet {0}.\n "
                + "Details: {1}";

        private static readonly StringResource SubnetAlreadyExists = "Subnet {0} already exists.";

        private readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof (ClusterCreateSubnetsTask));

        private StatusUpdateHandler statusUpdatedHandler = delegate { };

        #endregion

        #region Public Properties

        public string Description
        {
            get { return TaskDescription; }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Returns Success only after every configured subnet has been handled; a failed modify or
        /// IP-range add returns Fail at once.
        /// </summary>
        public TaskResult Run(ClusterContext context)
        {
            var existingSubnets = context.Service.Net.GetSubnets();
            // ToList takes a snapshot, so removing these entries from context.Config.Subnets
            // inside the loop doesn't alter a sequence still being enumerated.
            var deleted = context.Config.Subnets.Where(subnet => subnet.IsDeleted).ToList();
            foreach (var delete in deleted)
            {
                // Deleted entries are matched to live subnets by name; an entry with no match is
                // still dropped from the configuration below.
                var existing = existingSubnets.FirstOrDefault(s => s.SubnetName == delete.Name);

                if (existing != null)
                {
                    _log.InfoFormat("Deleting subnet {0}", existing.SubnetName);
                    context.Service.Net.DeleteSubnet(existing.SubnetName);
                    existingSubnets.Remove(existing);
                }
                context.Config.Subnets.Remove(delete);
            }

            if (deleted.Any())
            {
                // Once anything was deleted, the live list is fetched again, so the matching below
                // sees the cluster's state after the deletions rather than the locally edited
                // copy.
                existingSubnets = context.Service.Net.GetSubnets();
            }

            foreach (var subnet in context.Config.Subnets)
            {
                if (subnet.SubnetInfo != null)
                {
                    // A known SubnetInfo is looked up again by the name it has on the cluster, so
                    // an entry whose configured name changed still finds its subnet; if that
                    // subnet is gone this yields null.
                    subnet.SubnetInfo = existingSubnets.FirstOrDefault(s => s.SubnetName == subnet.SubnetInfo.SubnetName);
                }
                if (subnet.SubnetInfo == null)
                {
                    subnet.SubnetInfo = existingSubnets.FirstOrDefault(s => s.SubnetName == subnet.Name);
                }

                try
                {
                    if (subnet.SubnetInfo == null)
                    {
                        _log.InfoFormat("Creating Subnet {0}", subnet.Name);

                        // The configured name is passed for both of the first two arguments, and
                        // each configured range is converted to its ONTAP string form.
                        context.Service.Net.CreateSubnet(subnet.Name, subnet.Name, subnet.GatewayAddress, subnet.NetmaskOrPrefix,
                            subnet.IpRanges.Select(model =>
                                {
                                    var range = new DataONTAP.Api.Cluster.IpRange {Value = model.ToOntapString()};
                                    return range;
                                }).ToArray());
                    }
                    else
                    {
                        // The rename runs first because the remove, modify and add calls below all
                        // address the subnet by subnet.Name; the cached SubnetInfo name is updated
                        // to match.
                        if (subnet.SubnetNameChanged())
                        {
                            _log.InfoFormat("Renaming Subnet {0} to {1}", subnet.SubnetInfo.SubnetName, subnet.Name);
                            context.Service.Net.RenameSubnet(subnet.SubnetInfo.SubnetName, subnet.Name);
                            subnet.SubnetInfo.SubnetName = subnet.Name;
                        }
                        if (subnet.AddressesChanged() || subnet.NetworkInfoChanged())
                        {
                            _log.InfoFormat("Modifying Subnet {0}", subnet.Name);

                            // The subnet's current ranges are removed, then gateway and netmask
                            // are changed, then the configured ranges are added, so a successful
                            // pass leaves only the configured ranges on the subnet.
                            if (subnet.SubnetInfo.IpRanges != null)
                            {
                                context.Service.Net.RemoveIpRanges(subnet.Name, subnet.SubnetInfo.IpRanges);
                            }

                            try {
                                context.Service.Net.ModifySubnet(subnet.Name, subnet.GatewayAddress, subnet.NetmaskOrPrefix, null);
                            } catch (System.Exception e) {
                                _log.Error("Unable to Modify Subnet", e);
                                // Any modify failure is reported as an invalid gateway. At this
                                // point the old IP ranges have already been removed, so they are
                                // added back before returning.
                                if (subnet.SubnetInfo.IpRanges != null)
                                {
                                    try {
                                        context.Service.Net.AddIpRanges(subnet.Name, subnet.SubnetInfo.IpRanges);
                                    } catch (System.Exception restoreError) {
                                        _log.Error("Unable to restore IP ranges", restoreError);
                                    }
                                }
                                return TaskResult.Fail(InvalidGateway.Format(subnet.GatewayAddress.ToString(), subnet.Name));
                            }

                            // If adding the configured ranges fails, the service's message goes
                            // into the failure text, and the ranges removed above are not added
                            // back here.
                            try {
                                context.Service.Net.AddIpRanges(subnet.Name, subnet.IpRanges.Select(model =>
                                    {
                                        var range = new DataONTAP.Api.Cluster.IpRange { Value = model.ToOntapString() };
                                        return range;
                                    }).ToArray());
                            } catch (System.Exception e) {
                                _log.Error("IP address Range is not within subnet", e);
                                return TaskResult.Fail(IpRangeNotWithinSubnet.Format(subnet.Name,e.Message));
                            }
                        }
                    }
                }
                finally
                {
                    // Runs on success, on both early returns and on exceptions, so SubnetInfo ends
                    // up as the cluster's subnet with the configured name, or null if there is
                    // none.
                    subnet.SubnetInfo =
                        context.Service.Net.GetSubnets().FirstOrDefault(s => subnet.Name == s.SubnetName);
                }
            }
            return TaskResult.Success();
        }
        #endregion

        #region Implementation of ITask

        /// <summary>
        /// Lock-free subscription: the current delegate is read, combined with the new handler, and
        /// written back only if the field still holds what was read; if another thread changed it
        /// meanwhile, the loop retries with the newer value.
        /// </summary>
        public event StatusUpdateHandler StatusUpdated
        {
            add
            {
                StatusUpdateHandler original, previous;
                do
                {
                    original = statusUpdatedHandler;
                    var combined = (StatusUpdateHandler) System.Delegate.Combine(original, value);
                    previous = System.Threading.Interlocked.CompareExchange
                        (ref statusUpdatedHandler, combined, original);
                }
                while ((object)previous != (object)original);
            }
            remove
            {
                StatusUpdateHandler original, previous;
                do
                {
                    original = statusUpdatedHandler;
                    var withoutOurs =
                      (StatusUpdateHandler)System.Delegate.Remove(original, value);
                    previous = System.Threading.Interlocked.CompareExchange
                        (ref statusUpdatedHandler, withoutOurs, original);
                }
                while ((object)previous != (object)original);
            }
        }

        #endregion

        #region Implementation of ITask<ClusterContext>

        public void Cancel()
        { }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            return TaskEstimate.FromSeconds(3);
        }
        #endregion
    }
}
