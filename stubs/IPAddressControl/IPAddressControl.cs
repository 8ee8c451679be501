// Stands in for IPAddressControlLib (a third-party WinForms IP address control that can't be had): four
// number fields, one for each byte of an IPv4 address, with dots between them.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace IPAddressControlLib
{
    public class FieldChangedEventArgs : EventArgs
    {
        public FieldChangedEventArgs(int fieldIndex, string text)
        {
            FieldIndex = fieldIndex;
            Text = text;
        }

        /// <summary>0 for the first (leftmost) field.</summary>
        public int FieldIndex { get; private set; }

        public string Text { get; private set; }
    }

    public class IPAddressControl : UserControl
    {
        public const int FieldCount = 4;

        private readonly TextBox[] _fields = new TextBox[FieldCount];
        private readonly Label[] _dots = new Label[FieldCount - 1];
        private bool _autoHeight = true;
        private bool _readOnly;

        /// <summary>Raised when the text of a field changes.</summary>
        public event EventHandler<FieldChangedEventArgs> FieldChangedEvent;

        public IPAddressControl()
        {
            BackColor = SystemColors.Window;
            for (int i = 0; i < FieldCount; i++)
            {
                var field = new TextBox
                {
                    BorderStyle = BorderStyle.None,
                    MaxLength = 3,
                    TextAlign = HorizontalAlignment.Center,
                    Tag = i
                };
                field.KeyPress += Field_KeyPress;
                field.TextChanged += Field_TextChanged;
                _fields[i] = field;
                Controls.Add(field);
                if (i < FieldCount - 1)
                {
                    _dots[i] = new Label { Text = ".", AutoSize = false, TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.Transparent };
                    Controls.Add(_dots[i]);
                }
            }
            LayoutFields();
        }

        /// <summary>Whether Tab moves from field to field instead of leaving the control.</summary>
        public bool AllowInternalTab { get; set; }

        /// <summary>Whether the control's height follows its font.</summary>
        public bool AutoHeight
        {
            get { return _autoHeight; }
            set
            {
                _autoHeight = value;
                LayoutFields();
            }
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                _readOnly = value;
                foreach (var box in _fields)
                {
                    box.ReadOnly = value;
                }
            }
        }

        /// <summary>True when at least one field is empty.</summary>
        public bool AnyBlank
        {
            get { return _fields.Any(f => f.Text.Length == 0); }
        }

        /// <summary>The fields joined by dots ("10.0.0.1", or "..." when all are empty).</summary>
        public override string Text
        {
            get { return string.Join(".", _fields.Select(f => f.Text).ToArray()); }
            set
            {
                var parts = (value ?? string.Empty).Split('.');
                for (int i = 0; i < FieldCount; i++)
                {
                    _fields[i].Text = i < parts.Length ? Clamp(parts[i].Trim()) : string.Empty;
                }
            }
        }

        /// <summary>The four bytes of the address; an empty field counts as 0.</summary>
        public byte[] GetAddressBytes()
        {
            return _fields.Select(f => f.Text.Length == 0 ? (byte)0 : byte.Parse(f.Text)).ToArray();
        }

        public void SetAddressBytes(byte[] bytes)
        {
            for (int i = 0; i < FieldCount; i++)
            {
                _fields[i].Text = i < bytes.Length ? bytes[i].ToString() : string.Empty;
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            BackColor = Enabled ? SystemColors.Window : SystemColors.Control;
            foreach (var field in _fields)
            {
                field.BackColor = BackColor;
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            LayoutFields();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            LayoutFields();
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (AllowInternalTab && (keyData == Keys.Tab || keyData == (Keys.Tab | Keys.Shift)))
            {
                int current = Array.FindIndex(_fields, f => f.Focused);
                int next = current + ((keyData & Keys.Shift) == Keys.Shift ? -1 : 1);
                if (current >= 0 && next >= 0 && next < FieldCount)
                {
                    _fields[next].Focus();
                    _fields[next].SelectAll();
                    return true;
                }
            }
            return base.ProcessDialogKey(keyData);
        }

        private void Field_KeyPress(object sender, KeyPressEventArgs e)
        {
            var field = (TextBox)sender;
            int index = (int)field.Tag;
            if (e.KeyChar == '.')
            {
                // A dot moves on to the next field.
                e.Handled = true;
                if (field.Text.Length > 0 && index < FieldCount - 1)
                {
                    _fields[index + 1].Focus();
                    _fields[index + 1].SelectAll();
                }
            }
            else if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void Field_TextChanged(object sender, EventArgs e)
        {
            var field = (TextBox)sender;
            int index = (int)field.Tag;
            var text = Clamp(field.Text);
            if (text != field.Text)
            {
                // Setting the text raises this handler again with the clamped value.
                field.Text = text;
                field.SelectionStart = text.Length;
                return;
            }
            if (FieldChangedEvent != null)
            {
                FieldChangedEvent(this, new FieldChangedEventArgs(index, text));
            }
            if (text.Length == 3 && field.Focused && index < FieldCount - 1)
            {
                _fields[index + 1].Focus();
                _fields[index + 1].SelectAll();
            }
            OnTextChanged(EventArgs.Empty);
        }

        /// <summary>Digits only, at most 255.</summary>
        private static string Clamp(string text)
        {
            var digits = new string(text.Where(char.IsDigit).ToArray());
            if (digits.Length == 0)
            {
                return string.Empty;
            }
            int value = int.Parse(digits.Length > 3 ? digits.Substring(0, 3) : digits);
            return Math.Min(value, 255).ToString();
        }

        private void LayoutFields()
        {
            if (_fields[FieldCount - 1] == null)
            {
                return;
            }
            int textHeight = _fields[0].PreferredHeight;
            if (_autoHeight)
            {
                int height = textHeight + (Height - ClientSize.Height) + 2;
                if (Height != height)
                {
                    Height = height;
                }
            }
            int dotWidth = TextRenderer.MeasureText(".", Font).Width;
            int fieldWidth = Math.Max(1, (ClientSize.Width - dotWidth * (FieldCount - 1)) / FieldCount);
            int top = Math.Max(0, (ClientSize.Height - textHeight) / 2);
            int x = 0;
            for (int i = 0; i < FieldCount; i++)
            {
                _fields[i].SetBounds(x, top, fieldWidth, textHeight);
                x += fieldWidth;
                if (i < FieldCount - 1)
                {
                    _dots[i].SetBounds(x, top, dotWidth, textHeight);
                    x += dotWidth;
                }
            }
        }
    }
}
