/*
 * Declares create, destroy and query calls for the NFS service of a named vserver; the query
 * returns a list of NfsInfo.
 */
using System.Collections.Generic;
using DataONTAP.C.Types.Nfs;

// ReSharper disable once CheckNamespace
namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public interface INfsApi
    {
        void CreateNfsService(string vserver);
        void DestroyNfsService(string vserver);
        IList<NfsInfo> GetNfsService(string vserver);
    }
}
