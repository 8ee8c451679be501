/*
 * Opens HTTPS management connections to a storage controller by IP address. Both 7-Mode methods
 * build a StorageController with a 30-second timeout and call Open before returning it: one logs
 * in as root with a password, the other uses the supplied credential. ConnectCluster only
 * constructs a ClusteredController and returns it without setting a timeout or opening it.
 */
using System;
using log4net;
using System.Net;
using GaldaLor.Ontapi;
using DataONTAP.SystemSetup.Service.ClusterMode;
using DataONTAP.SystemSetup.Service.SevenMode;

namespace DataONTAP.SystemSetup.Service
{
    public class ControllerServiceFactory : IControllerService
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ControllerServiceFactory));
        public IStorageController Connect7MAsRoot(IPAddress address, string password)
        {
            IStorageController cont = new StorageController(address.ToString(), "root", password, ManagementProtocol.HTTPS);
            cont.Timeout = TimeSpan.FromSeconds(30);
            cont.Open();
            return cont;
        }

        public IClusteredController ConnectCluster(IPAddress address, OntapiCredential credentials)
        {
            return new ClusteredController(address.ToString(), credentials, ManagementProtocol.HTTPS);
        }

        public IStorageController Connect7M(IPAddress address, OntapiCredential credentials)
        {
            IStorageController cont = new StorageController(address.ToString(), credentials, ManagementProtocol.HTTPS);
            cont.Timeout = TimeSpan.FromSeconds(30);
            cont.Open();
            return cont;
        }
    }
}
