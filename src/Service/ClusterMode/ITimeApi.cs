/*
 * Declares clock calls: set and read the time, add or remove an NTP server on a node, and set or
 * read the time zone.
 */
using System;

// ReSharper disable once CheckNamespace
namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public interface ITimeApi
    {
		void SetTime( DateTime time );
		DateTime GetTime();
        void DeleteNtpServer(string node, string server);
        void CreateNtpServer(string node, string server);
        void SetTimeZone(string timeZone);
        string GetTimeZone();
	}
}
