using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DataONTAP.SystemSetup.MVVM.Framework
{
    public interface IMVVMServices 
    {
        // Displays a list of validation errors in a message box
        bool ShowValidationErrors(List<string> errors, string message = "");

        // Displays a dialog box with a specified data view models attached
        // For example call: ShowDialog<Dialog.MessageBox>( viewModel );
        // Where the 'MessageBox' dialog has a codebehind with a 'DataContext' object associated
        // When using this method, it is important that the codebehind contain a DataContext object
        bool ShowDialog<T>(DialogViewModelBase viewModel, Action<object> onClosed = null) where T : Dialog;

        // Displays a message box
        bool ShowMessageBox(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon);

        // Adds a user control to the main canvas thats associated with a view model
        // For example: AddView<ControlUI>( viewModel );
        // If the view model associated with this 'control' has a codebehind where the 'DataContext' is set,
        // the app will set the DataContext of the view model automatically
        // Otherwise the view model must set the DataContext inherently
        void AddView<T>(ViewModelBase viewModel) where T : FrameworkElement;

        // Displays a window
        void ShowWindow<T>(Action<object> onClosed = null) where T : Window;
        /// <summary>
        /// Creates and returns a window of type T without showing it.
        /// </summary>
        T Register<T>() where T : Window;

        /// <summary>
        /// The main application window these services act on.
        /// </summary>
        Window Window { get; }       
    }
}
