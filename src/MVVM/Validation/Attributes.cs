/*
 * Validation attributes that check a bound property against sibling values: host name, email and
 * storage virtual machine name uniqueness, plus a subnet check across a validation group. The
 * subnet check finds the network mask property on the view model by reflection and remembers its
 * name. It then reads every address in the named group from the parent view model and checks each
 * address range for a network or broadcast address inside it. Last, it groups the addresses by
 * subnet. Errors are built into the Error text, and IsValid returns false when any were found.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public class UniqueEmailAttribute : UniqueAttribute
    {
        public UniqueEmailAttribute()
            : base("Email", "Email address must be unique")
        { }
    }

    public class UniqueHostNameAttribute : UniqueAttribute
    {
        public UniqueHostNameAttribute()
            : base("HostName", "The following values are not unique: {0}")
        { }

        /// <summary>
        /// An address accepted by IPAttribute passes at once, so the uniqueness check only ever
        /// applies to names accepted by DefaultDomainAttribute.
        /// </summary>
        public override bool IsValid(ValidationProperty property)
        {
            return new IPAttribute().IsValid(property) ||
                   (new DefaultDomainAttribute().IsValid(property) && base.IsValid(property));
        }
    }

    /// <summary>
    /// This class checks for duplication in the validation group for Vserver name from the embedded Cifs and from the parent node
    /// </summary>
    public class UniqueVserverAttribute : GroupAttribute
    {
        public UniqueVserverAttribute()
            : base("Vserver", "")
        { }

        public override bool IsValid(ValidationProperty property)
        {
            base.IsValid(property);
            // Without a master view model there is nothing to compare against, so the value
            // passes.
            var rootViewModel = property.MasterViewModel;
            if (rootViewModel != null)
            {
                var cluster = rootViewModel.SystemSetupWizardModel.ClusterNodes;
                //If the system is lower then Fs0 it has no concept of vserver
                if(cluster.OntapVersion < Service.GaldalorVersion.Fs0)
                {
                    return true;
                }

                // The same attribute serves two properties: the one named "Vserver" is checked
                // against cluster and node names, and any other is checked against the configured
                // storage virtual machine name.
                var value = property.GetValue() as string;
                //If validating CIFS name it must not be the same as node name or cluster name
                if (property.Name == "Vserver")
                {
                    // The list holds the cluster name plus every non-empty node name; with cluster
                    // "c1" and nodes "c1-01" and "c1-02", a value of "c1-02" fails.
                    var nodeNames = new List<string>();
                    if (!string.IsNullOrEmpty(cluster.Config.ClusterName))
                    {
                        nodeNames.Add(cluster.Config.ClusterName);
                    }
                    nodeNames.AddRange(from node in cluster.Nodes select node.Config.NodeName into s where !string.IsNullOrEmpty(s) select s);
                    if (nodeNames.Contains(value))
                    {
                        Error = string.Format("The {0} cannot be the same as a cluster or a node in the cluster from {1} page", property.DisplayName, MVVM.ViewModel.FullSteamNetworksPageViewModel.TitleNetworks);
                        return false;
                    }
                }
                //If validating cluster Vserver name it must not be the same as name specified on the CIFS page
                else
                {
                    // An empty configured name never matches, so nothing is rejected before a
                    // storage virtual machine name is set.
                    if (!string.IsNullOrEmpty(cluster.Config.VserverName) && value == cluster.Config.VserverName)
                    {
                        Error = string.Format("The {0} cannot be the same as storage virtual machine name from {1} page", property.DisplayName, MVVM.ViewModel.FullSteamSvmConfigurationPageViewModel.TitleFullSteamSvmConfigurationPage);
                        return false;
                    }
                }
            }

            return true;
        }
    }

    public class SameSubnetMaskAttribute : GroupAttribute
    {
        public SameSubnetMaskAttribute(string groupFormat)
            : base(groupFormat, "Not all IP addresses are on the same subnet as {0} ({1})")
        { }

        /// <summary>
        /// Name of the view model property that holds the mask. When empty, it is found on the
        /// first IsValid call and then kept on this attribute instance.
        /// </summary>
        public string NetworkMask { get; set; }

        public static System.Net.IPAddress GetIPAddress(ValidationProperty property)
        {
            return (System.Net.IPAddress)property.GetValue();
        }

        public override bool IsValid(ValidationProperty property)
        {
            base.IsValid(property);
            // Error is cleared on each call so messages from an earlier run do not persist when
            // this run passes.
            Error = "";

            // A property on an address range is resolved against the range's parent, since the
            // mask property and the validation groups sit there.
            var viewModel = property.ViewModel as ViewModel.AddressRange != null ?
                                 property.ParentViewModel :
                                 property.ViewModel;

            if (string.IsNullOrEmpty(NetworkMask))
            {
                var propertyArr = viewModel.GetType()
                                           .GetProperties()
                                           .Where(p => p.GetCustomAttributes(true).OfType<NetworkMaskAttribute>().Any())
                                           .ToArray();

                // Throws unless exactly one property carries NetworkMaskAttribute, so zero or
                // several marked properties stop validation with an exception.
                if (propertyArr.Count() != 1)
                    throw new ArgumentException("There must be one and only one property with NetworkMask attribute");

                NetworkMask = propertyArr[0].Name;
            }

            var propNetwork = viewModel.FindProperty(NetworkMask);

            var maskStr = propNetwork.GetValue() as string;
            var addrStr = property.GetValue() as string;
            var network = maskStr.ToIPAddress();
            var address = addrStr.ToIPAddress();

            // no error if network is null
            // no error if address is null
            // no error if address family is different from newly added address family
            // no error if current new address family is IPv6 and existing is IPv4
            // no error if exiting address family is IPv6 and new is IPv4

            if (network == default(System.Net.IPAddress)
                || address == default(System.Net.IPAddress)
                || address.AddressFamily != network.AddressFamily)
            {
                return true;
            }

            // Collects error lines for the property under validation; any text here makes the
            // result false.
            var sb = new System.Text.StringBuilder();

            var groupName = GroupName;
            // The group is looked up by GroupName on the parent of the resolved view model, so
            // that parent must exist and hold the group.
            var group = viewModel.ParentViewModel.ValidationGroups[groupName];

            var addresses = new Dictionary<ValidationProperty, System.Net.IPAddress>();

            // Range errors found while validating the mask property are gathered here and reported
            // once, after the loop.
            var badNetwork = new List<string>();
            group.IncludedProperties.ForEach(p =>
            {
                var pValue = p.GetValue() as string;
                var ip = pValue.ToIPAddress();

                // Networks or ranges that already fail their own validation are skipped, so their
                // addresses add no subnet errors.
                if (p.ViewModel is ViewModel.Network &&
                    (p.ViewModel as ViewModel.Network).IsValid() == false)
                {
                    return;
                }

                if (p.ViewModel is ViewModel.AddressRange)
                {
                    // validate starting IP address of the address range
                    var range = p.ViewModel as ViewModel.AddressRange;

                    if (range.IsValid() == false
                        || range.AddressFamilyIsValid == false)
                    {
                        return;
                    }

                    var staticRange = new Model.IpRange
                    {
                        StartingAddress = range.Start.ToIPAddress(),
                        Count = range.Count.ToUInt64()
                    };

                    var ntwkAddress = WinDHCP.Library.IPAddressUtils.GetNetworkAddress(staticRange.StartingAddress, network);
                    var brdcstAddress = WinDHCP.Library.IPAddressUtils.GetBroadcastAddress(staticRange.StartingAddress, network);

                    if (WinDHCP.Library.IPAddressUtils.IsInRange(ntwkAddress, staticRange.StartingAddress, staticRange.EndingAddress))
                    {
                        var error = string.Format("{0} and network mask result in a network address within the IP address range",
                                                  Helpers.DisplayName(p, false, true));
                        // A range error goes on the range's own property when that property is
                        // being validated, or into badNetwork when the mask is being validated;
                        // otherwise it is dropped.
                        if (p.GetUniqueName() == property.GetUniqueName())
                        {
                            if (sb.Length > 0) sb.AppendLine();
                            sb.Append(error);
                        }
                        else if (property.GetUniqueName() == propNetwork.GetUniqueName())
                        {
                            badNetwork.Add(error);
                        }
                    }

                    if (WinDHCP.Library.IPAddressUtils.IsInRange(brdcstAddress, staticRange.StartingAddress, staticRange.EndingAddress))
                    {
                        var error = string.Format("{0} and network mask result in a broadcast address within the IP address range",
                                                  Helpers.DisplayName(p, false, true));

                        if (p.GetUniqueName() == property.GetUniqueName())
                        {
                            if (sb.Length > 0) sb.AppendLine();
                            sb.Append(error);
                        }
                        else if (property.GetUniqueName() == propNetwork.GetUniqueName())
                        {
                            badNetwork.Add(error);
                        }
                    }

                    // only adding the StartingAddress to SubnetMask validation because the other IP
                    // addresses in the range are all IPv4
                    ip = staticRange.StartingAddress;
                }
                else
                {
                    ip = pValue.ToIPAddress();
                }

                if (ip != null)
                {
                    // Dictionary.Add throws if the same property object appears twice in the
                    // group.
                    addresses.Add(p, ip);
                }
            });

            if (property.GetUniqueName() == propNetwork.GetUniqueName() &&
                badNetwork.Any())
            {
                if (sb.Length > 0) sb.AppendLine();
                // Distinct removes repeated lines when several checks give identical text.
                sb.Append(badNetwork.Distinct().StringJoin(Environment.NewLine));
            }

            var distinct = addresses.Where(p =>
                                    !WinDHCP.Library.IPAddressUtils.IsNullOrEmpty(p.Value) &&
                                    p.Key.Name != NetworkMask)
                      .GroupBy(a => WinDHCP.Library.IPAddressUtils.GetSubnet(a.Value, network),
                               a => a.Key)
                      .ToList();

            if (distinct.Count() > 1)
            {
                // Each subnet group lists the display names of the other properties in it, with
                // commas between names and semicolons between groups. Groups holding only the
                // property under validation drop out.
                var subnets = distinct.Select(subnet => string.Join(", ", subnet.Where(p => Helpers.DisplayName(p, false, true) != Helpers.DisplayName(property, false, true))
                                                                                .Select(p => Helpers.DisplayName(p, false, false))
                                                                                .Distinct()
                                                                                .ToArray()))
                                      .Where(s => !string.IsNullOrEmpty(s))
                                      .StringJoin(";");

                if (sb.Length > 0) sb.AppendLine();
                sb.Append(string.Format("Not all IP addresses are on the same subnet as {0} ({1})", Helpers.DisplayName(property, true, true), subnets));
            }

            if (sb.Length > 0)
            {
                Error = sb.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// The same subnet grouping as in IsValid, on raw addresses: true when the non-empty
        /// addresses fall into more than one subnet for the given mask.
        /// </summary>
        public static bool DifferentSubnets(IEnumerable<System.Net.IPAddress> addresses, System.Net.IPAddress network)
        {
            var distinct = addresses.Where(p => !WinDHCP.Library.IPAddressUtils.IsNullOrEmpty(p))
                                    .GroupBy(a => WinDHCP.Library.IPAddressUtils.GetSubnet(a, network),
                                             a => a)
                                    .ToList();

            return distinct.Count > 1;
        }
    }
}
