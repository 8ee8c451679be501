using System.Linq;
using System.Net;
using DataONTAP.SystemSetup.MVVM.Validation;


namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
  /// <summary>
  /// This is used when attempting to use errors from a UI element within the viewmodel.
  /// Creates an IP address within the viewmodel associated with the editor for 
  /// that IP address in the UI.
  /// </summary>
  public class AddressProperty
  {
    /// <summary>
    /// Constructor which takes the following parameters
    /// </summary>
    /// <param name="viewModel">The view model this class will be associated with</param>
    /// <param name="name">The name to display as the property name in error messages</param>
    /// <param name="address">The IP address this is holding</param>
    /// <param name="includeParentViewModel">Append that parent view model name in front of the value?</param>
    public AddressProperty(ValidatingViewModelBase viewModel, string name, IPAddress address, bool includeParentViewModel)
    {
      this.ViewModel = viewModel;
      this.Name = name;
      this.Address = address;
      this.IncludeParentViewModel = includeParentViewModel;
    }
    
    public ValidatingViewModelBase ViewModel { get; set; }

    public string Name { get; set; }
    public IPAddress Address { get; set; }
    public bool IncludeParentViewModel { get; set; }

  }
}
