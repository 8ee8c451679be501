/*
 * Validates an address against the address family of its owning Network. The Network is looked up
 * on the parent view model first, then on the view model itself. With no Network, anything
 * IPV4Attribute or IPV6Attribute accepts passes. Otherwise the check goes to the attribute for the
 * network's AddressFamily, and Error gets a family-specific message. Because both sub-attributes
 * accept null or empty text, blank values pass whenever the family is IPv4 or IPv6.
 */
using DataONTAP.SystemSetup.MVVM.ViewModel;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
	public class IPAttribute : BasedAttribute
	{
        public IPAttribute() : base(null, "{0} must be either a valid IPv4 or IPv6 address") { }

        public override bool IsValid(ValidationProperty property)
        {
            // Checking ParentViewModel first means an AddressRange field uses its network's
            // family, while a property declared directly on a Network falls back to ViewModel.
            var network = property.ParentViewModel as Network;

            if(network == null)
                network = property.ViewModel as Network;

            IPV4Attribute attribute1;
            IPV6Attribute attribute2;

            if(network == null)
            {
                attribute1 = new IPV4Attribute();

                if(attribute1.IsValid(property))
                    return true;

                attribute2 = new IPV6Attribute();

                if(attribute2.IsValid(property))
                    return true;

                // The sub-attributes are fresh instances, so their own Error values are discarded
                // and this instance's Error is built here with subnet and display names.
                Error = string.Format("{0} must be either a valid IPv4 or IPv6 address", Helpers.DisplayName(property, true, true));

                return false;
            }

            switch(network.AddressFamily)
            {
                case System.Net.Sockets.AddressFamily.InterNetwork:
                    attribute1 = new IPV4Attribute();

                    if(attribute1.IsValid(property))
                        return true;

                    Error = string.Format("{0} must be a valid IPv4 address", Helpers.DisplayName(property, true, true));
                    return false;
                case System.Net.Sockets.AddressFamily.InterNetworkV6:
                    attribute2 = new IPV6Attribute();

                    if(attribute2.IsValid(property))
                        return true;

                    Error = string.Format("{0} must be a valid IPv6 address", Helpers.DisplayName(property, true, true));
                    return false;
                // Any family other than IPv4 or IPv6 fails for every value, blank ones included.
                default:
                    Error = string.Format("{0} must be either a valid IPv4 or IPv6 address", Helpers.DisplayName(property, true, true));
                    return false;
            }
        }
	}
}
