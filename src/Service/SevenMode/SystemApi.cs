/*
 * Reads system facts and runs controller commands through the given controller's Invoke; IsOnline
 * and ValidateAuth each send a version request only to see which exception, if any, it raises.
 */
using GaldaLor.Ontapi;
using GaldaLor.Ontapi.Filer.System801;
using DataONTAP.Types.System;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public class SystemApi : ISystemApi
    {
        private readonly IStorageController _controller;

        public SystemApi(IStorageController controller)
        {
            _controller = controller;
        }

        public SystemInfo GetSystemInfo()
        {
            return _controller.Invoke(new SystemGetInfo()).SystemInfo;
        }

        public ProductVersion GetVersion()
        {
            // ProductVersion.FromString parses the version text; StorageController uses the result
            // to pick the licence API.
            return ProductVersion.FromString(_controller.Invoke(new SystemGetVersion()).Version);
        }

        /// <summary>
        /// Only a failed connection counts as offline; a refused login still means the controller
        /// is up.
        /// </summary>
        public bool IsOnline()
        {
            try
            {
                _controller.Invoke(new SystemGetVersion());
                return true;
            }
            catch (NaConnectionException)
            {
                return false;
            }
            catch (NaAuthException)
            {
                return true;
            }
        }

        public void Reboot()
        {
            // Sent as a CLI command; its SystemCliResult is discarded, so the Successful check is
            // not applied.
            InvokeCli("reboot");
        }

        public SystemCliResult InvokeCli(params string[] arguments)
        {
            return _controller.Invoke(new SystemCli { Args = arguments });
        }

        public bool ValidateAuth()
        {
            try
            {
                // Only a refused login gives false; a connection failure is not caught and
                // propagates to the caller.
                _controller.Invoke(new SystemGetVersion());
                return true;
            }
            catch (NaAuthException)
            {
                return false;
            }
        }
    }
}
