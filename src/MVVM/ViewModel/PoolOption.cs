/*
 * Builds one selectable storage provisioning choice for the pool configuration page. The main
 * constructor turns the option kind and the disk layouts of each HA unit into radio text, a
 * message, SSD column visibility, a flat list of Layout entries and an enabled flag. Most of the
 * displayed text comes from static strings on ClusterStoragePoolConfigurationPageViewModel, and
 * that page's AlreadyConfigured flag decides whether only the None option stays enabled. Selecting
 * the option through Radio calls back to the parent page's SetOption, while SetRadio lets the
 * parent mark the selection without that callback.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DataONTAP.SystemSetup.MVVM.Framework;
using static DataONTAP.SystemSetup.Model.ClusterConfig;
using System.Linq;

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
  public class PoolOption : ViewModelBase
  {
    /// <summary>
    /// Only prepares an empty Layouts list; the main constructor chains here so Layouts exists
    /// before any entries are added to it.
    /// </summary>
    public PoolOption()
    {
      Layouts = new List<Layout>();
    }

    /// <summary>
    /// Overload for a single HA unit: it wraps the node layouts in a one-element outer list and
    /// hands over to the main constructor.
    /// </summary>
    public PoolOption(ClusterStoragePoolConfigurationPageViewModel viewModel, StorageProvisioningOptions options,
                      List<Service.ClusterMode.IClusterDiskLayout> nodeDiskLayouts, int ssdSpareDisks, bool lowEndFewDisks)
      : this(
        viewModel, options, new List<List<Service.ClusterMode.IClusterDiskLayout>> { nodeDiskLayouts }, ssdSpareDisks,
        lowEndFewDisks)
    {
      
    }

    /// <summary>
    /// Constructor for the for storage provisioning options
    /// </summary>
    public PoolOption(ClusterStoragePoolConfigurationPageViewModel viewModel, StorageProvisioningOptions options,
                      List<List<Service.ClusterMode.IClusterDiskLayout>> diskLayoutsByHaUnit, int ssdSpareDisks, bool lowEndFewDisks)
      : this()
    {
      Radio = false;
      ParentViewModel = viewModel;
      Option = options;
      Visibility = Visibility.Visible;
      // The three SSD columns show when there are spare SSDs or when any layout in any unit
      // reports SSDs. For example, ssdSpareDisks of 0 with one layout whose HasSSds is true still
      // shows all three columns.
      var includesFlashPool = ssdSpareDisks != 0 || diskLayoutsByHaUnit.Any(layouts => layouts.Any(layout => layout.HasSSds));
      SsdSpareVisibility = includesFlashPool ? Visibility.Visible : Visibility.Collapsed;
      SsdParityVisibility = includesFlashPool ? Visibility.Visible : Visibility.Collapsed;
      SsdDataVisibility = includesFlashPool ? Visibility.Visible : Visibility.Collapsed;
      
      // Flattens up to three layouts per HA unit into Layouts: the first gets the top margin, the
      // second gets none, and the third is labelled as unassigned disks. Any fourth or later
      // layout in a list is not shown. For two units of two layouts each, Layouts ends with four
      // entries, with the margin on the first and third.
      diskLayoutsByHaUnit.ForEach(
        list =>
          {
            if (list.Count > 0)
            {
              Layouts.Add(new Layout(this, list[0], true));
            }
            if (list.Count > 1)
            {
              Layouts.Add(new Layout(this, list[1], false));
            }
            if (list.Count > 2)
            {
              Layouts.Add(new Layout(this, list[2], "Unassigned disks"));
            }
          });
      
      // hasNotHdd is true when any layout in any unit has no HDD data disks. hasSsdDataCount can
      // be true only when hasNotHdd is false and some layout has SSD data disks.
      var hasNotHdd = diskLayoutsByHaUnit.SelectMany(layouts => layouts).Any(layout => layout.HddDataCount == 0);
      var hasSsdDataCount = !hasNotHdd && diskLayoutsByHaUnit.SelectMany(layouts => layouts).Any(layout => layout.SsdDataCount > 0);
      // Each option picks its radio label and message. For Full and ActivePassive the template
      // gets one of three SSD phrases: the no-SSD text when hasNotHdd is true or there are no
      // spare SSDs, the flash text when some layout has SSD data disks, and the SSD-later text
      // otherwise.
      switch (options)
      {
        case StorageProvisioningOptions.Full:
          // The two-pools wording applies only to a low-end system with few disks and exactly one
          // HA unit holding exactly two layouts. Any other case falls to the full wording, for
          // example one unit with three layouts.
          if (lowEndFewDisks && diskLayoutsByHaUnit.Count == 1 && diskLayoutsByHaUnit[0].Count == 2)
          {
            RadioText = ClusterStoragePoolConfigurationPageViewModel.TwoPoolsRadio;
            Message = ClusterStoragePoolConfigurationPageViewModel.TwoPoolsFormat.Format(hasNotHdd || ssdSpareDisks == 0 ? ClusterStoragePoolConfigurationPageViewModel.NoSsdsText
                                                                                                                         : (hasSsdDataCount
                                                                                                                              ? ClusterStoragePoolConfigurationPageViewModel.WithFlashText
                                                                                                                              : ClusterStoragePoolConfigurationPageViewModel.SsdLaterText));
          }
          else
          {
            RadioText = ClusterStoragePoolConfigurationPageViewModel.FullRadio;
            Message = ClusterStoragePoolConfigurationPageViewModel.FullFormat.Format(hasNotHdd || ssdSpareDisks == 0 ? ClusterStoragePoolConfigurationPageViewModel.NoSsdsText
                                                                                                                         : (hasSsdDataCount
                                                                                                                              ? ClusterStoragePoolConfigurationPageViewModel.WithFlashText
                                                                                                                              : ClusterStoragePoolConfigurationPageViewModel.SsdLaterText));
          }
          break;

        case StorageProvisioningOptions.Minimum:
          RadioText = ClusterStoragePoolConfigurationPageViewModel.BasicRadio;
          Message = ClusterStoragePoolConfigurationPageViewModel.BasicText;
          break;

        case StorageProvisioningOptions.ActivePassive:
          RadioText = ClusterStoragePoolConfigurationPageViewModel.OnePoolRadio;
          Message = ClusterStoragePoolConfigurationPageViewModel.OnePoolFormat.Format(hasNotHdd || ssdSpareDisks == 0 ? ClusterStoragePoolConfigurationPageViewModel.NoSsdsText
                                                                                                                        : (hasSsdDataCount
                                                                                                                             ? ClusterStoragePoolConfigurationPageViewModel.WithFlashText
                                                                                                                             : ClusterStoragePoolConfigurationPageViewModel.SsdLaterText));
          break;

        // The None message depends only on whether the system is already configured, not on the
        // layouts.
        case StorageProvisioningOptions.None:
          RadioText = ClusterStoragePoolConfigurationPageViewModel.NoneRadio;
          Message = viewModel.AlreadyConfigured ? ClusterStoragePoolConfigurationPageViewModel.AlreadyConfiguredText : ClusterStoragePoolConfigurationPageViewModel.ConfigureLaterText;
          break;

        // Any other enum value throws, so a new option kind needs its own case here before it can
        // be built.
        default:
          throw new ArgumentException("Pool option");
      }
      // Enabled is decided in order. On an already configured system only None can be chosen, and
      // the message from the switch is kept. Otherwise an invalid layout disables the option and
      // replaces its message. In every other case the option is enabled.
      if (viewModel.AlreadyConfigured)
      {
        Enabled = (options == StorageProvisioningOptions.None);
      }
      else if (diskLayoutsByHaUnit.Any(layouts => layouts.Any(layout => layout != null && !layout.IsValid)))
      {
         Enabled = false;
         // Distinct removes repeats, so two nodes that report the same validation error show it
         // once. Each distinct error goes on its own line.
         Message = diskLayoutsByHaUnit.SelectMany(layouts => layouts).Where(layout => !layout.IsValid).Select(layout => layout.ValidationError).Distinct().StringJoin(Environment.NewLine);
      }
      else 
      {
        Enabled = true;
      }
      // Layouts has a plain setter that raises nothing, so the change notice for the list filled
      // above is raised by name here.
      RaisePropertyChanged("Layouts");
      // The layout panel shows for enabled options; SetRadio later replaces this value so that it
      // matches the selection.
      LayoutVisibility = Enabled ? Visibility.Visible : Visibility.Collapsed;
    }

    public ClusterStoragePoolConfigurationPageViewModel ParentViewModel { get; set; }
    
    /// <summary>
    /// Selected storage provisioning option.
    /// </summary> 
    public StorageProvisioningOptions Option { get; set; }

    public int SpareSsdCount { get; set; }

    private string _radioText;
    /// <summary>
    /// Displayed text for the radio button.
    /// </summary>
    public string RadioText
    {
      get { return _radioText; }
      set { ChangeProperty(ref _radioText, value, () => RadioText); }
    }

    private string _message;
    /// <summary>
    /// Displayed message for this storage provisioning option.
    /// </summary>
    public string Message
    {
      get { return _message; }
      set { ChangeProperty(ref _message, value, () => Message); }
    }

    private bool _radio;
    /// <summary>
    /// If true then this storage provisioning option is chosen.
    /// </summary> 
    public bool Radio
    {
      get { return _radio; }
      set
      {
        // Only when ChangeProperty returns true does the parent page switch to this option, so
        // assigning the same value again does not call SetOption.
        if (ChangeProperty(ref _radio, value, () => Radio))
        {
          ParentViewModel.SetOption(Option);
        }
      }
    }
    /// <summary>
    /// Sets the selection and the layout visibility through the backing fields, so the Radio setter
    /// and ParentViewModel.SetOption are not called. It then raises both change notices by hand so
    /// the view still updates. This lets the parent mark each option as chosen or not without being
    /// called back.
    /// </summary>
    public void SetRadio(bool radio)
    {
      _radio = radio;
      _layoutVisibility = radio ? Visibility.Visible : Visibility.Collapsed;
      RaisePropertyChanged("Radio");
      RaisePropertyChanged("LayoutVisibility");
    }

    private bool _enabled;
    /// <summary>
    /// True if this storage provisioning option can be selected, false if it does
    /// not meet requirements for selecting this option.
    /// </summary>
    public bool Enabled
    {
      get { return _enabled; }
      set { ChangeProperty(ref _enabled, value, () => Enabled); }
    }

    private Visibility _visibility;
    /// <summary>
    /// Whether to display this option.
    /// </summary>
    public Visibility Visibility
    {
      get { return _visibility; }
      set { ChangeProperty(ref _visibility, value, () => Visibility); }
    }

    private Visibility _layoutVisibility;
    /// <summary>
    /// Whether to display the layout of this option.
    /// </summary>
    public Visibility LayoutVisibility
    {
      get { return _layoutVisibility; }
      set { ChangeProperty(ref _layoutVisibility, value, () => LayoutVisibility); }
    }

    private Visibility _ssdSpareVisibility;
    /// <summary>
    /// Whether to display spare ssds.
    /// </summary>
    public Visibility SsdSpareVisibility
    {
      get { return _ssdSpareVisibility; }
      set { ChangeProperty(ref _ssdSpareVisibility, value, () => SsdSpareVisibility); }
    }

    private Visibility _ssdParityVisibility;
    /// <summary>
    /// Whether to display ssd for parity.
    /// </summary>
    public Visibility SsdParityVisibility
    {
      get { return _ssdParityVisibility; }
      set { ChangeProperty(ref _ssdParityVisibility, value, () => SsdParityVisibility); }
    }

    private Visibility _ssdDataVisibility;
    /// <summary>
    /// Whether to display ssds for data.
    /// </summary>
    public Visibility SsdDataVisibility
    {
      get { return _ssdDataVisibility; }
      set { ChangeProperty(ref _ssdDataVisibility, value, () => SsdDataVisibility); }
    }

    public List<Layout> Layouts { get; set; }
  }
}
