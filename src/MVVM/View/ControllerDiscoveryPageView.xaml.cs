/*
 * Defines an attached Offset property that can move a ScrollViewer horizontally from XAML, a
 * binding or an animation. ScrollViewer.HorizontalOffset itself is read-only, so a change to
 * Offset is forwarded to ScrollToHorizontalOffset.
 */
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using DataONTAP.SystemSetup.MVVM.Framework;
using DataONTAP.SystemSetup.MVVM.ViewModel;
using Application = System.Windows.Forms.Application;
using Button = System.Windows.Controls.Button;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using Point = System.Drawing.Point;
using UserControl = System.Windows.Controls.UserControl;

namespace DataONTAP.SystemSetup.MVVM.View
{
    /// <summary>
    /// Interaction logic for ControllerDiscoveryPageView.xaml
    /// </summary>
    public partial class ControllerDiscoveryPageView
    {
        public ControllerDiscoveryPageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to 0.0. WPF raises the change callback only when the value actually differs, so
        /// setting the same offset again does not scroll again.
        /// </summary>
        public static readonly DependencyProperty OffsetProperty =
            DependencyProperty.RegisterAttached("Offset",
                                                typeof(double),
                                                typeof(ControllerDiscoveryPageView),
                                                new UIPropertyMetadata(0.0, OnOffsetChanged));

        /// <summary>
        /// Returns the last value set on the attached property. It does not track later user
        /// scrolling, so it can differ from the viewer's real HorizontalOffset.
        /// </summary>
        public static double GetOffset(DependencyObject obj)
        {
            return (double)obj.GetValue(OffsetProperty);
        }

        public static void SetOffset(DependencyObject obj, double value)
        {
            obj.SetValue(OffsetProperty, value);
        }

        /// <summary>
        /// On any element other than a ScrollViewer the value is stored but has no effect.
        /// </summary>
        private static void OnOffsetChanged(DependencyObject d,
                                            DependencyPropertyChangedEventArgs e)
        {
            var scrollViewer = d as ScrollViewer;
            if (scrollViewer != null)
                scrollViewer.ScrollToHorizontalOffset((double)e.NewValue);
        }
    }
}
