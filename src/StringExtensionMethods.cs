using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace DataONTAP.SystemSetup
{
    public static class StringExtensionMethods
    {
        public static bool IsNullorWhitespace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// Parses an IPv4 or IPv6 address; null for null or other text.
        /// </summary>
        public static IPAddress ToIPAddress(this string value)
        {
            IPAddress address;
            return IPAddress.TryParse(value, out address) ? address : null;
        }

        /// <summary>
        /// Parses a whole number; 0 for null or other text.
        /// </summary>
        public static ulong ToUInt64(this string value)
        {
            ulong number;
            return ulong.TryParse(value, out number) ? number : 0;
        }

        /// <summary>
        /// Parses a whole number; 0 for null or other text.
        /// </summary>
        public static int ToInt(this string value)
        {
            int number;
            return int.TryParse(value, out number) ? number : 0;
        }

        /// <summary>
        /// Joins the items' texts with the separator, e.g. a, b with ", " gives "a, b".
        /// </summary>
        public static string StringJoin<T>(this IEnumerable<T> values, string separator)
        {
            return string.Join(separator, values.Select(value => (object)value == null ? string.Empty : value.ToString()).ToArray());
        }
    }
}
