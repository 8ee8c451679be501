/*
 * Parameterless SimpleAttribute that always passes the same fixed argument to its base.
 */
namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public class DescriptorAttribute : SimpleAttribute
    {
        public DescriptorAttribute() : base("") { }
    }
}
