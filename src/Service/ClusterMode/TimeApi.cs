/*
 * Reads and sets the cluster clock, time zone and NTP servers, mostly by sending CLI command
 * arguments through the controller's System API. Only GetTimeZone uses a dedicated clock request.
 */
using System;
using System.Globalization;
using System.Linq;
using GaldaLor.Ontapi.Filer.C.Clock810;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public class TimeApi : ITimeApi
    {
        private readonly IClusteredController _controller;

        public TimeApi(IClusteredController controller)
        {
            _controller = controller;
        }

        public void SetTime(DateTime time)
        {
            // The format packs year, month, day, hour and minute, then seconds after a dot, and
            // date -u receives it as the new time.
            var formatedTime = time.ToString("yyyyMMddHHmm.ss");
            _controller.System.InvokeCli("admin", new[] { "date", "-u", formatedTime });
        }

        public DateTime GetTime()
        {
            var result = _controller.System.InvokeCli("admin", new[] { "date" });
            DateTime parsedTime;
            var lines = result.CliOutput.Split(new[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
            // Only the last non-empty output line is used, with its first 10 characters dropped.
            // The rest must match weekday, month abbreviation, day, time, year and a literal GMT
            // in the invariant culture.
            var cData = lines.Last().Substring(10);
            if (DateTime.TryParseExact(cData, "ddd MMM dd HH:mm:ss yyyy 'GMT'", CultureInfo.InvariantCulture, DateTimeStyles.None, out parsedTime))
            {
                return parsedTime;
            }
            // Unparseable output gives a zero-tick DateTime instead of an exception.
            return new DateTime(0);
        }

        public void SetTimeZone(string timeZone)
        {
            _controller.System.InvokeCli(new[] { "timezone", timeZone });
        }

        public string GetTimeZone()
        {
            var getTimezone = new ClockGetTimezone();
            var result = this._controller.Invoke(getTimezone);
            return result.Timezone;
        }

        public void DeleteNtpServer(string node, string server)
        {
            _controller.System.InvokeCli(new[] { "ntp", "server", "delete", "-node", node, "-server", server });
        }

        public void CreateNtpServer(string node, string server)
        {
            _controller.System.InvokeCli(new[] { "ntp", "server", "create", "-node", node, "-server", server });
        }
    }
}
