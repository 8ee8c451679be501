/*
 * Provides length-limited string validation, with three variants that each add a character pattern
 * and default limits for domain, volume and host names.
 */
using System.ComponentModel.DataAnnotations;
using WinDHCP.Library;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public class LimitedAttribute : BasedAttribute
    {
        /// <summary>
        /// Length is checked after the optional pattern; with no rule only the length applies. Max
        /// 0 means no upper limit.
        /// </summary>
        public LimitedAttribute(int min = 0, int max = 60, string rule = "", string error = "Wrong length")
            : base(string.IsNullOrEmpty(rule) ? null : new RegularExpressionAttribute(rule), error)
        {
            Min = min;
            Max = max;
        }

        public int Min { get; set; }

        public int Max { get; set; }

        public override bool IsValid(ValidationProperty property)
        {
            if (base.IsValid(property))
            {
                var val = (string)property.GetValue();
                // A null value has length 0, so it fails only when Min is above 0. Example: Min 3,
                // Max 10 and "ab" give "Name must have length between 3 and 10".
                int len = val == null ? 0 : val.Length;
                if ((len < Min) || ((Max != 0) && (len > Max)))
                {
                    // The message follows which limits are set: Min 0 reports only the maximum,
                    // Max 0 only the minimum, equal limits an exact length, and otherwise the
                    // range; with both at 0 nothing fails.
                    if (Min == 0)
                    {
                        Error = string.Format("{0} must be no longer than {1} characters", property.DisplayName, Max);
                    }
                    else if (Max == 0)
                    {
                        Error = string.Format("{0} must be no shorter than {1} characters", property.DisplayName, Min);
                    }
                    else if (Min == Max)
                    {
                        Error = string.Format("{0} must be exactly {1} characters", property.DisplayName, Min);
                    }
                    else
                    {
                        Error = string.Format("{0} must have length between {1} and {2}", property.DisplayName, Min, Max);
                    }
                    LogValidation("Error validating Limited for {0}: {1}", property.Name, Error);
                    return false;
                }
                return true;
            }
            // A failing base check returns false before the length is measured.
            return false;
        }
    }
    /// <summary>
    /// Needs a letter or digit first, then letters, digits, hyphens or dots; the default length is
    /// 0 to 60.
    /// </summary>
    public class DomainAttribute : LimitedAttribute
    {
        public DomainAttribute(int min = 0, int max = 60)
            : base(min, max, "^[a-zA-Z0-9][-\\.a-zA-Z0-9]*$", "{0} may contain only letters, numbers, \"-\" (hyphen) \nand \".\" (dot) and must start with letter or number")
        {
        }
    }
    /// <summary>
    /// Needs a letter or underscore first, then letters, digits or underscores; the default length
    /// is 0 to 65.
    /// </summary>
    public class VolumeAttribute : LimitedAttribute
    {
        public VolumeAttribute(int min = 0, int max = 65)
            : base(min, max, "(^[a-zA-Z_][a-zA-Z0-9_]*$)|(^$)", "{0} must contain only letters, numbers and underscores and may not start with a number")
        {
        }
    }
    /// <summary>
    /// Has no default limits; needs a letter first, then letters, digits or hyphens, so dots are
    /// refused.
    /// </summary>
    public class HostNameAttribute : LimitedAttribute
    {
        public HostNameAttribute(int min, int max)
            : base(min, max, "^[a-zA-Z][-a-zA-Z0-9]*$", "{0} may contain only letters, numbers and \"-\" (hyphen) and must start with letter")
        {
        }
    }
}
