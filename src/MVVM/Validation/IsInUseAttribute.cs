/*
 * Fails an IP address property that the wizard view model reports as used by another owner, and
 * names that owner in the error.
 */
using System.Net;
using DataONTAP.SystemSetup.MVVM.ViewModel;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public class IsInUseAttribute : SimpleAttribute
    {
        public IsInUseAttribute()
            : base("{0} is in use by {1}")
        {
        }

        public override bool IsValid(ValidationProperty property)
        {
            // The base result is ignored.
            base.IsValid(property);
            ISystemSetupWizardViewModel wizard = ((SystemSetupPageViewModel)property.ParentViewModel).SystemSetupWizardViewModel;
            IPAddress value = (IPAddress)property.GetValue();

            // The wizard gets this property's unique name and its address and returns an owner
            // name; null or empty means the address is free.
            string owner = wizard.IsAddressInUse(property.GetUniqueName(), value);
            if (!string.IsNullOrEmpty(owner))
            {
                Error = string.Format(ErrorMessage, property.DisplayName, owner);
                LogValidation("Error validating IsInUse for {0}: {1}", property.Name, Error);
                return false;
            }
            return true;
        }
    }
}
