/*
 * Code-behind handlers for the networks page: moving focus on Enter in text boxes, tooltips that
 * open or close on click and close on mouse events, and role checkboxes that consult the Network
 * stored in their Tag. Each handler casts the sender and its Tag, and quietly does nothing when
 * either cast fails.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DataONTAP.SystemSetup.MVVM.ViewModel;

namespace DataONTAP.SystemSetup.MVVM.View
{
    public partial class FullSteamNetworksPageView : UserControl
    {
        public FullSteamNetworksPageView()
        {
            InitializeComponent();
        }

        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            // Only a plain Enter counts; with Ctrl held, the key is left to the control's default
            // handling.
            if (e.Key == Key.Enter && (Keyboard.Modifiers & ModifierKeys.Control) == 0)
            {
                var textBox = sender as TextBox;
                if (textBox == null)
                {
                    return;
                }

                // Boxes tagged with an AddressRange leave Enter unhandled. Any other box moves
                // focus to the element on its right and marks the key handled so it goes no
                // further.
                var addressRange = textBox.Tag as AddressRange;
                if (addressRange == null)
                {
                    textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Right));
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Each click flips the tooltip's state, so a second click closes the one the first click
        /// opened.
        /// </summary>
        private void ShowToolTip(object sender, RoutedEventArgs e)
        {
            var image = sender as FrameworkElement;
            if (image != null)
            {
                var tooltip = image.ToolTip as ToolTip;
                if (tooltip != null)
                {
                    tooltip.IsOpen = !tooltip.IsOpen;
                }
            }
        }

        private void HideToolTip(object sender, MouseEventArgs e)
        {
            var image = sender as FrameworkElement;
            if (image != null)
            {
                var tooltip = image.ToolTip as ToolTip;
                if (tooltip != null)
                {
                    tooltip.IsOpen = false;
                }
            }
        }

        private void Management_Checked(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            if (checkBox == null)
            {
                return;
            }

            var network = checkBox.Tag as Network;
            // When the Network's check returns true, the event is marked handled and the box is
            // set back to unchecked, so the role stays off. A false result leaves the check in
            // place. The Data and iSCSI handlers below follow the same pattern.
            if (network != null && network.ManagementDialogHandled(true))
            {
                e.Handled = true;
                checkBox.IsChecked = false;
            }
        }

        private void Data_Checked(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            if (checkBox == null)
            {
                return;
            }

            var network = checkBox.Tag as Network;
            if (network != null && network.DataDialogHandled(true))
            {
                e.Handled = true;
                checkBox.IsChecked = false;
            }
        }

        private void Iscsi_Checked(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            if (checkBox == null)
            {
                return;
            }

            var network = checkBox.Tag as Network;
            if (network != null && network.IscsiDialogHandled(true))
            {
                e.Handled = true;
                checkBox.IsChecked = false;
            }
        }
    }
}
