using System.Globalization;

namespace DataONTAP.SystemSetup.Model.Validation
{
    /// <summary>
    /// Fails on a text that is not a number, e.g. "12a"; a size that is no number is not compared.
    /// </summary>
    public class IsNumberRule : IValidationRule<string>
    {
        public bool Stopper
        {
            get { return true; }
        }

        public bool Check(string value)
        {
            double number;
            return double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out number);
        }

        public string GetErrorText()
        {
            return ResourceStrings.IsNumberRule_IsNotNumber();
        }
    }
}
