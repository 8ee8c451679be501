/*
 * Requires 8 to 64 characters with at least one digit and one ASCII letter, checked by a
 * DataAnnotations regular expression.
 */
using System.ComponentModel.DataAnnotations;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public class PasswordAttribute : BasedAttribute
    {
        public PasswordAttribute()
            : base(new RegularExpressionAttribute("(?=.*\\d)(?=.*[a-zA-Z])(^.{8,64})$"), "{0} must have both letters and numbers and must contain at least 8 characters")
        {
        }
    }
}
