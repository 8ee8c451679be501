using GaldaLor.Ontapi;
using GaldaLor.Ontapi.Filer.System801;
using DataONTAP.Types.System;

// ReSharper disable once CheckNamespace
namespace DataONTAP.SystemSetup.Service.SevenMode
{
    /// <summary>
    /// Identity, version, reachability and reboot for a 7-Mode controller.
    /// </summary>
    public interface ISystemApi
    {
        SystemInfo GetSystemInfo();
        ProductVersion GetVersion();
        bool IsOnline();
        /// <summary>
        /// After a reboot, IsOnline is false until the controller comes back.
        /// </summary>
        void Reboot();

        /// <summary>
        /// The CLI arguments are passed one word each.
        /// </summary>
        SystemCliResult InvokeCli(params string[] arguments);

        /// <summary>
        /// Checks that the connection used for this object can validate against the
        /// operating system.
        /// 
        /// Because the ONTAPI doesn't expose reachability checks without calling at
        /// least one method, this API provides a place to do it.
        /// </summary>
        /// <returns>True if the connection transport is able to connect</returns>
        bool ValidateAuth();
    }
}
