/*
 * Converts between AddressFamily values and the display strings "IPv4" and "IPv6" in both
 * directions for WPF bindings. A null input, any other address family, or any other string gives
 * null rather than an error.
 */
using System.Globalization;
using System.Net.Sockets;
using System.Windows.Data;

namespace DataONTAP.SystemSetup.MVVM.Framework
{
    public class AddressFamilyEnumToAddressFamilyStringTwoWayConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // The unboxing cast throws InvalidCastException if the binding supplies anything other
            // than an AddressFamily, so only null is handled gently.
            var addr = (AddressFamily)value;

            switch (addr)
            {
                case AddressFamily.InterNetwork:
                    return "IPv4";
                case AddressFamily.InterNetworkV6:
                    return "IPv6";
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // A value of the wrong type ends up as null, the same as a null or unknown string.
            var addressString = value as string;

            if (addressString == null)
            {
                return null;
            }

            switch (addressString)
            {
                case "IPv4":
                    return AddressFamily.InterNetwork;
                case "IPv6":
                    return AddressFamily.InterNetworkV6;
                default:
                    return null;
            }
        }

        #endregion IValueConverter Members
    }
}
