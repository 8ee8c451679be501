/*
 * Holds one node's planned disk layout: the disks to assign, the spares, the aggregates to create
 * and per-category disk counts, plus a validation error and a message. The HDD and SSD spare
 * counts are computed on each call. Each one adds the drives of that kind in DisksToAssign and
 * Spares, then subtracts the disks the planned aggregates use, so it follows any later change to
 * those lists.
 */
namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using DataONTAP.C.Types.StorageDisk;

    public class ClusterDiskLayout : IClusterDiskLayout
    {
        /// <summary>
        /// Starts every list empty so that IsMinimal and the count methods work before anything is
        /// planned. HddUnassignedCount and SsdUnassignedCount keep their default of zero.
        /// </summary>
        public ClusterDiskLayout()
        {
            this.AggregatesToCreate = new List<IClusterAggrParameters>();
            this.DisksToAssign = new List<StorageDiskInfo>();
            this.Spares = new List<StorageDiskInfo>();
            this.HddParityCount = 0;
            this.RootCount = 0;
            this.HddDataCount = 0;
            this.SsdDataCount = 0;
            this.SsdSpareCount = 0;
            this.HddSpareCount = 0;
            this.SsdParityCount = 0;
            this.HddUnknownCount = 0;
            this.SsdUnknownCount = 0;
        }

        /// <summary>
        /// True when no aggregate is planned, or when exactly one is planned and it reports itself
        /// minimal. Two or more planned aggregates always give false.
        /// </summary>
        public bool IsMinimal
        {
            get
            {
                if (this.AggregatesToCreate.Count == 0)
                {
                    return true;
                }

                return this.AggregatesToCreate.Count == 1 && this.AggregatesToCreate[0].IsMinimal;
            }
        }

        public string NodeName { get; set; }

        public bool RequiresMinSpare { get; set; }

        public IList<StorageDiskInfo> DisksToAssign { get; set; }

        public IList<StorageDiskInfo> Spares { get; set; }

        public IList<IClusterAggrParameters> AggregatesToCreate { get; set; }

        /// <summary>
        /// Any non-blank ValidationError marks the layout invalid. Null, empty or whitespace-only
        /// text counts as valid.
        /// </summary>
        public bool IsValid
        {
            get { return ValidationError.IsNullorWhitespace(); }
        }

        public string ValidationError { get; set; }

        public string Message { get; set; }

        public int RootCount { get; set; }

        public int HddParityCount { get; set; }

        public int SsdParityCount { get; set; }

        public int HddDataCount { get; set; }

        public int SsdDataCount { get; set; }

        public int HddSpareCount { get; set; }

        public int SsdSpareCount { get; set; }

        public int HddUnassignedCount { get; set; }

        public int SsdUnassignedCount { get; set; }

        public int HddUnknownCount { get; set; }

        public int SsdUnknownCount { get; set; }

        /// <summary>
        /// Adds all five SSD counts, so it is false right after construction and true once any of
        /// them is positive.
        /// </summary>
        public bool HasSSds
        {
            get { return SsdParityCount + SsdDataCount + SsdSpareCount + SsdUnassignedCount + SsdUnknownCount > 0; }
        }

        /// <summary>
        /// Example: 10 HDDs to assign, 2 HDD spares and aggregates using 9 HDDs give 10 + 2 - 9 =
        /// 3. The result goes negative if the aggregates use more disks than the lists hold.
        /// </summary>
        public int GetHddSpareCount()
        {
            return DisksToAssign.Count(ClusterDiskCounts.IsHdd) + Spares.Count(ClusterDiskCounts.IsHdd) - this.AggrHddDiskCount();
        }

        public int GetSsdSpareCount()
        {
            return DisksToAssign.Count(ClusterDiskCounts.IsSsd) + Spares.Count(ClusterDiskCounts.IsSsd) - this.AggrSsdDiskCount();
        }

        /// <summary>
        /// Returns zero for a null or empty aggregate list rather than summing.
        /// </summary>
        public int AggrHddDiskCount()
        {
            if (this.AggregatesToCreate != null && this.AggregatesToCreate.Count > 0)
            {
                return this.AggregatesToCreate.Sum(ag => ag.HddDiskCount);
            }

            return 0;
        }

        public int AggrSsdDiskCount()
        {
            if (this.AggregatesToCreate != null && this.AggregatesToCreate.Count > 0)
            {
                return this.AggregatesToCreate.Sum(ag => ag.SsdDiskCount);
            }

            return 0;
        }
    }
}
