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
    }
}
