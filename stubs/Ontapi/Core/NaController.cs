// Stands in for the controller client library's connection types (GaldaLor.Ontapi, not available here).
using DataONTAP.Api.Ontapi;

namespace GaldaLor.Ontapi
{
    public class OntapiCredential
    {
        public OntapiCredential(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }

        public string UserName { get; set; }
        public string Password { get; set; }
    }

    public enum ConnectionType
    {
        None,
        Http,
        Https
    }

    /// <summary>One connection to a controller (a 7-mode head or a cluster's management address).</summary>
    public class NaController
    {
        public NaController(string host)
        {
            Host = host;
            Port = 443;
            Protocol = ServerProtocol.Https;
            TimeoutMsec = 60000;
        }

        public string Host { get; set; }
        public string Name { get { return Host; } }
        public int Port { get; set; }
        public ServerProtocol Protocol { get; set; }
        public OntapiCredential Credentials { get; set; }
        public int TimeoutMsec { get; set; }

        /// <summary>Set once a call got through.</summary>
        internal bool Connected { get; set; }

        internal virtual string VserverName { get { return null; } }

        public ConnectionType GetConnectionType()
        {
            if (!Connected)
            {
                return ConnectionType.None;
            }
            return Protocol == ServerProtocol.Http ? ConnectionType.Http : ConnectionType.Https;
        }
    }

    /// <summary>A connection to a cluster, optionally tunnelled to one vserver.</summary>
    public class NcController : NaController
    {
        public NcController(string host) : base(host)
        {
        }

        public string Vserver { get; set; }

        internal override string VserverName { get { return Vserver; } }
    }
}

namespace DataONTAP.Api.Ontapi
{
    public enum ServerProtocol
    {
        Http,
        Https
    }
}
