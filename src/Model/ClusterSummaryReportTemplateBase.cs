namespace DataONTAP.SystemSetup.Model {
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// Base class of the cluster summary report template: the text buffer that Write fills and
    /// TransformText returns, and the culture-aware conversion of the values written into it.
    /// </summary>
    public class ClusterSummaryReportTemplateBase {
        private StringBuilder _generationEnvironment;
        private CompilerErrorCollection _errors;
        private IDictionary<string, object> _session;
        private readonly ToStringInstanceHelper _toStringHelper = new ToStringInstanceHelper();

        /// <summary>
        /// The text generated so far.
        /// </summary>
        protected StringBuilder GenerationEnvironment {
            get {
                if (_generationEnvironment == null) {
                    _generationEnvironment = new StringBuilder();
                }
                return _generationEnvironment;
            }
            set {
                _generationEnvironment = value;
            }
        }

        /// <summary>
        /// The errors found while the template ran, e.g. a parameter of the wrong type.
        /// </summary>
        public CompilerErrorCollection Errors {
            get {
                if (_errors == null) {
                    _errors = new CompilerErrorCollection();
                }
                return _errors;
            }
        }

        /// <summary>
        /// The parameters handed to the template by name; Initialize reads them.
        /// </summary>
        public virtual IDictionary<string, object> Session {
            get {
                return _session;
            }
            set {
                _session = value;
            }
        }

        /// <summary>
        /// Records an error of the template run.
        /// </summary>
        public void Error(string message) {
            Errors.Add(new CompilerError { ErrorText = message });
        }

        public ToStringInstanceHelper ToStringHelper {
            get {
                return _toStringHelper;
            }
        }

        /// <summary>
        /// Appends text to the generated output.
        /// </summary>
        public void Write(string textToAppend) {
            if (string.IsNullOrEmpty(textToAppend)) {
                return;
            }
            GenerationEnvironment.Append(textToAppend);
        }

        /// <summary>
        /// Converts the values written by the template to text in the culture of FormatProvider.
        /// </summary>
        public class ToStringInstanceHelper {
            private IFormatProvider _formatProvider = System.Globalization.CultureInfo.InvariantCulture;

            public IFormatProvider FormatProvider {
                get {
                    return _formatProvider;
                }
                set {
                    if (value != null) {
                        _formatProvider = value;
                    }
                }
            }

            /// <summary>
            /// A value that cannot be formatted with a culture is written as its ToString(); a
            /// null value is an error of the template's caller.
            /// </summary>
            public string ToStringWithCulture(object objectToConvert) {
                if (objectToConvert == null) {
                    throw new ArgumentNullException("objectToConvert");
                }
                var convertible = objectToConvert as IConvertible;
                if (convertible != null) {
                    return convertible.ToString(_formatProvider);
                }
                return objectToConvert.ToString();
            }
        }
    }
}
