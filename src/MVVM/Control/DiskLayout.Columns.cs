using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace DataONTAP.SystemSetup.MVVM.Control
{
    /// <summary>
    /// Column sizing for tables of disk layouts (DisksLayoutsTable).
    /// </summary>
    public partial class DiskLayout
    {
        /// <summary>
        /// The disk role columns of a layout table.
        /// </summary>
        public enum ColumnName
        {
            Root,
            Spare,
            Parity,
            Data,
            SsdSpare,
            SsdParity,
            SsdData,
        }

        /// <summary>
        /// Width of a table column wide enough for the largest count of that role in the layouts,
        /// so the rows of separate tables line up: the count text plus one 8 unit column per
        /// started group of 6 disks (see DiskCountPropertyChanged).
        /// </summary>
        public static GridLength GetColumnWidth(ColumnName column, IEnumerable<ViewModel.Layout> layouts)
        {
            var max = layouts.Where(layout => layout.DiskLayout != null)
                             .Select(layout => GetCount(column, layout.DiskLayout))
                             .DefaultIfEmpty(0)
                             .Max();
            var diskColumns = max > 0 ? max / 6 + 1 : 0;
            var digits = max.ToString(CultureInfo.InvariantCulture).Length;
            return new GridLength(diskColumns * 8 + digits * 8 + 4);
        }

        private static int GetCount(ColumnName column, Service.ClusterMode.IClusterDiskLayout layout)
        {
            switch (column)
            {
                case ColumnName.Root:
                    return layout.RootCount;
                case ColumnName.Spare:
                    return layout.HddSpareCount;
                case ColumnName.Parity:
                    return layout.HddParityCount;
                case ColumnName.Data:
                    return layout.HddDataCount;
                case ColumnName.SsdSpare:
                    return layout.SsdSpareCount;
                case ColumnName.SsdParity:
                    return layout.SsdParityCount;
                default:
                    return layout.SsdDataCount;
            }
        }
    }
}
