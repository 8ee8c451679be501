/*
 * Loads the XAML layout for the validation errors window. The constructor adds nothing beyond
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using DataONTAP.SystemSetup.MVVM.Framework;

namespace DataONTAP.SystemSetup.MVVM.Control
{
    /// <summary>
    /// Interaction logic for ValidationErrorsDialog.xaml
    /// </summary>
    public partial class ValidationErrorsDialog
    {
        public ValidationErrorsDialog()
        {
            InitializeComponent();
        }
    }
}
