/*
 * Describes a selectable disk kind parsed from a label such as "4 TB NL-SAS", and converts sizes
 * into 512-byte disk size units.
 */
using System;

using DataONTAP.SystemSetup.Service;

namespace DataONTAP.SystemSetup.Demo
{
	public class DiskType
	{
		public DiskType(string displayName)
		{
			// Tokens are size, units and type, so "4 TB NL-SAS" gives size 4, units TB and type
			// NL-SAS; fewer than three tokens or a non-integer size throws.
			var displayNameList = displayName.Split(' ');
			Type = displayNameList[2];
			VisualUnits = displayNameList[1];
			VisualSize = displayNameList[0];
			Size = RightSize(Int32.Parse(VisualSize), VisualUnits);
			DisplayName = displayName;
		}

		public static long RightSize(long amount, string units)
		{
			// DISK_SIZE attribute is represented in sizes of 512 bytes. This method translates GB and MB units into real DISK_SIZE 
			const string GB = "GB", MB = "MB", TB = "TB";

			if (units == GB)
				return ZapiExtensions.ToGB(amount) / 512;
			if (units == MB)
				return ZapiExtensions.ToMB(amount) / 512;
			if (units == TB)
				return ZapiExtensions.ToTB(amount) / 512;
			throw new ArgumentException("Wrong units");
		}

		public string Type { get; set; }
		public long Size { get; set; }
		public string DisplayName { get; set; }
		public string VisualSize { get; set; }
		public string VisualUnits { get; set; }
	}
}
