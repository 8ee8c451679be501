using System.Collections.Generic;

namespace DataONTAP.SystemSetup.Model.Validation
{
    /// <summary>
    /// Checks a text against its rules in order. Every failed rule adds its text to the result, one
    /// per line; a failed rule that is a Stopper ends the checks.
    /// </summary>
    public class TextValidator : IValidator<string>
    {
        private readonly IValidationRule<string>[] _rules;

        public TextValidator(params IValidationRule<string>[] rules)
        {
            _rules = rules;
        }

        public IValidationResult Validate(string value)
        {
            var errors = new List<string>();
            foreach (var rule in _rules)
            {
                if (!rule.Check(value))
                {
                    errors.Add(rule.GetErrorText());
                    if (rule.Stopper)
                    {
                        break;
                    }
                }
            }

            return new ValidationResult(errors.Count == 0, string.Join("\n", errors.ToArray()));
        }
    }
}
