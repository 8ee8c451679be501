/*
 * Group validation that flags an address range when it overlaps any other valid range on the page.
 * The range's Network leads to its PageViewModel, and from there to every network's ranges. Each
 * other range is paired with its owning network. The owners whose ranges overlap are collected
 * once each, and their names are joined into Error along with the subnet name and the one-based
 * range index.
 */
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public class OverlapAttribute : GroupAttribute
    {
        public OverlapAttribute() : base("Overlap", "Subnet {0} IP Range [{1}] overlaps with other subnets ranges: {2}") { }

        public override bool IsValid(ValidationProperty property)
        {
            base.IsValid(property);

            var range = (AddressRange)property.ViewModel;

            // Invalid ranges pass here, so IpRange is only built from ranges whose IsValid is
            // true.
            if(range == null || !range.IsValid())
            return true;

            var target = new IpRange(range.ToString());

            var subnet = (Network)range.ParentViewModel;

            if(subnet == null)
                return true;

            var i = subnet.Ranges.IndexOf(range);

            var fs = subnet.PageViewModel;

            var group = GroupName;
            var validationGroup = fs.ValidationGroups[group];

            var comparer = fs.Networks.SelectMany(n => n.Ranges.Where(r => r.IsValid() && !r.Equals(range)).Select(r => new KeyValuePair<Network, IpRange>(n, new IpRange(r.ToString()))));
            // Distinct lists a network once even when several of its ranges overlap; the range's
            // own network is included if another of its ranges overlaps.
            var errors = comparer.Where(pair => pair.Value.Overlaps(target)).Select(pair => pair.Key).Distinct().ToList();


            if(errors.Any())
            {
                // For subnet "A" at list position 0 overlapping B and C: "Subnet A IP Range [1]
                // overlaps with other subnets ranges: B, C".
                Error = string.Format(ErrorMessage, subnet.Name, i + 1, errors.Select(n => n.Name).StringJoin(", "));
                return false;
            }

            return true;
        }
    }
}
