/*
 * Cluster lifecycle calls: create with a name and license, join by address, poll create/join
 * progress, read identity, rename.
 */
using log4net;
using DataONTAP.C;
using DataONTAP.C.Types.Cluster;

namespace DataONTAP.SystemSetup.Service.ClusterMode {
	public interface IClusterApi {
		void Create(string name, string license);
		ClusterCreateJoinProgressGetResult ClusterCreateJoinProgressGet();
		void Join(string clusterAddress);
		ClusterIdentityInfo GetIdentity();
		void SetName(string newName);
	}
}
