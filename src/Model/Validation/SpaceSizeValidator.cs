using DataONTAP.SystemSetup.UI;

namespace DataONTAP.SystemSetup.Model.Validation
{
    /// <summary>
    /// Checks a size entered in a SpaceControl: the number must be given and be a number, and the
    /// size it makes in the chosen unit must be at least the minimum.
    /// </summary>
    public class SpaceSizeValidator : IValidator<SpaceControl>
    {
        private readonly TextValidator _numberValidator = new TextValidator(new NotEmptyRule(), new IsNumberRule());
        private readonly MinSizeRule _minSizeRule;

        public SpaceSizeValidator(long minSize)
        {
            _minSizeRule = new MinSizeRule(minSize);
        }

        public IValidationResult Validate(SpaceControl value)
        {
            var result = _numberValidator.Validate(value.Text.Trim());
            if (!result.Success)
            {
                return result;
            }
            if (!_minSizeRule.Check(value.Value))
            {
                return new ValidationResult(false, _minSizeRule.GetErrorText());
            }
            return new ValidationResult(true, string.Empty);
        }
    }
}
