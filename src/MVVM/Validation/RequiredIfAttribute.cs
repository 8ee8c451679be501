/*
 * Holds two conditional required checks: one needs a value when the property named by its
 * condition is set, and the other needs one when a named string property holds something other
 * than empty or "...".
 */
using DataONTAP.SystemSetup.MVVM.Framework;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public class RequiredIfAttribute : GroupAttribute
    {
        public RequiredIfAttribute(string condition)
            : base(condition, "{0} is required")
        {
        }

        public override bool IsValid(ValidationProperty property)
        {
            // On the condition property itself only the base check runs, and its result is
            // ignored, so that property always passes.
            if (GroupName.Equals(property.GetUniqueName()))
            {
                base.IsValid(property);
            }
            else
            {
                var condition = property.ParentViewModel.FindPropertyValue(GroupName);
                var value = property.GetValue();

                // Example: condition true and value null fail with "Port is required"; a condition
                // that counts as null, empty or default lets an empty value pass.
                if (!condition.IsNullEmptyOrDefault() && value.IsNullEmptyOrDefault())
                {
                    Error = string.Format(ErrorMessage, property.DisplayName);
                    LogValidation("Error validating RequiredIf for {0}: {1}", property.Name, Error);
                    return false;
                }
            }
            return true;
        }
    }

    public class RequiredIfNotAttribute : SimpleAttribute
    {
        public RequiredIfNotAttribute(string anotherProperty)
            : base("{0} is required")
        {
            AnotherProperty = anotherProperty;
        }

        public string AnotherProperty { get; set; }

        public override bool IsValid(ValidationProperty property)
        {
            base.IsValid(property);

            // The other property must hold a string or null, or the cast throws; the base result
            // above is ignored.
            var anotherProperty = (string)property.ParentViewModel.FindPropertyValue(AnotherProperty);
            var value = property.GetValue();

            if (!string.IsNullOrEmpty(anotherProperty) && !anotherProperty.Equals("...") && value.IsNullEmptyOrDefault())
            {
                Error = FormatErrorMessage(property.DisplayName);
                LogValidation("Error validating RequiredIfNot for {0}: {1}", property.Name, Error);
                return false;
            }

            return true;
        }
    }
}
