/*
 * Passes when any property in the named validation group has a value that is not null, empty or
 * default; otherwise the error is formatted with every member's display name, separated by commas.
 */
using System.Linq;
using DataONTAP.SystemSetup.MVVM.Framework;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public class OneIsRequiredAttribute : GroupAttribute
    {
        public OneIsRequiredAttribute(string groupName="OneIsRequired")
            : base(groupName, "At least one DNS server address is required")
        {
        }

        public override bool IsValid(ValidationProperty property)
        {
            base.IsValid(property);

            var group = property.ParentViewModel.ValidationGroups[GroupName];
            // Select is lazy, so Any reads values only until it reaches the first filled one.
            var values = group.IncludedProperties.Select(p => p.GetValue());

            if (values.Any(v => !v.IsNullEmptyOrDefault()))
                return true;

            Error = string.Format(ErrorMessage, string.Join(", ", group.IncludedProperties.Select(prop => prop.DisplayName).ToArray()));
            LogValidation("Error validating OneIsRequired for {0}: {1}", property.Name, Error);
            return false;
        }
    }
}
