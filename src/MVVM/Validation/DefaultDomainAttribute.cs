/*
 * Domain validation attribute that passes the fixed arguments 4 and 60 to DomainAttribute.
 */
namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public class DefaultDomainAttribute : DomainAttribute
    {
        public DefaultDomainAttribute() : base(4, 60) { }
    }
}
