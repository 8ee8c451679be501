/*
 * Checks required values, running only after the base attribute passes. In an AddressRange, Start
 * and Count must be filled together. Under a Network, at least one range must have a Start or a
 * Count. With no parent Network, a null or empty value fails as required.
 */
using DataONTAP.SystemSetup.MVVM.ViewModel;
using System.ComponentModel;
using System.Linq;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public class RequiredIfAloneAttribute : BasedAttribute
    {
        public RequiredIfAloneAttribute() : base(null, "At least one IP address range is required for network {0}") { }

        public override bool IsValid(ValidationProperty property)
        {
            var result = base.IsValid(property);

            if(result)
            {
                var value = (string)property.GetValue();

                var addressRange = property.ViewModel as AddressRange;
                
                if(addressRange != null)
                {
                    if(property.Name == "Count" && value.IsNullorWhitespace() && !addressRange.Start.IsNullorWhitespace())
                    {
                        Error = string.Format("{0} is required as a part of IP address range", Helpers.DisplayName(property, true, true));
                        return false;
                    }

                    if(property.Name == "Start" && value.IsNullorWhitespace() && !addressRange.Count.IsNullorWhitespace())
                    {
                        Error = string.Format("{0} is required as a part of IP address range", Helpers.DisplayName(property, true, true));
                        return false;
                    }
                }

                var network = property.ParentViewModel as Network;

                if(network == null)
                {
                    // Only null or empty fails here; whitespace-only text passes, unlike the blank
                    // checks used for range fields.
                    if(string.IsNullOrEmpty(value))
                    {
                        Error = string.Format("{0} is required", property.DisplayName);
                        return false;
                    }

                    return true;
                }

                // All is true when every range is blank in both fields, and also when Ranges is
                // empty, so a network with no ranges fails.
                if(network.Ranges.All(r => r.Start.IsNullorWhitespace() && r.Count.IsNullorWhitespace()))
                {
                    Error = string.Format("At least one IP address range is required for network {0}", network.Name);
                    return false;
                }
                
                return true;
            }

            // When the base check fails, none of the checks above run.
            return false;
        }
    }
}
