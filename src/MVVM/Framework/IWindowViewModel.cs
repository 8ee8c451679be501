/*
 * Declares window lifecycle states and a view-model contract that exposes the current state, the
 * services object and settable handlers for window events.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace DataONTAP.SystemSetup.MVVM.Framework
{
    /// <summary>
    /// Each state except None matches one handler property below; key presses have a handler but no
    /// state.
    /// </summary>
    public enum WindowState
    {
        None,
        Activated,
        Deactivated,
        Loaded,
        Unloaded,
        Closing,
        Closed,
    }

    public interface IWindowViewModel
    {
        IMVVMServices MVVMServices { get; }
        WindowState WindowState { get; }

        EventHandler WindowActivated { get; set; }
        EventHandler WindowDeactivated { get; set; }
        EventHandler WindowLoaded { get; set; }
        EventHandler WindowUnloaded { get; set; }
        System.ComponentModel.CancelEventHandler WindowClosing { get; set; }
        EventHandler WindowClosed { get; set; }
        KeyEventHandler WindowKeyPressed { get; set; }
    }
}
