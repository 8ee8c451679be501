/*
 * Works with Windows time zone names in two lookups. GetWindowsTimeZone reads the local zone's
 * standard name and, through TranslateTimeZone, finds the matching subkey under the registry's
 * Time Zones key, falling back to the local Id. GetOntapTimeZone matches a Windows name against
 * the static TimeZones table and returns the paired ONTAP name, or builds an Etc/GMT name from
 * this machine's current UTC offset when no entry matches. The table is static state shared by
 * every instance.
 */
using System;
using System.Linq;
using System.Windows;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.UI;
using log4net;
using Microsoft.Win32;

namespace DataONTAP.SystemSetup.Tasks.SevenMode
{
    /// <summary>
    /// Each instance holds only a logger; all lookup data lives in the static fields.
    /// </summary>
    public class TimeZoneService
    {

        /**
         * Windows calls Z standard but ONTAP calls it GMT although Windows thinks this equates.
         */
        public static OnTapTimeZone GMT = new OnTapTimeZone("UTC", "GMT", TimeSpan.Parse("00:00:00"));
        /// <summary>
        /// Lookup table searched in order by Windows standard name. Several Windows names share one
        /// ONTAP name, such as Central Standard Time (Mexico) and Mexico Standard Time both giving
        /// America/Mexico_City. A Windows name may appear more than once, as Armenian Standard Time
        /// does, and then only the earlier entry is ever returned. The shared GMT instance sits
        /// inside the table, so a Windows name of UTC resolves to GMT.
        /// </summary>
        public static OnTapTimeZone[] TimeZones = {
            new OnTapTimeZone("Dateline Standard Time", "Etc/GMT+12", TimeSpan.Parse("-12:00:00")),
            new OnTapTimeZone("Samoa Standard Time", "Pacific/Samoa", TimeSpan.Parse("-11:00:00")),
            new OnTapTimeZone("Hawaiian Standard Time", "US/Hawaii", TimeSpan.Parse("-10:00:00")),
            new OnTapTimeZone("Alaskan Standard Time", "US/Alaska", TimeSpan.Parse("-08:00:00")),
            new OnTapTimeZone("Pacific Standard Time", "US/Pacific", TimeSpan.Parse("-07:00:00")),
            new OnTapTimeZone("Pacific Standard Time (Mexico)", "America/Tijuana", TimeSpan.Parse("-07:00:00")),
            new OnTapTimeZone("Mountain Standard Time (Mexico)", "America/Chihuahua", TimeSpan.Parse("-06:00:00")),
            new OnTapTimeZone("Mexico Standard Time 2", "America/Chihuahua", TimeSpan.Parse("-06:00:00")),
            new OnTapTimeZone("Mountain Standard Time", "US/Mountain", TimeSpan.Parse("-06:00:00")),
            new OnTapTimeZone("Central America Standard Time", "America/Merida", TimeSpan.Parse("-06:00:00")),
            new OnTapTimeZone("Central Standard Time", "US/Central", TimeSpan.Parse("-05:00:00")),
            new OnTapTimeZone("Central Standard Time (Mexico)", "America/Mexico_City", TimeSpan.Parse("-05:00:00")),
            new OnTapTimeZone("Mexico Standard Time", "America/Mexico_City", TimeSpan.Parse("-05:00:00")),
            new OnTapTimeZone("Canada Central Standard Time", "Canada/Saskatchewan", TimeSpan.Parse("-06:00:00")), 
            new OnTapTimeZone("SA Pacific Standard Time", "America/Bogota", TimeSpan.Parse("-05:00:00")),
            new OnTapTimeZone("Eastern Standard Time", "US/Eastern", TimeSpan.Parse("-04:00:00")),
            new OnTapTimeZone("Venezuela Standard Time", "America/Caracas", TimeSpan.Parse("-04:30:00")),
            new OnTapTimeZone("Atlantic Standard Time", "Canada/Atlantic", TimeSpan.Parse("-03:00:00")),
            new OnTapTimeZone("SA Western Standard Time", "America/La_Paz", TimeSpan.Parse("-04:00:00")),
            new OnTapTimeZone("Central Brazilian Standard Time", "America/Cuiaba", TimeSpan.Parse("-04:00:00")),
            new OnTapTimeZone("Pacific SA Standard Time", "America/Santiago", TimeSpan.Parse("-04:00:00")),
            new OnTapTimeZone("Newfoundland Standard Time", "Canada/Newfoundland", TimeSpan.Parse("-02:30:00")), 
            new OnTapTimeZone("E. South America Standard Time", "Brazil/East", TimeSpan.Parse("-03:00:00")),
            new OnTapTimeZone("SA Eastern Standard Time", "America/Cayenne", TimeSpan.Parse("-03:00:00")),
            new OnTapTimeZone("Greenland Standard Time", "America/Godthab", TimeSpan.Parse("-02:00:00")),
            new OnTapTimeZone("Mid-Atlantic Standard Time", "Atlantic/South_Georgia", TimeSpan.Parse("-01:00:00")),
            new OnTapTimeZone("Azores Standard Time", "Atlantic/Azores", TimeSpan.Parse("00:00:00")),
            new OnTapTimeZone("Cape Verde Standard Time", "Atlantic/Cape_Verde", TimeSpan.Parse("-01:00:00")),
            GMT,
            new OnTapTimeZone("Greenwich Standard Time", "Atlantic/Reykjavik", TimeSpan.Parse("00:00:00")),
            new OnTapTimeZone("GMT Standard Time", "Europe/London", TimeSpan.Parse("01:00:00")),
            new OnTapTimeZone("W. Europe Standard Time", "Europe/Berlin", TimeSpan.Parse("02:00:00")),
            new OnTapTimeZone("Central Europe Standard Time", "CET", TimeSpan.Parse("02:00:00")),
            new OnTapTimeZone("Romance Standard Time", "Europe/Paris", TimeSpan.Parse("02:00:00")),
            new OnTapTimeZone("Central European Standard Time", "CET", TimeSpan.Parse("02:00:00")),
            new OnTapTimeZone("W. Central Africa Standard Time", "Africa/Luanda", TimeSpan.Parse("01:00:00")),
            new OnTapTimeZone("Jordan Standard Time", "Asia/Amman", TimeSpan.Parse("03:00:00")),
            new OnTapTimeZone("GTB Standard Time", "Europe/Athens", TimeSpan.Parse("03:00:00")),
            new OnTapTimeZone("Middle East Standard Time", "Asia/Beirut", TimeSpan.Parse("03:00:00")),
            new OnTapTimeZone("Egypt Standard Time", "Africa/Cairo", TimeSpan.Parse("03:00:00")),
            new OnTapTimeZone("South Africa Standard Time", "Africa/Harare", TimeSpan.Parse("02:00:00")),
            new OnTapTimeZone("FLE Standard Time", "Europe/Helsinki", TimeSpan.Parse("03:00:00")),
            new OnTapTimeZone("Jerusalem Standard Time", "Asia/Jerusalem", TimeSpan.Parse("03:00:00")),
            new OnTapTimeZone("Israel Standard Time", "Asia/Jerusalem", TimeSpan.Parse("03:00:00")),
            new OnTapTimeZone("E. Europe Standard Time", "Europe/Minsk", TimeSpan.Parse("03:00:00")),
            new OnTapTimeZone("Namibia Standard Time", "Africa/Windhoek", TimeSpan.Parse("01:00:00")),
            new OnTapTimeZone("Arabic Standard Time", "Asia/Baghdad", TimeSpan.Parse("04:00:00")),
            new OnTapTimeZone("Arab Standard Time", "Asia/Riyadh", TimeSpan.Parse("03:00:00")),
            new OnTapTimeZone("Russian Standard Time", "Europe/Moscow", TimeSpan.Parse("04:00:00")),
            new OnTapTimeZone("E. Africa Standard Time", "Africa/Nairobi", TimeSpan.Parse("03:00:00")),
            new OnTapTimeZone("Georgian Standard Time", "Asia/Tbilisi", TimeSpan.Parse("03:00:00")),
            new OnTapTimeZone("Iran Standard Time", "Asia/Tehran", TimeSpan.Parse("03:30:00")),
            new OnTapTimeZone("Arabian Standard Time", "Asia/Muscat", TimeSpan.Parse("04:00:00")),
            new OnTapTimeZone("Azerbaijan Standard Time", "Asia/Baku", TimeSpan.Parse("05:00:00")),
            new OnTapTimeZone("Caucasus Standard Time", "Asia/Yerevan", TimeSpan.Parse("04:00:00")),
            new OnTapTimeZone("Armenian Standard Time", "Asia/Yerevan", TimeSpan.Parse("05:00:00")),
            new OnTapTimeZone("Afghanistan Standard Time", "Asia/Kabul", TimeSpan.Parse("04:30:00")),
            new OnTapTimeZone("Ekaterinburg Standard Time", "Asia/Yekaterinburg", TimeSpan.Parse("06:00:00")),
            new OnTapTimeZone("West Asia Standard Time", "Asia/Karachi", TimeSpan.Parse("05:00:00")),
            new OnTapTimeZone("India Standard Time", "Asia/Kolkata", TimeSpan.Parse("05:30:00")),
            new OnTapTimeZone("Sri Lanka Standard Time", "Asia/Colombo", TimeSpan.Parse("05:30:00")),
            new OnTapTimeZone("Nepal Standard Time", "Asia/Katmandu", TimeSpan.Parse("05:45:00")),
            new OnTapTimeZone("N. Central Asia Standard Time", "Asia/Novosibirsk", TimeSpan.Parse("07:00:00")),
            new OnTapTimeZone("Central Asia Standard Time", "Asia/Almaty", TimeSpan.Parse("06:00:00")),
            new OnTapTimeZone("Myanmar Standard Time", "Asia/Rangoon", TimeSpan.Parse("06:30:00")),
            new OnTapTimeZone("SE Asia Standard Time", "Asia/Bangkok", TimeSpan.Parse("07:00:00")),
            new OnTapTimeZone("North Asia Standard Time", "Asia/Krasnoyarsk", TimeSpan.Parse("08:00:00")),
            new OnTapTimeZone("China Standard Time", "Asia/Shanghai", TimeSpan.Parse("08:00:00")),
            new OnTapTimeZone("North Asia East Standard Time", "Asia/Irkutsk", TimeSpan.Parse("09:00:00")),
            new OnTapTimeZone("Malay Peninsula Standard Time", "Asia/Kuala_Lumpur", TimeSpan.Parse("08:00:00")),
            new OnTapTimeZone("Singapore Standard Time", "Asia/Kuala_Lumpur", TimeSpan.Parse("08:00:00")),
            new OnTapTimeZone("W. Australia Standard Time", "Australia/Perth", TimeSpan.Parse("08:00:00")),
            new OnTapTimeZone("Taipei Standard Time", "Asia/Taipei", TimeSpan.Parse("08:00:00")),
            new OnTapTimeZone("Tokyo Standard Time", "Asia/Tokyo", TimeSpan.Parse("09:00:00")),
            new OnTapTimeZone("Korea Standard Time", "Asia/Seoul", TimeSpan.Parse("09:00:00")),
            new OnTapTimeZone("Yakutsk Standard Time", "Asia/Yakutsk", TimeSpan.Parse("10:00:00")),
            new OnTapTimeZone("Cen. Australia Standard Time", "Australia/Adelaide", TimeSpan.Parse("09:30:00")),
            new OnTapTimeZone("AUS Central Standard Time", "Australia/Darwin", TimeSpan.Parse("09:30:00")),
            new OnTapTimeZone("E. Australia Standard Time", "Australia/Brisbane", TimeSpan.Parse("10:00:00")),
            new OnTapTimeZone("AUS Eastern Standard Time", "Australia/Sydney", TimeSpan.Parse("10:00:00")),
            new OnTapTimeZone("West Pacific Standard Time", "Pacific/Guam", TimeSpan.Parse("10:00:00")),
            new OnTapTimeZone("Tasmania Standard Time", "Australia/Hobart", TimeSpan.Parse("10:00:00")),
            new OnTapTimeZone("Vladivostok Standard Time", "Asia/Vladivostok", TimeSpan.Parse("11:00:00")),
            new OnTapTimeZone("Central Pacific Standard Time", "Pacific/Noumea", TimeSpan.Parse("11:00:00")),
            new OnTapTimeZone("New Zealand Standard Time", "Pacific/Auckland", TimeSpan.Parse("12:00:00")),
            new OnTapTimeZone("Fiji Standard Time", "Pacific/Fiji", TimeSpan.Parse("12:00:00")),
            new OnTapTimeZone("Tonga Standard Time", "Pacific/Tongatapu", TimeSpan.Parse("13:00:00")),
            new OnTapTimeZone("Argentina Standard Time", "America/Argentina/Buenos_Aires", TimeSpan.Parse("-03:00:00")),
            new OnTapTimeZone("Montevideo Standard Time", "America/Montevideo", TimeSpan.Parse("-03:00:00")),
            new OnTapTimeZone("Bahia Standard Time", "America/Bahia", TimeSpan.Parse("-03:00:00")),
            new OnTapTimeZone("Kaliningrad Standard Time", "Europe/Kaliningrad", TimeSpan.Parse("03:00:00")),
            new OnTapTimeZone("Mauritius Standard Time", "Indian/Mauritius", TimeSpan.Parse("04:00:00")),
            new OnTapTimeZone("Ulaanbaatar Standard Time", "Asia/Ulaanbaatar", TimeSpan.Parse("08:00:00")),
            new OnTapTimeZone("Magadan Standard Time", "Asia/Magadan", TimeSpan.Parse("12:00:00")),
            new OnTapTimeZone("Kamchatka Standard Time", "Asia/Kamchatka", TimeSpan.Parse("12:00:00")),

            // Miscelaneous time zones and some that get found but need to be mapped to something 
            new OnTapTimeZone("UTC-11", "Etc/GMT+11", TimeSpan.Parse("-11:00:00")),
            new OnTapTimeZone("US Mountain Standard Time", "US/Arizona", TimeSpan.Parse("-07:00:00")),
            new OnTapTimeZone("US Eastern Standard Time", "US/East-Indiana", TimeSpan.Parse("-05:00:00")),
            new OnTapTimeZone("Paraguay Standard Time", "America/Asuncion", TimeSpan.Parse("-04:00:00")),
            new OnTapTimeZone("UTC-02", "Etc/GMT+2", TimeSpan.Parse("-02:00:00")),
            new OnTapTimeZone("Morocco Standard Time", "Africa/Casablanca", TimeSpan.Parse("00:00:00")),
            new OnTapTimeZone("Coordinated Universal Time", "UTC", TimeSpan.Parse("00:00:00")),
            new OnTapTimeZone("Syria Standard Time", "Asia/Damascus", TimeSpan.Parse("02:00:00")),
            new OnTapTimeZone("Turkey Standard Time", "Asia/Istanbul", TimeSpan.Parse("02:00:00")),
            new OnTapTimeZone("Pakistan Standard Time", "Asia/Karachi", TimeSpan.Parse("05:00:00")),
            new OnTapTimeZone("Bangladesh Standard Time", "Asia/Dhaka", TimeSpan.Parse("06:00:00")),
            new OnTapTimeZone("UTC+12", "Etc/GMT-12", TimeSpan.Parse("12:00:00")),
            new OnTapTimeZone("Armenian Standard Time", "Asia/Yerevan", TimeSpan.Parse("04:00:00")),
            new OnTapTimeZone("Libya Standard Time", "Africa/Tripoli", TimeSpan.Parse("01:00:00"))
        };

        /// <summary>
        /// One logger per instance, named after the declaring type; lookups report matches and
        /// fallbacks at Info level and a missing registry key at Warn.
        /// </summary>
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /**
         * Return the closest matching ONTAP time zone given a Windows time zone description.
         */
        public String GetOntapTimeZone(String windowsLocation)
        {
            // The first entry whose Windows name equals the input, ignoring case, wins; a null
            // input matches nothing and takes the fallback path.
            OnTapTimeZone onTapTimeZone = TimeZones.FirstOrDefault(otz =>
                String.Compare(otz.WinStandardName, windowsLocation, StringComparison.InvariantCultureIgnoreCase) == 0);
            String onTapTimeZoneName;
            // FirstOrDefault yields null when no table row matched.
            if (onTapTimeZone != null)
            {
                onTapTimeZoneName = onTapTimeZone.OntapName;
                _log.Info(String.Format("Setting time zone {0} for windows {1}", onTapTimeZone.OntapName, windowsLocation));
            } else {
                // The fallback ignores the unmatched input and uses this machine's current offset
                // from UTC, including any daylight saving shift in effect now, as fractional
                // hours.
                double hour = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalHours;
                _log.Info(String.Format("Could not find corresponding time zone for {0}, leaving it as is (Etc/GMT{1})", windowsLocation, hour));
                // Etc/GMT names carry the opposite sign to the offset: +5.5 hours becomes
                // Etc/GMT-5.5, -5 becomes Etc/GMT+5, and 0 becomes Etc/GMT+0.
                onTapTimeZoneName = String.Format("Etc/GMT{0}{1}", (hour > 0) ? "-" : "+", Math.Abs(hour));
            }
            return onTapTimeZoneName;
        }

        public string GetWindowsTimeZone()
        {
            // Clears TimeZoneInfo's cached data first so Local reflects the system's current zone
            // setting rather than one cached earlier in the process, for example after the zone
            // was changed while the program runs.
            TimeZoneInfo.ClearCachedData();
            // Kept as the result when the registry lookup finds nothing.
            string localId = TimeZoneInfo.Local.Id;

            // StandardName is the zone's standard-time name as Windows reports it, which
            // TranslateTimeZone compares against each registry zone's Std value.
            var localWindowsTimeZone = TimeZoneInfo.Local.StandardName;

            var translatedTimeZone = TranslateTimeZone(localWindowsTimeZone);
            // A registry match returns that zone's subkey name; a null result, whether from a
            // missing key or no match, falls back to the local Id.
            if (translatedTimeZone != null) return translatedTimeZone;
            return localId;
        }

        /// <summary>
        /// Finds the registry zone whose Std value equals the given string and returns that zone's
        /// subkey name, or null when the key is missing or nothing matches.
        /// </summary>
        public string TranslateTimeZone(string localTimeZone)
        {
            // Path under HKEY_LOCAL_MACHINE where Windows keeps one subkey per installed time
            // zone.
            const string keyName = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Time Zones";

            RegistryKey root = Registry.LocalMachine;
            // OpenSubKey without the writable flag opens the key read-only; a null result means
            // the key does not exist.
            RegistryKey timeZoneRegistryKey = root.OpenSubKey(keyName);

            if (timeZoneRegistryKey == null)
            {
                _log.WarnFormat(@"Unable to load time zone information from registry key ({0})",
                                keyName);
                return null;
            }

            // Each subkey is one zone, named by its key, scanned in the order GetSubKeyNames
            // returns them; the first match ends the scan.
            string[] timeZonesDisplayNames = timeZoneRegistryKey.GetSubKeyNames();

            foreach (var displayName in timeZonesDisplayNames)
            {
                RegistryKey item = timeZoneRegistryKey.OpenSubKey(displayName);
                // A subkey that cannot be opened is skipped rather than ending the search.
                if (item == null)
                    continue;

                try
                {
                    // Zones without a Std value are logged and skipped, and the finally block
                    // still closes the subkey on that continue.
                    object valueNotCast = item.GetValue("Std");
                    if (valueNotCast == null)
                    {
                        _log.InfoFormat("The local standard time zone key name for {0} can not be found", displayName);
                        continue;
                    }

                    // A Std value stored as a non-string type throws InvalidCastException here,
                    // which leaves the method after the finally block closes the subkey.
                    var value = (string)valueNotCast;

                    // Exact, case-sensitive ordinal comparison, unlike the case-insensitive match
                    // in GetOntapTimeZone; a StandardName of Pacific Standard Time matches only a
                    // Std value spelled exactly that way.
                    if (value.Equals(localTimeZone))
                    {
                        _log.InfoFormat("Found tranlated timezone {0} for {1}", displayName, localTimeZone);
                        return displayName;
                    }
                }
                finally
                {
                    // Runs on every path out of the try, including the return of a match, so each
                    // opened zone subkey is closed.
                    item.Close();
                }
            }

            _log.InfoFormat("Unable to find translation for timezone {0}", localTimeZone);
            // Null tells GetWindowsTimeZone to fall back to the local Id.
            return null;
        }
    }

    /// <summary>
    /// Plain data pairing a Windows standard name with an ONTAP zone name and a UTC offset, all
    /// settable after construction.
    /// </summary>
    public class OnTapTimeZone
    {
        public OnTapTimeZone(String winStandardName, String ontapName, TimeSpan utcOffset)
        {
            WinStandardName = winStandardName;
            OntapName = ontapName;
            UtcOffset = utcOffset;
        }

        public String WinStandardName { get; set; }
        public String OntapName { get; set; }
        public TimeSpan UtcOffset { get; set; }
    }


}
