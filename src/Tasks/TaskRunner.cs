using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;

namespace DataONTAP.SystemSetup.Tasks
{
    /// <summary>
    /// Progress of a run: the percentage done and the time left (null when unknown).
    /// </summary>
    public delegate void ProgressUpdateHandler(object sender, double percentComplete, TimeSpan? timeRemaining);

    /// <summary>
    /// Runs a page's tasks in order against one context. It stops at the first task that fails or
    /// throws, and then runs the completion task with the outcome. Each task that succeeds is
    /// recorded as the context's LastExecutedTaskId.
    /// </summary>
    public class TaskRunner<T> where T : ITaskState
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly List<ITask<T>> _tasks = new List<ITask<T>>();

        public TaskRunner(string title)
        {
            Title = title;
        }

        public string Title { get; private set; }

        public ICompletionTask<T> CompletionTask { get; set; }

        /// <summary>
        /// The description of the task now running.
        /// </summary>
        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        /// <summary>
        /// The status messages of the task now running.
        /// </summary>
        public event StatusUpdateHandler SubStatusUpdated = (a, b) => { };

        public event ProgressUpdateHandler ProgressUpdated = (a, b, c) => { };

        public void AddTask(ITask<T> task)
        {
            _tasks.Add(task);
        }

        public void AddTasks(params ITask<T>[] tasks)
        {
            _tasks.AddRange(tasks);
        }

        public void AddTasks(IEnumerable<ITask<T>> tasks)
        {
            _tasks.AddRange(tasks);
        }

        public TaskRunnerCompletionArgs<T> Run(T context)
        {
            _log.InfoFormat("Starting {0}", Title);

            var result = TaskResult.Success();
            ITask<T> failedTask = null;
            Exception exception = null;
            var done = TimeSpan.Zero;
            StatusUpdateHandler subStatus = (sender, message) => SubStatusUpdated(sender, message);

            for (var i = 0; i < _tasks.Count; i++)
            {
                var task = _tasks[i];

                // Estimates are taken again before each task, since earlier tasks change what the
                // later ones have to do.
                var estimates = _tasks.Skip(i).Select(t => t.GetTaskEstimate(context)).ToList();
                var remaining = estimates.Aggregate(TaskEstimate.NotRequiredEstimate(), (sum, e) => sum + e);
                ProgressUpdated(this, PercentComplete(i, done, remaining), remaining.Duration);
                StatusUpdated(this, task.Description);

                task.StatusUpdated += subStatus;
                try
                {
                    _log.InfoFormat("Running task {0}", task.Description);
                    var taskResult = task.Run(context);
                    result.Errors.AddRange(taskResult.Errors);
                    result.Warnings.AddRange(taskResult.Warnings);
                    if (!taskResult.Successful)
                    {
                        _log.ErrorFormat("Task {0} failed", task.Description);
                        failedTask = task;
                        break;
                    }
                    context.LastExecutedTaskId = task.Id;
                }
                catch (Exception e)
                {
                    _log.Error(string.Format("Task {0} threw an exception", task.Description), e);
                    failedTask = task;
                    exception = e;
                    break;
                }
                finally
                {
                    task.StatusUpdated -= subStatus;
                }

                if (estimates[0].Duration.HasValue)
                {
                    done += estimates[0].Duration.Value;
                }
            }

            var args = new TaskRunnerCompletionArgs<T>(context, result, failedTask, exception);
            if (CompletionTask != null)
            {
                StatusUpdated(this, CompletionTask.Description);
                CompletionTask.Run(args);
            }
            ProgressUpdated(this, 100, TimeSpan.Zero);

            _log.InfoFormat("Finished {0}: {1}", Title, args.Successful ? "success" : "failure");
            return args;
        }

        /// <summary>
        /// Done time over done plus remaining time; by task count when the remaining time is
        /// unknown.
        /// </summary>
        private double PercentComplete(int index, TimeSpan done, TaskEstimate remaining)
        {
            if (remaining.Duration.HasValue && done + remaining.Duration.Value > TimeSpan.Zero)
            {
                return 100.0 * done.TotalSeconds / (done + remaining.Duration.Value).TotalSeconds;
            }
            return _tasks.Count == 0 ? 100 : 100.0 * index / _tasks.Count;
        }
    }
}
