// Stands in for the later generation of the controller client library's cluster-mode network records
// (the ONTAPI client's DataONTAP.Api.Cluster.Net types, not available here) that the files of another
// version of the program use: subnets, broadcast domains, qualified port names, address ranges.
// Ports and interfaces are the same records as DataONTAP.C.Types.Net.NetPortInfo / NetInterfaceInfo,
// so they are not repeated here: the callers use those.
using System;
using GaldaLor.Ontapi;

namespace DataONTAP.Api.Cluster
{
    /// <summary>An address range as the controller writes it: "a.b.c.d" or "a.b.c.d-a.b.c.e".</summary>
    public class IpRange
    {
        public string Value { get; set; }

        public static explicit operator IpRange(string value)
        {
            return value == null ? null : new IpRange { Value = value };
        }

        public static implicit operator string(IpRange range)
        {
            return range == null ? null : range.Value;
        }

        public override string ToString()
        {
            return Value;
        }
    }
}

namespace DataONTAP.Api.Cluster.Net
{
    /// <summary>A port named with its node: "node:port".</summary>
    public class NetQualifiedPortName
    {
        public string Value { get; set; }

        public static explicit operator NetQualifiedPortName(string value)
        {
            return value == null ? null : new NetQualifiedPortName { Value = value };
        }

        public static implicit operator string(NetQualifiedPortName name)
        {
            return name == null ? null : name.Value;
        }

        public override bool Equals(object obj)
        {
            var other = obj as NetQualifiedPortName;
            return other != null && string.Equals(other.Value, Value, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            return Value == null ? 0 : Value.GetHashCode();
        }

        public override string ToString()
        {
            return Value;
        }
    }

    /// <summary>One port of a broadcast domain.</summary>
    public class PortInfo : NaSerializable
    {
        public NetQualifiedPortName Port { get; set; }
    }

    /// <summary>A broadcast domain: its name, MTU and ports.</summary>
    public class NetPortBroadcastDomainInfo : NaSerializable
    {
        public string BroadcastDomain { get; set; }
        public long? Mtu { get; set; }
        public PortInfo[] Ports { get; set; }
    }

    /// <summary>A subnet: its name, gateway, network ("address/prefix") and address ranges.</summary>
    public class NetSubnetInfo : NaSerializable
    {
        public string SubnetName { get; set; }
        public string Gateway { get; set; }
        public string Subnet { get; set; }
        public IpRange[] IpRanges { get; set; }
    }
}
