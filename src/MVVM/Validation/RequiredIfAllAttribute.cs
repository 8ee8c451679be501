/*
 * Holds one RequiredIfAttribute per condition property name and reports the property invalid only
 * when every one of those checks fails, taking the message from the first. AllNotDefault
 * separately tells callers whether all named conditions currently have values.
 */
using System.Collections.Generic;
using System.Linq;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public class RequiredIfAllAttribute : SimpleAttribute
    {
        private readonly string[] _conditions;
        private readonly List<RequiredIfAttribute> _requiredIfAttributes = new List<RequiredIfAttribute>();

        public RequiredIfAllAttribute(params string[] conditions)
            : base("")
        {
            if (conditions != null && conditions.Length > 0)
            {
                _conditions = conditions;
                _requiredIfAttributes.AddRange(conditions.Select(required => new RequiredIfAttribute(required)));
            }
        }

        public override bool IsValid(ValidationProperty property)
        {
            if (_requiredIfAttributes.All(required => !required.IsValid(property)))
            {
                Error = _requiredIfAttributes.First().Error;
                return false;
            }
            return true;
        }

        public bool AllNotDefault(ValidationProperty property)
        {
            if (_conditions != null && _conditions.Length > 0)
            {
                // Each name is resolved through the parent view model, so conditions refer to
                // sibling properties; with no conditions the method returns true.
                return _conditions.All(prop => !property.ParentViewModel.FindPropertyValue(prop).IsNullEmptyOrDefault());
            }
            return true;
        }
    }
}
