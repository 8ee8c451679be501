/*
 * Describes one disk: its identity, owning node, sector and capacity sizing, disk and container
 * type, position, aggregate and access paths. A set of read-only flags classifies the disk as SSD
 * or HDD, spare, parity, shared and similar states.
 */
using System.Collections.Generic;
using DataONTAP.Api.Cluster.StorageInitiator;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public interface IDiskDetails
    {
        string Uid { get; set; }
        string Name { get; set; }
        string OwnerNodeName { get; set; }
        /// <summary>
        /// The numeric members are nullable, so a missing value stays distinct from a real zero;
        /// check HasValue before doing arithmetic.
        /// </summary>
        long? OwnerNodeId { get; set; }
        string DataOwnerName { get; set; }
        int? BytesPerSector { get; set; }
        decimal? CapacitySectors { get; set; }
        decimal? RightSizeSectors { get; set; }
        string DiskType { get; set; }
        decimal? Capacity { get; set; }
        long? Rpm { get; set; }
        string ContainerType { get; set; }
        string EffectiveDiskType { get; set; }
        string Position { get; set; }
        decimal? PhysicalBlocks { get; set; }
        string AggregateName { get; set; }
        IList<DiskPathInfo> Paths { get; set; }
        decimal? LocalUsableDataSize { get; set; }
        bool IsSsd { get; }
        bool IsHdd { get; }
        bool IsSpare { get; }
        bool IsAggregate { get; }
        bool IsUnassigned { get; }
        bool IsUnknown { get; }
        bool IsData { get; }
        bool IsPresent { get; }
        bool IsParity { get; }
        bool IsShared { get; }

        bool IsAssignedToNode(string nodeName);
        bool IsInAggregate(string aggrName);
    }
}
