// Stands in for the controller client library's 7-mode data types (DataONTAP.Types.*, not available
// here): the values that 7-mode requests carry and answers hold, with the members the program uses.
using System.Linq;

namespace DataONTAP.Types.Aggr
{
    public class AggrInfo : GaldaLor.Ontapi.NaSerializable
    {
        public string Name { get; set; }
        public int DiskCount { get; set; }
        public long? SizeTotal { get; set; }
        public long? SizeAvailable { get; set; }
    }
}

namespace DataONTAP.Types.Disk
{
    public class DiskDetailInfo : GaldaLor.Ontapi.NaSerializable
    {
        public string Name { get; set; }
        /// <summary>"spare", "present", "partner"...</summary>
        public string RaidState { get; set; }
        /// <summary>"parity", "dparity", "data"; null for a spare.</summary>
        public string RaidType { get; set; }
        public string Aggregate { get; set; }
        public long? PhysicalSpace { get; set; }
    }

    public class DiskSanownDetailInfo : GaldaLor.Ontapi.NaSerializable
    {
        public string Name { get; set; }
        public string Owner { get; set; }
        public long? OwnerId { get; set; }
    }
}

namespace DataONTAP.Types.Lun
{
    public class LunInfo : GaldaLor.Ontapi.NaSerializable
    {
        /// <summary>"/vol/volume/lun".</summary>
        public string Path { get; set; }
        public long? Size { get; set; }

        /// <summary>The volume part of the path: "/vol/v1/lun0" gives "v1".</summary>
        public string Volume()
        {
            var parts = (Path ?? "").Split(new[] { '/' }, global::System.StringSplitOptions.RemoveEmptyEntries);
            return parts.Length > 1 && parts[0] == "vol" ? parts[1] : null;
        }
    }

    public class InitiatorGroupInfo : GaldaLor.Ontapi.NaSerializable
    {
        public string InitiatorGroupName { get; set; }
    }
}

namespace DataONTAP.Types.Net
{
    public class InterfaceConfigInfo : GaldaLor.Ontapi.NaSerializable
    {
        public string InterfaceName { get; set; }
        public string IpspaceName { get; set; }
        public V4PrimaryAddress V4PrimaryAddress { get; set; }
        /// <summary>For example "auto-1000t-fd-up"; ends with "down" when there is no link.</summary>
        public string Mediatype { get; set; }
        public bool? IsEnabled { get; set; }
    }

    public class V4PrimaryAddress : GaldaLor.Ontapi.NaSerializable
    {
        public IpAddressInfo AddressInfo { get; set; }
    }

    public class IpAddressInfo : GaldaLor.Ontapi.NaSerializable
    {
        public IpAddressOrHostname Address { get; set; }
        public string NetmaskOrPrefix { get; set; }
    }

    public class IpAddressOrHostname : GaldaLor.Ontapi.NaSerializable
    {
        public string Address { get; set; }
    }

    /// <summary>The whole network configuration of a controller (its interfaces).</summary>
    public class NetConfigInfo : GaldaLor.Ontapi.NaSerializable
    {
        public InterfaceConfigInfo[] Interfaces { get; set; }
    }

    /// <summary>An address a neighbour advertises.</summary>
    public class IpAddress : GaldaLor.Ontapi.NaSerializable
    {
    }
}

namespace DataONTAP.Types.Nfs
{
    public class ExportsRuleInfo2 : GaldaLor.Ontapi.NaSerializable
    {
        public string Pathname { get; set; }
        public SecurityRuleInfo[] SecurityRules { get; set; }
    }

    public class SecurityRuleInfo : GaldaLor.Ontapi.NaSerializable
    {
        public ExportsHostnameInfo[] ReadWrite { get; set; }
        public ExportsHostnameInfo[] Root { get; set; }
        public bool? Nosuid { get; set; }
    }

    public class ExportsHostnameInfo : GaldaLor.Ontapi.NaSerializable
    {
        public string Name { get; set; }
        public bool? AllHosts { get; set; }
    }
}

namespace DataONTAP.Types.Options
{
    public class OptionInfo : GaldaLor.Ontapi.NaSerializable
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}

namespace DataONTAP.Types.System
{
    public class SystemInfo : GaldaLor.Ontapi.NaSerializable
    {
        public string SystemName { get; set; }
        public string SystemId { get; set; }
        public string SystemSerialNumber { get; set; }
        public string SystemModel { get; set; }
        public string PartnerSystemName { get; set; }
        public string PartnerSystemId { get; set; }
        /// <summary>The slot of the controller in its chassis ("A" or "B").</summary>
        public string ControllerAddress { get; set; }
    }
}

namespace DataONTAP.Types.Volume
{
    public class VolumeInfo : GaldaLor.Ontapi.NaSerializable
    {
        public string Name { get; set; }
        public string ContainingAggregate { get; set; }
        public long? SizeTotal { get; set; }
        public string State { get; set; }
    }
}

namespace DataONTAP.Types.Useradmin
{
    public class UseradminUserInfo : GaldaLor.Ontapi.NaSerializable
    {
        public string Name { get; set; }
        public string[] Capabilities { get; set; }
    }
}

namespace DataONTAP.Types.Vfiler
{
    public class VfilerInfo : GaldaLor.Ontapi.NaSerializable
    {
        public string Name { get; set; }
        /// <summary>Storage paths ("/vol/name") the vFiler owns.</summary>
        public string[] Vfstores { get; set; }
    }
}

namespace DataONTAP.Types.Ses
{
    public class ShelfInfo : GaldaLor.Ontapi.NaSerializable
    {
        public string Shelf { get; set; }
        public string ShelfUid { get; set; }
    }
}
