/*
 * Holds the interface names this setup knows and maps any casing of a name to the listed spelling.
 */
using System;

namespace DataONTAP.SystemSetup.Service
{
	public class NetInterface
	{
		public const string DEFAULT_INTERFACE = "";
		public const string E0M = "e0M";
		public const string E0P = "e0P";
		public const string E0A = "e0a";
		public const string E0B = "e0b";
		public const string E0C = "e0c";
		public const string E0D = "e0d";
		public const string E1A = "e1a";
        public const string E1B = "e1b"; 

		public static readonly string[] NETWORK_INTERFACE_NAMES = new String[] {
            DEFAULT_INTERFACE, E0M, E0P, E0A, E0B, E0C, E0D, E1A, E1B
		};

		public static string NormalizeInterfaceName( string name )
		{
			// Both sides are lower-cased, so "E0A" returns "e0a" and "" returns the default entry;
			// an unlisted name throws ArgumentException and a null name throws on ToLower.
			foreach ( string s in NETWORK_INTERFACE_NAMES )
			{
				if ( name.ToLower().Equals( s.ToLower() ) )
				{
					return s;
				}
			}
			throw new ArgumentException( "Invalid interface name" );
		}
	}
}
