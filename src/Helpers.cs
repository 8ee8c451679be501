/*
 * Builds in-memory cluster fixtures. AddTestUnit and AddTestNode add simulated cluster-mode
 * controller nodes to a ClusterContext. The Create methods produce lists of root, unassigned,
 * spare or shared disks and of aggregates for a node. Every disk factory goes through NewDisk,
 * which fills in the disk's nested info records and derives container type, position, sector size
 * and speed from its arguments.
 */
using System;
using System.Collections.Generic;
using System.Net;
using DataONTAP.Api.Cluster.Aggr;
using DataONTAP.Api.Cluster.StorageDisk;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.Service.ClusterMode;
using WinDHCP.Library;

// ReSharper disable CheckNamespace
namespace DataONTAP.SystemSetup
{
    public static class Helpers
    {
        public static ulong MaxAggrCapacity = 131941395333120;
        public static long Size100GbRight = 100L.ToGB()/512;
        public const int Size8GbRight  = 16467968;
        public const int Size4GbRight  = 8233984;

        /// <summary>
        /// Adds one node, or two when count is above 1. Nodes are numbered from the current node
        /// count plus 1, and each names the other as its partner. Worked example: on an empty
        /// context, prefix "n" gives n1 and n2, with partner IDs SystemIdn2 and SystemIdn1. A
        /// single node still records index + 1 as its partner.
        /// </summary>
        public static ClusterContext AddTestUnit(this ClusterContext controllers, string prefix, int count, String model, GaldalorVersion version)
        {
            var baseIp = IPAddress.Parse("192.168.220.200");
            var index = controllers.Nodes.Count + 1;
            controllers.AddTestNode(prefix, index, index + 1, IPAddressUtils.GetNextIPAddress(baseIp), model, version);
            if (count > 1)
                controllers.AddTestNode(prefix, index + 1, index, IPAddressUtils.GetNextIPAddress(baseIp), model, version);
            return controllers;
        }

        public static void AddTestNode(this ClusterContext controllers, string prefix, int index,
                                       int partnerIndex, IPAddress address, String model, GaldalorVersion version)
        {
            // Name, serial and system IDs are all derived from prefix and index, so adding the
            // same prefix and index twice gives duplicate identities. A null model or version
            // falls back to the defaults below, and no service is attached.
            var context = new ClusterNodeContext
                              {
                                  Config = new ClusterNodeConfig
                                               {NodeName = String.Format("{0}{1}", prefix, index), NodeMgmtAddress = address},
                                  Info =
                                      new ControllerInfo
                                          {
                                              IsClusterMode = true,
                                              Name = String.Format("{0}{1}", prefix, index),
                                              SerialNumber = "SerialNumber" + index,
                                              SystemID = "SystemId" + prefix + index,
                                              PartnerSystemId = "SystemId" + prefix + partnerIndex,
                                              Model = model ?? "SIMBOX",
                                              Version = version ?? new GaldalorVersion("8.2.1")
                                          },
                                  Service = null
                              };
            controllers.Add(context);
        }
        /// <summary>
        /// Three disks (parity, dparity and data) in the aggregate named ownerNode_aggrName. For
        /// example, owner "n1" and "aggr0" give "n1_aggr0".
        /// </summary>
        public static IList<DiskDetails> CreateRootDisks(string aggrName, string ownerNode, String diskType="SAS", Int64 rightSize=Size4GbRight)
        {
            return new List<DiskDetails>
                       {
                           NewDisk("aggregate", ownerNode+"_"+aggrName, diskType, rightSize, ownerNode, "parity"),
                           NewDisk("aggregate", ownerNode+"_"+aggrName, diskType, rightSize, ownerNode, "dparity"),
                           NewDisk("aggregate", ownerNode+"_"+aggrName, diskType, rightSize, ownerNode, "data"),
                       };
        }
        public static IList<DiskDetails> CreateUnassignedDisks(int count, string diskType = "SAS", Int64 rightSize = Size4GbRight)
        {
            var disks = new List<DiskDetails>();
            for (int i = 0; i < count; i++)
            {
                // A null owner makes NewDisk report each disk's position as "unknown".
                var disk = NewDisk("unassigned", null, diskType, rightSize);
                disks.Add(disk);
            }
            return disks;
        }

        /// <summary>
        /// The first aggregate is always the node's root aggregate, named node_aggr0, with zero
        /// total size. Aggregates 1 to count-1 take sizes from totals[i], so totals[0] is ignored
        /// and totals needs at least count entries when given.
        /// </summary>
        public static IList<AggrAttributes> CreateAggregates(int count, string node, long[] totals = null)
        {
            var aggregates = new List<AggrAttributes> 
                                {
                                    new AggrAttributes
                                        {
                                            AggrRaidAttributes = new AggrRaidAttributes {HasLocalRoot = true},
                                            AggrOwnershipAttributes = new AggrOwnershipAttributes { OwnerName = node },
                                            AggrSpaceAttributes = new AggrSpaceAttributes { SizeTotal = new Decimal(0) },
                                            AggregateName = node + "_aggr0"
                                        }
                                };
            for (int i = 1; i < count; i++)
            {
                // A negative entry marks a full aggregate. Worked example: -500 gives SizeTotal
                // 500 and SizeAvailable 0, while 500 gives 500 for both.
                long size_total = totals == null ? 0 : totals[i];
                long size_available = System.Math.Abs(size_total);
                size_total = size_total < 0 ? 0 : size_total;
                aggregates.Add(new AggrAttributes
                {
                    AggrRaidAttributes = new AggrRaidAttributes { HasLocalRoot = false },
                    AggrOwnershipAttributes = new AggrOwnershipAttributes { OwnerName = node },
                    AggrSpaceAttributes = new AggrSpaceAttributes { SizeTotal = (decimal)size_available, SizeAvailable = (decimal)size_total },
                    AggregateName = String.Format("{0}_aggr{1}", node, i)
                });
            }
            return aggregates;
        }
        public static IList<DiskDetails> CreateSpareDisks(int count, string ownerNode, string diskType = "SAS", Int64 rightSize = Size4GbRight, bool shared = false)
        {
            var disks = new List<DiskDetails>();
            for (int i = 0; i < count; i++)
            {
                // A shared disk reports half its right size as locally usable and names the owner
                // as data owner. For example, Size4GbRight gives 4116992.
                if (shared)
                {
                    var disk = NewDisk("shared", null, diskType, rightSize, ownerNode);
                    disk.LocalUsableDataSize = rightSize/2;
                    disk.DataOwnerName = ownerNode;
                    disks.Add(disk);
                }
                else
                    disks.Add(NewDisk("spare", null, diskType, rightSize, ownerNode));
            }
            return disks;
        }
        /// <summary>
        /// With no containerType, a disk with a blank owner is "unassigned" and one with an owner
        /// is "spare". A blank owner also makes position "unknown" rather than "present". SAS disks
        /// get 520-byte sectors at 10000 rpm and all other types 512 at 7200, and "SATA" is
        /// reported as inventory type "BSAS". Convert.ToInt64 gives 0 for a null ownerID.
        /// </summary>
        public static DiskDetails NewDisk(string containerType = null, string aggregateName=null, string diskType = "SAS", decimal rightSize = Size4GbRight,
                                       string ownerNode=null, string position=null, string ownerID=null)
        {
            var disk = new DiskDetails(new StorageDiskInfo
                                           {
                                               DiskRaidInfo = new DiskRaidInfo
                                                                  {
                                                                      ContainerType = containerType ?? (ownerNode.IsNullorWhitespace() ? "unassigned" : "spare"),
                                                                      EffectiveDiskType = diskType,
                                                                      DiskAggregateInfo = aggregateName.IsNullorWhitespace() ? null : new DiskAggregateInfo { AggregateName = aggregateName },
                                                                      Position = position ?? (ownerNode.IsNullorWhitespace() ? "unknown" : "present"),
                                                                  },
                                               DiskInventoryInfo = new DiskInventoryInfo
                                                                       {
                                                                           BytesPerSector = diskType == "SAS" ? 520 : 512,
                                                                           Rpm = diskType == "SAS" ? 10000 : 7200,
                                                                           RightSizeSectors = rightSize,
                                                                           CapacitySectors = rightSize,
                                                                           DiskType = diskType == "SATA" ? "BSAS" : diskType
                                                                       },
                                               DiskOwnershipInfo = new DiskOwnershipInfo
                                                                       {
                                                                           OwnerNodeName = ownerNode,
                                                                           OwnerNodeId = Convert.ToInt64(ownerID)
                                                                       }
                                           });
            // Any non-null aggregate name forces the wrapper's container type to "aggregate",
            // overriding an explicit containerType.
            if(aggregateName!=null)
            {
                disk.ContainerType = "aggregate";
            }
            // Physical blocks always equal capacity sectors, which equal rightSize.
            disk.PhysicalBlocks = disk.CapacitySectors;
            return disk;
        }
    }
}
