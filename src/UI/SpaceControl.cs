using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace DataONTAP.SystemSetup.UI
{
    /// <summary>
    /// A size entry: a number (SpaceCoefficient) and a unit; Value is their product in bytes.
    /// </summary>
    public class SpaceControl : UserControl
    {
        public delegate void ValueChangedHandler(object sender, EventArgs e);

        /// <summary>
        /// A size unit and the bytes it stands for.
        /// </summary>
        public class Unit
        {
            public Unit(string name, long bytes)
            {
                Name = name;
                Bytes = bytes;
            }

            public string Name { get; private set; }
            public long Bytes { get; private set; }

            public override string ToString()
            {
                return Name;
            }
        }

        public static readonly Unit MB = new Unit("MB", 1024L * 1024);
        public static readonly Unit GB = new Unit("GB", 1024L * 1024 * 1024);
        public static readonly Unit TB = new Unit("TB", 1024L * 1024 * 1024 * 1024);

        private readonly TextBox _numberBox;
        private readonly ComboBox _unitBox;

        public event ValueChangedHandler ValueChanged;

        public SpaceControl()
        {
            _numberBox = new TextBox { Width = 60, Dock = DockStyle.Left, TextAlign = HorizontalAlignment.Right };
            _unitBox = new ComboBox { Width = 45, Dock = DockStyle.Left, DropDownStyle = ComboBoxStyle.DropDownList };
            _unitBox.Items.AddRange(new object[] { MB, GB, TB });
            Controls.Add(_unitBox);
            Controls.Add(_numberBox);

            _numberBox.TextChanged += (sender, e) => OnValueChanged(e);
            _unitBox.SelectedIndexChanged += (sender, e) => OnValueChanged(e);
        }

        /// <summary>
        /// The number as typed; the validators read it to tell an empty or wrong entry.
        /// </summary>
        [Browsable(false)]
        public override string Text
        {
            get { return _numberBox.Text; }
            set { _numberBox.Text = value; }
        }

        /// <summary>
        /// The number entered; a text that is no number reads as 0.
        /// </summary>
        public double SpaceCoefficient
        {
            get
            {
                double number;
                return double.TryParse(_numberBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out number) ? number : 0;
            }
            set { _numberBox.Text = value.ToString(CultureInfo.CurrentCulture); }
        }

        [Browsable(false)]
        public Unit SelectedUnit
        {
            get { return (Unit)_unitBox.SelectedItem; }
            set { _unitBox.SelectedItem = value; }
        }

        /// <summary>
        /// The size in bytes; 0 while no unit is chosen.
        /// </summary>
        public long Value
        {
            get { return SelectedUnit == null ? 0 : (long)(SpaceCoefficient * SelectedUnit.Bytes); }
        }

        protected virtual void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }
    }
}
