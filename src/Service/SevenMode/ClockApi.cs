/*
 * Sets and reads the controller clock as whole seconds since the Unix epoch, and sets its time
 * zone. SetTime converts the given time to UTC and flags the value as UTC. GetTime adds the
 * returned LocalTime seconds to the epoch and returns the result with Unspecified kind.
 */
using System;
using GaldaLor.Ontapi.Filer.Clock73;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public class ClockApi : IClockApi
    {
        readonly IStorageController _controller;
        private static readonly DateTime EPOC = new DateTime(1970,1,1,0,0,0,DateTimeKind.Utc);

        public ClockApi(IStorageController controller)
        {
            _controller = controller;
        }

        public void SetTime(DateTime time)
        {
            // ToUniversalTime treats a time of Unspecified kind as local.
            var utcTime = time.ToUniversalTime();
            var diff =utcTime - EPOC;
            // The int cast drops fractions, so 90.9 seconds after the epoch is sent as 90.
            var request = new ClockSetClock
                          {
                              Time = (int)diff.TotalSeconds,
                              IsUtcClock = true,
                          };

            _controller.Invoke(request);
        }

        public DateTime GetTime()
        {
            var request = new ClockGetClock();

            var response = _controller.Invoke(request);
            // The value is read as whole seconds since the Unix epoch. A missing value gives
            // the epoch itself.
            return DateTime.SpecifyKind(EPOC.AddSeconds(response.LocalTime ?? 0), DateTimeKind.Unspecified);
        }

        public void SetTimeZone(string timeZone)
        {
            var request = new ClockSetTimezone
                          {
                              Timezone = timeZone
                          };
            _controller.Invoke(request);
        }
    }
}
