namespace DataONTAP.SystemSetup.MVVM.Validation
{
    /// <summary>
    /// Base of the rules that check one property on its own. The base check passes; subclasses
    /// add their rule.
    /// </summary>
    public class SimpleAttribute : ValidationAttribute
    {
        public SimpleAttribute(string errorMessage)
            : base(errorMessage)
        {
        }

        public override bool IsValid(ValidationProperty property)
        {
            return true;
        }
    }
}
