using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace DataONTAP.SystemSetup.MVVM.Framework
{
    /// <summary>
    /// Base of every view model: property-change notification and access to the dispatcher of the
    /// thread that created it.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        private readonly Dispatcher _dispatcher;

        public ViewModelBase()
        {
            _dispatcher = Dispatcher.CurrentDispatcher;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The window view model this view model belongs to.
        /// </summary>
        public IWindowViewModel WindowViewModel { get; set; }

        /// <summary>
        /// The dispatcher of the thread that created the view model.
        /// </summary>
        public Dispatcher Dispatcher
        {
            get { return _dispatcher; }
        }

        /// <summary>
        /// Sets the field and raises PropertyChanged when the value differs; returns whether it changed.
        /// </summary>
        protected bool ChangeProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value))
            {
                return false;
            }

            field = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected bool ChangeProperty<T>(ref T field, T value, Expression<Func<T>> property)
        {
            return ChangeProperty(ref field, value, GetPropertyName(property));
        }

        public void RaisePropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            RaisePropertyChanged(GetPropertyName(property));
        }

        /// <summary>
        /// Processes the pending dispatcher work of the current thread, so bindings update before
        /// the caller continues.
        /// </summary>
        public void DoEvents()
        {
            var frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                new DispatcherOperationCallback(f =>
                {
                    ((DispatcherFrame)f).Continue = false;
                    return null;
                }), frame);
            Dispatcher.PushFrame(frame);
        }

        /// <summary>
        /// Runs the action at once on the view model's thread, or marshals it there.
        /// </summary>
        public void CheckAccessExecute(Action action)
        {
            if (_dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                _dispatcher.Invoke(action);
            }
        }

        private static string GetPropertyName<T>(Expression<Func<T>> property)
        {
            var body = property.Body as MemberExpression;
            if (body == null && property.Body is UnaryExpression)
            {
                body = ((UnaryExpression)property.Body).Operand as MemberExpression;
            }
            return body.Member.Name;
        }
    }
}
