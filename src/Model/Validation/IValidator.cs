/*
 * Validator contract that returns an IValidationResult for a value of type T.
 */
namespace DataONTAP.SystemSetup.Model.Validation
{
    public interface IValidator<T> 
    {
        IValidationResult Validate(T value);
    }
}
