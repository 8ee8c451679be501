/*
 * Shows a progress Dialog whose title bar has no system menu. Once the window has loaded, its
 * Win32 window style is read and written back with WS_SYSMENU cleared. This also hides the close
 * button and the window icon.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using DataONTAP.SystemSetup.MVVM.Framework;

namespace DataONTAP.SystemSetup.MVVM.View
{
    /// <summary>
    /// Interaction logic for ProgressDialog.xaml
    /// </summary>
    public partial class ProgressDialog : Dialog
    {
        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x80000;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);


        public ProgressDialog()
        {
            InitializeComponent();

            // The native handle exists only after the window source is created, so the style
            // change waits for Loaded rather than running in the constructor.
            Loaded += ProgressDialog_Loaded;
        }

        private void ProgressDialog_Loaded(object sender, RoutedEventArgs e)
        {
            var hwnd = new WindowInteropHelper(this).Handle;
            // Reads the current style and clears only the WS_SYSMENU bit, keeping every other
            // style bit as it was.
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
        }
    }
}
