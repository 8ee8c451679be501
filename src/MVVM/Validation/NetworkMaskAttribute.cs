/*
 * Checks that an IP address is a contiguous network mask, either for a bound property with an
 * error message or through a static helper that only returns the result.
 */
using System.Net;
using WinDHCP.Library;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public class NetworkMaskAttribute : SimpleAttribute
    {
        public NetworkMaskAttribute()
            : base("{0} is incorrect")
        {
        }

        public override bool IsValid(ValidationProperty property)
        {
            base.IsValid(property);

            var mask = (IPAddress)property.GetValue();
            var strVersion = IPAddressUtils.ToBinString(mask);

            // In the binary string every 1 must come before every 0, so the first 0 must follow
            // the last 1; a string of only ones or only zeros yields an index of -1 and fails.
            int idxFirst0 = strVersion.IndexOf('0');
            int idxLast1 = strVersion.LastIndexOf('1');

            if (idxFirst0 < 0 || idxLast1 < 0 || idxFirst0 < idxLast1)
            {
                Error = FormatErrorMessage(property.DisplayName);
                LogValidation("Error validating NetworkMask for {0}: {1}", property.Name, Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies the same rule as the instance check, without setting Error or logging.
        /// </summary>
        public static bool IsValid(IPAddress address)
        {
            var strVersion = IPAddressUtils.ToBinString(address);

            int idxFirst0 = strVersion.IndexOf('0');
            int idxLast1 = strVersion.LastIndexOf('1');

            if (idxFirst0 < 0 || idxLast1 < 0 || idxFirst0 < idxLast1)
            {
                return false;
            }
            return true;
        }
    }
}
