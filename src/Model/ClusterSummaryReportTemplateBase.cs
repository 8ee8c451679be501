namespace DataONTAP.SystemSetup.Model {
    using System.CodeDom.Compiler;
    using System.Collections.Generic;

    /// <summary>
    /// Base class of the cluster summary report template: the 7-mode template's text buffer and
    /// value conversion, plus the session parameters and the errors of the run.
    /// </summary>
    public class ClusterSummaryReportTemplateBase : SummaryReportTemplateBase {
        private CompilerErrorCollection _errors;
        private IDictionary<string, object> _session;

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
    }
}
