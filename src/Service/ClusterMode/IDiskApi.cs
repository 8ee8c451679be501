using System.Collections.Generic;
using System.Linq;
using DataONTAP.C.Types;
using DataONTAP.C.Types.StorageDisk;
using DataONTAP.SystemSetup.Tasks;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    /// <summary>
    /// Disk queries and ownership changes for clustered nodes.
    /// </summary>
    public interface IDiskApi
	{
		/// <summary>
		/// Retreiving a list of disks from the system
		/// </summary>
		/// <param name="nodeNames">Optional nodes to filter on</param>
		/// <returns>A list of disks</returns>
	    IList<StorageDiskInfo> GetDisks(INodeNameLookup nodeNames = null);

        /// <summary>
        /// Getting the available disk counts, broken down by disk type
        /// </summary>
        /// <param name="nodeNames">A node lookup for grouping the results</param>
        /// <param name="maximumAggregateSize">The maximum number of data disks in an aggregate to consider holding back disks for a later expansion</param>
        /// <returns>An aggregatable collection of disk counts, grouped by node, too</returns>
	    IClusterDiskCounts GetDiskCounts(INodeNameLookup nodeNames, ulong maximumAggregateSize);

		/// <summary>
		/// Issues a command to the system to assign the provided disks
		/// </summary>
		/// <param name="disks">The disks to be assigned</param>
		/// <param name="toNodeName">Which node to assign the disks to</param>
        void AssignDisks(IList<StorageDiskInfo> disks, string toNodeName);
        /// <summary>
        /// Single-disk form of AssignDisks, taking the same target node name.
        /// </summary>
        void AssignDisk(StorageDiskInfo disk, string toNodeName);

        /// <summary>
        /// Set the minimum number of spare disks required on a per node basis
        /// </summary>
        /// <param name="nodeName">The name of the node</param>
        /// <param name="spareCount">The number of spares</param>
        void SetMinSparesOption(string nodeName, int spareCount);

        /// <summary>
        /// Waiting for a set of disks to become owned
        /// 
        /// This method will wait until it's determined that the disks have been assigned or a maximum number
        /// of attempts have been made.
        /// 
        /// The method returns an updated list of disks that were passed
        /// </summary>
        /// <param name="disks">The disks to wait on</param>
        /// <param name="nodeNames">A name collection for name lookups</param>
        /// <param name="nodeName">If specified, the disks list may ignore some of the attributes about it's name</param>
        /// <param name="retryAttempts">The number of attempts to make before giving up</param>
        /// <returns>An updated list of disks</returns>
        IList<StorageDiskInfo> WaitForDisksToBeAssigned(IList<StorageDiskInfo> disks, INodeNameLookup nodeNames, string nodeName,
            int retryAttempts);

        /// <summary>
        /// Rescans SAN ownership information
        /// </summary>
        void RescanSanOwnership();
	}
}
