/*
 * Limited attribute allowing only capital letters A-Z, with both length arguments set to 28.
 */
namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public class LicenseAttribute : LimitedAttribute
    {
        public LicenseAttribute() : base(28, 28, "^[A-Z]+$", "{0} must contain only capital letters (A-Z)") { }
    }
}
