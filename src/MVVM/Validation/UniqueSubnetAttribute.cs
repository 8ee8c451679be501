/*
 * Fails a Network view model whose subnet overlaps another network's subnet in the "subnet"
 * validation group. IsValid collects the distinct networks behind the group's properties, drops
 * the one being validated, and tests each against it with Intersects. Intersects derives each
 * subnet's bounds from its gateway and mask and compares the two address intervals. The error
 * names this network and every overlapping one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using DataONTAP.SystemSetup.MVVM.ViewModel;
using WinDHCP.Library;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public class UniqueSubnetAttribute : GroupAttribute
    {
        public UniqueSubnetAttribute()
            : base("subnet", "Subnet {0} would overlap with subnet {1}") {}

        public override bool IsValid(ValidationProperty property)
        {
            base.IsValid(property);

            var network = (property.ViewModel as Network);

            if (network == null)
            {
                return true;
            }

            var groupName = GroupName;

            var group = property.ParentViewModel.ValidationGroups[groupName];

            // A property counts toward a network either when it sits on a Network view model or
            // when its parent is one, so several fields of one network collapse into one entry
            // through Distinct.
            List<Network> networks = group.IncludedProperties.Select(p => (p.ViewModel is Network ? p.ViewModel as Network : p.ParentViewModel as Network)).Distinct()
                                                             .Where(n => !ReferenceEquals(n, network)).ToList();

            List<Network> intersects = networks.Where(n => Intersects(n, network)).ToList();

            if (intersects.Any())
            {
                Error = string.Format("Subnet {0} would overlap with subnet {1}",
                                      network.Name,
                                      intersects.Select(n => n.Name).StringJoin(", "));

                return false;
            }

            return true;
        }

        public static bool Intersects(Network a,
                                      Network b)
        {
            // The same instance never counts as overlapping itself.
            if (ReferenceEquals(a, b)) return false;

            // Networks that fail their own validation or use different address families are
            // treated as not overlapping, as are ones whose gateway or mask does not parse below.
            if (!a.IsValid() || !b.IsValid() || a.AddressFamily != b.AddressFamily)
            {
                return false;
            }

            IPAddress gatewayA = a.Gateway.ToIPAddress();
            IPAddress gatewayB = b.Gateway.ToIPAddress();

            IPAddress maskA = a.NetworkMask.ToIPAddress();
            IPAddress maskB = b.NetworkMask.ToIPAddress();

            if (gatewayA == null || gatewayB == null || maskA == null || maskB == null)
            {
                return false;
            }

            // Calculate some values
            IPAddress lowerBoundA = IPAddressUtils.GetNetworkAddress(gatewayA, maskA);
            IPAddress upperBoundA = IPAddressUtils.GetBroadcastAddress(gatewayA, maskA);
            IPAddress lowerBoundB = IPAddressUtils.GetNetworkAddress(gatewayB, maskB);
            IPAddress upperBoundB = IPAddressUtils.GetBroadcastAddress(gatewayB, maskB);

            // Check Condition #4
            bool rangeRangeCondition = IPAddressUtils.Compare(lowerBoundB, lowerBoundA) >= 0 &&
                                       IPAddressUtils.Compare(upperBoundB, upperBoundA) <= 0;

            // Check remaining combinations of conditions.
            bool retVal = rangeRangeCondition ||
                          // All four conditions #1 - #4
                          (IPAddressUtils.Compare(lowerBoundB, lowerBoundA) >= 0 &&
                           IPAddressUtils.Compare(lowerBoundB, upperBoundA) <= 0) ||
                          (IPAddressUtils.Compare(upperBoundB, lowerBoundA) >= 0 &&
                           IPAddressUtils.Compare(upperBoundB, upperBoundA) <= 0) ||

                          // Condition #2 and #3
                          (IPAddressUtils.Compare(upperBoundB, lowerBoundA) >= 0 &&
                           IPAddressUtils.Compare(lowerBoundB, upperBoundA) <= 0);

            // The last clause is the general interval test: two closed ranges overlap when each
            // one's lower bound is not above the other's upper bound, which also covers nesting
            // and partial overlap in either direction.
            return retVal;
        }
    }
}
