/*
 * Adapts a DataAnnotations validation attribute to this framework's simple-attribute checks. Both
 * IsValid overloads pass the value to the wrapped attribute, store a formatted message in Error
 * when it fails, and log the outcome. With no wrapped attribute, every value passes.
 */
namespace DataONTAP.SystemSetup.MVVM.Validation
{
    using System.ComponentModel.DataAnnotations;

    public abstract class BasedAttribute : SimpleAttribute
    {
        public string DisplayName { get; set; }
        public System.ComponentModel.DataAnnotations.ValidationAttribute InternalAttribute { get; set; }

        protected BasedAttribute(System.ComponentModel.DataAnnotations.ValidationAttribute internalAttribute, string errorMessage)
            : base(errorMessage)
        {
            this.InternalAttribute = internalAttribute;
        }

        /// <summary>
        /// Takes a bare value, so the message names the DisplayName set on this attribute rather
        /// than a property's.
        /// </summary>
        public override bool IsValid(object value)
        {
            LogValidation("Validation based attribute {0} for property {1}", this.GetType().Name, this.DisplayName);
            if ((this.InternalAttribute != null) && (!this.InternalAttribute.IsValid(value)))
            {
                this.Error = this.FormatErrorMessage(this.DisplayName);
                LogValidation("Failed: {0}", this.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the value through the property and formats the message with its DisplayName, which
        /// includes the view model's Index.
        /// </summary>
        public override bool IsValid(ValidationProperty property)
        {
            LogValidation("Validation based attribute {0} for property {1}", this.GetType().Name, property.DisplayName);
            if ((this.InternalAttribute != null) && (!this.InternalAttribute.IsValid(property.GetValue())))
            {
                this.Error = this.FormatErrorMessage(property.DisplayName);
                LogValidation("Failed: {0}", this.Error);
                return false;
            }
            return true;
        }
    }
}
