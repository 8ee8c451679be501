/*
 * Wraps delegates as WPF commands. The generic form casts the command parameter to T before
 * calling its delegates. Neither class raises CanExecuteChanged itself. Handlers are passed to
 * CommandManager.RequerySuggested, so CanExecute is asked again only when WPF raises that event,
 * for example after input or CommandManager.InvalidateRequerySuggested.
 */
using System;
using System.Windows.Input;

namespace DataONTAP.SystemSetup.MVVM.Framework
{
    /// <summary>
    /// A command that runs a delegate; CanExecute asks the optional predicate.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public RelayCommand(Action execute, Func<bool> canExecute = null)
        {
            // The action is required, while the predicate may be null, in which case the command
            // can always execute.
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // With no predicate the command can always execute.
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }

    /// <summary>
    /// A command that runs a delegate taking the command parameter.
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Predicate<T> _canExecute;

        public RelayCommand(Action<T> execute, Predicate<T> canExecute = null)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // The parameter must be of type T. A parameter of another type throws
            // InvalidCastException, and null passes only when T is a reference or nullable type.
            return _canExecute == null || _canExecute((T)parameter);
        }

        public void Execute(object parameter)
        {
            // Uses the same cast as CanExecute, so both calls accept the same parameters.
            _execute((T)parameter);
        }
    }
}
