/*
 * Checks that a string property is a dotted-quad IPv4 address. Null or empty values pass, and
 * surrounding whitespace is trimmed before matching.
 */
using System;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
	public class IPV4Attribute : BasedAttribute
	{
        public IPV4Attribute() : base(null, "{0} must be a valid IPv4 address") { }

        public override bool IsValid(ValidationProperty property)
        {
            var value = (string)property.GetValue();

            if(string.IsNullOrEmpty(value))
                return true;

            value = value.Trim();

            var regEx = new Regex("^(([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\\.){3}([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$");
            
            if(regEx.IsMatch(value))
                return true;

            Error = string.Format("{0} must be a valid IPv4 address", Helpers.DisplayName(property, true, true));

            return false;
        }
	}
}
