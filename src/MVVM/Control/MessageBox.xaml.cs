/*
 * Builds a modal message dialog from a message, title, button set and image. The image picks a
 * system icon; other values show none. The button set picks one of two XAML button panels and
 * wires their clicks to DialogResult: true for OK or Yes, false for Cancel or No. The Message
 * property reads back the text shown.
 */
using System.Drawing;
using System.Windows;
using DataONTAP.SystemSetup.MVVM.Framework;
using DataONTAP.SystemSetup.Properties;

namespace DataONTAP.SystemSetup.MVVM.Control
{
    /// <summary>
    /// Interaction logic for MessageBox.xaml
    /// </summary>
    public partial class MessageBox : Dialog
    {
        public MessageBox(string message, string title, MessageBoxButton buttons, MessageBoxImage image)
        {
            InitializeComponent();

            // MessageBoxImage aliases share values: Hand equals Error and Stop, Exclamation equals
            // Warning, and Asterisk equals Information. So passing MessageBoxImage.Error still
            // takes the first case.
            switch (image)
            {
                case MessageBoxImage.Hand:
                    icon.Source = GetSource(SystemIcons.Error);
                    break;
                case MessageBoxImage.Exclamation:
                    icon.Source = GetSource(SystemIcons.Warning);
                    break;
                case MessageBoxImage.Asterisk:
                    icon.Source = GetSource(SystemIcons.Information);
                    break;
                case MessageBoxImage.Question:
                    icon.Source = GetSource(SystemIcons.Question);
                    break;
                default:
                    icon.Source = null;
                    break;
            }

            // Only OK, OKCancel and YesNo are handled. Setting DialogResult in the handlers closes
            // the window when it was shown with ShowDialog.
            switch (buttons)
            {
                case MessageBoxButton.OK:
                    PanelOk.Visibility       = Visibility.Visible;
                    PanelOkCancel.Visibility = Visibility.Collapsed;
                    Button2Ok.Click += (sender, e) => DialogResult = true;
                    break;
                case MessageBoxButton.OKCancel:
                    PanelOk.Visibility       = Visibility.Collapsed;
                    PanelOkCancel.Visibility = Visibility.Visible;
                    Button1Ok.Click     += (sender, e) => DialogResult = true;
                    Button1Cancel.Click += (sender, e) => DialogResult = false;
                    break;
                case MessageBoxButton.YesNo:
                    PanelOk.Visibility       = Visibility.Collapsed;
                    PanelOkCancel.Visibility = Visibility.Visible;
                    Button1Ok.Click     += (sender, e) => DialogResult = true;
                    Button1Cancel.Click += (sender, e) => DialogResult = false;
                    // YesNo reuses the OK/Cancel panel and only relabels it, so Yes yields true
                    // and No yields false, just as OK and Cancel do.
                    Button1Ok.Content     = "Yes";
                    Button1Cancel.Content = "No";
                    break;
            }

            text.Text = message;
            Title     = title;
        }
        public string Message
        {
            get { return text.Text; }
        }
    }
}
