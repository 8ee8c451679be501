/*
 * Holds one lazily built connection to a 7-Mode controller with its host, credentials, timeout and
 * transport; Open or the first Invoke builds it, and a new host name drops it. Every API property
 * passes this object to a new wrapper. Invoke retries a failed HTTPS connection once over HTTP
 * when the preference is Auto, and the release version read at Open selects the licence API.
 */
using System;
using GaldaLor.Ontapi;
using DataONTAP.Api.Ontapi;
using DataONTAP.SystemSetup.Service.SevenMode.ConfigFile;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    /// <summary>
    /// A 7-Mode controller reached over the controller API. Each API property is bound to this
    /// controller and sends its calls through Invoke.
    /// </summary>
    public class StorageController : IStorageController
    {
        /// <summary>
        /// Null until Open runs, and null again after HostName changes; Invoke opens it when null.
        /// </summary>
        private NaController _controller;
        private OntapiCredential _credentials;
        private string _hostName;
        /// <summary>
        /// Milliseconds; kept here so that a timeout set before the connection exists is used when
        /// Open builds it.
        /// </summary>
        private int _initialTimeout = 60000;
        /// <summary>
        /// Set by the first successful Invoke; CurrentProtocol reports the live transport only
        /// after that.
        /// </summary>
        private bool _connected;
        /// <summary>
        /// Read by Open, or by License when still unset, and reused for every later licence choice.
        /// </summary>
        private ProductVersion _version;

        public StorageController(string hostname, string username, string password, ManagementProtocol protocol)
            : this(hostname, new OntapiCredential(username, password), protocol)
        {
        }

        public StorageController(string hostname, OntapiCredential credentials, ManagementProtocol protocol)
        {
            _hostName = hostname;
            _credentials = credentials;
            PreferredProtocol = protocol;
        }

        /// <summary>
        /// Connects and checks the credentials with one call, so a wrong password throws here.
        /// </summary>
        public void Open()
        {
            // The connection is stored before the version call below, because that call goes
            // through Invoke, which would otherwise call Open again.
            _controller = new NaController(HostName) { Credentials = _credentials, TimeoutMsec = _initialTimeout };
            if (PreferredProtocol == ManagementProtocol.HTTP)
            {
                _controller.Port = 80;
                _controller.Protocol = ServerProtocol.Http;
            }
            else
            {
                // Auto also lands here, so an Auto connection starts on HTTPS port 443 and Invoke
                // may fall back to HTTP.
                _controller.Port = 443;
                _controller.Protocol = ServerProtocol.Https;
            }
            // The first request: an unreachable host or a refused login throws out of Open,
            // leaving the connection object set.
            _version = System.GetVersion();
        }

        public ManagementProtocol PreferredProtocol { get; set; }

        public ManagementProtocol CurrentProtocol
        {
            get
            {
                // Under Auto this returns Auto even after a fallback to HTTP; with a fixed
                // preference it returns the transport actually in use once a call has succeeded.
                if (PreferredProtocol != ManagementProtocol.Auto && _connected)
                {
                    return _controller.Protocol == ServerProtocol.Http ? ManagementProtocol.HTTP : ManagementProtocol.HTTPS;
                }
                return PreferredProtocol;
            }
        }

        public string HostName
        {
            get { return _hostName; }
            set
            {
                // A new address needs a new connection.
                _hostName = value;
                // The next Invoke builds a fresh connection to the new host through Open.
                _controller = null;
            }
        }

        public string UserName
        {
            get { return _credentials.UserName; }
        }

        public OntapiCredential Credentials
        {
            get { return _credentials; }
            set
            {
                _credentials = value;
                if (_controller != null)
                {
                    // A live connection takes the new credentials at once, without reconnecting.
                    _controller.Credentials = _credentials;
                }
            }
        }

        public TimeSpan Timeout
        {
            get { return TimeSpan.FromMilliseconds(_controller == null ? _initialTimeout : _controller.TimeoutMsec); }
            set
            {
                // E.g. 90 seconds becomes 90000; the cast cuts off fractions of a millisecond.
                _initialTimeout = (int)value.TotalMilliseconds;
                if (_controller != null)
                {
                    _controller.TimeoutMsec = _initialTimeout;
                }
            }
        }

        public T Invoke<T>(NaApi<T> api)
        {
            if (_controller == null)
            {
                // Lazy connect: the first call, or the first after a host change, opens the
                // connection here.
                Open();
            }
            try
            {
                var result = api.Invoke(_controller);
                _connected = true;
                return result;
            }
            catch (NaConnectionException)
            {
                // With Auto the other transport is tried once.
                if (PreferredProtocol != ManagementProtocol.Auto || _controller.Protocol != ServerProtocol.Https)
                {
                    throw;
                }
                // The switch stays on this connection, so later calls go straight to HTTP on port
                // 80.
                _controller.Port = 80;
                _controller.Protocol = ServerProtocol.Http;
                // A failure on the retry is not caught and reaches the caller.
                var result = api.Invoke(_controller);
                _connected = true;
                return result;
            }
        }

        public T Invoke<T>(NaApi<T> api, TimeSpan timeout)
        {
            // Timeout is set through the property so that a live connection changes too; the
            // finally puts the old value back even when the call throws.
            var oldTimeout = Timeout;
            Timeout = timeout;
            try
            {
                return Invoke(api);
            }
            finally
            {
                Timeout = oldTimeout;
            }
        }

        public ConnectionType GetConnectionType()
        {
            // Without a connection object this gives None; otherwise the library reports the kind.
            return _controller == null ? ConnectionType.None : _controller.GetConnectionType();
        }

        public override string ToString()
        {
            return HostName ?? "uninitialized";
        }

        public IAggregateService Aggregate { get { return new AggregateService(this); } }
        public IVolumeApi Volume { get { return new VolumeApi(this); } }
        public ISnapshotApi Snapshot { get { return new SnapshotApi(this); } }
        public ILunApi Lun { get { return new LunApi(this); } }
        public IIGroupApi IGroup { get { return new IGroupApi(this); } }
        public ISystemApi System { get { return new SystemApi(this); } }
        public IUseradminApi Useradmin { get { return new UseradminApi(this); } }

        /// <summary>
        /// Releases from 8.2 on use the package licences (LicenseV2Api); earlier ones the service
        /// licences (LicenseApi).
        /// </summary>
        public ILicenseApi License
        {
            get
            {
                var version = _version ?? (_version = System.GetVersion());
                // E.g. 8.1 gives LicenseApi; 8.2 and 9.0 give LicenseV2Api.
                if (version.Major > 8 || (version.Major == 8 && version.Minor >= 2))
                {
                    return new LicenseV2Api(this);
                }
                return new LicenseApi(this);
            }
        }

        public IEmsApi Ems { get { return new EmsApi(this); } }
        public IVFilerApi VFiler { get { return new VFilerApi(this); } }
        public IDiskService Disk { get { return new DiskService(this); } }
        public IShelfService Shelf { get { return new ShelfService(this); } }
        public IConfigFileWriter ConfigFile { get { return new ConfigFileWriter(this); } }
        public ICifsApi Cifs { get { return new CifsApi(this); } }
        public INetApi Net { get { return new NetApi(this); } }
        public IOptionApi Option { get { return new OptionApi(this); } }
        public IFailoverService Failover { get { return new FailoverService(this); } }
        public INfsApi Nfs { get { return new NfsApi(this); } }
        public IiscsiApi Iscsi { get { return new IscsiApi(this); } }
        public IQTreeApi QTree { get { return new QTreeApi(this); } }
        public IClockApi Clock { get { return new ClockApi(this); } }
        public ISisApi Sis { get { return new SisApi(this); } }
        public IRegistryService Registry { get { return new RegistryService(this); } }
        public ISecureAdminApi SecureAdmin { get { return new SecureAdminApi(this); } }
        public IAutosupportApi AutosupportApi { get { return new AutosupportApi(this); } }
    }
}
