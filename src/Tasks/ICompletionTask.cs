namespace DataONTAP.SystemSetup.Tasks
{
    /// <summary>
    /// A task that is performed after all other tasks are completed.  This is a task on its own because
    /// the TaskRunnerArgs are necessarily replaced when the TaskRunner completes so this version of
    /// a task allows for those replaced arguments as part of Run.
    /// </summary>
    /// <typeparam name="T">The type of the completion argument (allowing specification of real types as opposed to objects)</typeparam>
    public interface ICompletionTask<T>
    {
        string Description { get; }

        /// <summary>
        /// Receives the replaced arguments that exist only after the run ends.
        /// </summary>
        void Run(TaskRunnerCompletionArgs<T> args);
    }
}
