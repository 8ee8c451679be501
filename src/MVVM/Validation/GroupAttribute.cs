/*
 * Base for attributes that tie properties into a named group kept in the root view model's
 * ValidationGroups. Its own IsValid always returns true. When the property being checked is in the
 * group and is the MasterProperty, the one whose validation started the chain, it re-triggers
 * validation of every other member. Nested validations then find a different master and do not fan
 * out again.
 */
namespace DataONTAP.SystemSetup.MVVM.Validation
{
    using System;
    using System.Linq;

    public abstract class GroupAttribute : ValidationAttribute
    {
        protected GroupAttribute(String name, String errorMessage) : base(errorMessage)
        {
            this.GroupName = name;
        }

        public String GroupName { get; set; }

        public override string FormatErrorMessage(string name)
        {
            // Throws on every call; UniqueAttribute builds its Error with String.Format instead of
            // calling this.
            throw new Exception("should not be called");
        }

        public Object GetValue(Object viewModel, String name)
        {
            // Throws if the view model's type has no public property of that name, because
            // GetProperty then returns null.
            return viewModel.GetType().GetProperty(name).GetValue(viewModel, null);
        }

        public override Boolean IsValid(ValidationProperty property)
        {
            var group = property.ParentViewModel.ValidationGroups[this.GroupName];
            if (group.IncludedProperties.Any(prop => prop.GetUniqueName() == property.GetUniqueName()))
            {
                BeginValidation(ValidationLog, "Starting group {0} validation from property {1} >>>", GroupName, property.Name);

                if (property.ParentViewModel.MasterProperty.Equals(property.GetUniqueName()))
                {
                    foreach (var prop in group.IncludedProperties.Where(prop => property.GetUniqueName() != prop.GetUniqueName()))
                    {
                        ValidationAttribute.LogValidation("Trigger group {0} validation for property {1} <<<", GroupName, prop.Name);
                        property.ParentViewModel.TriggerValidation(prop);
                    }
                }

                ValidationAttribute.EndValidation(ValidationLog, "Ending group {0} validation from property {1} <<<", GroupName, property.Name);
            }

            return true;
        }
    };
}
