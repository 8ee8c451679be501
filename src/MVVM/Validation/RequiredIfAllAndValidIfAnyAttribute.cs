/*
 * Extends the RequiredIfAll check: once the base check passes and all condition properties have
 * non-default values, the property must also satisfy at least one of the given attribute types,
 * and the step that fails supplies Error.
 */
using System;
using DataONTAP.SystemSetup.MVVM.ViewModel;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class RequiredIfAllAndValidIfAnyAttribute : RequiredIfAllAttribute
    {
        private readonly ValidIfAnyAttribute _validationAttributes;

        public RequiredIfAllAndValidIfAnyAttribute(string[] conditions, params Type[] attributes)
            : base(conditions)
        {
            _validationAttributes = new ValidIfAnyAttribute(attributes);
        }

        public override bool IsValid(ValidationProperty property)
        {
            if (!base.IsValid(property))
            {
                return false;
            }

            if (AllNotDefault(property) && !_validationAttributes.IsValid(property))
            {
                Error = _validationAttributes.Error;
                return false;
            }
            return true;
        }
    }
}
