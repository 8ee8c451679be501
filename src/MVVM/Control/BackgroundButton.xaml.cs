/*
 * Adds two attached properties, ProgressText and ShowProgress, to a XAML-defined Button subclass,
 * each with a static getter and setter so markup can set them on any DependencyObject.
 */
using System.Windows;
using System.Windows.Controls;

namespace DataONTAP.SystemSetup.MVVM.Control
{
    public partial class BackgroundButton : Button
    {
        public static readonly DependencyProperty ProgressTextProperty =
            DependencyProperty.RegisterAttached("ProgressText", typeof (string), typeof (BackgroundButton));

        public static readonly DependencyProperty ShowProgressProperty =
            DependencyProperty.RegisterAttached("ShowProgress", typeof (bool), typeof (BackgroundButton));

        public BackgroundButton()
        {
            InitializeComponent();
        }

        public static string GetProgressText(DependencyObject obj)
        {
            return (string) obj.GetValue(ProgressTextProperty);
        }

        public static void SetProgressText(DependencyObject obj, string value)
        {
            obj.SetValue(ProgressTextProperty, value);
        }

        public static bool GetShowProgress(DependencyObject obj)
        {
            // Neither registration supplies metadata, so an unset ShowProgress reads as false and
            // an unset ProgressText as null.
            return (bool) obj.GetValue(ShowProgressProperty);
        }

        public static void SetShowProgress(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowProgressProperty, value);
        }
    }
}
