using System;
using GaldaLor.Ontapi;
using DataONTAP.SystemSetup.Service.SevenMode.ConfigFile;


namespace DataONTAP.SystemSetup.Service.SevenMode
{
    /// <summary>
    /// Abstraction layer for storage controllers.
  	/// 
    /// Maintainers note: Add an API to the StorageController for all new api function additions
    /// so that we're sure that the Api is using the constructor that injects this StorageController
    /// and can guarantee that just constructing the system adds all the api methods in the system's
    /// scope.
    /// </summary>
    public interface IStorageController
    {
        /// <summary>
        /// Connect to the device using the specificed credentials
        /// 
        /// This method will attempt to validate the credentials
        /// immediately given. An invalid credential will generate an
        /// exception immediately.
        /// </summary>
        void Open();
        /// <summary>
        /// Auto is not a transport, so CurrentProtocol shows which one was actually used.
        /// </summary>
        ManagementProtocol PreferredProtocol { get; set; }
        ManagementProtocol CurrentProtocol { get; }
        string HostName { get; set; }
        string UserName { get; }

        OntapiCredential Credentials { get; set; }

        /// <summary>
        /// Default call timeout, used when Invoke is called without one.
        /// </summary>
        TimeSpan Timeout { get; set; }

        /// <summary>
        /// Every API property below sends its calls through Invoke on this controller.
        /// </summary>
        T Invoke<T>(NaApi<T> api);
        /// <summary>
        /// This overload's timeout covers only that one call.
        /// </summary>
        T Invoke<T>(NaApi<T> api, TimeSpan timeout);
        ConnectionType GetConnectionType();

        /// <summary>
        /// Each property is an API bound to this controller, so adding an API means adding a
        /// property here.
        /// </summary>
        IAggregateService Aggregate { get; }
        IVolumeApi Volume { get; }
        ISnapshotApi Snapshot { get; }
        ILunApi Lun { get; }
        IIGroupApi IGroup { get; }
        ISystemApi System { get; }
        IUseradminApi Useradmin { get; }
        ILicenseApi License { get; }
        IEmsApi Ems { get; }
 
	    /// <summary>
	    /// Used to query vFiler0 information and vInterfaces related to vFiler0
	    /// </summary>
	    IVFilerApi VFiler { get; }
        IDiskService Disk { get; }
        IShelfService Shelf { get; }

        /// <summary>
        /// Writes /etc style files to the controller.
        /// </summary>
        IConfigFileWriter ConfigFile { get; }
        ICifsApi Cifs { get; }
        INetApi Net { get; }
        IOptionApi Option { get; }
        IFailoverService Failover { get; }
        INfsApi Nfs { get; }
        IiscsiApi Iscsi { get; }
        IQTreeApi QTree { get; }
        IClockApi Clock { get; }
        ISisApi Sis { get; }

        IRegistryService Registry { get; }

        ISecureAdminApi SecureAdmin { get; } 
 
        /// <summary>
        /// Named with an Api suffix, unlike the other properties.
        /// </summary>
        IAutosupportApi AutosupportApi { get;  }
    }
}
