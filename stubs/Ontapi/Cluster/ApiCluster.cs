// Stands in for the later generation of the controller client library's cluster-mode records and calls
// (its DataONTAP.Api.Cluster types, not available here): service processor, disks with
// their paths, aggregates.
using System;
using GaldaLor.Ontapi;
using DataONTAP.Api.Cluster.ServiceProcessor;
using DataONTAP.Api.Cluster.StorageInitiator;

namespace DataONTAP.Api.Cluster
{
    /// <summary>An IPv4 or IPv6 address as the controller writes it.</summary>
    public class IpAddress
    {
        private readonly string _value;

        public IpAddress(string value)
        {
            _value = value;
        }

        public static explicit operator IpAddress(string value)
        {
            return value == null ? null : new IpAddress(value);
        }

        public static implicit operator string(IpAddress address)
        {
            return address == null ? null : address._value;
        }

        public override bool Equals(object obj)
        {
            var other = obj as IpAddress;
            return other != null && other._value == _value;
        }

        public override int GetHashCode()
        {
            return _value == null ? 0 : _value.GetHashCode();
        }

        public override string ToString()
        {
            return _value;
        }
    }

    /// <summary>A record that the API wraps in one element.</summary>
    public class Wrapper<T> where T : class
    {
        public T Value { get; set; }
    }
}

namespace DataONTAP.Api.Cluster.ServiceProcessor
{
    using DataONTAP.Api.Cluster;

    public class ServiceProcessorInfo : NaSerializable
    {
        public string Node { get; set; }
        public bool? IsIpConfigured { get; set; }
        public IpAddress[] IpAddress { get; set; }
    }

    public class ServiceProcessorNetworkInfo : NaSerializable
    {
        public string Node { get; set; }
        public string Dhcp { get; set; }
        public string SubnetName { get; set; }
        public IpAddress IpAddress { get; set; }
        public bool? IsEnabled { get; set; }
    }

    public class ServiceProcessorAutoConfigurationInfo : NaSerializable
    {
        public string SubnetNameV4 { get; set; }
        public string SubnetNameV6 { get; set; }
    }

    public class ServiceProcessorGetIter : NcGetIter<ServiceProcessorInfo, ServiceProcessorGetIterResult> { }
    public class ServiceProcessorGetIterResult : NcGetIterResult<ServiceProcessorInfo> { }

    public class ServiceProcessorNetworkGetIter : NcGetIter<ServiceProcessorNetworkInfo, ServiceProcessorNetworkGetIterResult> { }
    public class ServiceProcessorNetworkGetIterResult : NcGetIterResult<ServiceProcessorNetworkInfo> { }

    public class ServiceProcessorNetworkModifyIter : NaApi<ServiceProcessorNetworkModifyIterResult>
    {
        public ServiceProcessorNetworkInfo Query { get; set; }
        public ServiceProcessorNetworkInfo Attributes { get; set; }
    }
    public class ServiceProcessorNetworkModifyIterResult : ApiResult { }

    public class ServiceProcessorAutoConfigurationEnable : NaApi<ServiceProcessorAutoConfigurationEnableResult>
    {
        public string AddressFamily { get; set; }
        public string SubnetName { get; set; }
    }
    public class ServiceProcessorAutoConfigurationEnableResult : ApiResult { }

    public class ServiceProcessorAutoConfigurationDisable : NaApi<ServiceProcessorAutoConfigurationDisableResult>
    {
        public string AddressFamily { get; set; }
    }
    public class ServiceProcessorAutoConfigurationDisableResult : ApiResult { }

    public class ServiceProcessorAutoConfigurationGet : NaApi<ServiceProcessorAutoConfigurationGetResult> { }
    public class ServiceProcessorAutoConfigurationGetResult : ApiResult
    {
        public Wrapper<ServiceProcessorAutoConfigurationInfo> Attributes { get; set; }
    }
}

namespace DataONTAP.Api.Cluster.StorageInitiator
{
    public class DiskPathInfo : NaSerializable
    {
        public string Node { get; set; }
        public string DiskName { get; set; }
    }
}

namespace DataONTAP.Api.Cluster.StorageDisk
{
    public class StorageDiskInfo : NaSerializable
    {
        public string DiskName { get; set; }
        public string DiskUid { get; set; }
        public DiskInventoryInfo DiskInventoryInfo { get; set; }
        public DiskOwnershipInfo DiskOwnershipInfo { get; set; }
        public DiskRaidInfo DiskRaidInfo { get; set; }
        public DiskPathInfo[] DiskPaths { get; set; }
    }

    public class DiskInventoryInfo : NaSerializable
    {
        public string DiskType { get; set; }
        public int? BytesPerSector { get; set; }
        public decimal? CapacitySectors { get; set; }
        public decimal? RightSizeSectors { get; set; }
        public long? Rpm { get; set; }

        /// <summary>Bytes: sectors times sector size.</summary>
        public decimal? Capacity()
        {
            return CapacitySectors * BytesPerSector;
        }
    }

    public class DiskOwnershipInfo : NaSerializable
    {
        public string OwnerNodeName { get; set; }
        public long? OwnerNodeId { get; set; }
        public string DataOwner { get; set; }
    }

    public class DiskRaidInfo : NaSerializable
    {
        public string ContainerType { get; set; }
        public string EffectiveDiskType { get; set; }
        public string Position { get; set; }
        public decimal? PhysicalBlocks { get; set; }
        public DiskAggregateInfo DiskAggregateInfo { get; set; }
    }

    public class DiskAggregateInfo : NaSerializable
    {
        public string AggregateName { get; set; }
    }
}

namespace DataONTAP.Api.Cluster.Aggr
{
    public class AggrAttributes : NaSerializable
    {
        public string AggregateName { get; set; }
        public AggrOwnershipAttributes AggrOwnershipAttributes { get; set; }
        public AggrRaidAttributes AggrRaidAttributes { get; set; }
        public AggrSpaceAttributes AggrSpaceAttributes { get; set; }
    }

    public class AggrOwnershipAttributes : NaSerializable
    {
        public string OwnerName { get; set; }
        public long? OwnerId { get; set; }
    }

    public class AggrRaidAttributes : NaSerializable
    {
        public bool? HasLocalRoot { get; set; }
        public bool? HasPartnerRoot { get; set; }
        public string State { get; set; }
    }

    public class AggrSpaceAttributes : NaSerializable
    {
        public decimal? SizeTotal { get; set; }
        public decimal? SizeAvailable { get; set; }
    }
}
