/*
 * Accepts a value only if System.Net.Mail.MailAddress parses its text and the parsed address
 * equals that text exactly. A null value, a parse exception or a mismatch sets Error from the
 * format message.
 */
namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public class EmailAddressAttribute : BasedAttribute
    {
        public EmailAddressAttribute() : base(null, "{0} must have a valid email address format") { }

        public override bool IsValid(ValidationProperty property)
        {
            var valid = true;

            try
            {
                var address = new System.Net.Mail.MailAddress(property.GetValue().ToString());

                valid = (property.GetValue().ToString() == address.Address);
            }
            catch
            {
                valid = false;
            }
            finally
            {
                if(!valid)
                    Error = FormatErrorMessage(property.DisplayName);
            }

            return valid;
        }
    }
}
