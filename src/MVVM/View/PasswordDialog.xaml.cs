using System.Windows;
using System.Windows.Controls;
using DataONTAP.SystemSetup.MVVM.Framework;

namespace DataONTAP.SystemSetup.MVVM.View
{
    /// <summary>
    /// Interaction logic for PasswordDialog.xaml
    /// </summary>
    public partial class PasswordDialog : Dialog
    {
        public PasswordDialog()
        {
            InitializeComponent();

            // Every new instance shows Warning in its Image element.
            Image.Source = Warning;
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // PasswordBox.Password is not a dependency property, so it is copied by hand.
            ((DataONTAP.SystemSetup.MVVM.ViewModel.PasswordViewModel)DataContext).OpenPassword = PasswordBox.Password;
        }
    }
}
