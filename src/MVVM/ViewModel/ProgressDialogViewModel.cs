/*
 * Holds the title, status text, percentage and time estimate that a progress dialog shows for a
 * running task. Setting TimeRemaining derives both IsIndeterminate and the RemainingMessage text,
 * so callers only supply the TimeSpan. Close ends the dialog by executing the base class's
 * CancelCommand.
 */
using System;
using System.Globalization;
using DataONTAP.SystemSetup.MVVM.Framework;

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
    /// <summary>
    /// ViewModel for the progress of a task.
    /// </summary>
    public class ProgressDialogViewModel : DialogViewModelBase
    {
        private string _taskStatus;
        private string _taskSubstatus;
        private double _percentComplete;
        private TimeSpan? _timeRemaining;
        private string _remainingMessage;
        private string _title;
        private bool _isIndeterminate;

        public string Title
        {
            get { return _title; }
            set { ChangeProperty(ref _title, value, () => Title); }
        }

        public string TaskStatus
        {
            get { return _taskStatus; }
            set { ChangeProperty(ref _taskStatus, value, () => TaskStatus); }
        }

        public string TaskSubstatus
        {
            get { return _taskSubstatus; }
            set { ChangeProperty(ref _taskSubstatus, value, () => TaskSubstatus); }
        }

        public double PercentComplete
        {
            get { return _percentComplete; }
            set { ChangeProperty(ref _percentComplete, value, () => PercentComplete); }
        }

        /// <summary>
        /// The field is written without a change notification for TimeRemaining itself; the view
        /// updates through IsIndeterminate and RemainingMessage.
        /// </summary>
        public TimeSpan? TimeRemaining
        {
            get
            {
                return _timeRemaining;
            }
            set
            {
                _timeRemaining = value;
                // Null means there is no estimate, so the progress bar goes indeterminate and the
                // message is blanked.
                IsIndeterminate = !_timeRemaining.HasValue;
                if (IsIndeterminate)
                {
                    RemainingMessage = "";
                    return;
                }
                int minutes = (int)Math.Ceiling(_timeRemaining.Value.TotalMinutes);
                // Seconds round up to a multiple of ten and minutes round up to whole minutes. For
                // example, 45 s gives 50 seconds, and 55 s gives 60, which falls into the
                // one-minute case. 62 s gives 70, so the minutes text "2 minutes remaining" is
                // used, and 0 s gives an empty message.
                int seconds = (int)Math.Ceiling((_timeRemaining.Value.TotalSeconds / 10)) * 10; // round up to nearest 10.
                if (seconds == 0)
                {
                    RemainingMessage = "";
                    return;
                }
                if (seconds < 60)
                {
                    RemainingMessage = seconds.ToString(CultureInfo.InvariantCulture) + " seconds remaining";
                    return;
                }
                // This only catches a rounded value of 60, since seconds is always a multiple of
                // ten.
                if (seconds < 70)
                {
                    RemainingMessage = "1 minute remaining";
                    return;
                }
                RemainingMessage = minutes.ToString(CultureInfo.InvariantCulture) + " minutes remaining";
            }
        }

        public bool IsIndeterminate
        {
            get { return _isIndeterminate; }
            set { ChangeProperty(ref _isIndeterminate, value, () => IsIndeterminate); }
        }

        public string RemainingMessage 
        { 
            get { return _remainingMessage; } 
            private set { ChangeProperty(ref _remainingMessage, value, () => RemainingMessage); } 
        }

        public void Close()
        {
            CancelCommand.Execute(null);
        }

        /// <summary>
        /// Normal constructor.
        /// </summary>
        public ProgressDialogViewModel()
        {
        }
    }
}
