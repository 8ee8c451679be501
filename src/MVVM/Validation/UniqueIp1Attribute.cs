/*
 * Rejects an IP address or address range that collides with other addresses in its validation
 * group and, while no service processor is configured, with the service processor addresses
 * already recorded per node. It first turns the property into an IpRange or a single IPAddress and
 * passes when neither can be formed. It then gathers the group's other addresses and valid ranges,
 * excluding the property itself by unique name, and fails on the first collision, naming the
 * clashing properties in Error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using DataONTAP.SystemSetup.MVVM.ViewModel;
using DataONTAP.SystemSetup.Model;
using WinDHCP.Library;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class UniqueIP1Attribute : GroupAttribute
    {
        /// <summary>
        /// The {0} slot takes this property's display name and {1} the comma-separated display
        /// names of the clashing properties.
        /// </summary>
        public StringResource IntersectsWithAddress = "{0} intersects with {1}";
        public StringResource IntersectsWithIpRange = "{0} is part of the following IP Ranges: {1}";

        public UniqueIP1Attribute(string groupName = "IP!")
            : base(groupName, "") {}

        public override bool IsValid(ValidationProperty property)
        {
            base.IsValid(property);
            bool isRange = property.ViewModel is AddressRange;

            // A range field starts the group lookup from its range's parent view model, a plain
            // address from its own view model.
            ValidatingViewModelBase parent = isRange ? property.ParentViewModel : property.ViewModel;
            IpRange range = null;

            var addressRange = (property.ViewModel as AddressRange);
            // An AddressRange that fails its own IsValid leaves range null, so a range field then
            // passes at the final else branch without any comparison.
            if (addressRange != null && addressRange.IsValid())
            {
                range = new IpRange(addressRange.ToString());
            }

            IPAddress address = null;
            if (!isRange)
            {
                var ip = property.GetValue() as string;

                // Empty or unparsable addresses pass here without any comparison.
                if (string.IsNullOrEmpty(ip))
                {
                    return true;
                }

                address = ip.ToIPAddress();

                if (address == null)
                {
                    return true;
                }
            }
            else if (range == null)
            {
                return true;
            }

            ClusterContext model = property.MasterViewModel.SystemSetupWizardModel.ClusterNodes;

            if (!model.IsServiceProcessorConfigured)
            {
    // If service processor has already been configured, do not perform validation on additions.


                if (property.ViewModel is AddressRange)
                {
                    var ar = property.ViewModel as AddressRange;
                    // Every configured service processor address between the range's starting and
                    // ending addresses is reported, and Distinct lists an address shared by
                    // several nodes once.
                    var rng = new IpRange()
                    {
                        StartingAddress = ar.Start.ToIPAddress(),
                        Count = ar.Count.ToUInt64()
                    };

                    var intersects = model.ConfiguredServiceProcessorsByNode.Values.Where(a => a.IsInRange(rng.StartingAddress, rng.EndingAddress))
                        .Select(a => a.ToString()).Distinct().ToList();

                    if (intersects.Any())
                    {
                        Error =
                            $"{Helpers.DisplayName(property, false, true)} contains configured service processor addresses ({intersects.StringJoin(", ")}).\nChange the IP address range to exlude these addresses";

                        return false;
                    }
                }
                else
                {
                    var intersects = model.ConfiguredServiceProcessorsByNode.Values.Where(a => a.Equals(address)).Select(a => a.ToString()).Select(a => a.ToString()).Distinct().ToList();

                    if (intersects.Any())
                    {
                        Error =
                            $"{Helpers.DisplayName(property, true, true)} matches configured service processor address ({intersects.StringJoin(", ")}).";
                        return false;
                    }
                }
            }

            string groupName = GroupName;

            // The group comes from the parent's parent when one exists, otherwise from the parent,
            // so GroupName must be registered at that level.
            ValidationGroup group = (parent.ParentViewModel ?? parent).ValidationGroups[groupName];

            // Other members that are not range fields and whose value parses as an address; empty
            // values and parse failures are dropped.
            List<KeyValuePair<ValidationProperty, IPAddress>> standardAddresses =
                group.IncludedProperties.Where(p => p.GetUniqueName() != property.GetUniqueName())
                     .ToDictionary(p => p, p => p.GetValue() as string)
                     .Where(p => !string.IsNullOrEmpty(p.Value) && !(p.Key.ViewModel is AddressRange))
                     .Select(p => new KeyValuePair<ValidationProperty, IPAddress>(p.Key, p.Value.ToIPAddress()))
                     .Where(p => p.Value != null).ToList();

            // Other members on a valid AddressRange; when a range is validated, members sharing
            // this property's parent view model are skipped.
            List<KeyValuePair<ValidationProperty, IpRange>> ipRanges =
                group.IncludedProperties.Where(p => property.GetUniqueName() != p.GetUniqueName())
                     .ToDictionary(p => p, p => p.ViewModel as AddressRange)
                     .Where(p => p.Value != null && p.Value.IsValid()).Where(p => !isRange || p.Key.ParentViewModel != property.ParentViewModel)
                     .Select(p => new KeyValuePair<ValidationProperty, IpRange>(p.Key, new IpRange(p.Value.ToString())))
                     .ToList();

            string ourName = Helpers.DisplayName(property, true, true);

            // A range clashes with any single address it contains, a single address only with an
            // equal one.
            var standardAddressIntersect = standardAddresses.Where(p => range != null ? range.Contains(p.Value) : address.Equals(p.Value)).ToList();

            if (standardAddressIntersect.Any())
            {
                var names = standardAddressIntersect.Select(p => Helpers.DisplayName(p.Key, true, true));

                Error = IntersectsWithAddress.Format(ourName, names.StringJoin(", "));
                return false;
            }

            // Two ranges are compared only within one address family and clash on a non-empty
            // intersection; a single address clashes with any range containing it.
            var ipRangeIntersect = ipRanges.Where(rr => (range != null && range.StartingAddress.AreSameAddressFamilies(rr.Value.StartingAddress) && rr.Value.Intersect(range).Any())
                || (address != null && rr.Value.Contains(address))).ToList();

            if (ipRangeIntersect.Any())
            {
                var names = ipRangeIntersect.Select(p => Helpers.DisplayName(p.Key, false, true)).ToList();

                Error = IntersectsWithIpRange.Format(ourName, names.StringJoin(", "));
                return false;
            }

            return true;
        }
    }
}
