// Stands in for a cluster-mode storage controller (a device): one node as the network sees it. Until it
// creates or joins a cluster it holds a cluster state of its own; after that it shares the cluster's.
// A run or a test sets it up (ports, disks, root aggregate, licences already installed) and registers it.
using System;
using System.Collections.Generic;
using System.Linq;
using DataONTAP.C.Types.Aggr;
using DataONTAP.C.Types.Net;
using DataONTAP.C.Types.StorageDisk;

namespace Stubs.Simulator
{
    public class SimClusterNode : SimSystem
    {
        public SimClusterNode()
        {
            IsClusterMode = true;
            UserName = "admin";
            Model = "FAS2240-2";
            Registry = new Dictionary<string, string>();
            Options = new Dictionary<string, string>();
            ReachableHosts = new List<string>();
            Cluster = new SimCluster();
            Cluster.Nodes.Add(this);
        }

        /// <summary>The state this node answers from (its own until it creates or joins a cluster).</summary>
        public SimCluster Cluster { get; internal set; }

        /// <summary>Node-shell registry (key, value).</summary>
        public Dictionary<string, string> Registry { get; private set; }

        /// <summary>Node-shell options (raid.min_spare_count, disk.auto_assign...).</summary>
        public Dictionary<string, string> Options { get; private set; }

        /// <summary>Hosts outside the simulated systems that answer a ping from this node (gateways, DNS...).</summary>
        public List<string> ReachableHosts { get; private set; }

        public bool HaEnabled { get; set; }
        public string Transport { get; set; }

        public long SystemIdNumber
        {
            get { return Convert.ToInt64(SystemId); }
        }

        public override object Handle(object request, string vserver)
        {
            return Cluster.Handle(this, request, vserver);
        }

        public NetPortInfo AddPort(string port, string role, bool linkUp = true)
        {
            var info = new NetPortInfo
            {
                Node = Name,
                Port = port,
                Role = role,
                LinkStatus = linkUp ? "up" : "down",
                Mtu = role == "cluster" ? 9000 : 1500,
                AdministrativeStatus = "up",
                PortType = "physical",
                MacAddress = string.Format("00:a0:98:{0:x2}:{1:x2}:{2:x2}", SystemIdNumber % 256, Cluster.Ports.Count, port.Length)
            };
            Cluster.Ports.Add(info);
            return info;
        }

        /// <summary>Adds disks; owned by this node (spares) unless unassigned.</summary>
        public IList<StorageDiskInfo> AddDisks(int count, string diskType = "SAS", long rightSizeSectors = 1124902400,
            bool owned = true, int bytesPerSector = 512, int rpm = 10000)
        {
            var added = new List<StorageDiskInfo>();
            for (int i = 0; i < count; i++)
            {
                var number = Cluster.Disks.Count;
                var disk = new StorageDiskInfo
                {
                    DiskName = string.Format("{0}.0.{1}", SerialNumber, number),
                    DiskUid = string.Format("5000CCA0:{0:X8}:{1:X4}", SystemIdNumber, number),
                    DiskInventoryInfo = new DiskInventoryInfo
                    {
                        DiskType = diskType,
                        BytesPerSector = bytesPerSector,
                        RightSizeSectors = rightSizeSectors,
                        CapacitySectors = rightSizeSectors + rightSizeSectors / 50,
                        Capacity = (decimal)rightSizeSectors * bytesPerSector,
                        Rpm = diskType.Equals("SSD", StringComparison.OrdinalIgnoreCase) ? (int?)null : rpm
                    },
                    DiskOwnershipInfo = new DiskOwnershipInfo(),
                    DiskRaidInfo = new DiskRaidInfo
                    {
                        ContainerType = "unassigned",
                        Position = "present",
                        EffectiveDiskType = diskType,
                        PhysicalBlocks = rightSizeSectors / 8
                    }
                };
                if (owned)
                {
                    Cluster.Own(disk, this);
                }
                Cluster.Disks.Add(disk);
                added.Add(disk);
            }
            return added;
        }

        /// <summary>The root aggregate (aggr0) on the first spares of this node.</summary>
        public AggrAttributes AddRootAggregate(int diskCount = 3)
        {
            var spares = Cluster.Disks.Where(d => d.DiskRaidInfo.ContainerType == "spare" && d.DiskOwnershipInfo.OwnerNodeName == Name)
                .Take(diskCount).ToList();
            var aggr = Cluster.CreateAggregate("aggr0_" + Name.Replace("-", "_"), this, spares, spares.Count, "raid_dp");
            aggr.AggrRaidAttributes.HasLocalRoot = true;
            return aggr;
        }

        /// <summary>A typical factory-fresh node: cluster, node-management and data ports, disks, root aggregate.</summary>
        public static SimClusterNode Create(string name, string serial, string systemId, string address,
            int diskCount = 12, string diskType = "SAS")
        {
            var node = new SimClusterNode { Name = name, SerialNumber = serial, SystemId = systemId };
            node.Addresses.Add(address);
            node.AddPort("e0a", "cluster");
            node.AddPort("e0b", "cluster");
            node.AddPort("e0M", "node_mgmt");
            node.AddPort("e0c", "data");
            node.AddPort("e0d", "data");
            node.AddDisks(diskCount, diskType);
            node.AddRootAggregate();
            // The management interface that the node set up by itself with the address it got by DHCP.
            node.Cluster.Interfaces.Add(new NetInterfaceInfo
            {
                Vserver = name, InterfaceName = "mgmt_auto", Role = "node_mgmt", Address = address, Netmask = "255.255.255.0",
                HomeNode = name, HomePort = "e0M", CurrentNode = name, CurrentPort = "e0M", AdministrativeStatus = "up",
                OperationalStatus = "up", FirewallPolicy = "mgmt"
            });
            return node;
        }

        /// <summary>Two nodes of one HA pair, each the other's partner.</summary>
        public static void Partner(SimClusterNode a, SimClusterNode b)
        {
            a.PartnerName = b.Name;
            a.PartnerSystemId = b.SystemId;
            b.PartnerName = a.Name;
            b.PartnerSystemId = a.SystemId;
        }
    }
}
