namespace DataONTAP.SystemSetup.MVVM.Validation
{
    using System;
    using log4net;

    /// <summary>
    /// Base of the view model validation attributes. A rule checks a <see cref="ValidationProperty"/>
    /// (the property of one view model instance) and leaves its message in Error when it fails.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public abstract class ValidationAttribute : System.ComponentModel.DataAnnotations.ValidationAttribute
    {
        /// <summary>
        /// The log all validation steps are written to.
        /// </summary>
        protected static readonly ILog ValidationLog = LogManager.GetLogger(typeof(ValidationAttribute));

        /// <summary>
        /// Nesting depth of the group validations now running, used to indent the log.
        /// </summary>
        [ThreadStatic]
        private static int _depth;

        /// <summary>
        /// The message is kept in ErrorMessage, which the rules read and format themselves.
        /// </summary>
        protected ValidationAttribute(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// The message of the last failed check.
        /// </summary>
        public string Error { get; set; }

        public abstract bool IsValid(ValidationProperty property);

        public static void LogValidation(string format, params object[] args)
        {
            Log(ValidationLog, format, args);
        }

        /// <summary>
        /// Logs the start of a nested validation; the lines up to the matching EndValidation are
        /// indented one level deeper.
        /// </summary>
        public static void BeginValidation(ILog log, string format, params object[] args)
        {
            Log(log, format, args);
            _depth++;
        }

        public static void EndValidation(ILog log, string format, params object[] args)
        {
            if (_depth > 0)
            {
                _depth--;
            }
            Log(log, format, args);
        }

        private static void Log(ILog log, string format, object[] args)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug(new string(' ', 2 * _depth) + string.Format(format, args));
            }
        }
    }
}
