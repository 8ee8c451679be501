/*
 * Validates a property in two stages. The RequiredIfAll check on the given condition properties
 * runs first. Only when it passes and every condition property holds a non-default value is the
 * wrapped group attribute consulted. Whichever stage fails copies its Error into this attribute.
 */
using System;
using DataONTAP.SystemSetup.MVVM.ViewModel;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class RequiredIfAllAndGroupValidateAttribute : GroupAttribute
    {
        private readonly RequiredIfAllAttribute _requiredIfAllAttribute;
        private readonly GroupAttribute _groupAttribute;

        public RequiredIfAllAndGroupValidateAttribute(string[] conditions, string groupName, Type groupAttribute)
            : base(groupName, "")
        {
            _requiredIfAllAttribute = new RequiredIfAllAttribute(conditions);
            // The group type must derive from GroupAttribute and is built by Activator with no
            // arguments, so it needs a public parameterless constructor; any other type throws
            // here at construction.
            if (groupAttribute.IsSubclassOf (typeof(GroupAttribute)))
            {
                _groupAttribute = (GroupAttribute)Activator.CreateInstance (groupAttribute);
            }
            else
            {
                throw new InvalidOperationException ("Attribute must be sub class of GroupAttribute");
            }
        }

        public override bool IsValid(ValidationProperty property)
        {
            // Passes without running the group check when any condition property is still default
            // and the required check passed.
            if (_requiredIfAllAttribute.IsValid(property))
            {
                if (!_requiredIfAllAttribute.AllNotDefault(property) || _groupAttribute.IsValid(property))
                {
                    return true;
                }
                Error = _groupAttribute.Error;
                return false;
            }
            Error = _requiredIfAllAttribute.Error;
            return false;
        }
    }
}
