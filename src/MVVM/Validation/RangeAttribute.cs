/*
 * Validates the count text of an AddressRange. The text must parse as an unsigned number and fit
 * the network's address family. Starting from the range's Start address, the addresses it spans
 * must stay inside the subnet given by the network's mask. A missing AddressRange or Network,
 * blank text, an unparseable Start or mask, or a family mismatch between Start and mask all pass
 * without a subnet check.
 */
using DataONTAP.SystemSetup.MVVM.ViewModel;
using DataONTAP.SystemSetup.Utility;
using System;
using System.Net.Sockets;
using WinDHCP.Library;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
	public class RangeAttribute : BasedAttribute
	{
        public RangeAttribute(int bits) : base(null, "{0} results in IP addresses not within the subnet defined by IPv4 Network mask") { }

        public override bool IsValid(ValidationProperty property)
        {
            var addressRange = property.ViewModel as AddressRange;

            if(addressRange == null)
                return true;

            var network = property.ParentViewModel as Network;

            if(network == null)
                return true;

            // The cast needs the value to be a string or null.
            var range = (string)property.GetValue();
            
            if(range.IsNullorWhitespace())
                return true;

            ulong max;
            
            if(!ulong.TryParse(range, out max))
            {
                // ulong.TryParse rejects negatives, decimals and non-digits, e.g. "-5" and "1.5".
                Error = string.Format("{0} must be a positive number", Helpers.DisplayName(property, true, true));
                return false;
            }

            // Example: "4294967296" parses as a ulong but exceeds uint.MaxValue, so it fails for
            // IPv4.
            if(network.AddressFamily == AddressFamily.InterNetwork && max > uint.MaxValue)
            {
                Error = string.Format("{0} must be within the range for IPv4 addresses", Helpers.DisplayName(property, true, true));
                return false;
            }

            if(network.AddressFamily == AddressFamily.InterNetworkV6 && max > ulong.MaxValue)
            {
                Error = string.Format("{0} must be within the range for IPv6 addresses", Helpers.DisplayName(property, true, true));
                return false;
            }

            var start = addressRange.Start.ToIPAddress();

            if(start == null)
                return true;

            var mask = network.NetworkMask.ToIPAddress();

            if(mask == null)
                return true;

            // A Start and mask of different families pass here rather than being compared.
            if(start.AddressFamily != mask.AddressFamily)
                return true;

            if(network.AddressFamily == AddressFamily.InterNetwork)
            {
                // For IPv4, the address reached by adding max to Start must have the same network
                // part under the mask as Start itself.
                var _end = start.Add(max);

                if(!_end.GetSubnet(mask).Equals(start.GetSubnet(mask)))
                {
                    Error = string.Format("{0} results in IP addresses not within the subnet defined by IPv4 Network mask", Helpers.DisplayName(property, true, true));
                    return false;
                }

                return true;
            }

            if(network.AddressFamily == AddressFamily.InterNetworkV6)
            {
                // For IPv6, max - 1 is added to Start and the result must lie within Start's
                // subnet under the mask.
                var _end = start.Add(max - 1);

                if(!_end.WithinSubnet(start, mask))
                {
                    Error = string.Format("{0} results in IP addresses not within the subnet defined by IPv6 Prefix Length", Helpers.DisplayName(property, true, true));
                    return false;
                }

                return true;
            }

            // Families other than IPv4 and IPv6 fail here without setting Error.
            return false;
        }
	}
}
