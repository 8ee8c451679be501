using System;
using DataONTAP.SystemSetup.MVVM.ViewModel;
using Xunit;

namespace DataONTAP.SystemSetup.Tests.MVVM
{
    public class DialogTests
    {
        [Fact]
        public void CloseEndsTheDialogWithFalse()
        {
            var progress = new ProgressDialogViewModel();

            progress.Close();

            Assert.False(progress.DialogResult);
        }

        [Fact]
        public void UnknownRemainingTimeIsIndeterminate()
        {
            var progress = new ProgressDialogViewModel { TimeRemaining = TimeSpan.FromSeconds(30) };

            progress.TimeRemaining = null;

            Assert.True(progress.IsIndeterminate);
            Assert.Equal("", progress.RemainingMessage);
        }

        [Fact]
        public void SecondsRoundUpToTens()
        {
            var progress = new ProgressDialogViewModel { TimeRemaining = TimeSpan.FromSeconds(42) };

            Assert.False(progress.IsIndeterminate);
            Assert.Equal("50 seconds remaining", progress.RemainingMessage);
        }

        [Fact]
        public void OneMinuteRemaining()
        {
            var progress = new ProgressDialogViewModel { TimeRemaining = TimeSpan.FromSeconds(55) };

            Assert.Equal("1 minute remaining", progress.RemainingMessage);
        }

        [Fact]
        public void MinutesRoundUp()
        {
            var progress = new ProgressDialogViewModel { TimeRemaining = TimeSpan.FromSeconds(61) };

            Assert.Equal("2 minutes remaining", progress.RemainingMessage);
        }
    }
}
