namespace DataONTAP.SystemSetup.Model.Validation
{
    /// <summary>
    /// The outcome of a validator: success, or the texts of the rules that failed.
    /// </summary>
    public class ValidationResult : IValidationResult
    {
        public ValidationResult(bool success, string failureString)
        {
            Success = success;
            FailureString = failureString;
        }

        public bool Success { get; private set; }
        public string FailureString { get; private set; }
    }
}
