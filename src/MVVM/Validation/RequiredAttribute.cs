/*
 * Wraps the DataAnnotations required check with the message "{0} is required".
 */
namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public class RequiredAttribute : BasedAttribute
    {
        public RequiredAttribute()
            : base(new System.ComponentModel.DataAnnotations.RequiredAttribute(), "{0} is required")
        {
        }
    }
}
