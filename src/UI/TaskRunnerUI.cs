/*
 * Runs a task runner on a background thread while a modal progress dialog shows its reports, then
 * turns the outcome into a yes/no answer for the caller. Run subscribes three handlers that post
 * status, substatus and progress to the calling thread's dispatcher. It queues the thread start
 * and then shows the dialog. The worker posts Close when it ends. Once the dialog returns, the
 * handlers are removed and ShowResult reports an exception, the errors or the warnings, in that
 * order of precedence.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.MVVM.ViewModel;
using DataONTAP.SystemSetup.Tasks;

namespace DataONTAP.SystemSetup.UI
{
    /// <summary>
    /// Runs a task runner off the UI thread while the progress dialog shows its title, the task
    /// running, that task's own status, the percentage done and the time left; then shows the
    /// errors or warnings of the run.
    /// </summary>
    public class TaskRunnerUI
    {
        private readonly string _title;
        private readonly ISystemSetupWizardViewModel _wizardViewModel;

        public TaskRunnerUI(string title, ISystemSetupWizardViewModel wizardViewModel)
        {
            _title = title;
            _wizardViewModel = wizardViewModel;
        }

        /// <summary>
        /// True when the run succeeded, or when it only gave warnings and the user chose to go on.
        /// </summary>
        public bool Run<T>(TaskRunner<T> taskRunner, T context) where T : ITaskState
        {
            // Everything posts to this dispatcher. Run must therefore be called on the thread that
            // shows the dialog, or the posted updates and the Close never reach it.
            var dispatcher = Dispatcher.CurrentDispatcher;
            var progress = new ProgressDialogViewModel { Title = _title, TimeRemaining = null };
            TaskRunnerCompletionArgs<T> args = null;
            Exception unexpected = null;

            // BeginInvoke changes the view model only on the dialog's thread, whichever thread
            // raises the event, and the raising thread does not wait.
            StatusUpdateHandler onStatus = (sender, message) => dispatcher.BeginInvoke((Action)(() =>
            {
                progress.TaskStatus = message;
                // A new main status clears the substatus left from the previous step.
                progress.TaskSubstatus = string.Empty;
            }));
            StatusUpdateHandler onSubStatus = (sender, message) => dispatcher.BeginInvoke((Action)(() => progress.TaskSubstatus = message));
            ProgressUpdateHandler onProgress = (sender, percent, remaining) => dispatcher.BeginInvoke((Action)(() =>
            {
                progress.PercentComplete = percent;
                progress.TimeRemaining = remaining;
            }));

            // These are subscribed before the run is queued, so no early report is lost. The
            // finally block below removes them even when showing the dialog throws.
            taskRunner.StatusUpdated += onStatus;
            taskRunner.SubStatusUpdated += onSubStatus;
            taskRunner.ProgressUpdated += onProgress;
            try
            {
                ThreadStart work = () =>
                {
                    // Any exception is caught here, because one escaping a thread would end the
                    // process. It is kept for ShowResult instead.
                    try
                    {
                        args = taskRunner.Run(context);
                    }
                    catch (Exception e)
                    {
                        unexpected = e;
                    }
                    finally
                    {
                        // Close is posted only after args or unexpected has been written, so both
                        // are settled when ShowDialog returns. Updates posted earlier at the same
                        // priority run before it.
                        dispatcher.BeginInvoke((Action)progress.Close);
                    }
                };
                // The run starts once the dialog is up, so its closing can never come first.
                dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() => new Thread(work) { IsBackground = true }.Start()));
                // This blocks until the posted Close runs, which happens when the worker ends,
                // whether it succeeded or failed.
                _wizardViewModel.MVVMServices.ShowDialog<ProgressDialog>(progress);
            }
            finally
            {
                taskRunner.StatusUpdated -= onStatus;
                taskRunner.SubStatusUpdated -= onSubStatus;
                taskRunner.ProgressUpdated -= onProgress;
            }

            return ShowResult(args, unexpected);
        }

        private bool ShowResult<T>(TaskRunnerCompletionArgs<T> args, Exception unexpected)
        {
            var services = _wizardViewModel.MVVMServices;
            // An exception thrown out of Run takes precedence over one the runner reported in
            // args. Either is shown as an error and gives false.
            var exception = unexpected ?? (args == null ? null : args.Exception);
            if (exception != null)
            {
                services.ShowMessageBox(ResourceStrings.TaskRunnerUI_HasUnexpectedError(exception.Message),
                    ResourceStrings.TaskRunnerUI_ResultTitleError(_title), MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            // Errors are checked before warnings, so a run with both shows only the errors and
            // returns false.
            if (args.Result.Errors.Any())
            {
                services.ShowMessageBox(ResourceStrings.TaskRunnerUI_HasErrors() + Environment.NewLine + Environment.NewLine +
                    string.Join(Environment.NewLine, args.Result.Errors),
                    ResourceStrings.TaskRunnerUI_ResultTitleError(_title), MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            if (args.Result.Warnings.Any())
            {
                // For warnings "A" and "B", the text is the warning header, a blank line, "A",
                // "B", a blank line and the question. The user's Yes/No answer becomes the result.
                return services.ShowMessageBox(ResourceStrings.TaskRunnerUI_HasWarnings() + Environment.NewLine + Environment.NewLine +
                    string.Join(Environment.NewLine, args.Result.Warnings) + Environment.NewLine + Environment.NewLine +
                    ResourceStrings.TaskRunnerUI_Question(),
                    ResourceStrings.TaskRunnerUI_ResultTitleWarning(_title), MessageBoxButton.YesNo, MessageBoxImage.Warning);
            }
            // With no exception, errors or warnings, no message is shown.
            return true;
        }
    }
}
