// Stands in for the status helpers of the storage vendor's PowerShell toolkit (DataONTAP.PowerShell.Utility).
using DataONTAP.PowerShell.SDK.Cmdlets.Discovery;

namespace DataONTAP.PowerShell.Utility
{
    public static class StatusExtensions
    {
        public static bool Succeeded(this DiscoveryStatus status)
        {
            return status == DiscoveryStatus.Success;
        }
    }
}
