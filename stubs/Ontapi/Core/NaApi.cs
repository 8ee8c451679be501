// Stands in for the controller client library's request base (GaldaLor.Ontapi, not available here):
// a request object is handed to the simulated controller at the connection's host.
using System.Xml.Serialization;
using Stubs.Simulator;

namespace GaldaLor.Ontapi
{
    /// <summary>A request whose answer is a T.</summary>
    public abstract class NaApi<T> : NaSerializable
    {
        public T Invoke(NaController controller)
        {
            var system = SimRegistry.Find(controller.Host);
            if (system == null || !system.Online || controller.Protocol == DataONTAP.Api.Ontapi.ServerProtocol.Https && !system.HttpsEnabled)
            {
                throw new NaConnectionException(string.Format("Unable to connect to {0}", controller.Host),
                    new System.Net.WebException("Unable to connect to the remote server", System.Net.WebExceptionStatus.ConnectFailure));
            }
            var credentials = controller.Credentials;
            if (credentials == null || credentials.UserName != system.UserName || (credentials.Password ?? "") != (system.Password ?? ""))
            {
                throw new NaAuthException(string.Format("Authorization failed for {0}", controller.Host));
            }
            controller.Connected = true;
            return (T)system.Handle(this, controller.VserverName);
        }
    }

    /// <summary>Base of every request and value type that is sent or received.</summary>
    public abstract class NaSerializable
    {
    }

    /// <summary>Base of every answer.</summary>
    public abstract class ApiResult : NaSerializable
    {
        /// <summary>Error number of a call that answered with a failure status; 0 when it passed.</summary>
        [XmlIgnore]
        public int Errno { get; set; }

        [XmlIgnore]
        public string FailureReason { get; set; }
    }
}
