/*
 * Rejects a storage virtual machine name when a CIFS share has been created and the stored CIFS
 * domain begins with that name plus a dot.
 */
using DataONTAP.SystemSetup.MVVM.ViewModel;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public class VserverNameAttribute : SimpleAttribute
    {
        public VserverNameAttribute()
            : base("Storage virtual machine name {0} must not be the same as the Active Directory domain")
        {
        }

        public override bool IsValid(ValidationProperty property)
        {
            if (base.IsValid(property))
            {
                var page = (SystemSetupPageViewModel)property.ParentViewModel;
                var model = page.SystemSetupWizardModel;

                var domain = (string)property.GetValue();

                // Example: name "svm1" with CifsDomain "svm1.corp" fails; a null name makes the
                // prefix ".", so only a domain starting with a dot fails.
                if (model.ClusterNodes.CifsShareCreated && !string.IsNullOrEmpty(model.ClusterNodes.CifsDomain) && model.ClusterNodes.CifsDomain.StartsWith(domain + "."))
                {
                    Error = FormatErrorMessage(model.ClusterNodes.CifsDomain);
                    LogValidation("Error validating VserverName for {0}: {1}", property.Name, Error);
                    return false;
                }
            }
            return true;
        }
    }
}
