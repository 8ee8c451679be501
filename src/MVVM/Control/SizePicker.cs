/*
 * Keeps a byte count in step with a number text box and a unit combo box, in both directions.
 * Edits in either control go through UpdateSize, which computes Size from them. A Size set from
 * outside goes through SizePropertyChanged, which rewrites both controls. The shared _updating
 * flag is raised by whichever side is writing, so the other side's handler returns at once instead
 * of echoing the change back.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DataONTAP.SystemSetup.MVVM.Control
{
    /// <summary>
    /// Picks a size in bytes as a number and a unit (MB, GB, TB). Size binds two-way.
    /// </summary>
    public class SizePicker : UserControl
    {
        private static readonly string[] Units = { "MB", "GB", "TB" };
        /// <summary>
        /// Factors[i] is the byte count of Units[i], so the two arrays must keep the same order and
        /// length; e.g. index 1 is GB = 1073741824 bytes.
        /// </summary>
        private static readonly long[] Factors = { 1L << 20, 1L << 30, 1L << 40 };

        public static readonly DependencyProperty SizeProperty =
            DependencyProperty.Register("Size", typeof(long), typeof(SizePicker),
                                        new FrameworkPropertyMetadata(0L,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      SizePropertyChanged, null, false,
                                                                      UpdateSourceTrigger.PropertyChanged));

        private readonly TextBox _number;
        private readonly ComboBox _unit;
        /// <summary>
        /// True only while UpdateSize or SizePropertyChanged is writing, so that a change made by
        /// one side is not handled again by the other.
        /// </summary>
        private bool _updating;

        public SizePicker()
        {
            _number = new TextBox { MinWidth = 60 };
            // The picker starts on GB (index 1) with an empty number, which stands for Size 0.
            _unit = new ComboBox { ItemsSource = Units, SelectedIndex = 1 };
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(_number);
            panel.Children.Add(_unit);
            Content = panel;

            // Every keystroke and unit change recomputes Size. With
            // UpdateSourceTrigger.PropertyChanged, the bound source therefore follows the typing
            // directly.
            _number.TextChanged += (sender, e) => UpdateSize();
            _unit.SelectionChanged += (sender, e) => UpdateSize();
        }

        public long Size
        {
            get { return (long)GetValue(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }

        /// <summary>
        /// The entered number times the chosen unit; text that is not a number gives 0.
        /// </summary>
        private void UpdateSize()
        {
            if (_updating)
            {
                return;
            }
            double number;
            // SelectedIndex is -1 when nothing is selected; clamping it to 0 reads that as MB
            // instead of indexing outside Factors.
            var index = Math.Max(_unit.SelectedIndex, 0);
            // Parsed in the current culture, the same culture SizePropertyChanged writes in. For
            // example, "1.5" with GB gives 1.5 * 1073741824 = 1610612736, and the cast to long
            // drops any fraction of a byte.
            var size = double.TryParse(_number.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out number)
                           ? (long)(number * Factors[index])
                           : 0;
            // Stops SizePropertyChanged from rewriting the text while the user types; otherwise
            // 2048 MB would turn into 2 GB under the cursor.
            _updating = true;
            try
            {
                Size = size;
            }
            finally
            {
                _updating = false;
            }
        }

        /// <summary>
        /// Shows the size in the largest unit that gives a whole number, e.g. 2 GB rather than
        /// 2048 MB.
        /// </summary>
        private static void SizePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (SizePicker)d;
            if (picker._updating)
            {
                return;
            }
            var size = (long)e.NewValue;
            var index = 0;
            // Searches from TB down and takes the first unit that divides the size exactly. For
            // example, 3221225472 gives GB and "3". A size below 1 MB, not a whole number of MB,
            // or negative stays on MB and shows a fraction.
            for (var i = Factors.Length - 1; i >= 0; i--)
            {
                if (size >= Factors[i] && size % Factors[i] == 0)
                {
                    index = i;
                    break;
                }
            }
            // Setting SelectedIndex and Text raises SelectionChanged and TextChanged. Without the
            // flag, UpdateSize would recompute Size from the new unit and the old number.
            picker._updating = true;
            try
            {
                // For 0, the current unit is kept and the text is cleared, which UpdateSize reads
                // back as 0.
                picker._unit.SelectedIndex = size == 0 ? picker._unit.SelectedIndex : index;
                picker._number.Text = size == 0 ? string.Empty : ((double)size / Factors[index]).ToString(CultureInfo.CurrentCulture);
            }
            finally
            {
                picker._updating = false;
            }
        }
    }
}
