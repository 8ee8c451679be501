/*
 * Models IP address ranges and network subnets for cluster setup. IpRange stores a start address
 * and a count, derives its end address, and supports parsing, containment, overlap, enumeration
 * and value equality. Subnet holds the wanted settings next to the values read from an existing
 * cluster (SubnetInfo, BroadcastDomainInfo, PortsInfo, MtuSizeInfo, IscsiInterfacesInfo). Its
 * *Changed methods compare the two sets of values to decide what to create or update, and most of
 * them report a change when the read-back value is missing. GetNextIpAddress hands out addresses
 * from the ranges and records them in a caller-owned set of addresses in use.
 */
using DataONTAP.Api.Cluster;
using DataONTAP.Api.Cluster.Net;
using DataONTAP.C.Types.Net;
using DataONTAP.SystemSetup.Service.ClusterMode;
using WinDHCP.Library;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;

namespace DataONTAP.SystemSetup.Model
{
   /// <summary>
   /// A run of consecutive addresses, stored as a start and a count, with the end computed from
   /// them.
   /// </summary>
   public class IpRange : IEnumerable<IPAddress>
   {
      public IpRange()
      { }

      /// <summary>
      /// Accepts "a" for a single address or "a-b" for a span. Any other number of dashes, or a
      /// part that does not convert to an address, throws ArgumentException.
      /// </summary>
      public IpRange(string range)
      {
         var parts = range.Split('-');
         if (parts.Length == 1)
         {
            var start = parts[0].ToIPAddress();
            var end = parts[0].ToIPAddress();
            if (start == null || end == null)
            {
               throw new ArgumentException(string.Format("Wrong format for IPRange: {0}", range));
            }
            StartingAddress = start;
            Count = 1;
         }
         else if (parts.Length == 2)
         {
            var start = parts[0].ToIPAddress();
            var end = parts[1].ToIPAddress();
            if (start == null || end == null)
            {
               throw new ArgumentException(string.Format("Wrong format for IPRange: {0}", range));
            }
            StartingAddress = start;
            // Count is the IPAddressUtils.Subtract difference plus one, so the end address is
            // included in the range.
            Count = IPAddressUtils.Subtract(end, StartingAddress) + 1;            
         }
         else
         {
            throw new ArgumentException(string.Format("Wrong format for IPRange: {0}", range));
         }
      }

      public IPAddress StartingAddress { get; set; }
      /// <summary>
      /// Recomputed on every read, so changing StartingAddress or Count moves the end with it.
      /// </summary>
      public IPAddress EndingAddress
      {
         get
         {
            return IPAddressUtils.Add(StartingAddress, Count - 1);
         }
      }
      public ulong Count { get; set; }

      /// <summary>
      /// Both ends are inclusive.
      /// </summary>
      public bool Contains(IPAddress address)
      {
         //check for differing address families
         if (!IPAddressUtils.AreSameAddressFamilies(address, StartingAddress))
         {
            return false;
         }

         return IPAddressUtils.Compare(StartingAddress, address) <= 0 && IPAddressUtils.Compare(address, EndingAddress) <= 0;
      }

      public bool Overlaps(IpRange otherRange)
      {
         //check for differing address families
         if (!IPAddressUtils.AreSameAddressFamilies(otherRange.StartingAddress, this.StartingAddress))
         {
            return false;
         }

         return IPAddressUtils.Compare(StartingAddress, otherRange.EndingAddress) <= 0 && IPAddressUtils.Compare(otherRange.StartingAddress, EndingAddress) <= 0;
      }

      /// <summary>
      /// IPAddressUtils decides which addresses are valid for the netmask. The sequence stops at
      /// the first address past EndingAddress.
      /// </summary>
      public IEnumerable<IPAddress> GetValidIPAddresses(IPAddress netmask)
      {
         return IPAddressUtils.GetValidIPAddresses(StartingAddress, netmask).TakeWhile(addr => IPAddressUtils.Compare(addr, EndingAddress) <= 0);
      }

      /// <summary>
      /// Produces the same "a" or "a-b" format the string constructor parses, so stored ranges can
      /// be read back into IpRange values.
      /// </summary>
      public string ToOntapString()
      {
         return Count == 1 ? StartingAddress.ToString() : String.Concat(StartingAddress, "-", EndingAddress);
      }

      /// <summary>
      /// Lazily yields exactly Count addresses, starting at StartingAddress.
      /// </summary>
      public IEnumerator<IPAddress> GetEnumerator()
      {
         var currentAddress = StartingAddress;
         for (ulong i = 0; i < Count; i++)
         {
            yield return currentAddress;
            currentAddress = IPAddressUtils.GetNextIPAddress(currentAddress);
         }
      }

      System.Collections.IEnumerator IEnumerable.GetEnumerator()
      {
         return GetEnumerator();
      }

      /// <summary>
      /// Matching start and count also means matching end, so this is range equality.
      /// </summary>
      protected bool Equals(IpRange other)
      {
         return StartingAddress.Equals(other.StartingAddress) && Count == other.Count;
      }

      public override bool Equals(object obj)
      {
         if (ReferenceEquals(null, obj))
         {
            return false;
         }
         if (ReferenceEquals(this, obj))
         {
            return true;
         }
         // The exact type is checked, so an instance of a subclass never equals an IpRange.
         if (obj.GetType() != typeof(IpRange))
         {
            return false;
         }
         return Equals((IpRange)obj);
      }

      /// <summary>
      /// Built from the same two fields Equals uses, so equal ranges give equal hash codes.
      /// </summary>
      public override int GetHashCode()
      {
         unchecked
         {
            var hashCode = StartingAddress.GetHashCode() * 397;
            hashCode = hashCode ^ (int)Count;
            return hashCode;
         }
      }

      /// <summary>
      /// Goes through object.Equals, so two nulls are equal and null never equals an instance.
      /// </summary>
      public static bool operator ==(IpRange left, IpRange right)
      {
         return object.Equals(left, right);
      }

      public static bool operator !=(IpRange left, IpRange right)
      {
         return !object.Equals(left, right);
      }
   }

   public class Port
   {
      public string Role { get; set; }

      public string Name { get; set; }

      public string Node { get; set; }
   }

   public class Subnet
   {

      public string Name { get; set; }
      public SubnetType Type { get; set; }
      public List<IpRange> IpRanges { get; set; }
      public IPAddress NetmaskOrPrefix { get; set; }
      /// <summary>
      /// Always the IPv6 constant from IPAddressUtils, whatever AddressFamily is set to.
      /// </summary>
      public ulong PrefixLength { get { return IPAddressUtils.IPV6_PREFIX_LENGTH; } }
      private AddressFamily _addressFamily = IPAddressUtils.DEFAULT_ADDRESS_FAMILY;
      public AddressFamily AddressFamily { get { return _addressFamily; } set { _addressFamily = value; } }
      public IPAddress GatewayAddress { get; set; }
      public List<NetPortInfo> Ports { get; set; }

      #region Network Info
      /// <summary>
      /// Values read from the cluster. A null or zero value is treated by the *Changed methods as
      /// having nothing there yet.
      /// </summary>
      public NetSubnetInfo SubnetInfo { get; set; }
      public NetPortBroadcastDomainInfo BroadcastDomainInfo { get; set; }
      public List<NetQualifiedPortName> PortsInfo { get; set; }
      public long MtuSizeInfo { get; set; }
      public List<NetInterfaceInfo> IscsiInterfacesInfo { get; set; }
      public NetInterfaceInfo VserverInterfaceInfo { get; set; }      
      #endregion

      public long MtuSize { get; set; }
      public bool CreateVlan { get; set; }
      public string Tags { get; set; }

      public bool IsDeleted { get; set; }
      public bool IsReconfigure { get; set; }

      #region Functions

      /// <summary>
      /// An exact comparison: only a Type equal to Management selects "node_mgmt" ports, and every
      /// other value, combined flags included, selects "data" ports.
      /// </summary>
      public IEnumerable<NetPortInfo> GetPortsForNode(string nodeName, SubnetType type)
      {
         var role = type == SubnetType.Management ? "node_mgmt" : "data";
         return Ports.Where(info => info.Node == nodeName && info.Role == role);
      }

      /// <summary>
      /// If any range contains existingAddress, that address is returned and the set is left alone.
      /// Otherwise the first valid address not in use is taken, going through the ranges in list
      /// order. It is added to inUseAddresses and existingAddress is removed from it, so repeated
      /// calls that share one set get different addresses. A null set means no exclusions. Returns
      /// null when every address is in use.
      /// </summary>
      public IPAddress GetNextIpAddress(ICollection<IPAddress> inUseAddresses, IPAddress existingAddress = null)
      {
         if (existingAddress != null && IpRanges.Any(r => r.Contains(existingAddress)))
         {
            return existingAddress;
         }

         var nextAddress = IpRanges.SelectMany(r => r.GetValidIPAddresses(NetmaskOrPrefix))
            .FirstOrDefault(addr => inUseAddresses == null || !inUseAddresses.Contains(addr));
         if (nextAddress != null && inUseAddresses != null)
         {
            inUseAddresses.Add(nextAddress);
            if (existingAddress != null)
            {
               inUseAddresses.Remove(existingAddress);
            }
         }
         return nextAddress;
      }

      public bool SubnetToBeCreated()
      {
         return SubnetInfo == null;
      }

      /// <summary>
      /// Uses a case-sensitive ordinal comparison. With no existing subnet there is no name to
      /// change, so it returns false.
      /// </summary>
      public bool SubnetNameChanged()
      {
         if (SubnetInfo == null)
            return false;                  
         
         return !string.Equals(Name, SubnetInfo.SubnetName, StringComparison.Ordinal);
      }

      /// <summary>
      /// The broadcast domain is expected to have the same name as the subnet.
      /// </summary>
      public bool BroadcastDomainNameChanged()
      {
         if (BroadcastDomainInfo == null)
            return false;

         return !string.Equals(Name, BroadcastDomainInfo.BroadcastDomain, StringComparison.Ordinal);
      }

      /// <summary>
      /// Both sides are compared as "node:port" names in both directions, so an added or a removed
      /// port counts as a change. With no read-back ports, it always reports a change.
      /// </summary>
      public bool PortsChanged()
      {
         if (PortsInfo == null)
         {
            return true;
         }

         var newPorts = Ports.Select(port => new NetQualifiedPortName { Value = port.Node + ":" + port.Port }).ToList();
         var delPorts = newPorts.Except(PortsInfo);

         if (delPorts.Any())
         {
            return true;
         }

         var addPorts = PortsInfo.Except(newPorts);

         return addPorts.Any();
      }

      public bool NetworkInfoChanged()
      {         
         if (SubnetInfo == null)         
            return true;
                  
         // Reports a change when the gateway text differs, or when the network built from the
         // gateway and the mask differs from the stored subnet.
         return (GatewayAddress.ToString() != SubnetInfo.Gateway || NetApi.MakeIpAndMask(GatewayAddress, NetmaskOrPrefix).ToString() != SubnetInfo.Subnet.ToString());         
      }

      public bool AddressesChanged()
      {
         if (SubnetInfo == null)         
            return true;

         if (SubnetInfo.IpRanges == null)
            return true;
         var ipRanges = SubnetInfo.IpRanges.Select(r => new IpRange(r)).ToList();
         var del = IpRanges.Except(ipRanges);

         if (del.Any())
         {
            return true;
         }

         var add = ipRanges.Except(IpRanges);

         return add.Any();
      }

      /// <summary>
      /// Type is used as a bit flag set, so iSCSI access can be combined with other roles.
      /// </summary>
      public bool IscsiRoleChanged()
      {  
         if (IscsiInterfacesInfo == null)        
            return ((Type & SubnetType.IscsiAccess) != 0); //if we have scan data, we have interfaces else we don't.

         else
            return ((Type & SubnetType.IscsiAccess) == 0 && IscsiInterfacesInfo.Any() //if it was iscsi, but it should not be anymore
            || ((Type & SubnetType.IscsiAccess) != 0 && !IscsiInterfacesInfo.Any())); //if it was not iscsi and it should be

      }

      public bool MtuSizeChanged()
      {
         // Zero means no MTU was read back.
         if (MtuSizeInfo == 0)
         {
            return true;
         }

         return (MtuSize != MtuSizeInfo);
      }

      /// <summary>
      /// Asks the service for connected data ports, filtered to one node when nodeName is given.
      /// Returns the first of this subnet's Ports, in list order, that matches one of them by Port
      /// and Node. If none matches, it throws with a message that points the user back to the
      /// Networks page.
      /// </summary>
      public NetPortInfo GetFirstAvailableDataPort(ClusterContext context, string nodeName = null)
      {
         var dataPorts = context.Service.Net.GetDataPorts(onlyConnected: true).Where(p => string.IsNullOrEmpty(nodeName) || p.Node == nodeName);

         var selectedPort = Ports.FirstOrDefault(p => dataPorts.Any(ex => p.Port == ex.Port && p.Node == ex.Node));

         if (selectedPort == null)
         {
            if (string.IsNullOrEmpty(nodeName))
            {
               throw new Exception(string.Format("No operational data ports are available for Network {0}.\nUse the Back buttons to navigate to the Networks page and review the data ports selected for this network and ensure they are cabled correctly.", this.Name));
            }
            else
            {
               throw new Exception(string.Format("No operational data ports are available for node {0}.\nUse the Back buttons to navigate to the Networks page and review the data ports selected for Network {1} and ensure they are cabled correctly.", nodeName, this.Name));
            }
         }

         return selectedPort;
      }
      #endregion
   }
}
