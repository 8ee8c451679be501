/*
 * Backs a dialog that asks for a password and accepts it only when the supplied check approves.
 * The constructor clears the entry, requests focus on the password field and stores the check.
 * YesCommand runs DoYes, which shows an error and leaves DialogResult unset when the password is
 * wrong. DoYes sets DialogResult to true when the check passes or when no check was given.
 */
using System;
using System.Windows;
using DataONTAP.SystemSetup.MVVM.Framework;
using System.Windows.Input;

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
    public class PasswordViewModel : DialogViewModelBase
    {
        private string _password;
        private bool _passwordFocused;
        private ICommand _yesCommand;

        /// <summary>
        /// Can receive null when the field was never edited, since OpenPassword starts null; a null
        /// check accepts any entry.
        /// </summary>
        private Func<string, bool> PasswordCheck { get; set; }

        /// <summary>
        /// Normal constructor
        /// </summary>
        public PasswordViewModel(Func<string, bool> passwordCheck)
        {
            OpenPassword = null;
            PasswordFocused = true;

            PasswordCheck = passwordCheck;
        }

        public string OpenPassword
        {
            get { return _password; }
            // Uses the string-name overload of ChangeProperty, so this literal must match the
            // property name for bindings to update.
            set { ChangeProperty(ref _password, value, "OpenPassword"); }
        }

        public bool PasswordFocused
        {
            get { return _passwordFocused; }
            set { ChangeProperty(ref _passwordFocused, value, () => PasswordFocused); }
        }

        /// <summary>
        /// The YesCommand property returns the ICommand object that we are bound to. It is named to match the 
        /// text is displays on the button.
        /// See: http://www.galasoft.ch/mvvm/getstarted
        /// </summary>
        public ICommand YesCommand
        {
            get { return _yesCommand ?? (_yesCommand = new RelayCommand(DoYes)); }
        }

        private void DoYes()
        {
            if (PasswordCheck != null && !PasswordCheck(OpenPassword))
            {
                MVVMServices.ShowMessageBox(ResourceStrings.PasswordDialog_PasswordNotCorrect(), ResourceStrings.PasswordDialog_Title(), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            DialogResult = true;
        }
    }
}
