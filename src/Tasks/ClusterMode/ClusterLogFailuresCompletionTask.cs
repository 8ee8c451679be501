/*
 * Runs once a cluster setup run has ended, successful or not, and reports its outcome. Warnings
 * from the run's result are always written to the log, and a successful run stops there. After a
 * failure, one message is built from the failed task's description and either the exception's
 * message or the result's errors. That message is logged and sent as an EMS error to every node in
 * the context, and a node that cannot be reached does not stop the others.
 */
using System;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service.ClusterMode;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    /// <summary>
    /// Ends every cluster run: after a failed run, logs what failed and records it on each node as
    /// an EMS error.
    /// </summary>
    public class ClusterLogFailuresCompletionTask : ICompletionTask<ClusterContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Description
        {
            get { return ResourceStrings.ClusterLogFailuresCompletionTask_Description(); }
        }

        public void Run(TaskRunnerCompletionArgs<ClusterContext> args)
        {
            foreach (var warning in args.Result.Warnings)
            {
                _log.WarnFormat("Cluster setup warning: {0}", warning);
            }

            if (args.Successful)
            {
                return;
            }

            // With no failed task the prefix is empty: a result holding the errors "disk missing"
            // and "port down" gives ": disk missing; port down".
            var failedTask = args.FailedTask == null ? "" : args.FailedTask.Description;
            var message = args.Exception != null
                              ? string.Format("{0}: {1}", failedTask, args.Exception.Message)
                              : string.Format("{0}: {1}", failedTask, string.Join("; ", args.Result.Errors));
            _log.ErrorFormat("Cluster setup failed: {0}", message);
            if (args.Exception != null)
            {
                _log.Error("Unexpected error", args.Exception);
            }

            foreach (var node in args.Context.Nodes)
            {
                try
                {
                    node.Service.Ems.SendEmsError(node.Name, "Error", message, SystemSetupEmsEvents.ConfigurationError);
                }
                catch (Exception e)
                {
                    // The node may be what failed; the log above still holds the error.
                    _log.WarnFormat("Unable to write the failure to node {0}: {1}", node, e.Message);
                }
            }
        }
    }
}
