/*
 * Checks that a disk size lies within inclusive bounds that DiskSizeConverter parses when the
 * attribute is built; zero counts as unset and passes.
 */
using DataONTAP.SystemSetup.MVVM.Framework;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public class DiskSizeAttribute : SimpleAttribute
    {
        public DiskSizeAttribute(string min, string max)
            : base("{0} must be between 20MB and 16TB")
        {
            Min = DiskSizeConverter.ToLong(min);
            Max = DiskSizeConverter.ToLong(max);
        }

        public long Min { get; set; }

        public long Max { get; set; }

        public override bool IsValid(ValidationProperty property)
        {
            // The base result is ignored; only the range decides.
            base.IsValid(property);

            // The value must be a boxed long or the cast throws; values equal to Min or Max pass.
            long value = (long)property.GetValue();
            if (value != 0)
            {
                if (value < Min || value > Max)
                {
                    Error = FormatErrorMessage(property.DisplayName);
                    LogValidation("Error validating DiskSize for {0}: {1}", property.Name, Error);
                    return false;
                }
            }

            return true;
        }
    }
}
