/*
 * Draws a grid of small square boxes, 6 rows by 24 columns, showing DiskCount boxes filled column
 * by column, and writes the number into the Count text element. The constructor creates all 144
 * Border boxes hidden; the DiskCount change handler collapses grid tracks and boxes beyond the
 * count, and the Color change handler repaints every box.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DataONTAP.SystemSetup.MVVM.Control
{
    public partial class DiskLayout : UserControl
    {
        public static readonly DependencyProperty DiskCountProperty =
            DependencyProperty.Register("DiskCount", typeof (int), typeof (DiskLayout), new UIPropertyMetadata(-1, DiskCountPropertyChanged));

        public static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register("Color", typeof(Brush), typeof(DiskLayout), new UIPropertyMetadata(Brushes.Navy, ColorPropertyChanged));

        public DiskLayout()
        {
            InitializeComponent();

            for (var row = 0; row < 6; row++)
            {
                for (var col = 0; col < 24; col++)
                {
                    var box = new Border()
                        {
                            BorderThickness = new Thickness(),
                            Background = Brushes.Navy,
                            Visibility = Visibility.Hidden,
                            Margin = new Thickness(1, 1, 1, 1),
                            Width = 6,
                            Height = 6,
                        };
                    Grid.SetColumn(box, col);
                    Grid.SetRow(box, row);
                    Grid.Children.Add(box);
                }
            }
        }

        public int DiskCount
        {
            get { return (int) GetValue(DiskCountProperty); }
            set { SetValue(DiskCountProperty, value); }
        }

        public Brush Color
        {
            get { return (Brush) GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        private static void DiskCountPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (Object.Equals(e.NewValue, e.OldValue)) return;
            var diskLayout = (DiskLayout)d;
            var count = (int) e.NewValue;

            diskLayout.Count.Text = count.ToString(CultureInfo.InvariantCulture);

            var c = 0;
            // Splits the count into full columns and a remainder: 14 gives cols 2 and c 2, so
            // columns 0 and 1 fill all six rows and column 2 shows rows 0 and 1.
            var cols = Math.DivRem(count, 6, out c);
            for (var i = 0; i < diskLayout.Grid.ColumnDefinitions.Count; i++)
            {
                // Columns up to and including cols keep auto width and the rest shrink to zero; a
                // count of zero or less shrinks every column.
                diskLayout.Grid.ColumnDefinitions[i].Width = (i <= cols && count>0) ? GridLength.Auto : new GridLength(0);
            }

            for (var i = 0; i < diskLayout.Grid.RowDefinitions.Count; i++)
            {
                // Once any full column exists all six rows are needed; with fewer than six disks
                // only the first c rows keep height, so 4 disks leave rows 0 to 3.
                diskLayout.Grid.RowDefinitions[i].Height = (cols>0 || i < c) ? GridLength.Auto : new GridLength(0);
            }

            // Cast requires every Grid child to be a Border, as the constructor builds them;
            // counts above 144 leave every box visible.
            foreach (var child in diskLayout.Grid.Children.Cast<Border>())
            {
                var row = Grid.GetRow(child);
                var col = Grid.GetColumn(child);
                child.Visibility = col > cols || (col == cols && row >= c) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        private static void ColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (Object.Equals(e.NewValue, e.OldValue)) return;
            var diskLayout = (DiskLayout) d;
            var brush = (Brush) e.NewValue;

            foreach (var child in diskLayout.Grid.Children.Cast<Border>())
            {
                child.Background = brush;
            }
        }
    }
}
