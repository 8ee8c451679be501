/*
 * Checks how ProgressDialogViewModel turns the remaining time into its bar mode and message: a
 * null time makes the bar indeterminate with an empty message, and seconds are rounded up to tens.
 */
using System;
using DataONTAP.SystemSetup.MVVM.ViewModel;
using Xunit;

namespace DataONTAP.SystemSetup.Tests.MVVM
{
    public class DialogTests
    {
        [Fact]
        public void UnknownRemainingTimeIsIndeterminate()
        {
            // Starting from a known time shows that setting null afterwards clears the message,
            // not only that it starts empty.
            var progress = new ProgressDialogViewModel { TimeRemaining = TimeSpan.FromSeconds(30) };

            progress.TimeRemaining = null;

            Assert.True(progress.IsIndeterminate);
            Assert.Equal("", progress.RemainingMessage);
        }

        [Fact]
        public void SecondsRoundUpToTens()
        {
            // 42 seconds rounds up to the next ten, giving 50.
            var progress = new ProgressDialogViewModel { TimeRemaining = TimeSpan.FromSeconds(42) };

            Assert.False(progress.IsIndeterminate);
            Assert.Equal("50 seconds remaining", progress.RemainingMessage);
        }
    }
}
