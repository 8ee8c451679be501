/*
 * Opens controller connections by address: seven-mode as root with a password or with credentials,
 * and clustered with credentials, returning typed controller handles.
 */
using System.Net;

using GaldaLor.Ontapi;

using DataONTAP.SystemSetup.Service.SevenMode;
using DataONTAP.SystemSetup.Service.ClusterMode;

namespace DataONTAP.SystemSetup.Service
{
	public interface IControllerService
	{
		IStorageController Connect7MAsRoot(IPAddress address, string password);
		IClusteredController ConnectCluster(IPAddress address, OntapiCredential credentials);
		IStorageController Connect7M(IPAddress address, OntapiCredential credentials);
	}
}
