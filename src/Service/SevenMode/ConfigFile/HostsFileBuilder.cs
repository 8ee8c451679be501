/*
 * Turns the host name, optional DNS domain and ports in Interfaces into hosts-file text when
 * ToFile is called, and returns it with its file name as an EtcFile.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DataONTAP.SystemSetup.Service.SevenMode.ConfigFile
{
    /// <summary>
    /// Builds /etc/hosts: the loopback name and, for each port, its address with the host name and
    /// the "host-port" name.
    /// </summary>
    public class HostsFileBuilder
    {
        private const string FILE_NAME = "hosts";

        public HostsFileBuilder()
        {
            // With no ports added, the file holds only the loopback line.
            Interfaces = new List<InterfaceEntry>();
        }

        public string HostName { get; set; }
        public string DnsDomainName { get; set; }
        public IList<InterfaceEntry> Interfaces { get; private set; }

        public EtcFile ToFile()
        {
            return new DefaultEtcFile(FILE_NAME, GenerateFileData());
        }

        private String GenerateFileData()
        {
            var sb = new StringBuilder();
            sb.Append("127.0.0.1 localhost localhost-stack\n");
            foreach (var iface in Interfaces)
            {
                sb.AppendFormat("{0} {1}", iface.Address, HostName);
                if (!string.IsNullOrEmpty(DnsDomainName))
                {
                    sb.AppendFormat(" {0}.{1}", HostName, DnsDomainName);
                }
                sb.AppendFormat(" {0}-{1}\n", HostName, iface.Name);
            }
            return sb.ToString();
        }
    }
}
