using System;
using System.Xml.Serialization;
using GaldaLor.Ontapi;
using GaldaLor.Ontapi.Validate;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    /// <summary>
    /// <b>Requires Privilege - <i>advanced</i></b>
    /// <para>Iterator API for "net-device-discovery-get" API</para>
    /// </summary>
    [XmlRoot("net-device-discovery-get-iter")]
    public class NetDeviceDiscoveryGetIter : NaApi<NetDeviceDiscoveryGetIterResult>

    {
        /// <summary>
        /// <b>Optional</b>
        /// <para>Deprecated, see 'desired_attributes'</para>
        /// </summary>
        [XmlArray("desired-attributes")]
        [XmlArrayItem("net-device-discovery-info")]
        public NetDeviceDiscoveryInfo[] DesiredAttributes { get; set; }
        /// <summary>
        /// XmlSerializer reads this XxxSpecified property by naming convention, so
        /// desired-attributes is written only when the array is non-null; an empty array is still
        /// sent.
        /// </summary>
        [XmlIgnore]
        public bool DesiredAttributesSpecified
        {
            get { return this.DesiredAttributes != null; }
        }

        /// <summary>
        /// <b>Optional</b>
        /// <para>The maximum number of records to return in this call.
        /// Default: 20</para>
        /// </summary>
        [XmlElement("max-records")]
        [RangeAttribute(1, 4294967295)]
        public long? MaxRecords { get; set; }
        /// <summary>
        /// Leaving MaxRecords null drops the max-records element entirely, so the server applies
        /// its own default instead of a zero.
        /// </summary>
        [XmlIgnore]
        public bool MaxRecordsSpecified
        {
            get { return this.MaxRecords != null; }
        }

        /// <summary>
        /// <b>Optional</b>
        /// <para>Query by example.</para>
        /// </summary>
        [XmlArray("query")]
        [XmlArrayItem("net-device-discovery-info")]
        public NetDeviceDiscoveryInfo[] Query { get; set; }
        /// <summary>
        /// A null Query omits the query element and matches every record; an empty array still
        /// sends an empty query element.
        /// </summary>
        [XmlIgnore]
        public bool QuerySpecified
        {
            get { return this.Query != null; }
        }

        /// <summary>
        /// <b>Optional</b>
        /// <para>Tag from a previous call..</para>
        /// </summary>
        [XmlElement("tag")]
        public string Tag { get; set; }
    }

    /// <summary>
    /// The namespace is only the class's full name, which keeps this results root distinct from
    /// other iterator results that share the element name "results".
    /// </summary>
    [XmlRoot("results", Namespace = "DataONTAP.SystemSetup.Service.ClusterMode.NetDeviceDiscoveryGetIterResult")]
    public class NetDeviceDiscoveryGetIterResult : ApiResult
    {
        /// <summary>
        /// <para>Attributes that were matched by the query.</para>
        /// </summary>
        [XmlArrayItem("net-device-discovery-info")]
        [XmlArray("attributes-list")]
        public NetDeviceDiscoveryInfo[] AttributesList { get; set; }

        /// <summary>
        /// <para>If NonNull, when doing a subsequent query,
        /// include this tag to continue where the last
        /// query stopped. Users should always check for
        /// the presence of a tag to make sure all matched
        /// entries from the query are retrieved.</para>
        /// </summary>
        [XmlElement("next-tag")]
        public string NextTag { get; set; }

        /// <summary>
        /// <b>Required</b>
        /// <para>Number of records that matched the query.</para>
        /// </summary>
        [RangeAttribute(0, 4294967295)]
        [RequiredAttribute]
        [XmlElement("num-records")]
        public long? NumRecords { get; set; }
    }

    /// <summary>
    /// <para>This class contains CDP-specific state information that is kept by
    /// nodes.</para>
    /// </summary>
    [XmlRoot("net-device-discovery-info")]
    public class NetDeviceDiscoveryInfo : NaSerializable
    {
        /// <summary>
        /// <para>The list of capabilities advertised by the peer.</para>
        /// </summary>
        [XmlArrayItem("device-capability")]
        [XmlArray("capabilities")]
        public string[] Capabilities { get; set; }

        /// <summary>
        /// <para>IP address of the peer</para>
        /// </summary>
        [XmlArray("device-ip")]
        [XmlArrayItem("ip-address")]
        public DataONTAP.Types.Net.IpAddress[] DeviceIp { get; set; }

        /// <summary>
        /// <para>The name of the peer.</para>
        /// </summary>
        [XmlElement("discovered-device")]
        public string DiscoveredDevice { get; set; }

        /// <summary>
        /// <para>The number of seconds remaining until this entry is treated as
        /// invalid and discarded.</para>
        /// </summary>
        [XmlElement("hold-time-remaining")]
        public uint? HoldTimeRemaining { get; set; }
        /// <summary>
        /// Convenience view of HoldTimeRemaining as a TimeSpan, e.g. 180 becomes 00:03:00; null
        /// stays null rather than becoming zero.
        /// </summary>
        public TimeSpan? HoldTimeRemainingTs
        {
            get
            {
                // Without this check, reading Value on a missing hold time would throw
                // InvalidOperationException.
                if (this.HoldTimeRemaining == null) return null;
                else return TimeSpan.FromSeconds(this.HoldTimeRemaining.Value);
            }
        }

        /// <summary>
        /// <para>The network interface on the node via which the peer was
        /// contacted.</para>
        /// </summary>
        [XmlElement("interface")]
        public string Interface { get; set; }

        /// <summary>
        /// <para>The name of the node.</para>
        /// </summary>
        [XmlElement("node")]
        public string Node { get; set; }

        /// <summary>
        /// <para>The hardware platform of the peer.</para>
        /// </summary>
        [XmlElement("platform")]
        public string Platform { get; set; }

        /// <summary>
        /// <para>The network interface on the peer via which the node was
        /// contacted.</para>
        /// </summary>
        [XmlElement("port")]
        public string Port { get; set; }

        /// <summary>
        /// <para>The version of the node.</para>
        /// </summary>
        [XmlElement("version")]
        public string Version { get; set; }
    }
}
