using System;

namespace DataONTAP.SystemSetup.Tasks
{
    /// <summary>
    /// What a finished run hands to its completion task: the context, the gathered errors and
    /// warnings, the task that failed (null when none did) and the exception it threw, if any.
    /// </summary>
    public class TaskRunnerCompletionArgs<T>
    {
        public TaskRunnerCompletionArgs(T context, TaskResult result, ITask<T> failedTask, Exception exception)
        {
            Context = context;
            Result = result;
            FailedTask = failedTask;
            Exception = exception;
        }

        public T Context { get; private set; }

        public TaskResult Result { get; private set; }

        public ITask<T> FailedTask { get; private set; }

        public Exception Exception { get; private set; }

        public bool Successful
        {
            get { return Exception == null && Result.Successful; }
        }
    }
}
