/*
 * Opens and tracks WPF windows and dialogs for view models, and forwards window events to the
 * window's view model. The main window and the view model are static fields, so every instance
 * shares them and each later call replaces the earlier value. ShowWindow or InitWindow sets the
 * main window, which then owns dialogs and message boxes shown through ShowDialog and the
 * message-box helpers. The static ShowForm and ShowDialogOnForm work with Windows Forms instead,
 * and ShowDialogOnForm takes the last open form as owner. Each window event handler casts the
 * sender's DataContext to IWindowViewModel and calls the matching handler there if one is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Interop;
using DataONTAP.SystemSetup.MVVM.Control;
using ValidationError = System.Windows.Controls.ValidationError;
using MessageBox = DataONTAP.SystemSetup.MVVM.Control.MessageBox;

namespace DataONTAP.SystemSetup.MVVM.Framework
{
    public partial class MVVMServices : IMVVMServices
    {
        /// <summary>
        /// Writes the shared static view model, so constructing a later instance changes the value
        /// that close callbacks of windows opened through an earlier instance receive.
        /// </summary>
        public MVVMServices(IWindowViewModel windowViewModel)
        {
            _windowViewModel = windowViewModel;
        }

        #region Private methods
        /// <summary>
        /// Detaches the seven forwarding handlers below from the window.
        /// </summary>
        private void UnRegister(Window window)
        {
            window.Activated -= OnWindowActivated;
            window.Deactivated -= OnWindowDeactivated;
            window.Loaded -= OnWindowLoaded;
            window.Unloaded -= OnWindowUnloaded;
            window.Closed -= OnWindowClosed;
            window.Closing -= OnWindowClosing;
            window.PreviewKeyUp -= OnWindowKeyPressed;
        }
        #endregion

        #region Public methods

        public Window Window { get { return _window; } }

        /// <summary>
        /// Replaces the shared main window with the one from Register&lt;T&gt; and shows it
        /// modelessly, so the call returns at once. The onClosed callback receives the static view
        /// model as it stands when the window closes, not as it stood when this method ran.
        /// </summary>
        public void ShowWindow<T>(Action<object> onClosed = null)
            where T : Window
        {
           _window = (Window)Register<T>();

            if (onClosed != null)
                  _window.Closed += (s, e) => onClosed(_windowViewModel);

            // Lets a WPF window opened modelessly from Windows Forms receive keyboard messages
            // correctly.
            ElementHost.EnableModelessKeyboardInterop(_window);
              _window.Show();
        }

        /// <summary>
        /// Does the same setup as ShowWindow without showing the window, so the caller can
        /// configure the typed window first and show it itself.
        /// </summary>
        public T InitWindow<T>(Action<object> onClosed = null)
            where T : Window
        {
            _window = (Window) Register<T>();

            if (onClosed != null)
                _window.Closed += (s, e) => onClosed(_windowViewModel);

            ElementHost.EnableModelessKeyboardInterop(_window);

            return (T) (object) _window;
        }

        /// <summary>
        /// Explicit interface member that forwards to the static overload, which uses the shared
        /// main window as owner.
        /// </summary>
        bool IMVVMServices.ShowMessageBox(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return ShowMessageBox(messageBoxText, caption, button, icon);
        }

        /// <summary>
        /// Creates the view with its parameterless constructor, binds it to the view model and
        /// stores it in the shared dictionary keyed by view type. Dictionary.Add throws
        /// ArgumentException if a view of the same type was already added, even through another
        /// instance.
        /// </summary>
        public void AddView<T>(ViewModelBase viewModel) where T : FrameworkElement
        {
            var view = (FrameworkElement) Activator.CreateInstance(typeof (T));
            view.DataContext = viewModel;

            _views.Add(typeof(T), view);
        }

        /// <summary>
        /// Shows the errors in a modal ValidationErrorsDialog owned by the main window, and returns
        /// true only when that dialog closes with DialogResult true.
        /// </summary>
        public bool ShowValidationErrors(List<string> errors, string message = "")
        {
            var validationErrorsViewModle = new ValidationErrorsViewModel(errors, message);
            return ShowDialog<ValidationErrorsDialog>(validationErrorsViewModle);
        }

        public bool ShowDialog<T>(DialogViewModelBase viewModel, Action<object> onClosed = null)
            where T : Dialog
        {
            // T needs a public parameterless constructor, or Activator.CreateInstance throws.
            var window = (Window)Activator.CreateInstance(typeof(T));
            // The shared main window becomes the owner, which CenterOwner on the next lines uses
            // to place the dialog.
            window.Owner = _window;
            window.DataContext = viewModel;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            if (onClosed != null)
                window.Closed += (s, e) => onClosed(viewModel);

            // ShowDialog blocks until the dialog closes. A null result, which means the dialog
            // closed without setting DialogResult, counts as false, just as false does.
            return window.ShowDialog() == true;
        }

        public static System.Windows.Forms.DialogResult ShowForm<T>(System.Windows.Forms.Control owner)
            where T : System.Windows.Forms.Form
        {
            var form = (System.Windows.Forms.Form) Activator.CreateInstance(typeof (T));
            // The owner goes through an as-cast to UserControl, so an owner of any other control
            // type reaches ShowDialog as null.
            return form.ShowDialog(owner as System.Windows.Forms.UserControl);
        }

        public static bool ShowDialogOnForm<T>(DialogViewModelBase viewModel, Action<object> onClosed = null)
                where T : System.Windows.Window
        {
            var window = (Window)Activator.CreateInstance(typeof(T));
            // Takes the most recently opened form listed in Application.OpenForms as the parent.
            var rootForm = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault();

            if (rootForm != null)
            {
                // WindowInteropHelper sets the native owner handle. This is how a WPF window gets
                // a Windows Forms form as owner, because Window.Owner only accepts a WPF Window.
                var windowInteropHelper = new WindowInteropHelper(window) { Owner = rootForm.Handle };
            }
            else
            {
                window.Owner = null;
            }

            window.DataContext= viewModel;

            if (onClosed != null)
                window.Closed += (s, e) => onClosed(viewModel);

            return window.ShowDialog() == true;
        }


        /// <summary>
        /// Builds a message box owned by the main window without showing it, so the caller can
        /// adjust it before calling ShowDialog.
        /// </summary>
        public static MessageBox GetMessageBox(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return new MessageBox(messageBoxText, caption, button, icon)
            {
                Owner = _window
            };
        }
        public static bool ShowMessageBox(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            var msgBox = new MessageBox(messageBoxText, caption, button, icon)
                             {
                                 Owner = _window
                             };

            return msgBox.ShowDialog() == true;
        }

        /// <summary>
        /// Same as the overload above, but the given window owns the box, for a box raised from a
        /// dialog rather than from the main window.
        /// </summary>
        public static bool ShowMessageBox(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, Window dialogParent)
        {
            var msgBox = new MessageBox(messageBoxText, caption, button, icon)
            {
                Owner = dialogParent
            };

            return msgBox.ShowDialog() == true;
        }

        #endregion

        #region Window Events

        /// <summary>
        /// Requires the sender's DataContext to be a non-null IWindowViewModel. Any other type
        /// throws InvalidCastException, and null throws NullReferenceException. The handlers below
        /// follow the same pattern.
        /// </summary>
        private static void OnWindowActivated(object sender, EventArgs e)
        {
            var window = (Window) sender;
            var viewModel = (IWindowViewModel) window.DataContext;
            if (viewModel.WindowActivated != null)
                viewModel.WindowActivated(sender, e);
        }

        private static void OnWindowDeactivated(object sender, EventArgs e)
        {
            var window = (Window) sender;
            var viewModel = (IWindowViewModel) window.DataContext;
            if (viewModel.WindowDeactivated != null)
                viewModel.WindowDeactivated(sender, e);
        }

        private static void OnWindowLoaded(object sender, EventArgs e)
        {
            var window = (Window) sender;
            var viewModel = (IWindowViewModel) window.DataContext;
            if (viewModel.WindowLoaded != null)
                viewModel.WindowLoaded(sender, e);
        }

        private static void OnWindowUnloaded(object sender, EventArgs e)
        {
            var window = (Window) sender;
            var viewModel = (IWindowViewModel) window.DataContext;
            if (viewModel.WindowUnloaded != null)
                viewModel.WindowUnloaded(sender, e);
        }

        private static void OnWindowClosed(object sender, EventArgs e)
        {
            var window = (Window) sender;
            var viewModel = (IWindowViewModel) window.DataContext;
            if (viewModel.WindowClosed != null)
                viewModel.WindowClosed(sender, e);
        }

        /// <summary>
        /// The view model receives the same CancelEventArgs, so setting Cancel there keeps the
        /// window open.
        /// </summary>
        private static void OnWindowClosing(object sender, CancelEventArgs e)
        {
            var window = (Window) sender;
            var viewModel = (IWindowViewModel) window.DataContext;
            if (viewModel.WindowClosing != null)
                viewModel.WindowClosing(sender, e);
        }

        /// <summary>
        /// Wired to PreviewKeyUp, so it fires on key release before the focused element handles the
        /// event.
        /// </summary>
        private static void OnWindowKeyPressed(object sender, KeyEventArgs e)
        {
            var window = (Window) sender;
            var viewModel = (IWindowViewModel) window.DataContext;
            if (viewModel.WindowKeyPressed != null)
                viewModel.WindowKeyPressed(sender, e);
        }

        private void sa<T>(object s, EventArgs e)
            where T : Window
        {
            UnRegister(_window);

        }

        #endregion

        #region Fields

        /// <summary>
        /// Views keyed by their type; the field is static, so all instances share it.
        /// </summary>
        private static readonly Dictionary<object, FrameworkElement> _views = new Dictionary<object, FrameworkElement>();
        /// <summary>
        /// The main window, set by ShowWindow and InitWindow and read as the owner by ShowDialog
        /// and the message-box helpers.
        /// </summary>
        private static Window _window;

        private static IWindowViewModel _windowViewModel;


        #endregion
    }
    
}
