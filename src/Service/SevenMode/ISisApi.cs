/*
 * Enables, disables and schedules SIS on a path given as a string.
 */
using GaldaLor.Ontapi;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
	public interface ISisApi
	{
        void EnableSis( string path );
        void DisableSis( string path );
        void ConfigureSis(string path, string schedule);
	}
}
