/*
 * Reconciles an ONTAP cluster's broadcast domains and subnets with the subnets held in the setup
 * configuration. Run reads the cluster's domains and subnets into cached lists, then does a fixed
 * sequence of steps: make sure the management domain and subnet exist, free the ports that are
 * wanted from "Default", delete, rename, update and create domains and subnets, and return any
 * freed ports to "Default". Between steps it re-reads the cluster and rebinds each configured
 * subnet to its cluster objects. The cached lists, the original "Default" ports and the queue of
 * ports bound for "Default" are instance fields shared by all steps, so the steps must run in
 * Run's order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataONTAP.Api;
using DataONTAP.Api.Cluster;
using DataONTAP.Api.Cluster.Net;
using DataONTAP.C.Types.Net;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using log4net;
using ClusterIpRange = DataONTAP.Api.Cluster.IpRange;
using ModelIpRange = DataONTAP.SystemSetup.Model.IpRange;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(FullSteamClusterPageView), typeof(ClusterCreateBroadcastDomainsTask))]
    internal class ClusterCreateBroadcastDomainsTask : Task, ITask<ClusterContext>
    {
        /// <summary>
        /// User-facing texts; StringResource values are built from plain strings and are formatted
        /// with Format where they contain placeholders.
        /// </summary>
        private static readonly StringResource TaskDescription = "Configuring cluster broadcast domains";
        private static readonly StringResource InvalidGateway = "Invalid Gateway ({0}) for subnet {1}.";
        private static readonly StringResource RemoveServiceProcessorIps =
            "The IP addresses of the Service Processors are not released immediately. You can perform one of the following actions to release the IP addresses:\n" +
            "- Use the command-line interface (CLI) and manually remove the IP addresses\n" +
            "- Retry the operation after some time";
        private static readonly StringResource IpRangeNotWithinSubnet = "The IP address range is outside of the defined subnet {0}." + Environment.NewLine + " Details: {1}";
        /// <summary>
        /// Static, so the counter behind the temporary "RenameN" names is shared by every instance
        /// of the task and keeps counting from one run to the next.
        /// </summary>
        private static int _count = 0;
        private readonly ILog _log = LogManager.GetLogger(typeof(ClusterCreateBroadcastDomainsTask));
        /// <summary>
        /// Ports that were in the "Default" domain when Run started.
        /// EnsureManagementSubnetAndBroadcastDomainExist removes claimed ports from this list.
        /// </summary>
        private List<NetQualifiedPortName> _allQualifiedPortNames;
        /// <summary>
        /// Cached cluster state. It is replaced on each refresh and edited in place by the delete
        /// and rename steps, so lookups between refreshes see those changes.
        /// </summary>
        private IList<NetPortBroadcastDomainInfo> _broadcastDomains;
        private IList<NetSubnetInfo> _subnets;
        /// <summary>
        /// Ports taken out of their domains by the delete and update steps, waiting to go back to
        /// "Default". Ports later added to another domain are taken off this queue first.
        /// </summary>
        private List<NetQualifiedPortName> _defaultPorts;
        private const string DefaultBroadcastDomainName = "Default";

        /// <summary>
        /// Starts as an empty delegate, so raising the event needs no null check.
        /// </summary>
        public event StatusUpdateHandler StatusUpdated = delegate { };

        public string Description
        {
            get { return TaskDescription; }
        }

        /// <summary>
        /// The order matters: ports must leave "Default" before other domains can take them,
        /// deletes and renames must run before creates so names and ports are free, and the final
        /// refresh also matches by name so an existing domain is not created a second time.
        /// </summary>
        public TaskResult Run(ClusterContext context)
        {
            try
            {
                _broadcastDomains = context.Service.Net.GetBroadcastDomains();
                _subnets = context.Service.Net.GetSubnets();

                // Captured before any change, while "Default" still holds its original ports.
                _allQualifiedPortNames = GetAllPortsForDefaultBroadcaseDomain(_broadcastDomains);

                // Starts empty; the delete and update steps fill it, and
                // AddUnusedPortsToDefaultDomain drains it at the end.
                _defaultPorts = new List<NetQualifiedPortName>();

                EnsureManagementSubnetAndBroadcastDomainExist(context);
                RemovePortsToBeUsedFromDefaultDomain(context);
             
                //refresh the domains
                RefreshSubnetsAndBroadcastDomainsInfo(context, false);
                DeleteSubnetsAndBroadcastDomains(context);
               
                //refresh the domains
                RefreshSubnetsAndBroadcastDomainsInfo(context, false);
                RenameSubnetsAndBroadcastDomains(context);
                
                //refresh the domains again, but now consider broadcast domains that have THE SAME name as a subnet they are supposed to serve
                //   - if we didn't do this switch, broadcast domains wouldn't be found and could try to create a new BDom that couldn't be created because the ports are already in another BDom (aka duplicates)
                RefreshSubnetsAndBroadcastDomainsInfo(context, true);
                UpdateSubnetsAndBroadcastDomains(context);
                AddSubnetsAndBroadcastDomains(context);
                AddUnusedPortsToDefaultDomain(context);
            }
            finally
            {
                // Runs even when a step throws, so the configuration still shows what is really on
                // the cluster after a partial run.
                PopulatePortsInfo(context);
            }
            // Failures do not produce a failed result; exceptions propagate out of Run.
            return TaskResult.Success();
        }

        /// <summary>
        /// Looks for the cluster subnet under the name recorded at the last binding first. Only if
        /// byNameToo is set does it fall back to the configured Name. For example, a new subnet
        /// "Data1" with no SubnetInfo gets null when byNameToo is false, so it is treated as a
        /// subnet to create.
        /// </summary>
        private NetSubnetInfo GetSubnetInfo(Subnet subnet, bool byNameToo)
        {
            NetSubnetInfo subnetInfo = null;
            if (subnet.SubnetInfo != null)
            {
                subnetInfo = _subnets.FirstOrDefault(s => s.SubnetName == subnet.SubnetInfo.SubnetName);
            }

            if (subnetInfo == null)
            {
                if (byNameToo)
                {
                    subnetInfo = _subnets.FirstOrDefault(s => s.SubnetName == subnet.Name);
                }
            }
            return subnetInfo;
        }

        /// <summary>
        /// Same two-stage lookup as GetSubnetInfo, applied to broadcast domains: first the recorded
        /// domain name, then the configured Name when byNameToo is set.
        /// </summary>
        private NetPortBroadcastDomainInfo GetBroadcastDomainInfo(Subnet subnet, bool byNameToo)
        {
            NetPortBroadcastDomainInfo broadcastDomainInfo = null;
            if (subnet.BroadcastDomainInfo != null)
            {
                broadcastDomainInfo = _broadcastDomains.FirstOrDefault(bd => bd.BroadcastDomain == subnet.BroadcastDomainInfo.BroadcastDomain);
            }
            if (broadcastDomainInfo == null)
            {
                if (byNameToo)
                {
                    broadcastDomainInfo = _broadcastDomains.FirstOrDefault(bd => bd.BroadcastDomain == subnet.Name);
                }
            }
            return broadcastDomainInfo;
        }

        /// <summary>
        /// Needs a non-deleted subnet with the Management flag in the configuration. Both lookups
        /// also match by name, so a domain or subnet already named after the management subnet is
        /// reused and not created again.
        /// </summary>
        private void EnsureManagementSubnetAndBroadcastDomainExist(ClusterContext context)
        {
            // Type is a flag set, so a subnet that carries Management together with other flags
            // also matches.
            Subnet managementSubnet = context.Config.Subnets.FirstOrDefault(subnet => (subnet.Type & SubnetType.Management) != 0 && !subnet.IsDeleted);
            NetSubnetInfo subnetInfo = GetSubnetInfo(managementSubnet, true);
            NetPortBroadcastDomainInfo broadcastDomainInfo = GetBroadcastDomainInfo(managementSubnet, true);
            NetPortBroadcastDomainInfo defaultBroadcastDomainInfo = _broadcastDomains.FirstOrDefault(bd => bd.BroadcastDomain == DefaultBroadcastDomainName);

            // When there is no management domain, "Default" is renamed to become it. The local
            // object is updated so the cached list shows the new name, and
            // defaultBroadcastDomainInfo is cleared to signal that "Default" has to be rebuilt
            // below.
            if (broadcastDomainInfo == null)
            {
                if (defaultBroadcastDomainInfo == null)
                {
                    throw new Exception("Could not find Default broadcast domain");
                }

                _log.InfoFormat("Renaming 'Default' broadcast domain to {0}", managementSubnet.Name);
                context.Service.Net.RenameBroadcastDomain(defaultBroadcastDomainInfo.BroadcastDomain, managementSubnet.Name);
                defaultBroadcastDomainInfo.BroadcastDomain = managementSubnet.Name;
                broadcastDomainInfo = defaultBroadcastDomainInfo;
                defaultBroadcastDomainInfo = null;
            }
            _log.InfoFormat("Changing Mtu Size for broadcast domain {0} to {1}", broadcastDomainInfo.BroadcastDomain, managementSubnet.MtuSize);
            // The MTU is applied even to an existing domain. MtuSizeInfo is then set to the same
            // value so that MtuSizeChanged reports no change later in the update step.
            context.Service.Net.ModifyBroadcastDomain(broadcastDomainInfo.BroadcastDomain, managementSubnet.MtuSize);
            managementSubnet.MtuSizeInfo = managementSubnet.MtuSize;
            if (subnetInfo == null)
            {
                _log.InfoFormat("Creating management subnet {0}", managementSubnet.Name);
                context.Service.Net.CreateSubnet(
                    managementSubnet.Name,
                    managementSubnet.Name,
                    managementSubnet.GatewayAddress,
                    managementSubnet.NetmaskOrPrefix,
                    managementSubnet.IpRanges.Select(model => new ClusterIpRange() { Value = model.ToOntapString() }).ToArray());
            }
            // Runs whenever no "Default" domain is left, which includes right after the rename
            // above. Every old Default port now sits in the management domain, so each port not
            // configured for management has to be moved out.
            if (defaultBroadcastDomainInfo == null)
            {
                bool managementExisted = false;
                foreach (Subnet subnet in context.Config.Subnets)
                {
                    if (!subnet.IsDeleted)
                    {
                        List<NetQualifiedPortName> ports = subnet.Ports.Select(port => GetNetQualifiedPortName(port.Node, port.Port)).ToList();
                        if (subnet.Name == managementSubnet.Name)
                        {
                            managementExisted = true;
                            List<NetQualifiedPortName> unused = _allQualifiedPortNames.Except(ports).ToList();
                            if (unused.Any())
                            {
                                _log.InfoFormat("Removing unused ports {0} from {1}",
                                    unused.Select(s => s.ToString()).StringJoin(", "), managementSubnet.Name);
                                context.Service.Net.RemovePortsFromBroadcastDomain(managementSubnet.Name, unused);
                            }
                        }
                        else
                        {
                            if (!managementExisted && ports.IsNotNullEmptyOrDefault() && ports.Any())
                            {
                                context.Service.Net.RemovePortsFromBroadcastDomain(managementSubnet.Name, ports);
                            }
                        }
                        // What remains after the loop is the old Default ports that no subnet
                        // claims. Example: Default held n1:e0a, n1:e0b and n1:e0c, management
                        // claims e0a and a data subnet claims e0b; then only n1:e0c goes into the
                        // new "Default".
                        ports.ForEach(port => _allQualifiedPortNames.Remove(port));
                    }
                }

                _log.InfoFormat("Creating 'Default' broadcast domain with all unused ports: {0}",
                    _allQualifiedPortNames.Select(s => s.ToString()).StringJoin(", "));
                // The rebuilt "Default" always gets an MTU of 1500, whatever the MTU of the
                // management domain.
                context.Service.Net.CreateBroadcastDomain(
                    DefaultBroadcastDomainName,
                    1500L,
                    _allQualifiedPortNames);
            }
        }

        /// <summary>
        /// Last step of Run: gives back to "Default" every freed port that no other domain took.
        /// </summary>
        private void AddUnusedPortsToDefaultDomain(ClusterContext context)
        {
            if (_defaultPorts.Any())
            {
                _log.InfoFormat("Adding ports {0} to 'Default'",
                    _defaultPorts.Select(s => s.ToString()).StringJoin(", "));
                context.Service.Net.AddPortsToBroadcastDomain(DefaultBroadcastDomainName, _defaultPorts);
            }
        }

        /// <summary>
        /// Ports have to leave "Default" before another domain can take them. This step removes the
        /// intersection of the original Default ports with the ports each configured subnet still
        /// needs. Deleted subnets are included in the loop.
        /// </summary>
        private void RemovePortsToBeUsedFromDefaultDomain(ClusterContext context)
        {
            foreach (Subnet domain in context.Config.Subnets)
            {
                List<NetQualifiedPortName> toRemove = _allQualifiedPortNames
                    .Intersect(GetPortsToAdd(context, domain, _broadcastDomains)).ToList();
                if (toRemove.Any())
                {
                    _log.InfoFormat("Removing ports {0} from'Default' to configure for {1}",
                        toRemove.Select(s => s.ToString()).StringJoin(", "), domain.Name);
                    context.Service.Net.RemovePortsFromBroadcastDomain(DefaultBroadcastDomainName, toRemove);
                }
            }
        }

        /// <summary>
        /// Handles subnets that lack a cluster broadcast domain, a cluster subnet, or both. It runs
        /// after the by-name refresh, so objects that already exist under the configured name are
        /// bound and are not created.
        /// </summary>
        private void AddSubnetsAndBroadcastDomains(ClusterContext context)
        {
            IEnumerable<Subnet> subnetsAndBroadcastDomainsToCreate = context.Config.Subnets
                .Where(domain => domain.BroadcastDomainInfo == null || domain.SubnetInfo == null);
            foreach (Subnet domain in subnetsAndBroadcastDomainsToCreate)
            {
                // create a new broadcast domain
                if (domain.BroadcastDomainInfo == null)
                {
                    GetPortsToRemove(context, domain, _broadcastDomains);
                    // With no PortsInfo this is every configured port; otherwise it is the
                    // configured ports not yet in the domain.
                    List<NetQualifiedPortName> toAdd = GetPortsToAdd(context, domain, _broadcastDomains);
                    _log.InfoFormat("Creating broadcast domain {0}", domain.Name);
                    context.Service.Net.CreateBroadcastDomain(domain.Name, domain.MtuSize, toAdd);
                    // Ports placed in the new domain are removed from the "Default" queue, so they
                    // are not added to "Default" at the end.
                    toAdd.Where(_defaultPorts.Contains).ToList().ForEach(port => _defaultPorts.Remove(port));
                }
                else
                {
                    var ports = domain.PortsInfo;
                }

                // The subnet is created with the same name as its broadcast domain, with the
                // configured gateway, netmask or prefix, and IP ranges turned into ONTAP range
                // strings.
                if (domain.SubnetInfo == null)
                {
                    _log.InfoFormat("Creating Subnet {0}", domain.Name);
                    context.Service.Net.CreateSubnet(
                        domain.Name,
                        domain.Name,
                        domain.GatewayAddress,
                        domain.NetmaskOrPrefix,
                        domain.IpRanges.Select(model => new ClusterIpRange() { Value = model.ToOntapString() }).ToArray());
                }
            }
        }

        // Configure broadcast domains and subnets which already exist
        private void UpdateSubnetsAndBroadcastDomains(ClusterContext context)
        {
            List<Subnet> domainsToUpdate = context.Config.Subnets.Where(domain => domain.BroadcastDomainInfo != null).ToList();
            foreach (Subnet domain in domainsToUpdate)
            {
                // MtuSizeInfo is updated after the change, so a second call would find nothing to
                // change.
                if (domain.MtuSizeChanged())
                {
                    _log.InfoFormat("Changing Mtu Size for BroadcastDomain {0} to {1}", domain.Name, domain.MtuSize);
                    context.Service.Net.ModifyBroadcastDomain(domain.Name, domain.MtuSize);
                    domain.MtuSizeInfo = domain.MtuSize;
                }

                //Remove ports, if needed
                if (domain.PortsChanged() && domain.PortsInfo != null)
                {
                    //remove port from old domain first
                    List<NetQualifiedPortName> portsToRemove = GetPortsToRemove(context, domain, _broadcastDomains);
                    if (portsToRemove.Any())
                    {
                        _log.InfoFormat("Removing ports {0} from {1}",
                            portsToRemove.Select(s => s.ToString()).StringJoin(", "), domain.Name);
                        context.Service.Net.RemovePortsFromBroadcastDomain(domain.Name, portsToRemove);
                        // Removed ports wait on the queue and go to "Default" at the end unless
                        // another domain takes them.
                        _defaultPorts.AddRange(portsToRemove);
                    }
                }

                //Modify existing subnet
                if (domain.SubnetInfo != null)
                {
                    // A subnet that holds IP ranges cannot be modified, so the change runs in
                    // order: delete the data LIFs in the old ranges, drop the Service Processor
                    // configuration if there is one, remove the ranges, modify the subnet, then
                    // add the configured ranges back.
                    if (domain.AddressesChanged() || domain.NetworkInfoChanged())
                    {
                        // Must remove all the IP ranges in order to modify the subnet
                        if (domain.SubnetInfo.IpRanges != null)
                        {

                            _log.InfoFormat("Removing all data interfaces {0}. They will be re-created later.", domain.Name);
                            var ranges = domain.SubnetInfo.IpRanges.Select(r => new ModelIpRange(r));
                            // Only data-role interfaces whose address falls inside one of the
                            // subnet's current ranges are deleted. Interfaces with other roles
                            // keep their addresses.
                            List<NetInterfaceInfo> interfaceInfos =
                                context.Service.Net.GetInterfaces()
                                    .Where(
                                        @int =>
                                            @int.Role == NetInterfaceRole.DataRole &&
                                            ranges.Any(r => r.Contains(((string)@int.Address).ToIPAddress())))
                                    .ToList();
                            interfaceInfos.ForEach(@int =>
                            {
                                context.Service.Net.DeleteLif(@int.Vserver, @int.InterfaceName);
                            });

                            _log.InfoFormat("Removing all IP ranges from {0}", domain.Name);
                            if (context.IsServiceProcessorConfigured)
                            {
                                // Service Processor addresses are released before the ranges are
                                // removed; the address family comes from the context.
                                context.Service.ServiceProcessorApi.RemoveServiceProcessorConfiguration(context.ServiceProcessorConfiguredIPAddressFamily);
                            }
                            context.Service.Net.RemoveIpRanges(domain.Name, domain.SubnetInfo.IpRanges);
                            
                        }

                        try
                        {
                            _log.InfoFormat("Modifying Subnet {0}", domain.Name);
                            context.Service.Net.ModifySubnet(domain.Name, domain.GatewayAddress, domain.NetmaskOrPrefix);
                        }
                        catch (Exception ex)
                        {
                            _log.Error("Unable to modify subnet", ex);
                            // The old IP ranges were removed above, so they are added back first.
                            if (domain.SubnetInfo.IpRanges != null)
                            {
                                // A failure while restoring the old ranges is only logged, so the
                                // rethrow below still reports the original modify error.
                                try {
                                    context.Service.Net.AddIpRanges(domain.Name, domain.SubnetInfo.IpRanges);
                                } catch (Exception restoreError) {
                                    _log.Error("Unable to restore IP ranges", restoreError);
                                }
                            }
                            throw;
                        }

                        // Add back all the ranges after re-configuring the subnet
                        try
                        {
                            _log.InfoFormat("Adding back all IP ranges from {0}", domain.Name);
                            // The configured ranges are added, not the old ones, so changed ranges
                            // take effect here. A range outside the new subnet is rejected at this
                            // point.
                            context.Service.Net.AddIpRanges(domain.Name, domain.IpRanges.Select(model => new ClusterIpRange() { Value = model.ToOntapString() }).ToArray());
                        }
                        catch (Exception ex)
                        {
                            _log.Error("IP address Range is not within subnet", ex);
                            var message = String.Concat(IpRangeNotWithinSubnet.Format(domain.Name, ex.Message));
                            // When the cluster's error mentions the Service Processor, the message
                            // adds advice to remove those addresses by hand or to retry later.
                            if (ex.Message.IsNotNullEmptyOrDefault() && ex.Message.Contains("Service Processor"))
                            {
                                message += "\n\n" + RemoveServiceProcessorIps;
                            }
                            throw new Exception(message);
                        }
                    }
                }
            }

            // This second pass runs only after every domain has given up its removed ports, so a
            // port moving from one domain to another has already left its old one.
            foreach (Subnet domain in context.Config.Subnets)
            {
                //add ports AFTER this migration: unused ports go to Default, then are moved to the correct broadcast domain
                if (domain.PortsChanged() && domain.PortsInfo != null)
                {
                    List<NetQualifiedPortName> toAdd = GetPortsToAdd(context, domain, _broadcastDomains);
                    if (toAdd.Any())
                    {
                        _log.InfoFormat("Adding ports {0} to {1}",
                            toAdd.Select(s => s.ToString()).StringJoin(", "), domain.Name);
                        context.Service.Net.AddPortsToBroadcastDomain(domain.Name, toAdd);
                        toAdd.Where(_defaultPorts.Contains).ToList().ForEach(port => _defaultPorts.Remove(port));
                    }
                }
            }
        }

        /// <summary>
        /// Re-reads both lists from the cluster and rebinds each configured subnet. With byNameToo
        /// false, only subnets bound before can match again; with true, a configured name also
        /// matches.
        /// </summary>
        private void RefreshSubnetsAndBroadcastDomainsInfo(ClusterContext context, bool byNameToo)
        {
            _broadcastDomains = context.Service.Net.GetBroadcastDomains();
            _subnets = context.Service.Net.GetSubnets();
            foreach (var subnet in context.Config.Subnets)
            {
                subnet.BroadcastDomainInfo = GetBroadcastDomainInfo(subnet, byNameToo);
                subnet.SubnetInfo = GetSubnetInfo(subnet, byNameToo);
            }
        }

        /// <summary>
        /// Renames existing domains and subnets to their configured names. It first rejects targets
        /// taken by cluster objects that no configured subnet is bound to, such as "Default",
        /// "Cluster" or domains created outside this configuration.
        /// </summary>
        private void RenameSubnetsAndBroadcastDomains(ClusterContext context)
        {
            List<Subnet> subnets = context.Config.Subnets
                .Where(subnet => subnet.BroadcastDomainNameChanged() || subnet.SubnetNameChanged()).ToList();
            if (subnets.None())
            {
                return;
            }
            var customDomains = _broadcastDomains.Where(
                b => !context.Config.Subnets.Any(s => s.BroadcastDomainInfo != null && s.BroadcastDomainInfo.BroadcastDomain == b.BroadcastDomain));
            var customSubnets = _subnets.Where(
                ss => !context.Config.Subnets.Any(s => s.SubnetInfo != null && s.SubnetInfo.SubnetName == ss.SubnetName));
            List<string> renameNames = subnets.Where(r => (r.BroadcastDomainInfo != null && customDomains.Any(c => c.BroadcastDomain == r.Name))
                || r.SubnetInfo != null && customSubnets.Any(c => c.SubnetName == r.Name)).Select(r => r.Name).ToList();
            if (renameNames.Any())
            {
                throw new Exception(String.Format("Cannot rename due to existing broadcast domain/subnet by same name: {0}", renameNames.StringJoin(Environment.NewLine)));
            }

            // A subnet clashes when its current cluster name equals the configured Name of some
            // subnet, so renaming straight away could collide. Example of a swap: X is bound to A
            // and wants B, Y is bound to B and wants A. X becomes Rename1, Y becomes Rename2, then
            // X becomes B and Y becomes A.
            List<Subnet> clashingNames = subnets.Where(r =>
                context.Config.Subnets.Any(
                    s => (r.SubnetInfo != null && s.Name == r.SubnetInfo.SubnetName) || (r.BroadcastDomainInfo != null && s.Name == r.BroadcastDomainInfo.BroadcastDomain))).ToList();
            foreach (var rename in clashingNames)
            {
                RenameSubnetAndBroadcastDomain(context, rename, GenerateNewName());
            }
            // The second pass gives every changed subnet its configured name, including the ones
            // that were parked under a temporary name above.
            foreach (var rename in subnets)
            {
                RenameSubnetAndBroadcastDomain(context, rename);
            }
        }

        /// <summary>
        /// Returns the first "RenameN" that is not in the cached domain or subnet lists. Names set
        /// by earlier renames count too, because renames change the cached objects in place. Since
        /// _count is static, the 1000 attempts are shared across all calls.
        /// </summary>
        private string GenerateNewName()
        {
            while (_count < 1000)
            {
                _count++;
                var newName = String.Format("Rename{0}", _count);
                if (_broadcastDomains.None(b => b.BroadcastDomain == newName)
                    && _subnets.None(s => s.SubnetName == newName))
                {
                    return newName;
                }
            }
            throw new Exception("Too many rename operations");
        }

        private void RenameSubnetAndBroadcastDomain(ClusterContext context, Subnet rename)
        {
            RenameSubnetAndBroadcastDomain(context, rename, rename.Name);
        }

        /// <summary>
        /// Renames only the part whose name changed, the domain or the subnet or both. The bound
        /// info objects are also members of the cached lists, so setting their names keeps the
        /// cache in step with the cluster.
        /// </summary>
        private void RenameSubnetAndBroadcastDomain(ClusterContext context, Subnet rename, string newName)
        {
            if (rename.BroadcastDomainNameChanged())
            {
                _log.InfoFormat("Renaming Broadcast Domain {0} to {1}", rename.BroadcastDomainInfo.BroadcastDomain, newName);
                context.Service.Net.RenameBroadcastDomain(rename.BroadcastDomainInfo.BroadcastDomain, newName);
                rename.BroadcastDomainInfo.BroadcastDomain = newName;
            }
            if (rename.SubnetNameChanged())
            {
                _log.InfoFormat("Renaming Subnet {0} to {1}", rename.SubnetInfo.SubnetName, newName);
                context.Service.Net.RenameSubnet(rename.SubnetInfo.SubnetName, newName);
                rename.SubnetInfo.SubnetName = newName;
            }
        }

        /// <summary>
        /// Deletes the cluster subnet and broadcast domain of each subnet marked as deleted, using
        /// the configured Name, then removes the subnet from the configuration. Freed ports are
        /// queued for "Default".
        /// </summary>
        private void DeleteSubnetsAndBroadcastDomains(ClusterContext context)
        {
            List<Subnet> deletedSubnets = context.Config.Subnets.Where(subnet => subnet.IsDeleted).ToList();
            foreach (Subnet subnetToRemove in deletedSubnets)
            {
                if (subnetToRemove.SubnetInfo != null)
                {
                    _log.InfoFormat("Removing Subnet {0}", subnetToRemove.Name);
                    context.Service.Net.DeleteSubnet(subnetToRemove.Name);
                    _subnets.Remove(subnetToRemove.SubnetInfo);
                    subnetToRemove.SubnetInfo = null;
                }

                if (subnetToRemove.BroadcastDomainInfo != null)
                {
                    List<NetQualifiedPortName> portsOfDeletedDomain = subnetToRemove.Ports.Select(port => GetNetQualifiedPortName(port.Node, port.Port)).ToList();
                    _log.InfoFormat("Deleting ports {0} from {1} before deleting domain itself", portsOfDeletedDomain.Select(s => s.ToString()).StringJoin(", "), subnetToRemove.Name);
                    // The domain's ports are removed before the domain is deleted, and they go on
                    // the queue so they end up back in "Default".
                    context.Service.Net.RemovePortsFromBroadcastDomain(subnetToRemove.Name, portsOfDeletedDomain);
                    _defaultPorts.AddRange(portsOfDeletedDomain);

                    _log.InfoFormat("Removing Broadcast Domain {0}", subnetToRemove.Name);
                    context.Service.Net.DeleteBroadcastDomain(subnetToRemove.Name);
                    _broadcastDomains.Remove(subnetToRemove.BroadcastDomainInfo);
                    subnetToRemove.BroadcastDomainInfo = null;
                }

                // Removing it from the configuration keeps deleted subnets out of every later
                // step.
                context.Config.Subnets.Remove(subnetToRemove);
            }
        }

        /// <summary>
        /// Returns the ports the domain has on the cluster that are no longer configured. Example:
        /// PortsInfo holds n1:e0a and n1:e0b, configured is n1:e0b, so the result is n1:e0a. With
        /// no PortsInfo the result is empty.
        /// </summary>
        private List<NetQualifiedPortName> GetPortsToRemove(ClusterContext context, Subnet domain, IEnumerable<NetPortBroadcastDomainInfo> broadcastDomains)
        {
            if (domain.PortsInfo != null)
            {
                return domain.PortsInfo.Except(domain.Ports.Select(port => GetNetQualifiedPortName(port.Node, port.Port)).ToList()).ToList();
            }
            return new List<NetQualifiedPortName>();
        }

        /// <summary>
        /// The reverse of GetPortsToRemove: configured ports that are not on the cluster yet. When
        /// no cluster ports are known, every configured port is returned.
        /// </summary>
        private List<NetQualifiedPortName> GetPortsToAdd(ClusterContext context, Subnet domain, IEnumerable<NetPortBroadcastDomainInfo> broadcastDomains)
        {
            if (domain.PortsInfo != null)
            {
                return domain.Ports.Select(port => GetNetQualifiedPortName(port.Node, port.Port)).Except(domain.PortsInfo).ToList();
            }
            return domain.Ports.Select(port => GetNetQualifiedPortName(port.Node, port.Port)).ToList();
        }

        /// <summary>
        /// Reads the ports of the cluster's "Default" domain and skips null entries.
        /// SingleOrDefault throws if more than one domain is named "Default", and the result is
        /// empty if there is none.
        /// </summary>
        internal List<NetQualifiedPortName> GetAllPortsForDefaultBroadcaseDomain(
            IList<NetPortBroadcastDomainInfo> broadcastDomains)
        {
            NetPortBroadcastDomainInfo defaultBroadcastDomain = broadcastDomains.SingleOrDefault(
                broadcastDomain =>
                    broadcastDomain.BroadcastDomain != null &&
                    broadcastDomain.BroadcastDomain == DefaultBroadcastDomainName);
            if (defaultBroadcastDomain != null && defaultBroadcastDomain.Ports != null)
            {
                return defaultBroadcastDomain.Ports
                    .Where(port => port != null && port.Port != null)
                    .Select(port => (NetQualifiedPortName)port.Port.ToString()).ToList();
            }

            return new List<NetQualifiedPortName>();
        }

        /// <summary>
        /// Rebinds the configuration to what is on the cluster now. Domains are matched first by
        /// their recorded name, then by the configured Name; "Cluster" and "Default" are skipped.
        /// SingleOrDefault throws if two configured subnets match the same domain or subnet.
        /// </summary>
        internal void PopulatePortsInfo(ClusterContext context)
        {
            foreach (NetPortBroadcastDomainInfo broadcastDomain in context.Service.Net.GetBroadcastDomains())
            {
                if (!broadcastDomain.BroadcastDomain.ToString().Equals("Cluster") && !broadcastDomain.BroadcastDomain.ToString().Equals("Default"))
                {
                    Subnet domain = context.Config.Subnets.SingleOrDefault(s => s.BroadcastDomainInfo != null && s.BroadcastDomainInfo.BroadcastDomain.Equals(broadcastDomain.BroadcastDomain)) ?? 
                        context.Config.Subnets.SingleOrDefault(s => s.Name == broadcastDomain.BroadcastDomain);
                    if (domain != null)
                    {
                        if (broadcastDomain.Mtu != null)
                        {
                            // The tracked MTU is set to the cluster's value, so later
                            // MtuSizeChanged checks compare against what is actually set.
                            domain.MtuSizeInfo = broadcastDomain.Mtu.Value;
                        }
                        domain.BroadcastDomainInfo = broadcastDomain;
                        // PortsInfo becomes the cluster's current port list, the baseline that
                        // PortsChanged and the port diffs compare against. A domain without ports
                        // gets an empty list, not null.
                        domain.PortsInfo = broadcastDomain.Ports == null
                            ? new List<NetQualifiedPortName>()
                            : broadcastDomain.Ports.Select(portInfo => portInfo.Port).ToList();
                    }
                }
            }
            // Subnets are rebound the same way as domains, with the recorded name first and then
            // the configured name. No names are skipped here.
            foreach (NetSubnetInfo subnet in context.Service.Net.GetSubnets())
            {
                Subnet domain = context.Config.Subnets.SingleOrDefault(s => s.SubnetInfo != null && s.SubnetInfo.SubnetName.Equals(subnet.SubnetName)) ??
                    context.Config.Subnets.SingleOrDefault(s => s.Name == subnet.SubnetName);
                if (domain != null)
                {
                    domain.SubnetInfo = subnet;
                }
            }
        }


        /// <summary>
        /// Builds the qualified "node:port" form, so node "n1" and port "e0c" give "n1:e0c". This
        /// is the form used when comparing configured ports with cluster ports.
        /// </summary>
        private NetQualifiedPortName GetNetQualifiedPortName(string node, string port)
        {
            return (NetQualifiedPortName)(node + ":" + port);
        }

        /// <summary>
        /// Returns the text after the first colon, so "n1:e0c" gives "e0c". With no colon, IndexOf
        /// returns -1, so the whole string comes back. Null gives null.
        /// </summary>
        private string GetPortName(NetQualifiedPortName name)
        {
            if (name != null)
            {
                return name.ToString().Substring(name.ToString().IndexOf(":", StringComparison.Ordinal) + 1);
            }
            return null;
        }

        /// <summary>
        /// Does nothing, so the task runs to the end once it has started.
        /// </summary>
        public void Cancel()
        {
            // Empty method
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            // A fixed estimate of one second, whatever the number of subnets.
            return TaskEstimate.FromSeconds(1);
        }
    }
}
