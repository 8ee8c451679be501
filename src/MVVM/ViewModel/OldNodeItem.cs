/*
 * Node item holding a validated IP address for a cluster node, plus an Auto address. IpAddress is
 * Required and is checked for the same subnet, for being in use and for uniqueness. Auto carries
 * only Simple and UniqueIP attributes.
 */
using System.Net;
using DataONTAP.SystemSetup.MVVM.Validation;
using WinDHCP.Library;

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
    public class OldNodeItem : NodeItem
    {
        private IPAddress _ipAddress;

        public OldNodeItem(int index) : base(index){}

        [SameSubnet("Not all IP addresses are on the same subnet as {0} ({1})")]
        [Required]
        [System.ComponentModel.DisplayName("Cluster node {0} IP address")]
        [IsInUse]
        [UniqueIP]
        public IPAddress IpAddress
        {
            get
            {
                return _ipAddress;
            }
            set
            {
                ChangeProperty(ref _ipAddress, value, () => IpAddress);
            }
        }

        [System.ComponentModel.DisplayName("the storage system node {0}")]
        [Simple("")]
        [UniqueIP]

        public IPAddress Auto
        {
            get;
            set;
        }
    }
}
