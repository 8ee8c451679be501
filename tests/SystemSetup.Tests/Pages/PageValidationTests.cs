/*
 * Calls the wizard model's host-name and volume-size validators directly and asserts both the
 * success flag and the exact failure text. xUnit builds a new class instance for each test, so
 * every test gets its own SystemSetupWizardModel.
 */
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.UI;
using Xunit;

namespace DataONTAP.SystemSetup.Tests.Pages
{
    /// <summary>
    /// The checks the 7-mode pages run on their fields, with the validators the wizard model gives
    /// them (the size entry is a WinForms control: run under xvfb-run).
    /// </summary>
    public class PageValidationTests
    {
        private readonly SystemSetupWizardModel _model = new SystemSetupWizardModel();

        [Fact]
        public void AnEmptySystemNameIsRefusedWithOneMessage()
        {
            var result = _model.HostNameValidator.Validate("");

            Assert.False(result.Success);
            Assert.Equal("Must not be empty", result.FailureString);
        }

        [Fact]
        public void ASystemNameWithAWrongLetterIsRefused()
        {
            // An underscore is refused while a hyphen passes, which ties the failure to that one
            // character.
            var result = _model.HostNameValidator.Validate("filer_1");

            Assert.False(result.Success);
            Assert.Equal("Contains wrong character", result.FailureString);
            Assert.True(_model.HostNameValidator.Validate("filer-1").Success);
        }

        private static SpaceControl Size(string number, SpaceControl.Unit unit)
        {
            return new SpaceControl { SelectedUnit = unit, Text = number };
        }

        [Fact]
        public void ASizeWithALetterIsNotANumber()
        {
            var result = _model.VolumeSizeValidator.Validate(Size("12a", SpaceControl.GB));

            Assert.False(result.Success);
            Assert.Equal("Is not number", result.FailureString);
        }

        [Fact]
        public void ASizeBelowTheMinimumIsRefusedInItsUnit()
        {
            // Ten in MB is below the 20 MB minimum; the message states the limit in the entry's
            // own unit.
            var tooSmall = Size("10", SpaceControl.MB);

            var result = _model.VolumeSizeValidator.Validate(tooSmall);

            Assert.False(result.Success);
            Assert.Equal("Must be greate or equal: 20 MB", result.FailureString);
            // Changing only the unit turns the same text into 10 GB, which passes, and Value
            // reports it in bytes: 10 × 1024³ = 10737418240.
            tooSmall.SelectedUnit = SpaceControl.GB;
            Assert.True(_model.VolumeSizeValidator.Validate(tooSmall).Success);
            Assert.Equal(10L * 1024 * 1024 * 1024, tooSmall.Value);
        }
    }
}
