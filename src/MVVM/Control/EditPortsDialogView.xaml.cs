/*
 * Code-behind for a port-editing dialog. A button click casts the DataContext to Network and calls
 * UpdateAllPorts, so the dialog must be bound to a Network or the cast throws.
 */
using System.Windows;
using System.Windows.Controls;
using DataONTAP.SystemSetup.MVVM.Framework;
using DataONTAP.SystemSetup.MVVM.ViewModel;

namespace DataONTAP.SystemSetup.MVVM.Control
{
    /// <summary>
    /// Interaction logic for EditPortsDialogView.xaml
    /// </summary>
    public partial class EditPortsDialogView : Dialog
    {
        public EditPortsDialogView()
        {
            InitializeComponent();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            var context = (Network)DataContext;
            context.UpdateAllPorts();
        }
    }
}
