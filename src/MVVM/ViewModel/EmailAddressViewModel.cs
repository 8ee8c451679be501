using System;
using DataONTAP.SystemSetup.MVVM.Framework;
using System.ComponentModel;
using DataONTAP.SystemSetup.MVVM.Validation;
using System.Windows.Input;

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
  /// <summary>
  /// View model for an email address.
  /// </summary>
  public class EmailAddressViewModel : ValidatingViewModelBase
  {
    /// <summary>
    /// Main constructor
    /// </summary>
    /// <param name="index">Index of the email.</param>
    public EmailAddressViewModel(ClusterSupportConfigurationPageViewModel parent, int index = 0) : base(index)
    {
      ParentViewModel = parent;
    }

    private string _emailAddress;
    [DisplayName("Email Address")]
    [RequiredIfAllAndValidIfAny(new[] { "EmsIsEnabled", "MailNofitySelected" },
        typeof(EmailAddressAttribute))]
    [RequiredIfAllAndGroupValidate(new[] { "EmsIsEnabled", "MailNofitySelected" }, "Email",
        typeof(UniqueEmailAttribute))]
    public string EmailAddress
    {
      get { return _emailAddress; }
      set { ChangeProperty(ref _emailAddress, value, () => EmailAddress); }
    }

    private bool _isTheOnlyOne;
    /// <summary>
    /// Is true when the email address is the only one that is shown in the UI.
    /// </summary> 
    public bool IsTheOnlyOne
    {
      get { return _isTheOnlyOne; }
      set { ChangeProperty(ref _isTheOnlyOne, value, () => IsTheOnlyOne); }
    }

    /// <summary>
    /// Command for clicking the remove link button
    /// </summary>
    private ICommand _removeEmailCommand;
    public ICommand RemoveEmailCommand
    {
      get
      {
        // Created lazily once and then reused, so bindings always see the same command instance.
        return _removeEmailCommand ?? (_removeEmailCommand = new RelayCommand<string>(DoRemoveEmail));
      }
    }

    /// <summary>
    /// Removes this email address from the parent view model
    /// </summary>
    /// <param name="link"></param>
    private void DoRemoveEmail(string link)
    {
      // Cast to the page view model; if ParentViewModel is some other type the cast gives null and
      // the call throws.
      ClusterSupportConfigurationPageViewModel parent = ParentViewModel as ClusterSupportConfigurationPageViewModel;
      parent.RemoveEmail(this);
    }

    /// <summary>
    /// Command for clicking the add link button
    /// </summary>
    private ICommand _addEmailCommand;
    public ICommand AddEmailCommand
    {
      get
      {
        return _addEmailCommand ?? (_addEmailCommand = new RelayCommand(DoAddEmail));
      }
    }

    /// <summary>
    /// Asks the parent view model to add a new email address
    /// </summary>
    private void DoAddEmail()
    {
      ClusterSupportConfigurationPageViewModel parent = ParentViewModel as ClusterSupportConfigurationPageViewModel;
      // Raised before adding so the current address is revalidated, including the uniqueness check
      // against the group.
      RaisePropertyChanged("EmailAddress");
      // Null adds an empty entry to be filled in by the user.
      parent.AddEmail(null);

    }
  }
}
