/*
 * Limits mail server passwords to \w characters plus the listed punctuation, passing limits 3 and
 * 30 to LimitedAttribute.
 */
using System.Text.RegularExpressions;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public class MailServerPasswordAttribute : LimitedAttribute
    {
        /// <summary>
        /// Regex.Escape makes each punctuation mark literal inside the character class; the doubled
        /// quote in the verbatim string is one double quote.
        /// </summary>
        public MailServerPasswordAttribute() : base(3, 30, string.Format(@"^[\w{0}]+$", Regex.Escape(@"#$%^*()[{}.,/?;'\|!&:<>`~""")),
            "{0} must contain only letters, numbers or the following characters #$%^*()[.,/?;'\\|!&:<>`~\" and opening or closing braces") { }
    }
}
