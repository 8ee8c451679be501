// Stands in for the web server of the simulated storage controllers: answers GET /na_admin on port 80 of
// each address a registered system has, with the system's XML description (cluster-mode nodes) or 404.
// Whoever sets up the simulation starts it for the addresses wanted (loopback addresses only) and stops it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;

namespace Stubs.Simulator
{
    public class HttpSimServer : IDisposable
    {
        public const int Port = 80;

        private readonly List<TcpListener> _listeners = new List<TcpListener>();
        private readonly List<Thread> _threads = new List<Thread>();
        private volatile bool _running;

        /// <summary>Listens on port 80 of each given address until Stop.</summary>
        public void Start(params string[] addresses)
        {
            _running = true;
            foreach (var address in addresses)
            {
                var listener = new TcpListener(IPAddress.Parse(address), Port);
                listener.Start();
                _listeners.Add(listener);
                var thread = new Thread(Serve) { IsBackground = true, Name = "HttpSim " + address };
                _threads.Add(thread);
                thread.Start(listener);
            }
        }

        public void Stop()
        {
            _running = false;
            foreach (var listener in _listeners)
            {
                listener.Stop();
            }
            foreach (var thread in _threads)
            {
                thread.Join();
            }
            _listeners.Clear();
            _threads.Clear();
        }

        public void Dispose()
        {
            Stop();
        }

        private void Serve(object state)
        {
            var listener = (TcpListener)state;
            while (_running)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                using (client)
                {
                    try
                    {
                        Answer(client, ((IPEndPoint)listener.LocalEndpoint).Address.ToString());
                    }
                    catch (IOException)
                    {
                        // The client went away.
                    }
                }
            }
        }

        private static void Answer(TcpClient client, string address)
        {
            var stream = client.GetStream();
            var reader = new StreamReader(stream, Encoding.ASCII);
            var requestLine = reader.ReadLine() ?? string.Empty;
            string line;
            while (!string.IsNullOrEmpty(line = reader.ReadLine()))
            {
                // Headers are not needed.
            }

            var parts = requestLine.Split(' ');
            var system = SimRegistry.Find(address);
            // The stub still accepts the TCP connection before dropping it, so a client sees the
            // connect succeed and then an empty reply. A host that is really down makes the
            // connect itself fail or time out.
            if (system == null || !system.Online)
            {
                // Nothing answers there: the connection is just dropped.
                return;
            }

            string status = "404 Not Found";
            string body = string.Empty;
            if (parts.Length >= 2 && parts[0] == "GET" && parts[1].TrimEnd('/') == "/na_admin" && system.IsClusterMode)
            {
                status = "200 OK";
                body = Describe(system);
            }

            var bodyBytes = Encoding.UTF8.GetBytes(body);
            var header = string.Format("HTTP/1.1 {0}\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: {1}\r\nConnection: close\r\n\r\n",
                status, bodyBytes.Length);
            var headerBytes = Encoding.ASCII.GetBytes(header);
            stream.Write(headerBytes, 0, headerBytes.Length);
            stream.Write(bodyBytes, 0, bodyBytes.Length);
            stream.Flush();
        }

        /// <summary>The node as its admin page describes it; an unset value is written as "-".</summary>
        private static string Describe(SimSystem system)
        {
            var text = new StringBuilder();
            text.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<results status=\"passed\">\n  <system-info>\n");
            Element(text, "cluster-name", system.ClusterName);
            Element(text, "model", system.Model);
            Element(text, "serial-number", system.SerialNumber);
            Element(text, "version", system.Version);
            Element(text, "nvram-id", system.SystemId);
            Element(text, "partner-name", system.PartnerName);
            Element(text, "partner-nvram-id", system.PartnerSystemId);
            text.Append("  </system-info>\n</results>\n");
            return text.ToString();
        }

        private static void Element(StringBuilder text, string name, string value)
        {
            text.AppendFormat("    <{0}>{1}</{0}>\n", name, string.IsNullOrEmpty(value) ? "-" : SecurityElement.Escape(value));
        }
    }
}
