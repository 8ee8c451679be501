/*
 * Pairs one IClusterDiskLayout with the name and top margin used to show it among the storage
 * provisioning options, and keeps a link back to the view model that owns it.
 */
using System.Windows;
using DataONTAP.SystemSetup.MVVM.Framework;
using DataONTAP.SystemSetup.Service.ClusterMode;

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
  /// <summary>
  /// Wrapper for IClusterDiskLayout
  /// stores name and thickness of layout for displaying in storage provisioning options
  /// </summary>
  public class Layout
  {
    /// <summary>
    /// Uses the caller's name and always a zero margin; PoolOption uses this for the third layout
    /// of an HA unit.
    /// </summary>
    public Layout(ViewModelBase parentViewModel, IClusterDiskLayout layout, string name)
    {
      ParentViewModel = parentViewModel;
      DiskLayout = layout;
      NodeMargin = new Thickness(0, 0, 0, 0);
      Name = name;
    }

    /// <summary>
    /// Takes its name from the layout's node and gives only the first node of a unit an 8-unit top
    /// gap.
    /// </summary>
    public Layout(ViewModelBase parentViewModel, IClusterDiskLayout layout, bool isFirstItem)
    {
      ParentViewModel = parentViewModel;
      DiskLayout = layout;
      NodeMargin = isFirstItem ? new Thickness(0, 8, 0, 0) : new Thickness(0, 0, 0, 0);
      Name = layout.NodeName;
    }

    public IClusterDiskLayout DiskLayout { get; set;}
    public Thickness NodeMargin { get; set; }
    public string Name { get; set; }
    public ViewModelBase ParentViewModel { get; set; }
  }
}
