/*
 * Wraps one management connection to an ONTAP cluster. It keeps the host name, credentials,
 * preferred protocol and timeout, and creates the underlying NcController only when Open runs,
 * which Invoke and InvokeOnVServer call on first use. Open first requires the host to resolve in
 * DNS within 500 ms. It then records the host in a static set that the process-wide certificate
 * callback consults, and sets port and protocol. Every call goes through _TryInvoke, which turns
 * socket and web failures into NaConnectionException. When the preference is Auto, a failed call
 * is retried over HTTP by _TryHttp. The per-area API properties hand this instance to wrappers
 * that call back into Invoke.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Net;
using GaldaLor.Ontapi;
using GaldaLor.Ontapi.Filer.C;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public class ClusteredController : IClusteredController
    {
        /// <summary>
        /// Also the user name of DefaultCredential, which pairs it with an empty password.
        /// </summary>
        public const string ADMIN_USER = "admin";
        /// <summary>
        /// Null until Open runs and set back to null by SwitchAddress, so the next Invoke reopens
        /// against the current HostName.
        /// </summary>
        private NcController _controller;
        private OntapiCredential _credentials;
        public static readonly OntapiCredential DefaultCredential = new OntapiCredential(ADMIN_USER, "");

        /// <summary>
        /// Set to true only after a successful call in _TryInvoke and never cleared here;
        /// CurrentProtocol reads it.
        /// </summary>
        private bool _connected;
        /// <summary>
        /// Static and shared by all instances, because the certificate callback is process-wide;
        /// hosts are added in Open and never removed here, and the set ignores duplicates.
        /// </summary>
        private static readonly System.Collections.Generic.HashSet<string> _controllerHosts = new System.Collections.Generic.HashSet<string>();
        /// <summary>
        /// Milliseconds; the Timeout setter overwrites it, so later Open calls pick up the last
        /// value set.
        /// </summary>
        private int _initialTimeout = Properties.Settings.Default.ClusterTimeoutMs;

        static ClusteredController()
        {
            // Runs once per process before any instance is used, replacing whatever
            // ServicePointManager callback was installed before.
            DisableCertificateVerification();
        }

        public ClusteredController(string hostname, string username, string password, SevenMode.ManagementProtocol protocol)
            : this(hostname, new OntapiCredential(username, password), protocol)
        {
        }

        public ClusteredController(string hostname, OntapiCredential credentials, SevenMode.ManagementProtocol managementProtocol)
        {
            // Nothing is resolved or connected here; DNS and the connection are first touched by
            // Open.
            HostName = hostname;
            _credentials = credentials;
            PreferredProtocol = managementProtocol;
        }

        public SevenMode.ManagementProtocol PreferredProtocol
        {
            get; set;
        }

        public string HostName
        {
            get;
            set;
        }

        public string RootAggrName
        {
            get;
            set;
        }

        public void TestManagementInterface(IPAddress address, string vserver, string interfaceName, IPAddress gateway)
        {
            // Ping the gateway
            if (!Net.PingHost(vserver, interfaceName, gateway.ToString(), 5))
            {
                throw new GaldaLor.Ontapi.NaException(ResourceStrings.ClusterPingOnTapTask_NotReachable("gateway", gateway, "address", address));
            }

            // A separate instance on the new address with the same credentials and protocol; its
            // GetVersion call opens it, adding that address to the shared host set, and any
            // connection failure propagates to the caller.
            var clusteredController = new ClusteredController(address.ToString(), this.Credentials, PreferredProtocol);
            clusteredController.Net.GetVersion();
        }

        public void SwitchAddress(IPAddress address)
        {
            HostName = address.ToString();
            _controller = null;
        }

        public bool IsSameAddress(IPAddress address)
        {
            // Plain string comparison, so a HostName held as a DNS name never matches an address,
            // even one it resolves to.
            return HostName == address.ToString();
        }

        public void Open()
        {
            // Throws NaConnectionException before any state changes when the host cannot be
            // resolved in time.
            CheckHostname(HostName);
            lock (_controllerHosts)
            {
                // Registered before the first request so the certificate callback already accepts
                // this host's certificate during the first HTTPS handshake.
                _controllerHosts.Add(HostName);
            }
            _controller = new NcController(HostName) { Credentials = _credentials };
            // With Auto neither branch runs, so port and protocol stay as the NcController
            // constructor set them.
            if (PreferredProtocol == SevenMode.ManagementProtocol.HTTP)
            {
                _controller.Port = 80;
                _controller.Protocol = Api.Ontapi.ServerProtocol.Http;
            }
            else if (PreferredProtocol == SevenMode.ManagementProtocol.HTTPS)
            {
                _controller.Port = 443;
                _controller.Protocol = Api.Ontapi.ServerProtocol.Https;
            }

            _controller.TimeoutMsec = _initialTimeout;
        }

        private void CheckHostname(string hostname)
        {
            var dnsLookupHandle = new System.Threading.AutoResetEvent(false);
            // The lookup runs asynchronously so the wait below can give up after 500 ms instead of
            // blocking on a slow resolver.
            var result = global::System.Net.Dns.BeginGetHostAddresses(hostname, ar => {
                // The lock pairs with the one around Close below, so Set can never hit a handle
                // that is closed at that moment.
                lock (dnsLookupHandle)
                {
                    if (!dnsLookupHandle.SafeWaitHandle.IsClosed)
                    {
                        dnsLookupHandle.Set();
                    }
                    else
                    {
                        //there was a timeout, and the main thread closed 
                        //the wait handle, so cleanup the loose end if there is one
                        try
                        {
                            global::System.Net.Dns.EndGetHostAddresses(ar);
                        }
                        catch { }
                    }
                }
            }, null);
            // Returns false when the lookup has not finished within 500 ms.
            var waitResult = dnsLookupHandle.WaitOne(500);
            lock (dnsLookupHandle)
            {
                dnsLookupHandle.Close();
            }
            if (waitResult)
            {
                try
                {
                    // The resolved addresses are discarded; this call only rethrows a
                    // SocketException if the lookup failed, for example for an unknown name. Other
                    // exception types pass through unwrapped.
                    global::System.Net.Dns.EndGetHostAddresses(result);
                }
                catch (System.Net.Sockets.SocketException ex)
                {
                    throw new GaldaLor.Ontapi.NaConnectionException(string.Format("Host {0} could not be found", hostname), ex);
                }
            }
            else
            {
                // A timeout is reported exactly like an unknown host, with a HostNotFound
                // SocketException as inner exception.
                throw new GaldaLor.Ontapi.NaConnectionException(string.Format("Host {0} could not be found", hostname), new System.Net.Sockets.SocketException((int)global::System.Net.Sockets.SocketError.HostNotFound));
            }
        }

        public virtual T Invoke<T>(GaldaLor.Ontapi.NaApi<T> api, TimeSpan cmdTimeout)
        {
            // Before Open this reads _initialTimeout, and the setter writes that field too, so a
            // lazy Open inside the call also uses cmdTimeout. For example, 30000 ms saved, 120 s
            // passed: the call runs with 120000 and the finally block puts back 30000.
            TimeSpan oldTimeout = this.Timeout;
            this.Timeout = cmdTimeout;
            try
            {
                return this.Invoke(api);
            }
            finally
            {
                this.Timeout = oldTimeout;
            }
        }

        public virtual T Invoke<T>(GaldaLor.Ontapi.NaApi<T> api)
        {
            if (_controller == null)
            {
                this.Open();
            }
            try
            {
                return _TryInvoke(api);
            }
            catch (GaldaLor.Ontapi.NaConnectionException)
            {
                // try again with https/http switched
                if (this.PreferredProtocol == SevenMode.ManagementProtocol.Auto && this.CurrentProtocol == Service.SevenMode.ManagementProtocol.Auto)
                {
                    return _TryHttp(api);
                }
                throw;
            }
        }

        public virtual T InvokeOnVServer<T>(string vserver, GaldaLor.Ontapi.NaApi<T> api)
        {
            if (_controller == null)
            {
                this.Open();
            }

            // The previous vserver is restored in finally after both the direct attempt and the
            // HTTP retry. The retry therefore also runs against the requested vserver, and later
            // calls go back to the old target.
            string originalVersver = _controller.Vserver;
            try
            {
                _controller.Vserver = vserver;
                return _TryInvoke(api);
            }
            catch (GaldaLor.Ontapi.NaConnectionException)
            {
                if (this.PreferredProtocol != SevenMode.ManagementProtocol.Auto || this.CurrentProtocol != Service.SevenMode.ManagementProtocol.Auto)
                {
                    throw;
                }
                // try again with https/http switched
                return _TryHttp(api);
            }
            finally
            {
                _controller.Vserver = originalVersver;
            }
        }

        internal virtual T _TryInvoke<T>(GaldaLor.Ontapi.NaApi<T> api)
        {
            try
            {
                // The catch clauses below run in order: socket and WebException failures become
                // NaConnectionException; connection and auth errors pass unchanged; any other
                // NaException is wrapped only when its inner exception is a WebException.
                var result = api.Invoke(_controller);
                _connected = true;
                return result;
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                throw new GaldaLor.Ontapi.NaConnectionException(GetConnectionErrorMessage(), ex);
            }
            catch (GaldaLor.Ontapi.NaConnectionException)
            {
                throw;
            }
            catch (GaldaLor.Ontapi.NaAuthException)
            {
                throw;
            }
            catch (GaldaLor.Ontapi.NaException ex)
            {
                // SOAP SocketException
                if (ex.InnerException is System.Net.WebException)
                {
                    throw new GaldaLor.Ontapi.NaConnectionException(GetConnectionErrorMessage(), ex);
                }
                throw;
            }
            catch (System.Net.WebException ex)
            {
                throw new GaldaLor.Ontapi.NaConnectionException(GetConnectionErrorMessage(), ex);
            }
        }

        private string GetConnectionErrorMessage()
        {
            // Reads _controller, so it only works after Open; the message names the port and
            // protocol of the attempt that failed.
            var msg = string.Format("Could not connect to {0} on port {1} for protocol {2}.", _controller.Name, _controller.Port, _controller.Protocol);
            return msg;
        }

        internal virtual T _TryHttp<T>(GaldaLor.Ontapi.NaApi<T> api)
        {
            // Forced to HTTP on port 80 whatever the earlier attempt used.
            _controller.Port = 80;
            _controller.Protocol = Api.Ontapi.ServerProtocol.Http;
            try
            {
                return _TryInvoke(api);
            }
            catch
            {
                // try using https instead
                _controller.Port = 443;
                _controller.Protocol = Api.Ontapi.ServerProtocol.Https;
                throw;
            }
        }

        #region Certificate Validation

        /// <summary>
        /// Controllers answer with their own self-signed certificates, so the check is skipped for
        /// the hosts this class has opened; every other connection keeps the normal check.
        /// </summary>
        private static void DisableCertificateVerification()
        {
            global::System.Net.ServicePointManager.ServerCertificateValidationCallback = (a, b, c, d) =>
            {
                lock (_controllerHosts)
                {
                    // A certificate with no policy errors is always accepted. Otherwise the
                    // request must be an HttpWebRequest whose DnsSafeHost equals, with a
                    // case-sensitive string match, a HostName that some instance has opened.
                    return d == global::System.Net.Security.SslPolicyErrors.None ||
                           a is HttpWebRequest && _controllerHosts.Contains(((HttpWebRequest)a).RequestUri.DnsSafeHost);
                }
            };
        }

        #endregion Certificate Validation

        public SevenMode.ManagementProtocol CurrentProtocol
        {
            get
            {
                // Only a non-Auto preference combined with at least one successful call reports
                // the live protocol; anything other than Http counts as HTTPS.
                if (PreferredProtocol != SevenMode.ManagementProtocol.Auto && _connected)
                {
                    if (_controller.Protocol != Api.Ontapi.ServerProtocol.Http)
                    {
                        return SevenMode.ManagementProtocol.HTTPS;
                    }
                    return SevenMode.ManagementProtocol.HTTP;
                }
                return PreferredProtocol;
            }
        }

        public TimeSpan Timeout
        {
            get
            {
                // Before Open the stored value is reported; afterwards the live controller's
                // value, which Open and the setter keep equal to it.
                return _controller == null
                    ? TimeSpan.FromMilliseconds(_initialTimeout)
                    : TimeSpan.FromMilliseconds(_controller.TimeoutMsec);
            }
            set
            {
                // The double-to-int cast drops fractional milliseconds, so 1.5 ms becomes 1.
                _initialTimeout = (int)value.TotalMilliseconds;
                if (_controller != null)
                {
                    _controller.TimeoutMsec = (int) value.TotalMilliseconds;
                }
            }
        }

        public GaldaLor.Ontapi.ConnectionType GetConnectionType()
        {
            // Returns None until Open has created a controller.
            if (_controller != null)
                return _controller.GetConnectionType();
            return GaldaLor.Ontapi.ConnectionType.None;
        }

        public override string ToString()
        {
            return this.HostName ?? "uninitialized";
        }

        #region IClusteredController Members

        public GaldaLor.Ontapi.OntapiCredential Credentials
        {
            get
            {
                return _credentials;
            }
            set
            {
                _credentials = value;
                // A live controller takes the new credentials at once, so later calls authenticate
                // with them without reopening.
                if (_controller != null)
                {
                    _controller.Credentials = _credentials;
                }
            }
        }

        public string UserName
        {
            get
            {
                return _credentials.UserName;
            }
        }

        /// <summary>
        /// Each access builds a new wrapper bound to this instance; the wrapper sends its calls
        /// through Invoke, so lazy opening and the HTTP retry apply to it.
        /// </summary>
        public IClusterApi Cluster
        {
            get
            {
                return new ClusterApi(this);
            }
        }

        public ISecurityApi Security
        {
            get
            {
                return new SecurityApi(this);
            }
        }

        public INetApi Net
        {
            get
            {
                return new NetApi(this);
            }
        }

        public ISystemApi System
        {
            get
            {
                return new SystemApi(this);
            }
        }

        public ICfApi Cf
        {
            get
            {
                return new CfApi(this);
            }
        }

        public IClusterIterator Iterator
        {
            get
            {
                return new ClusterIterator(this);
            }
        }

        public IDiskApi Disk
        {
            get
            {
                return new DiskApi(this);
            }
        }

        public IAggrApi Aggr
        {
            get
            {
                return new AggrApi(this);
            }
        }

        public IVserverApi Vserver
        {
            get
            {
                return new VserverApi(this);
            }
        }

        public IVolumeApi Volume
        {
            get
            {
                return new VolumeApi(this);
            }
        }

        public ILicenseApi License
        {
            get
            {
                return new LicenseApi(this);
            }
        }

        public ICifsApi Cifs
        {
            get
            {
                return new CifsApi(this);
            }
        }

        public INfsApi Nfs
        {
            get
            {
                return new NfsApi(this);
            }
        }

        public ITimeApi Time
        {
            get
            {
                return new TimeApi(this);
            }
        }

        public IPolicyApi Policy
        {
            get
            {
                return new PolicyApi(this);
            }
        }

        public IQtreeApi Qtree
        {
            get
            {
                return new QtreeApi(this);
            }
        }

        public IRegistryService Registry
        {
            get
            {
                return new RegistryService(this);
            }
        }

        public IEmsApi Ems
        {
            get
            {
                return new EmsApi(this);
            }
        }

        public IIscsiApi Iscsi
        {
            get
            {
                return new IscsiApi(this);
            }
        }

        public IAutosupportApi Autosupport
        {
            get
            {
                return new AutosupportApi(this);
            }
        }

        public IFailoverGroupApi FailoverGroup
        {
            get
            {
                return new FailoverGroupApi(this);
            }
        }

        public ISisApi SisApi
        {
            get
            {
                return new SisApi(this);
            }
        }

        public IScheduleApi ScheduleApi
        {
            get
            {
                return new ScheduleApi(this);
            }
        }

        /// <summary>
        /// Like the other API properties, a new wrapper is returned on every access.
        /// </summary>
        public IServiceProcessorApi ServiceProcessorApi
        {
            get
            {
                return new ServiceProcessorApi(this);
            }
        }

        #endregion IClusteredController Members
    }
}
