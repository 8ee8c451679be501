/*
 * Rule contract: Check tests a value and GetErrorText gives its message; T is contravariant.
 */
namespace DataONTAP.SystemSetup.Model.Validation
{
    public interface IValidationRule<in T> 
    {
        bool Stopper { get; }

        bool Check(T value);
        string GetErrorText();
    }
}
