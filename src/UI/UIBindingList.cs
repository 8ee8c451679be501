using System.ComponentModel;
using System.Threading;
using System.Windows;
using DataONTAP.SystemSetup.Service;
using log4net;
using log4net.Config;

namespace DataONTAP.SystemSetup.UI
{
    /// <summary>
    /// Binding lists raise ListChanged to UI controls, which must be touched only on the UI thread.
    /// </summary>
    public class UIBindingList<T> : BindingList<T>
    {
        protected override void OnListChanged(ListChangedEventArgs e)
        {
            var context = SynchronizationContext.Current;
            if (Program.UIContext != null && context != Program.UIContext)
            {
                // Sends rather than posts, so the UI thread handles each change before the
                // background caller changes the list again.
                Program.UIContext.Send(ignore => base.OnListChanged(e), null);
                return;
            }
            base.OnListChanged(e);
        }
    }
}
