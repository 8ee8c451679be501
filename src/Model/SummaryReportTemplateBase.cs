namespace DataONTAP.SystemSetup.Model {
    using System;
    using System.Text;

    /// <summary>
    /// Base class of the 7-mode summary report template: the text buffer that Write fills and
    /// TransformText returns, and the culture-aware conversion of the values written into it.
    /// </summary>
    public class SummaryReportTemplateBase {
        private StringBuilder _generationEnvironment;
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
        /// Converts the values written by the template to text in the invariant culture.
        /// </summary>
        public class ToStringInstanceHelper {
            private readonly IFormatProvider _formatProvider = System.Globalization.CultureInfo.InvariantCulture;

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
