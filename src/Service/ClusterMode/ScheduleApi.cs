/*
 * Creates cron job schedules and checks whether one exists by name, sending ONTAP job-schedule
 * requests through the injected controller.
 */
using GaldaLor.Ontapi;
using System.Linq;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public class ScheduleApi : IScheduleApi
    {
        public const string NtfsSecurity = "ntfs";
        public const string UnixSecurity = "unix";
        public const string MixedSecurity = "mixed";
        private readonly IClusteredController _controller;

        public ScheduleApi(IClusteredController controller)
        {
            _controller = controller;
        }

        public void CreateSchedule(string vserver, string scheduleName, long hour, string comment = "")
        {
            // The schedule fires once a day at minute 0 of the given hour, so hour 2 gives 02:00.
            // It is sent with the cluster-level Invoke rather than on the vserver.
            var api = new GaldaLor.Ontapi.Filer.C.Job810.JobScheduleCronCreate()
            {
                JobScheduleName = scheduleName,
                JobScheduleCronHour = new[] { hour},
                JobScheduleCronMinute = new[] { (long)0 }
            };

            this._controller.Invoke(api);
        }

        public bool ScheduleExists(string vserver, string scheduleName)
        {
            // The query record carries only the schedule name, so the server filters by name, and
            // an empty desired-attributes record is sent along with it.
            var api = new GaldaLor.Ontapi.Filer.C.Job810.JobScheduleCronGetIter()
            {
                Query = new[]
                {
                    new DataONTAP.C.Types.Job.JobScheduleCronInfo()
                    {
                        JobScheduleName = scheduleName
                    }
                },
                DesiredAttributes = new[]
                {
                    new DataONTAP.C.Types.Job.JobScheduleCronInfo()
                    {
                    }
                }
            };

            var result = this._controller.InvokeOnVServer<GaldaLor.Ontapi.Filer.C.Job810.JobScheduleCronGetIterResult>(vserver, api).AttributesList;

            // A null AttributesList counts as no match, and the name is compared again on each
            // returned record, so only an exact name match returns true.
            return result != null && result.Any(attr => attr.JobScheduleName == scheduleName);
        }
    }
}
