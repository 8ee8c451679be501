/*
 * Reads enum metadata. GetDescription returns a value's DescriptionAttribute text or its name.
 * GetFlags lists the members set in a [Flags] value, and GetFlagDescriptions maps those members
 * through GetDescription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DataONTAP.SystemSetup
{
    public static class EnumExtensionMethods
    {
        public static string GetDescription(this Enum enumerationValue)
        {
            // Looks up the member by the value's name. A combined flags value such as "Read,
            // Write" matches no member, so it falls through to the plain ToString result.
            var memberInfo = enumerationValue.GetType().GetMember(enumerationValue.ToString());
            if (memberInfo != null && memberInfo.Length > 0)
            {
                var attributes = memberInfo[0].GetCustomAttributes(typeof (DescriptionAttribute), false);
                if (attributes != null && attributes.Length > 0)
                {
                    return ((DescriptionAttribute) attributes[0]).Description;
                }
            }
            return enumerationValue.ToString();
        }

        public static IEnumerable<Enum> GetFlags(this Enum flagEnum)
        {
            // This check sits outside the iterator so that it throws when GetFlags is called, not
            // on the first enumeration.
            if (flagEnum.GetType().GetCustomAttributes(typeof (FlagsAttribute), false).Length == 0)
            {
                throw new ArgumentException("Must be called on an enum with the [Flags] attribute", "flagEnum");
            }
            return GetFlagsImpl(flagEnum);
        }

        private static IEnumerable<Enum> GetFlagsImpl(Enum flagEnum)
        {
            var flag = Convert.ToInt32(flagEnum);
            foreach (Enum value in Enum.GetValues(flagEnum.GetType()))
            {
                var v = Convert.ToInt32(value);
                // A zero member is returned only when the whole value is 0, and enumeration stops
                // there. If the enum has no zero member, a 0 value yields nothing.
                if (v == 0)
                {
                    if (flag == 0)
                    {
                        yield return value;
                        yield break;
                    }
                }
                else
                {
                    // A member is returned when all of its bits are set. Worked example: with
                    // Read=1, Write=2 and ReadWrite=3, the value 3 yields Read, Write and
                    // ReadWrite.
                    if ((flag & v) != v) continue;
                    yield return value;
                }
            }
        }

        public static IEnumerable<string> GetFlagDescriptions(this Enum flagEnum)
        {
            return flagEnum.GetFlags().Select(f => f.GetDescription());
        }
    }
}
