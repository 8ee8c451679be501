using System.Collections.Generic;
using System.Linq;
using System.Net;
using IPAddressControlLib;

namespace DataONTAP.SystemSetup.UI
{
    /// <summary>
    /// Groups address entries so that entries sharing the same address can be spotted as
    /// duplicates.
    /// </summary>
    public static class LinqExtensionMethods
    {
        /// <summary>
        /// Convenience method to convert the caller (an enumerable of key-value pairs of Address)
        /// into a dictionary keyed by the address, containing the lists of key-value
        /// pairs that share each non-blank address.
        /// </summary>
        /// <param name="source">Enumerable of key-value pairs of address (Like Dictionary.AsEnumerable()).</param>
        /// <returns>Dictionary of lists of AddressControlPairs, where the key is the address.</returns>
        public static Dictionary<IPAddress, List<KeyValuePair<string, IPAddressControl>>> NotUnique(
            this IEnumerable<KeyValuePair<string, IPAddressControl>> source)
        {
            // Keyed by IPAddress, which compares by value, so two controls holding the same
            // address land in one list.
            Dictionary<IPAddress, List<KeyValuePair<string, IPAddressControl>>> temp = 
                new Dictionary<IPAddress, List<KeyValuePair<string, IPAddressControl>>>();

            foreach(var pair in source)
            {
                // We don't want blank addresses
                if (!pair.Value.AnyBlank)
                {
                    // A fresh IPAddress is built from the control's bytes so that equal addresses
                    // give equal keys.
                    IPAddress a = new IPAddress(pair.Value.GetAddressBytes());

                    // The first entry for an address starts a new list, and later entries join it.
                    // Every list has at least one entry, so a caller finds duplicates by looking
                    // for lists with more than one.
                    if (!temp.ContainsKey(a))
                    {
                        temp.Add(a, new List<KeyValuePair<string, IPAddressControl>> { pair });
                    }
                    else
                    {
                        temp[a].Add(pair);
                    }
                }
            }

            // Copies the groups into a new dictionary. Empty input, or input where every entry is
            // blank, gives an empty dictionary.
            return temp.ToDictionary(
                pair => pair.Key, 
                pair => pair.Value);
        }
    }
}
