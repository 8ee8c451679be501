using System.Collections.Generic;
using log4net;
using DataONTAP.C;
using DataONTAP.C.Types;
using DataONTAP.C.Types.Aggr;
using DataONTAP.C.Types.Cluster;
using DataONTAP.C.Types.StorageDisk;
using GaldaLor.Ontapi.Filer.C;
using GaldaLor.Ontapi.Filer.C.Cf810;

namespace DataONTAP.SystemSetup.Service.ClusterMode {
    /// <summary>
    /// Aggregate operations for the current connection.
    /// </summary>
    public interface IAggrApi {
        /// <summary>
        /// Get aggregates for current connection's vServer.
        /// </summary>
        IList<AggrAttributes> GetAggregates();

        /// <summary>
        /// Get aggregates for current connection's vServer.
        /// </summary>
        /// <param name="nodeNames">For finding node names by node system id.</param>
        IList<AggrAttributes> GetAggregates(INodeNameLookup nodeNames);

        /// <summary>
        /// Get aggregates for current connection's vServer for data use only.
        /// </summary>
        IList<AggrAttributes> GetDataAggregates();

        /// <summary>
        /// Sets one named option on an aggregate to the given string value.
        /// </summary>
        void AggrModify(string name, string option, string value);
        /// <summary>
        /// Adds diskCount cache disks to the aggregate using the given RAID type.
        /// </summary>
        void AggAddCacheDisks(string aggrName, int diskCount, string raidType);

        /// <summary>
        /// Wait for requested ssd count to be added to aggregate.
        /// </summary>
        /// <param name="diskCount">SSDs required in aggregate.</param>
        bool WaitForSsdsToBeAdded(string aggrName, int diskCount, string diskType, int @try);
        /// <summary>
        /// Changes the RAID type of the named aggregate for the given disk type.
        /// </summary>
        void AggrModifyRaidType(string name, string diskType, string raidType);
        /// <summary>
        /// Disk size is given in blocks, not bytes; raidGroupSize limits the disks in each RAID
        /// group.
        /// </summary>
        void CreateAggr(string aggrname, string node, long diskSizeInBlocks, string diskType, int diskCount, int raidGroupSize);
    }
}
