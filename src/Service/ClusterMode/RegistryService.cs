using GaldaLor.Ontapi;
using GaldaLor.Ontapi.ErrnoException;
using GaldaLor.Ontapi.Filer.C.System810;
using System;
using System.Globalization;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    /// <summary>Service for getting and setting ONTAP Registry values.</summary>
    public class RegistryService : IRegistryService
    {
        private readonly IClusteredController _controller;

        ///<summary>Default constructor.</summary>
        public RegistryService(IClusteredController controller)
        {
            _controller = controller;
        }

        /// <summary>
        /// Makes one retry after a 3 second pause when the registry is not ready; a second ENOREG
        /// failure, or any other error, reaches the caller.
        /// </summary>
        private SystemCliResult RegistryRetryIfNotReady(string[] parameters)
        {
            try
            {
                return _controller.System.InvokeCli("advanced", parameters);
            }
            catch (EONTAPI_ENOREG)
            {
                Util.Instance.ThreadSleep(TimeSpan.FromMilliseconds(3000));
                return _controller.System.InvokeCli("advanced", parameters);
            }
        }

        /// <summary>
        /// Sets the registry value.
        /// </summary>
        /// <param name="node0">The node to set the key on. Can be empty string to use localhost.</param>
        /// <param name="key">Key path to the registry value eg product.state.boolVal</param>
        /// <param name="value">String value to store</param>
        /// <returns>True if set successfully, throws an exception otherwise.</returns>
        public bool Set(string node0, string key, string value)
        {
            // Null or empty node names run the command on localhost.
            var node = string.IsNullOrEmpty(node0) ? "localhost" : node0;
            var result =
                RegistryRetryIfNotReady(new[]
                    {"node", "run", "-node", node, "-command", "registry", "set", key, value});
            return result.Successful();
        }

        /// <summary>
        /// Gets the registry value.
        /// </summary>
        /// <param name="node0">The node to get the value from. Can be empty string to use localhost.</param>
        /// <param name="key">Key path to the registry value eg product.state.boolVal</param>
        /// <returns>String value stored at the key, or empty string if not found.</returns>
        public string Get(string node0, string key)
        {
            var node = string.IsNullOrEmpty(node0) ? "localhost" : node0;
            // ontap registry get commands are not multitenancy compliant
            var result = RegistryRetryIfNotReady(new[] { "node", "run", "-node", node, "-command", "registry", "get", key });
            // An unsuccessful CLI result gives an empty string rather than an exception.
            if (result.Successful())
            {
                // Output should look like: mysetting1 = myvalue1
                var value = result.CliOutput.Trim('\n');
                // Output such as "mysetting1 = myvalue1" becomes "myvalue1"; any value holding a
                // second '=' yields "".
                var split = value.Split('=');

                if(split.Length != 2) return "";

                return split[1].Trim();
            }

            return "";
        }

        /// <summary>
        /// Read-modify-write with no locking, so two concurrent callers can both write the same
        /// count.
        /// </summary>
        public void IncrementUsage(string node, string productSubKey)
        {
            var value = 0;
            try
            {
                var key = Get(node, GetUsageKey(productSubKey));
                // A missing or unparseable value leaves value at 0, so the first call stores 1.
                int.TryParse(key, out value);
            }
            catch (EONTAPI_ENOREGKEY)
            {
            }
            // When the key is absent and the ENOREGKEY exception is swallowed, the count restarts
            // at 0 + 1.
            SetUsage(node, productSubKey, value + 1);
        }

        /// <summary>
        /// Sets the usage count of a product in the registry.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="productSubKey"></param>
        /// <param name="value"></param>
        public void SetUsage(string node, string productSubKey, int value)
        {
            // Invariant culture keeps the stored digits free of locale-specific formatting.
            Set(node, GetUsageKey(productSubKey), value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Returns registry path for a product's usage count.
        /// </summary>
        /// <param name="productSubKey">Registry to containing registry subkey for product (eg PlatformAdapter.SEApp)</param>
        /// <returns>Registry path for that productSubKey's usage count.</returns>
        private static string GetUsageKey(string productSubKey)
        {
            // For example, "PlatformAdapter.SEApp" maps to "state.usage.PlatformAdapter.SEApp".
            return "state.usage." + productSubKey;
        }
    }
}
