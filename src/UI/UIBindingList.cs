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
                // Posts rather than sends, so the background caller does not wait for the UI
                // thread.
                Program.UIContext.Post(ignore => base.OnListChanged(e), null);
                return;
            }
            base.OnListChanged(e);
        }
    }
}
