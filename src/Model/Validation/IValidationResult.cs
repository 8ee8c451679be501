/*
 * Outcome of a validation: a Success flag plus a FailureString for failures.
 */
namespace DataONTAP.SystemSetup.Model.Validation
{
    public interface IValidationResult
    {
        bool Success { get; }
        string FailureString { get; }
    }
}
