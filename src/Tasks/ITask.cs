namespace DataONTAP.SystemSetup.Tasks
{
    /// <summary>
    /// Status update handler.
    /// </summary>
    /// <param name="sender">The object calling the status update</param>
    /// <param name="message">The human readable status string</param>
    public delegate void StatusUpdateHandler(object sender, string message);

    /// <summary>
    /// A wizard task that runs against a context of type T.
    /// </summary>
    public interface ITask<in T>
    {
        /// <summary>
        /// Task Description
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Run code
        /// </summary>
        /// <param name="context">Context param.</param>
        TaskResult Run(T context);

        /// <summary>
        /// Event to register for status updates
        /// </summary>
        event StatusUpdateHandler StatusUpdated;

        /// <summary>
        /// Cancel a long-running/async task.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Gives an estimate for the given context before Run is called.
        /// </summary>
        TaskEstimate GetTaskEstimate(T context);

        /// <summary>
        /// The id of the task to coorelate back to the wizard task list
        /// </summary>
	    int Id { get; }

        /// <summary>
        /// The name of the page hosting this task
        /// </summary>
        string PageName { get; }

        /// <summary>
        /// The name of this task
        /// </summary>
        string TaskName { get; }

    }
}
