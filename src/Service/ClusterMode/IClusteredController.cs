/*
 * Declares a clustered controller connection: host name, root aggregate name, credentials,
 * preferred protocol and timeout settings, plus Invoke calls that send an NaApi<T> request and
 * return its result typed as T. Feature areas such as disks, network, vservers and volumes are
 * reached as read-only properties, and each returns a grouped API interface, so one controller
 * instance is the entry point to all of them.
 */
using System;
using System.Diagnostics;
using System.Net;
using DataONTAP.SystemSetup.Service.SevenMode;
using GaldaLor.Ontapi;

// ReSharper disable once CheckNamespace
namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public interface IClusteredController
    {
        ManagementProtocol PreferredProtocol { get; set; }
        string HostName { get; set; }
        string RootAggrName { get; set; }
        /// <summary>
        /// CurrentProtocol and UserName have no setters, unlike the other connection settings here.
        /// </summary>
        ManagementProtocol CurrentProtocol { get; }
        TimeSpan Timeout { get; set; }
        OntapiCredential Credentials { get; set; }
        string UserName { get; }
        void Open();
        void TestManagementInterface(IPAddress address, string vserver, string interfaceName, IPAddress gateway);
        void SwitchAddress(IPAddress address);
        bool IsSameAddress(IPAddress address);
        T Invoke<T>(NaApi<T> api, TimeSpan cmdTimeout);
        [DebuggerStepThrough]
        T Invoke<T>(NaApi<T> api);
        ConnectionType GetConnectionType();
        string ToString();
        [DebuggerStepThrough]
        T InvokeOnVServer<T>(string vserver, NaApi<T> api);
        IClusterApi Cluster { get; }
        ISecurityApi Security { get; }
        INetApi Net { get; }
        ISystemApi System { get; }
        ICfApi Cf { get; }
        IClusterIterator Iterator { get; }
        IDiskApi Disk { get; }
        IAggrApi Aggr { get; }
        IVserverApi Vserver { get; }
        IVolumeApi Volume { get; }
        ILicenseApi License { get; }
        ICifsApi Cifs { get; }
        INfsApi Nfs { get; }
        ITimeApi Time { get; }
        IPolicyApi Policy { get; }
        IQtreeApi Qtree { get; }
        IRegistryService Registry { get; }
        IEmsApi Ems { get; }
        IIscsiApi Iscsi { get; }
        IAutosupportApi Autosupport { get; }
        IFailoverGroupApi FailoverGroup { get; }
        ISisApi SisApi { get; }
        IScheduleApi ScheduleApi { get; }
        IServiceProcessorApi ServiceProcessorApi { get; }
    }
}
