// ReSharper disable once CheckNamespace
namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public interface IScheduleApi
    {
        /// <summary>
        /// The comment argument is optional, and hour is passed as a long.
        /// </summary>
        void CreateSchedule(string vserver, string scheduleName, long hour, string comment = "");

        bool ScheduleExists(string vserver, string scheduleName);
    }
}
