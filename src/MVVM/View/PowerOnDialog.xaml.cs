/*
 * Loads the XAML layout for this Dialog window. The constructor adds nothing beyond
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using DataONTAP.SystemSetup.MVVM.Framework;

namespace DataONTAP.SystemSetup.MVVM.View
{
    /// <summary>
    /// Interaction logic for PowerOnDialog.xaml
    /// </summary>
    public partial class PowerOnDialog : Dialog
    {
        public PowerOnDialog()
        {
            InitializeComponent();
        }
    }
}
