/*
 * Backs the update-failed dialog. The link starts as OemInfo.UpdateUrl, and OpenLinkCommand hands
 * it to Process.Start, shows the error in a message box if that throws, and then closes the
 * dialog.
 */
#region Using Directives

using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using DataONTAP.SystemSetup.MVVM.Framework;

#endregion

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
    public class UpdateFailedViewModel : DialogViewModelBase
    {
        private string _link;
        private ICommand _openLinkCommand;

        public UpdateFailedViewModel()
        {
            _link = OemInfo.UpdateUrl;
        }

        public string Link
        {
            get { return _link; }
            set { ChangeProperty(ref _link, value, "Link"); }
        }

        public ICommand OpenLinkCommand
        {
            // The command is created on first access, and the same instance is returned
            // afterwards.
            get { return _openLinkCommand ?? (_openLinkCommand = new RelayCommand(DoOpenLink)); }
        }

        private void DoOpenLink()
        {
            try
            {
                try
                {
                    Process.Start(Link);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, ResourceStrings.UpdateFailedDialog_CouldNotOpenLink(), MessageBoxButton.OK);
                }
            }
            finally
            {
                // Set in finally so that the dialog reports true whether or not the link opened.
                DialogResult = true;
            }
        }
    }
}
