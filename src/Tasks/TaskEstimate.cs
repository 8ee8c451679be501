using System;

namespace DataONTAP.SystemSetup.Tasks
{
    /// <summary>
    /// How long a task is expected to take. A task that is not required adds nothing; an unknown
    /// estimate makes every sum it is part of unknown.
    /// </summary>
    public class TaskEstimate
    {
        private TaskEstimate(bool required, TimeSpan? duration)
        {
            Required = required;
            Duration = duration;
        }

        /// <summary>
        /// False when the task has nothing to do for the given context.
        /// </summary>
        public bool Required { get; private set; }

        /// <summary>
        /// The expected time; null when it is unknown.
        /// </summary>
        public TimeSpan? Duration { get; private set; }

        public static TaskEstimate FromSeconds(double seconds)
        {
            return FromTimeSpan(TimeSpan.FromSeconds(seconds));
        }

        public static TaskEstimate FromTimeSpan(TimeSpan duration)
        {
            return new TaskEstimate(true, duration);
        }

        public static TaskEstimate NotRequiredEstimate()
        {
            return new TaskEstimate(false, TimeSpan.Zero);
        }

        public static TaskEstimate UnknownEstimate()
        {
            return new TaskEstimate(true, null);
        }

        /// <summary>
        /// The sum is required when either part is, and unknown when either part is.
        /// </summary>
        public static TaskEstimate operator +(TaskEstimate first, TaskEstimate second)
        {
            TimeSpan? duration = first.Duration.HasValue && second.Duration.HasValue
                ? first.Duration.Value + second.Duration.Value
                : (TimeSpan?)null;
            return new TaskEstimate(first.Required || second.Required, duration);
        }
    }
}
