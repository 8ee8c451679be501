/*
 * A completion step that returns at once when the run succeeded. On failure it builds one message
 * from the failed task's description and either the exception text or the result's joined errors,
 * and logs it. It logs the exception itself when there is one, then sends the message as an EMS
 * error to every controller. A controller that rejects the EMS call is logged and skipped, so the
 * rest still receive it.
 */
using System;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service.SevenMode;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.SevenMode
{
    /// <summary>
    /// After a failed run, logs what failed and records it on each controller as an EMS error.
    /// </summary>
    public class LogFailuresCompletionTask : ICompletionTask<SevenModeSystem>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Description
        {
            get { return ResourceStrings.LogFailuresCompletionTask_Description(); }
        }

        public void Run(TaskRunnerCompletionArgs<SevenModeSystem> args)
        {
            if (args.Successful)
            {
                return;
            }
            // With no failed task the prefix is empty, so the message reads like ": timeout".
            var failedTask = args.FailedTask == null ? "" : args.FailedTask.Description;
            // An exception takes precedence over the result's errors. Several errors are joined as
            // "a; b".
            var message = args.Exception != null
                              ? string.Format("{0}: {1}", failedTask, args.Exception.Message)
                              : string.Format("{0}: {1}", failedTask, string.Join("; ", args.Result.Errors.ToArray()));
            _log.ErrorFormat("System Setup failed: {0}", message);
            if (args.Exception != null)
            {
                _log.Error("Unexpected error", args.Exception);
            }

            foreach (var node in args.Context.Nodes)
            {
                try
                {
                    node.Service.Ems.SendEmsError("Error", message, SystemSetupEmsEvents.ConfigurationError);
                }
                catch (Exception e)
                {
                    // The controller may be the thing that failed; the log above still holds the error.
                    _log.WarnFormat("Unable to write the failure to controller {0}: {1}", node, e.Message);
                }
            }
        }
    }
}
