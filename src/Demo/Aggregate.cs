/*
 * Models one row of the aggregate layout table: either an aggregate built from cluster aggregate
 * parameters, or a label row that carries only a node or option name.
 */
using DataONTAP.SystemSetup.MVVM.Framework;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.Service.ClusterMode;

namespace DataONTAP.SystemSetup.Demo
{
	public class Aggregate : ViewModelBase
	{
		public Aggregate(string name, string nodeName, IClusterAggrParameters aggr)
		{
			Name = name;
			// All-flash aggregates report SSD counts, sizes and RAID groups, and others report HDD
			// ones; RaidSize reads as group size over group count, e.g. 16/2.
			DisksNumber = (!aggr.IsAllFlashAggregate) ? aggr.HddDiskCount.ToString() : aggr.SsdDiskCount.ToString();
			AvailableSize = (!aggr.IsAllFlashAggregate) ? aggr.HddDiskSize.FormatDataSize() : aggr.SsdDiskSize.FormatDataSize();
			RaidSize = (!aggr.IsAllFlashAggregate) ? aggr.HddRaidGroupSize + "/" + aggr.GetRaidGroupCount() : aggr.SsdRaidGroupSize + "/" + aggr.GetSsdRaidGroupCount();
			NodeName = nodeName;
		}

		public Aggregate(string name)
		{
			NodeName = name;
			Name = "";
			DisksNumber = "";
			AvailableSize = "";
			RaidSize = "";
		}

		public string NodeName { get; set; }
		public string Name { get; set; }
		public string DisksNumber { get; set; }
		public string AvailableSize { get; set; }
		public string RaidSize { get; set; }
	}
}
