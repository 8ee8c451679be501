using System.Collections.Generic;
using DataONTAP.Types.Aggr;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    /// <summary>
    /// Aggregate queries and changes for a single-node (7-Mode) controller.
    /// </summary>
    public interface IAggregateService
    {
        /// <summary>
        /// Retrieves a list of aggregates currently configured on the controller
        /// </summary>
        IList<AggrInfo> GetAggregates();

        /// <summary>
        /// Adds the specified number of spair disks to the passed aggregate name
        /// </summary>
        /// <param name="aggregateName">The aggregate to modify</param>
        /// <param name="diskCount">The number of spare disks to initiate</param>
        /// <param name="timeout">The maximum amount of time in minutes to wait for the operation to complete</param>
        /// <remarks>
        /// The aggr cmd requires different privilege by operating systems:
        /// Data ONTAP 8.1 and earlier releases	admin
        /// ONTAP 9.1 and later releases		advanced
        /// </remarks>
        void AddSpareDisksToAggregate(string aggregateName, int diskCount, int timeout);
        /// <summary>
        /// Looks up a single aggregate by name.
        /// </summary>
        AggrInfo Get(string aggregateName);

        /// <summary>
        /// Sets the aggregate option with the specified name and value
        /// <param name="aggregate">The aggregate on which to set</param>
        /// <param name="name">The option name</param>
        /// <param name="value">The option value</param>
        /// </summary>
        void SetOption(string aggregate, string name, string value);
        /// <summary>
        /// RAID group size is a count of disks in each RAID group of the aggregate.
        /// </summary>
        void SetRaidSize(string aggregate, int raidSize);
    }
}
