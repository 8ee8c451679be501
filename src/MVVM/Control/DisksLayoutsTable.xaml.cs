/*
 * Code-behind for a disk layout table. Each time the control is resized, it sets several grid
 * column widths from the layouts of the bound PoolOption by calling DiskLayout.GetColumnWidth for
 * each category.
 */
using System.Windows;
using System.Windows.Controls;
using DataONTAP.SystemSetup.MVVM.ViewModel;

namespace DataONTAP.SystemSetup.MVVM.Control
{
   public partial class DisksLayoutsTable
   {
      public DisksLayoutsTable()
      {
         InitializeComponent();

         // Widths are recalculated only when the control's size changes.
         SizeChanged += DisksLayoutsTable_SizeChanged;
      }

      private void DisksLayoutsTable_SizeChanged(object sender, SizeChangedEventArgs e)
      {
         var poolOption = DataContext as PoolOption;

         // When the DataContext is not a PoolOption, for example before binding, the column widths
         // are left as they are.
         if (poolOption != null)
         {
            // These column indices must match the grid layout in XAML. Columns 1 to 4 hold the
            // regular disk categories and 6 to 8 the SSD ones. Columns 0 and 5 are never set here.
            MainGrid.ColumnDefinitions[1].Width = DiskLayout.GetColumnWidth(DiskLayout.ColumnName.Root, poolOption.Layouts);
            MainGrid.ColumnDefinitions[2].Width = DiskLayout.GetColumnWidth(DiskLayout.ColumnName.Spare, poolOption.Layouts);
            MainGrid.ColumnDefinitions[3].Width = DiskLayout.GetColumnWidth(DiskLayout.ColumnName.Parity, poolOption.Layouts);
            MainGrid.ColumnDefinitions[4].Width = DiskLayout.GetColumnWidth(DiskLayout.ColumnName.Data, poolOption.Layouts);
            MainGrid.ColumnDefinitions[6].Width = DiskLayout.GetColumnWidth(DiskLayout.ColumnName.SsdSpare, poolOption.Layouts);
            MainGrid.ColumnDefinitions[7].Width = DiskLayout.GetColumnWidth(DiskLayout.ColumnName.SsdParity, poolOption.Layouts);
            MainGrid.ColumnDefinitions[8].Width = DiskLayout.GetColumnWidth(DiskLayout.ColumnName.SsdData, poolOption.Layouts);
         }
      }
   }
}
