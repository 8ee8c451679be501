/*
 * Keeps a bindable list of data interfaces ordered connected first, then by falling speed, then by
 * ordinal name. Entries are updated in place by name. Names outside the service's data-interface
 * set are ignored, and unchanged items cause no list change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataONTAP.SystemSetup.Service;

namespace DataONTAP.SystemSetup.UI
{
    public class NetworkInterfaceViewList : UIBindingList<SimpleInterface>, INetworkInterfaceViewList
    {
        public void UpdateOrAdd(SimpleInterface iface)
        {
            if (!Service.SevenMode.NetApi.DataInterfaceNames.Contains(iface.Name))
            {
                return;
            }

            var existing = this.FirstOrDefault(i => i.Name == iface.Name);
            // An equal item returns early, so bound views get no remove or insert notices when
            // nothing changed.
            if (iface.Equals(existing))
            {
                return;
            }
            if (existing != null)
            {
                Remove(existing);
            }

            // Inserts before the first item the new one ranks ahead of or ties with. For example,
            // an Up 100 Mbps e0d goes into Up 1000 e0a, Up 100 e0b, down e0c at index 2.
            for (int index = 0; index < Count; index++)
            {
                var statusComparison = iface.Up.CompareTo(this[index].Up);
                var speedComparison = iface.SpeedMbps.CompareTo(this[index].SpeedMbps);
                var nameComparison = string.Compare(iface.Name, this[index].Name, StringComparison.Ordinal);
                if (statusComparison > 0  // connected before disconnected
                 || (statusComparison == 0
                     && (speedComparison > 0 // faster before slower
                      || speedComparison == 0 && nameComparison <= 0))) // ordinal name order
                {
                    Insert(index, iface);
                    return;
                }
            }
            Add(iface);
        }

        public void UpdateOrAdd(IEnumerable<SimpleInterface> interfaces)
        {
            if (interfaces == null)
            {
                return;
            }
            foreach (var i in interfaces)
            {
                UpdateOrAdd(i);
            }
        }
    }
}
