using System.Net;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DataONTAP.SystemSetup.MVVM.Control
{
    /// <summary>
    /// A text box for an IP address. IPAddress binds two-way and holds the parsed address (null
    /// while the text is not an address); Text keeps the raw text as typed.
    /// </summary>
    public class IPTextBox : TextBox
    {
        public static readonly DependencyProperty IPAddressProperty =
            DependencyProperty.Register("IPAddress", typeof(IPAddress), typeof(IPTextBox),
                                        new FrameworkPropertyMetadata(null,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      IPAddressPropertyChanged, null, false,
                                                                      UpdateSourceTrigger.PropertyChanged));

        public IPAddress IPAddress
        {
            get { return (IPAddress)GetValue(IPAddressProperty); }
            set { SetValue(IPAddressProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);

            var parsed = Parse(Text);
            if (!Equals(parsed, IPAddress))
            {
                IPAddress = parsed;
            }
        }

        private static void IPAddressPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = (IPTextBox)d;
            var address = (IPAddress)e.NewValue;

            // The text is replaced only when it stands for another address; a text that is not
            // (yet) a whole address is kept while the address is null, so typing is not disturbed.
            var current = Parse(textBox.Text);
            if (Equals(current, address))
            {
                return;
            }
            textBox.Text = address == null ? string.Empty : address.ToString();
        }

        /// <summary>
        /// Only a complete address counts: IPAddress.TryParse also takes "10" or "10.1" as IPv4
        /// addresses, so an IPv4 text needs its four dotted parts.
        /// </summary>
        private static IPAddress Parse(string text)
        {
            IPAddress address;
            if (string.IsNullOrEmpty(text) || !IPAddress.TryParse(text, out address))
            {
                return null;
            }
            if (address.AddressFamily == AddressFamily.InterNetwork && text.Split('.').Length != 4)
            {
                return null;
            }
            return address;
        }
    }
}
