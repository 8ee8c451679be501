namespace DataONTAP.SystemSetup.Model.Validation
{
    /// <summary>
    /// Fails on a null or empty text; nothing else is checked on an empty text.
    /// </summary>
    public class NotEmptyRule : IValidationRule<string>
    {
        public bool Stopper
        {
            get { return true; }
        }

        public bool Check(string value)
        {
            return !string.IsNullOrEmpty(value);
        }

        public string GetErrorText()
        {
            return ResourceStrings.NotEmptyRule_MustNotBeEmpty();
        }
    }
}
