// Stands in for the controller record of the SNMP discovery of the storage vendor's PowerShell toolkit
// (DataONTAP.PowerShell.SDK.Cmdlets.Discovery): what one controller told about itself over SNMP.
using System.Net;

namespace DataONTAP.PowerShell.SDK.Cmdlets.Discovery
{
    public class Controller
    {
        /// <summary>The address the controller answered on.</summary>
        public IPAddress Address { get; set; }
        /// <summary>The system name (empty when not set yet).</summary>
        public string Name { get; set; }
        public string Model { get; set; }
        public string SerialNumber { get; set; }
        public string SystemId { get; set; }
        /// <summary>The product version text, e.g. "8.1.2".</summary>
        public string Version { get; set; }
        public string PartnerName { get; set; }
        public string PartnerSystemId { get; set; }
        public string ClusterName { get; set; }
        /// <summary>True for a cluster-mode node, false for a 7-mode system.</summary>
        public bool IsClustered { get; set; }
    }
}
