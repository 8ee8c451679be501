/*
 * Probes a controller over plain HTTP and turns its XML reply into a ControllerInfo.
 * DiscoverController builds the URL from the address, GetClusterInfoResponse fetches the body
 * within a one-second limit, LoadXmlDoc parses it, and GetControllerInfo reads named elements
 * through GetValue. The fetch and parse steps return null when they fail, and DiscoverController
 * passes that null on, so a null result means this engine found nothing. GetClusterInfoResponse
 * and LoadXmlDoc are virtual, so a subclass can replace the network call and the parsing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml;
using DataONTAP.SystemSetup.Model;
using log4net;

namespace DataONTAP.SystemSetup.Service {
    public class HttpDiscoveryEngine : IControllerDiscoveryEngine {
        const string UrlFormat = "http://{0}/na_admin";
        /// <summary>
        /// Milliseconds; used for both request timeouts and for the first wait on the completion
        /// event.
        /// </summary>
        const int HttpTimeout = 1000;
        #region internal
        ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        /// <summary>
        /// Runs once before the type is first used and changes process-wide ServicePointManager
        /// defaults, so it affects every later HTTP request in the process, not only discovery.
        /// </summary>
        static HttpDiscoveryEngine() {            
            ServicePointManager.CheckCertificateRevocationList = false;
            ServicePointManager.UseNagleAlgorithm = false;
        }

        public ControllerInfo DiscoverController(IPAddress address) {
            var clusterInfoUrl = string.Format(UrlFormat, address.ToString());
            _log.DebugFormat("Attempting http discovery of controller at {0}", clusterInfoUrl);
            var content = GetClusterInfoResponse(clusterInfoUrl);
            if (content == null) {
                return null;
            }


            var clusterXml = LoadXmlDoc(content);
            if (clusterXml == null) {
                return null;
            }
            return GetControllerInfo(address, clusterXml);
        }

        [DebuggerNonUserCode]
        internal virtual string GetClusterInfoResponse(string url) {
            // Redirects are not followed, and the connection is neither kept alive nor reused by
            // lease, so each probe opens its own connection.
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Timeout = HttpTimeout;
            request.ReadWriteTimeout = HttpTimeout;
            request.AllowAutoRedirect = false;
            request.ServicePoint.UseNagleAlgorithm = false;
            request.ServicePoint.ConnectionLeaseTimeout = 0;
            request.AllowWriteStreamBuffering = false;
            request.KeepAlive = false;
            var timer = new Stopwatch();
            timer.Start();

            try {
                var resetEvent = new System.Threading.ManualResetEvent(false);

                // The callback only logs and signals the event; EndGetResponse is called on this
                // thread once the wait below returns.
                var asyncResult = request.BeginGetResponse(ar => {
                    _log.DebugFormat("Request complete {0}", url);
                    resetEvent.Set();
                }, null);

                // If nothing arrives within HttpTimeout the request is aborted; Abort completes
                // the pending operation, which runs the callback, and the unbounded WaitOne waits
                // for that before null is returned.
                if (!resetEvent.WaitOne(HttpTimeout) && !request.HaveResponse) {
                    request.Abort();
                    _log.DebugFormat("Http discovery request to {0} timed out", url);
                    resetEvent.WaitOne();
                    return null;
                }

                // Rethrows any error from the async call, e.g. a WebException for an error status,
                // which the catch blocks below log and turn into null.
                var response = request.EndGetResponse(asyncResult);              
                var stream = response.GetResponseStream();
                if (stream == null) {
                    _log.DebugFormat("Response from {0} is empty", url);
                }

                var output = new StreamReader(stream).ReadToEnd();

                // The headers are gathered only for the debug log below.
                var headers = new StringBuilder();
                foreach (var key in response.Headers.AllKeys) {
                    headers.AppendLine(key + " : " + response.Headers[key]);
                }

                _log.DebugFormat("Response from {0}\r\n ===Headers=== \r\n{1}\r\n ===Body===\r\n{2}", url, headers, output);
                return output;
            } catch (WebException ex) {
                // Hosts that are not controllers are expected to fail here, so only the message is
                // logged, at info level and with no stack trace.
                _log.InfoFormat("Web exception reading from {0}: {1}", url, ex.Message);
            } catch (Exception ex) {
                _log.Info("Unexpected error reading from " + url, ex);
            } finally {
                timer.Stop();
            }
            return null;
        }

        /// <summary>
        /// Each field comes from the first element of that name anywhere in the reply; missing,
        /// empty or "-" values become null, and Password starts empty.
        /// </summary>
        internal ControllerInfo GetControllerInfo(IPAddress address, XmlDocument doc) {
            var info = new ControllerInfo {
                Address = address,
                ClusterName = GetValue(doc, "cluster-name"),
                SerialNumber = GetValue(doc, "serial-number"),
                Model = GetValue(doc, "model"),
                Version = GetVersion(doc),
                PartnerName = GetValue(doc, "partner-name"),
                SystemID = GetValue(doc, "nvram-id"),
                PartnerSystemId = GetValue(doc, "partner-nvram-id"),
                Password = ""
            };


            // A node that is in no cluster yet is treated as factory fresh.
            info.IsFactoryFresh = string.IsNullOrEmpty(info.ClusterName);
            // Every controller found by this engine is marked clustered.
            info.IsClustered = true;

            return info;
        }

        static GaldalorVersion GetVersion(XmlDocument doc) {
            var versionString = GetValue(doc, "version");
            // An absent version yields null instead of a GaldalorVersion built from an empty
            // string.
            return string.IsNullOrEmpty(versionString) ? null : new GaldalorVersion(versionString);
        }

        static string GetValue(XmlDocument doc, string elementName) {
            // The "//" prefix searches every depth, so nesting in the reply does not matter; when
            // several elements match, the first in document order wins.
            var node = doc.SelectSingleNode("//" + elementName);
            var value = node != null ?
                    node.InnerText :
                    null;
            // Empty text and a lone dash both count as no value.
            return string.IsNullOrEmpty(value) || value == "-" ? null : value;
        }

        internal virtual XmlDocument LoadXmlDoc(string xmlBody) {

            // With namespace processing off, an xmlns declaration does not put elements into a
            // namespace, so the unprefixed XPath in GetValue still matches them; the null
            // XmlResolver keeps external DTDs and entities from being fetched.
            var reader = new XmlTextReader(new System.IO.StringReader(xmlBody)) { Namespaces = false, XmlResolver = null };
            var xml = new XmlDocument();
            try {
                xml.Load(reader);
                return xml;
            } catch (XmlException ex) {
                // Only malformed XML is caught here; returning null makes DiscoverController
                // report that nothing was found.
                _log.Warn("Error reading cluster info from controller", ex);
            }

            return null;            
        }
    }
}
