using System.Windows.Input;
using DataONTAP.SystemSetup.MVVM.Validation;

namespace DataONTAP.SystemSetup.MVVM.Framework
{
    /// <summary>
    /// Base of the dialog view models. Setting DialogResult closes the dialog that shows the view
    /// model (see <see cref="Dialog"/>).
    /// </summary>
    public class DialogViewModelBase : ValidatingViewModelBase
    {
        private bool? _dialogResult;
        private ICommand _cancelCommand;

        public DialogViewModelBase()
        { }

        /// <summary>
        /// A dialog shown as one of several siblings passes its index on to the validation base.
        /// </summary>
        public DialogViewModelBase(int index)
            : base(index)
        { }

        public bool? DialogResult
        {
            get { return _dialogResult; }
            set { ChangeProperty(ref _dialogResult, value, "DialogResult"); }
        }

        /// <summary>
        /// Closes the dialog with a false result.
        /// </summary>
        public ICommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new RelayCommand(() => DialogResult = false)); }
        }
    }
}
