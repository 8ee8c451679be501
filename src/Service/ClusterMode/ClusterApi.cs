/*
 * Wraps the cluster create, join, create-join progress and identity get and modify calls of a
 * clustered controller, and declares the XML-serialized request and result classes for create,
 * join and progress. Each public method builds one request object from its arguments and passes it
 * to the injected controller's Invoke, which returns the result type paired with that request.
 * Create and Join return nothing. Their progress is read separately through
 * ClusterCreateJoinProgressGet, whose entries carry IsComplete and CurrentStatusMessage. The class
 * keeps no state beyond the controller reference.
 */
using System.Linq;
using DataONTAP.C.Types.Cluster;
using GaldaLor.Ontapi;
using GaldaLor.Ontapi.Filer.C;
using GaldaLor.Ontapi.Filer.C.Cluster810;
using GaldaLor.Ontapi.Validate;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public class ClusterApi : IClusterApi
    {
        private readonly IClusteredController _controller;

        public ClusterApi(IClusteredController controller)
        {
            _controller = controller;
        }

        public void Create(string name, string license)
        {
            var request = new ClusterCreate
                          {
                              ClusterName = name,
                              License = license
                          };
            _controller.Invoke(request);
        }

        public ClusterCreateJoinProgressGetResult ClusterCreateJoinProgressGet()
        {
            var request = new ClusterCreateJoinProgressGet();

            var response =_controller.Invoke(request);
            return response;
        }

        public void Join(string clusterAddress)
        {
            var request = new ClusterJoin
                          {
                              ClusterIpAddress = clusterAddress
                          };

            _controller.Invoke(request);
        }

        /// <summary>
        /// DebuggerNonUserCode lets the debugger step over this method and its caught exception. An
        /// EAPIPRIVILEGE error, or a response with no identity entry, yields null, so callers must
        /// check for it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public ClusterIdentityInfo GetIdentity()
        {
            var request = new ClusterIdentityGet();
            try
            {
                var response = _controller.Invoke(request);
                return response.Attributes.FirstOrDefault();
            }
            catch (GaldaLor.Ontapi.ErrnoException.EAPIPRIVILEGE)
            {
                return null;
            }
        }

        public void SetName(string newName)
        {
            var request = new ClusterIdentityModify
                          {
                              ClusterName = newName
                          };
            _controller.Invoke(request);
        }
    }

    /// <summary>
    /// The generic argument pairs this request with the ClusterCreateResult that Invoke hands back,
    /// as ClusterCreateJoinProgressGet shows for its own pair.
    /// </summary>
    [System.Xml.Serialization.XmlRoot("cluster-create")]
    public class ClusterCreate : NaApi<ClusterCreateResult>
    {
        [System.Xml.Serialization.XmlElement("cluster-name")]
        public string ClusterName { get; set; }

        [System.Xml.Serialization.XmlElement("license")]
        public string License { get; set; }
    }

    /// <summary>
    /// Result roots share the element name results and differ by Namespace. This one has no fields
    /// because Create reads nothing from it.
    /// </summary>
    [System.Xml.Serialization.XmlRoot("results", Namespace = "GaldaLor.Ontapi.Filer.C.Cluster.ClusterCreateResult")]
    public class ClusterCreateResult : ApiResult
    {
    }

    [System.Xml.Serialization.XmlRoot("cluster-create-join-progress-get")]
    public class ClusterCreateJoinProgressGet : NaApi<ClusterCreateJoinProgressGetResult>
    {
    }

    [System.Xml.Serialization.XmlRoot("results", Namespace = "GaldaLor.Ontapi.Filer.C.Cluster.ClusterCreateJoinProgressGetResult")]
    public class ClusterCreateJoinProgressGetResult : ApiResult
    {
        [System.Xml.Serialization.XmlArray("attributes")]
        [System.Xml.Serialization.XmlArrayItem("cluster-create-join-progress-info")]
        [Required]
        public ClusterCreateJoinProgressInfo[] Attributes { get; set; }
    }

    [System.Xml.Serialization.XmlRoot("cluster-create-join-progress-info")]
    public class ClusterCreateJoinProgressInfo : NaSerializable
    {
        /// <summary>
        /// Nullable so that a response without is-complete yields null rather than false.
        /// </summary>
        [System.Xml.Serialization.XmlElement("is-complete")]
        public bool? IsComplete { get; set; }

        [System.Xml.Serialization.XmlElement("current-status-message")]
        public string CurrentStatusMessage { get; set; }
    }

    [System.Xml.Serialization.XmlRoot("cluster-join")]
    public class ClusterJoin : NaApi<ClusterJoinResult>
    {
        [System.Xml.Serialization.XmlElement("cluster-ip-address")]
        public string ClusterIpAddress { get; set; }
    }

    [System.Xml.Serialization.XmlRoot("results", Namespace = "GaldaLor.Ontapi.Filer.C.Cluster.ClusterJoinResult")]
    public class ClusterJoinResult : ApiResult
    {
    }
}
