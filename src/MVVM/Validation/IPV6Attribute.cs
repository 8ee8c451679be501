/*
 * Accepts a string property that IPAddress.TryParse reads as an IPv6 address. Null or empty values
 * pass, and the text is trimmed first.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
	public class IPV6Attribute : BasedAttribute
	{
        public IPV6Attribute() : base(null, "{0} must be a valid IPv6 address") { }

        public override bool IsValid(ValidationProperty property)
        {
            var value = (string)property.GetValue();

            if(string.IsNullOrEmpty(value))
                return true;

            value = value.Trim();

            IPAddress ip;

            var result = IPAddress.TryParse(value, out ip);

            if(ip != null && result && ip.AddressFamily == AddressFamily.InterNetworkV6)
                return true;

            Error = string.Format("{0} must be a valid IPv6 address", Helpers.DisplayName(property, true, true));

            return false;
        }
    }
}
