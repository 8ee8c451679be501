/*
 * Rejects an Active Directory domain that begins with the storage virtual machine name plus a dot,
 * reading that name from the wizard model behind the owning page; the check runs only after the
 * base validation passes.
 */
using DataONTAP.SystemSetup.MVVM.ViewModel;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public class ActiveDomainAttribute : SimpleAttribute
    {
        public ActiveDomainAttribute()
            : base("Storage virtual machine name {0} must not be the same as the Active Directory domain. Go back and change SVM name or select a different domain")
        {
        }

        public override bool IsValid(ValidationProperty property)
        {
            if (base.IsValid(property))
            {
                var page = (SystemSetupPageViewModel)property.ParentViewModel;
                var model = page.SystemSetupWizardModel;

                // Example: with VserverName "svm1", "svm1.corp" fails, but "svm1corp" and "svm1"
                // pass because the prefix must include the dot.
                var domain = (string)property.GetValue();

                // A null domain is not compared against the SVM name.
                if (!string.IsNullOrEmpty(model.ClusterNodes.VserverName) && domain != null && domain.StartsWith(model.ClusterNodes.VserverName + "."))
                {
                    Error = FormatErrorMessage(model.ClusterNodes.VserverName);
                    LogValidation("Error validating ActiveDomain for {0}: {1}", property.Name, Error);
                    return false;
                }
            }
            return true;
        }
    }
}
