/*
 * Checks that the IP addresses in the SameSubnet validation group share one subnet under a common
 * network mask. The mask property is found by reflection as the only property marked with
 * NetworkMaskAttribute, and its name is kept in NetworkMask for later calls. Validating an address
 * tests that address alone with ValidateNetworkAddresses and then names group members whose subnet
 * differs from it. Validating the mask tests every address the same way and lists each set of
 * addresses that share a subnet. Messages are joined one per line into Error.
 */
using DataONTAP.SystemSetup.MVVM.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using WinDHCP.Library;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public class SameSubnetAttribute : GroupAttribute
    {
        /// <summary>
        /// The group name is fixed to SameSubnet; the message receives the display name and the
        /// list of mismatched names.
        /// </summary>
        public SameSubnetAttribute(string errorMessage = "Not all IP addresses are on the same subnet as {0} ({1})")
            : base("SameSubnet", errorMessage)
        {
        }

        /// <summary>
        /// Name of the mask property; when it is empty it is filled on the first validation and
        /// stays set on this instance.
        /// </summary>
        public string NetworkMask { get; set; }

        /// <summary>
        /// A null value comes back as null; any other value that is not an IPAddress makes the cast
        /// throw.
        /// </summary>
        public static IPAddress GetIPAddress(ValidationProperty property)
        {
            return (IPAddress)property.GetValue();
        }

        public override bool IsValid(ValidationProperty property)
        {
            base.IsValid(property);
            LogValidation("Validate same subnet attribute for {0}", property.Name);
            
            if (string.IsNullOrEmpty(NetworkMask))
            {
                // Find property for mask
                var maskProp = property.ParentViewModel.GetType().GetProperties().Where(p => p.GetCustomAttributes(true).OfType<NetworkMaskAttribute>().Any()).ToArray();
                if (maskProp.Count() != 1)
                    throw new ArgumentException("There must be one and only one property with NetworkMask attribute");

                NetworkMask = maskProp[0].Name;
            }
            var networkMaskProp = property.ParentViewModel.FindProperty(NetworkMask);
            IPAddress network = GetIPAddress(networkMaskProp);
            IPAddress value = GetIPAddress(property);
            // Without both a mask and a value there is nothing to compare, so the check passes.
            if(IPAddressUtils.IsNullOrEmpty(network) || IPAddressUtils.IsNullOrEmpty(value))
            {
                LogValidation("Network mask is null");
                return true;
            }

            var group = property.ParentViewModel.ValidationGroups[GroupName];
            // Each group member's address is read once and shared by both branches; the mask
            // itself is skipped later by name.
            var dictionary = group.IncludedProperties.ToDictionary(p => p, p => GetIPAddress(p));

            StringBuilder errors = new StringBuilder();
            if (property.Name != NetworkMask)
            {
                errors.Append(ValidateNetworkAddresses(network, value, property.DisplayName));

                // Addresses match when GetSubnet with the same mask gives equal results; this
                // property also appears in the dictionary but always matches itself.
                var mask = IPAddressUtils.GetSubnet(value, network);
                var different = dictionary.Where(p => !IPAddressUtils.IsNullOrEmpty(p.Value) && p.Key.Name != NetworkMask)
                    .Where(a => !IPAddressUtils.GetSubnet(a.Value, network).Equals(mask))
                    .ToList();

                if (different.Any())
                {
                    var propertyNames = string.Join(", ", different.Select(p => p.Key.DisplayName).ToArray());
                    if (errors.Length > 0)
                        errors.AppendLine();
                    errors.Append(string.Format(ErrorMessage, property.DisplayName, propertyNames));
                }
            }
            else
            {
                // The two lists use the same tests, in the same order, as
                // ValidateNetworkAddresses, so each kind of problem gives one line naming all
                // affected addresses.
                var alone = new List<ValidationProperty>();
                var classD = new List<ValidationProperty>();
                foreach (var pair in dictionary)
                {
                    if (pair.Key.Name == NetworkMask)
                        continue;
                    if (IPAddressUtils.IsNullOrEmpty(pair.Value))
                        continue;
                    if (IPAddressUtils.GetNetworkAddress(pair.Value, network).Equals(pair.Value))
                    {
                        alone.Add(pair.Key);
                    }
                    else if (IPAddressUtils.BitwiseOr(pair.Value, network).Equals(IPAddressUtils.CLASS_D_SUBNET_MASK))
                    {
                        classD.Add(pair.Key);
                    }
                }
                if (alone.Count > 0)
                {
                    if (errors.Length > 0)
                        errors.AppendLine();
                    errors.Append(string.Format("{0} and network mask result in an invalid IP address", string.Join(", ", alone.Select(prop => prop.DisplayName).ToArray())));
                }
                if (classD.Count > 0)
                {
                    if (errors.Length > 0)
                        errors.AppendLine();
                    errors.Append(string.Format("{0} and network mask result in an invalid IP address", string.Join(", ", classD.Select(prop => prop.DisplayName).ToArray())));
                }
                // Grouping gives one group per distinct subnet; more than one group means the
                // addresses disagree.
                var different = dictionary.Where(p => !IPAddressUtils.IsNullOrEmpty(p.Value) && p.Key.Name != NetworkMask)
                    .GroupBy(a => IPAddressUtils.GetSubnet(a.Value, network), a => a)
                    .ToList();
                if (different.Count() > 1)
                {
                    StringBuilder innerSb = new StringBuilder();
                    foreach(var d in different)
                    {
                        innerSb.Append(string.Join(", ", d.Select(p => p.Key.DisplayName).ToArray()));
                        innerSb.Append(";");
                    }
                    // Groups are separated by semicolons and the trailing one is removed. Example:
                    // groups {IP A, IP B} and {IP C} give "IP A, IP B;IP C".
                    var propertyNames = innerSb.Remove(innerSb.Length - 1, 1).ToString();
                    if (errors.Length > 0)
                        errors.AppendLine();
                    errors.Append(string.Format("Not all IP addresses are on the same subnet as {0} ({1})", property.DisplayName, propertyNames));
                }
            }
            
            // Error is set only on failure; a passing call leaves its earlier value in place.
            if (errors.Length > 0)
            {
                LogValidation("Error validating same subnet attribute for {0}: {1}", property.Name, errors.ToString());
                Error = errors.ToString();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns an empty string when the address passes both tests, so callers can append the
        /// result unchanged.
        /// </summary>
        public static string ValidateNetworkAddresses(IPAddress network, IPAddress value, string displayName)
        {
            StringBuilder sb = new StringBuilder();
            if (IPAddressUtils.GetNetworkAddress(value, network).Equals(value))
            {
                if (sb.Length > 0)
                    sb.AppendLine();
                sb.Append(string.Format("{0} and network mask result in an invalid IP address", displayName));
            }
            else if (IPAddressUtils.BitwiseOr(value, network).Equals(IPAddressUtils.CLASS_D_SUBNET_MASK))
            {
                if (sb.Length > 0)
                    sb.AppendLine();
                sb.Append(string.Format("{0} and network mask result in an invalid IP address", displayName));
            }
            
            return sb.ToString();
        }

        /// <summary>
        /// Empty or single-subnet input gives false; unlike IsValid, no address is excluded as the
        /// mask.
        /// </summary>
        public static bool DifferentSubnets(IEnumerable<IPAddress> addresses, IPAddress network)
        {
            var different = addresses.Where(p => !IPAddressUtils.IsNullOrEmpty(p))
                .GroupBy(a => IPAddressUtils.GetSubnet(a, network), a => a)
                .ToList();
            return different.Count > 1;
        }
    }
}
