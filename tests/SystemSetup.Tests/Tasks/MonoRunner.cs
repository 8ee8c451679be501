using System;
using System.Collections.Generic;
using System.Reflection;
using DataONTAP.SystemSetup.Tasks;

namespace DataONTAP.SystemSetup.Tests.Tasks
{
    /// <summary>
    /// Runs a workflow's TaskRunner under Mono. A task's id comes from its Id attribute, which names
    /// the wizard page type (a WPF view or a WinForms page); those types do not load under Mono. So
    /// the same tasks, in the same order, with the same completion task, run through a TaskRunner
    /// of the same title, each wrapped so that only its id, page name and task name are stand-ins.
    /// A task can be swapped for another first (for example a ping task given a test ping service), and
    /// the runner can be observed (its status and progress events).
    /// </summary>
    public static class MonoRunner
    {
        public static TaskRunnerCompletionArgs<T> Run<T>(TaskRunner<T> runner, T context, Func<ITask<T>, ITask<T>> swap = null,
            Action<TaskRunner<T>> observe = null)
            where T : ITaskState
        {
            var tasks = (List<ITask<T>>)typeof(TaskRunner<T>)
                .GetField("_tasks", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(runner);
            var copy = new TaskRunner<T>(runner.Title) { CompletionTask = runner.CompletionTask };
            for (var i = 0; i < tasks.Count; i++)
            {
                copy.AddTask(new Unnamed<T>(swap == null ? tasks[i] : swap(tasks[i]), i + 1));
            }
            if (observe != null)
            {
                observe(copy);
            }
            return copy.Run(context);
        }

        /// <summary>
        /// The task a wrapped task stands for (args.FailedTask is the wrapper).
        /// </summary>
        public static ITask<T> Unwrap<T>(ITask<T> task)
        {
            var unnamed = task as Unnamed<T>;
            return unnamed == null ? task : unnamed.Task;
        }

        private class Unnamed<T> : ITask<T>
        {
            private readonly int _id;

            public Unnamed(ITask<T> task, int id)
            {
                Task = task;
                _id = id;
            }

            public ITask<T> Task { get; private set; }

            public string Description { get { return Task.Description; } }

            public TaskResult Run(T context) { return Task.Run(context); }

            public event StatusUpdateHandler StatusUpdated
            {
                add { Task.StatusUpdated += value; }
                remove { Task.StatusUpdated -= value; }
            }

            public void Cancel() { Task.Cancel(); }

            public TaskEstimate GetTaskEstimate(T context) { return Task.GetTaskEstimate(context); }

            public int Id { get { return _id; } }

            public string PageName { get { return ""; } }

            public string TaskName { get { return Task.GetType().Name; } }
        }
    }
}
