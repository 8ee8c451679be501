/*
 * Rejects a string equal to any keyword given to the constructor, comparing whole values with
 * invariant culture and ignoring case; a value that only contains a keyword passes, and so does a
 * null value.
 */
using System.Linq;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public class KeywordsAttribute : SimpleAttribute
    {
        public KeywordsAttribute(params string[] keywords)
            : base("{1} cannot contain the following keywords: {0}.")
        {
            Keywords = keywords;
        }

        public string[] Keywords { get; private set; }

        public override bool IsValid(ValidationProperty property)
        {
            if (base.IsValid(property))
            {
                var value = (string)property.GetValue();
                if (Keywords.Any(key => string.Equals(key, value, System.StringComparison.InvariantCultureIgnoreCase)))
                {
                    // Example: keywords "all" and "none" with value "ALL" give "Name cannot
                    // contain the following keywords: all, none." for display name Name.
                    Error = string.Format("{1} cannot contain the following keywords: {0}.", string.Join(", ", Keywords), property.DisplayName);
                    LogValidation("Error validating Keywords for {0}: {1}", property.Name, Error);
                    return false;
                }
            }
            return true;
        }
    }
}
