/*
 * Reverses the base uniqueness check on the Password group: it fails with "Passwords must match"
 * when that check passes, and passes when it fails.
 */
using DataONTAP.SystemSetup.MVVM.Framework;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public class PasswordsMatchAttribute : UniqueAttribute
    {
        public PasswordsMatchAttribute()
            : base("Password", "Passwords must match")
        {
        }

        public override bool IsValid(ValidationProperty property)
        {
            if (base.IsValid(property))
            {
                Error = ErrorMessage;
                return false;
            }
            return true;
        }
    }
}
