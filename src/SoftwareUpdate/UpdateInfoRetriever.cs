/*
 * Downloads a text resource from a URL with the given timeout and returns the highest version
 * found among its lines. Lines that do not parse as a version are skipped, and if no line parses,
 * it throws instead of returning an empty result.
 */
using System;
using System.IO;
using System.Net;

namespace DataONTAP.SystemSetup.SoftwareUpdate
{
    /// <summary>
    /// Reads the versions file of the update site: one version a line; the highest is the latest.
    /// </summary>
    public class UpdateInfoRetriever
    {
        public UpdateInfo RetrieveUpdateInfo(string url, int timeoutMs)
        {
            var request = WebRequest.Create(url);
            request.Timeout = timeoutMs;
            Version latest = null;
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    Version version;
                    // Trim lets lines with surrounding whitespace still parse. Version compares
                    // component by component, not as text: lines "1.2", "junk", "1.10" give 1.10,
                    // because minor 10 is greater than 2.
                    if (Version.TryParse(line.Trim(), out version) && (latest == null || version > latest))
                    {
                        latest = version;
                    }
                }
            }
            if (latest == null)
            {
                throw new InvalidDataException(string.Format("No version found at {0}", url));
            }
            return new UpdateInfo { LatestVersion = latest };
        }
    }
}
