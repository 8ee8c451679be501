/*
 * Same character rule as the mail server password, with limits 3 and 10 passed to
 * LimitedAttribute.
 */
using System.Text.RegularExpressions;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public class MailServerUserNameAttribute : LimitedAttribute
    {
        public MailServerUserNameAttribute() : base(3, 10, string.Format(@"^[\w{0}]+$", Regex.Escape(@"#$%^*()[{}.,/?;'\|!&:<>`~""")),
            "{0} must contain only letters, numbers or the following characters #$%^*()[.,/?;'\\|!&:<>`~\" and opening or closing braces") { }
    }
}
