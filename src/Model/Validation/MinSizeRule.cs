/*
 * Compares a byte count with the minimum fixed at construction and, on failure, names that minimum
 * in readable units.
 */
using DataONTAP.SystemSetup.Service;

namespace DataONTAP.SystemSetup.Model.Validation
{
    /// <summary>
    /// Fails on a size in bytes below the minimum.
    /// </summary>
    public class MinSizeRule : IValidationRule<long>
    {
        private readonly long _minSize;

        public MinSizeRule(long minSize)
        {
            _minSize = minSize;
        }

        public bool Stopper
        {
            get { return false; }
        }

        public bool Check(long value)
        {
            // The minimum itself passes: with 1024, a value of 1024 passes and 1023 fails.
            return value >= _minSize;
        }

        public string GetErrorText()
        {
            return ResourceStrings.MinSizeRule_MustBeGreateOrEqual(_minSize.FormatDataSize());
        }
    }
}
