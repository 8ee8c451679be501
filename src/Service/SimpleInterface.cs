/*
 * A simplified interface view built either from an interface configuration, whose speed is parsed
 * from the media text, or from port info with typed fields. Equality compares name, speed, up
 * state and address; the hash leaves out the address, which stays consistent because equal objects
 * share the other three. Only the port-info constructor sets Role.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using DataONTAP.C.Types.Net;
using DataONTAP.Types.Net;

namespace DataONTAP.SystemSetup.Service
{
    public class SimpleInterface
    {
        public IPAddress IPv4Address { get; set; }
        public string Name { get; set; }
        public bool Up { get; set; }
        public int SpeedMbps { get; set; }
        public string Role { get; set; }

        public SimpleInterface()
        {
        }

        public SimpleInterface(DataONTAP.Types.Net.InterfaceConfigInfo info)
        {
            Name = info.InterfaceName;
            if (info.Mediatype == null)
            {
                SpeedMbps = 0;
                Up = false;
            }
            else
            {
                // Up requires the enabled flag to be true (null counts as false) and the
                // lower-cased media text to end in "up".
                Up = (info.IsEnabled.GetValueOrDefault() && info.Mediatype.ToLower().EndsWith("up"));
                // The greedy ".*" picks the last hyphen followed by digits: "auto-10g-fd-up" gives
                // speed 10 and mult "g", so SpeedMbps is 10000.
                var match = _speedMatch.Match(info.Mediatype);
                var speedgroup = match.Groups["speed"];
                var multgroup = match.Groups["mult"];
                // With no match the group is empty and SpeedMbps stays 0; int.Parse throws on a
                // digit run too long for an int.
                if (!string.IsNullOrEmpty(speedgroup.Value))
                    SpeedMbps = int.Parse(speedgroup.Value);
                if (multgroup.Value == "g")
                    SpeedMbps *= 1000;
                // An address is read only when media text is present; IPAddress.Parse throws
                // FormatException on text that is not an address.
                if (info.V4PrimaryAddress != null && info.V4PrimaryAddress.AddressInfo != null && info.V4PrimaryAddress.AddressInfo.Address != null)
                    IPv4Address = IPAddress.Parse(info.V4PrimaryAddress.AddressInfo.Address.Address);
            }
        }

        public SimpleInterface(DataONTAP.C.Types.Net.NetPortInfo netPortInfo)
        {
            Name = netPortInfo.Name;
            // The cast to object lets ?? replace a null speed with 0 before conversion.
            SpeedMbps = Convert.ToInt32((object)netPortInfo.OperationalSpeed ?? 0);
            Up = netPortInfo.LinkStatus.ToString().ToLower() == "up";
            Role = netPortInfo.Role.ToString();
        }

        public override string ToString()
        {
            return Name + " (" + (Up ? SpeedString : "disconnected") + ")";
        }

        public string SpeedString
        {
            get
            {
                // Integer division rounds down: 2500 gives "2 Gb/s".
                if (SpeedMbps <= 0)
                    return "unknown";
                else if (SpeedMbps >= 1000)
                    return (SpeedMbps / 1000) + " Gb/s";
                return SpeedMbps + " Mb/s";
            }
        }

        public override bool Equals(object obj)
        {
            var si = obj as SimpleInterface;
            if (si == null)
                return false;
            // object.Equals handles a null address on either side.
            return this.Name == si.Name &&
                this.SpeedMbps == si.SpeedMbps &&
                this.Up == si.Up &&
                object.Equals(this.IPv4Address, si.IPv4Address);
        }

        public override int GetHashCode()
        {
            return ((this.Name ?? string.Empty) + SpeedMbps + Up).GetHashCode();
        }

        /// <summary>
        /// Each instance gets its own regex, built when the object is created.
        /// </summary>
        private Regex _speedMatch = new Regex(@".*\-(?<speed>\d+)(?<mult>g?)");
    }
}
