/*
 * Passes a property when no condition is named, when the property is itself the controlling one,
 * or when the controlling property's value is true.
 */
namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public class ControlledByAttribute : GroupAttribute
    {
        public ControlledByAttribute(string condition = "")
            : base(condition, "Skip this attribute")
        {
        }

        public override bool IsValid(ValidationProperty property)
        {
            // The short-circuit skips the lookup in the first two cases; otherwise the found value
            // must unbox to bool or the cast throws.
            bool valid = property.Name == GroupName || string.IsNullOrEmpty(GroupName) || (bool)property.ParentViewModel.FindPropertyValue(GroupName);
            if (!valid)
            {
                LogValidation("Error validating ControlledBy for {0}", property.Name);
                Error = ErrorMessage;
            }
            return valid;
        }
    }
}
