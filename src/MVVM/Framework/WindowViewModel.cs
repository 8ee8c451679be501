/*
 * Tracks a window's lifecycle for a view model: the constructor adds a handler to each lifecycle
 * delegate that records the matching WindowState, and it builds a services object around this
 * instance. Whoever invokes the delegates drives the state. The key delegate gets no handler here.
 */
namespace DataONTAP.SystemSetup.MVVM.Framework
{
    using System.ComponentModel;
    using System.Windows;

    /// <summary>
    /// Class WindowViewModel.
    /// </summary>
    public class WindowViewModel : ViewModelBase, IWindowViewModel
    {
       
        /// <summary>
        /// Created once in the constructor with this instance and never replaced.
        /// </summary>
        private readonly MVVMServices _services;

        public WindowViewModel()
        {
            WindowViewModel = this;
            this._services = new MVVMServices(this);

            // These are settable delegate properties, not events, so assigning one with = instead
            // of += drops the state-recording handler added here.
            this.WindowActivated += (sender, args) => this.WindowState = Framework.WindowState.Activated;
            this.WindowDeactivated += (sender, args) => this.WindowState = Framework.WindowState.Deactivated;
            this.WindowLoaded += (sender, args) => this.WindowState = Framework.WindowState.Loaded;
            this.WindowUnloaded += (sender, args) => this.WindowState = Framework.WindowState.Unloaded;
            this.WindowClosing += (sender, args) => this.WindowState = Framework.WindowState.Closing;
            this.WindowClosed += (sender, args) => this.WindowState = Framework.WindowState.Closed;
        }

        public virtual IMVVMServices MVVMServices { get { return this._services; } }

        public WindowState WindowState { get; protected set; }

        public System.EventHandler WindowActivated { get; set; }
        public System.EventHandler WindowDeactivated { get; set; }
        public System.EventHandler WindowLoaded { get; set; }
        public System.EventHandler WindowUnloaded { get; set; }
        public CancelEventHandler WindowClosing { get; set; }
        public System.EventHandler WindowClosed { get; set; }
        public System.Windows.Input.KeyEventHandler WindowKeyPressed { get; set; }        
    }
}
