/*
 * Builds the name used in validation messages from the property's view model. For an AddressRange
 * under a Network it combines the subnet name, an optional display name and the range index. For a
 * Network property it can strip the "Network <name> " prefix. In every other case the display name
 * is returned unchanged.
 */
using DataONTAP.SystemSetup.MVVM.ViewModel;
using System;
using System.Linq;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public static class Helpers
    {
        public static string DisplayName(ValidationProperty property, bool showDisplayName, bool showNetworkName)
        {
            var range = property.ViewModel as AddressRange;

            if(range == null)
            {
                var network = property.ViewModel as Network;

                if(showNetworkName || network == null)
                    return property.DisplayName;

                // With network Name "A", "Network A Gateway" becomes "Gateway".
                return property.DisplayName.Replace(string.Format("Network {0} ", network.Name), "");
            }

            var subnet = range.ParentViewModel as Network;

            if(subnet != null)
            {
                if(showNetworkName)
                    return string.Format("{0}{1} IP Range[{2}]", subnet.Name, showDisplayName ? " " + property.DisplayName : "", range.Index);

                // Same example without the network name: "Start IP Range[2]", or "IP Range[2]".
                return string.Format("{0}IP Range[{1}]", showDisplayName ? property.DisplayName + " " : "", range.Index);
            }

            return property.DisplayName;
        }
    }
}
