/*
 * Code-behind for a dialog that loads its markup and then shows the Exclamation image in its
 * warning icon.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using DataONTAP.SystemSetup.MVVM.Framework;

namespace DataONTAP.SystemSetup.MVVM.View
{
    /// <summary>
    /// Interaction logic for UpdateFailedDialog.xaml
    /// </summary>
    public partial class UpdateFailedDialog : Dialog
    {
        public UpdateFailedDialog()
        {
            InitializeComponent();
            // Runs after InitializeComponent, because the named WarningIcon element exists only
            // once the markup is loaded.
            WarningIcon.Source = Exclamation;
        }
    }
}
