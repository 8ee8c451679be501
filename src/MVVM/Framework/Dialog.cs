using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DataONTAP.SystemSetup.MVVM.Framework
{
    /// <summary>
    /// The WPF window base of every dialog. It closes itself with the DialogResult that its
    /// DialogViewModelBase data context sets.
    /// </summary>
    public class Dialog : Window
    {
        public Dialog()
        {
            DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// The system warning icon as an image source.
        /// </summary>
        public ImageSource Warning
        {
            get { return GetSource(SystemIcons.Warning); }
        }

        /// <summary>
        /// The system exclamation icon as an image source.
        /// </summary>
        public ImageSource Exclamation
        {
            get { return GetSource(SystemIcons.Exclamation); }
        }

        /// <summary>
        /// Converts a Windows Forms icon to a WPF image source.
        /// </summary>
        public static ImageSource GetSource(Icon icon)
        {
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldViewModel = e.OldValue as DialogViewModelBase;
            if (oldViewModel != null)
            {
                oldViewModel.PropertyChanged -= OnViewModelPropertyChanged;
            }

            var newViewModel = e.NewValue as DialogViewModelBase;
            if (newViewModel != null)
            {
                newViewModel.PropertyChanged += OnViewModelPropertyChanged;
            }
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var viewModel = (DialogViewModelBase)sender;
            if (e.PropertyName != "DialogResult" || viewModel.DialogResult == null)
            {
                return;
            }

            if (ComponentDispatcher.IsThreadModal && IsVisible)
            {
                DialogResult = viewModel.DialogResult;
            }
            else
            {
                Close();
            }
        }
    }
}
