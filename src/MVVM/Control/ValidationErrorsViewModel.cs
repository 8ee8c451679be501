#region Using Directives

using System.Collections.Generic;
using DataONTAP.SystemSetup.MVVM.Framework;

#endregion

namespace DataONTAP.SystemSetup.MVVM.Control
{
    /// <summary>
    /// View model of our validation errors dialog
    /// </summary>
    public class ValidationErrorsViewModel : DialogViewModelBase
    {
        private string _message;
        private List<string> _errors;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ValidationErrorsViewModel()
        {
        }

        /// <summary>
        /// Create the window.
        /// </summary>
        /// <param name="errors">The list of error messages to display.</param>
        /// <param name="message">The message to display with the dialog.</param>
        public ValidationErrorsViewModel(List<string> errors, string message = "")
        {
            // A null or empty message falls back to the default resource text.
            Message = string.IsNullOrEmpty(message) ? ResourceStrings.ValidationErrorsDialog_Default() : message;
            // The list is stored by reference, so changes the caller makes later show up here, but
            // they raise no change notification.
            Errors = errors;
        }

        /// <summary>
        /// Message to display with the dialog.
        /// </summary>
        public string Message
        {
            get { return _message; }
            set { ChangeProperty(ref _message, value, "Message"); }
        }

        /// <summary>
        /// List of errors to display
        /// </summary>
        public List<string> Errors
        {
            get { return _errors; } 
            set { ChangeProperty(ref _errors, value, "Errors"); }
        }
    }
}
