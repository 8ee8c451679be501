using System;
using System.Windows;

namespace DataONTAP.SystemSetup.MVVM.Framework
{
    public partial class MVVMServices
    {
        /// <summary>
        /// Creates a window of type T with the window view model as its DataContext and attaches
        /// the window event handlers that forward to it; they are detached again when the window
        /// has closed.
        /// </summary>
        public T Register<T>() where T : Window
        {
            var window = (T)Activator.CreateInstance(typeof(T));
            window.DataContext = _windowViewModel;

            window.Activated += OnWindowActivated;
            window.Deactivated += OnWindowDeactivated;
            window.Loaded += OnWindowLoaded;
            window.Unloaded += OnWindowUnloaded;
            window.Closed += OnWindowClosed;
            window.Closing += OnWindowClosing;
            window.PreviewKeyUp += OnWindowKeyPressed;
            window.Closed += sa<T>;

            return window;
        }
    }
}
