/*
 * Builds resolv.conf with one "nameserver" line per DnsServers entry, in array order, each line
 * ending in "\n".
 */
using System;
using System.Text;
using System.Net;

namespace DataONTAP.SystemSetup.Service.SevenMode.ConfigFile
{
    public class ResolvConfFileBuilder
    {   
        private const string FILE_NAME = "resolv.conf";

        public IPAddress[] DnsServers { get; set; }

        public EtcFile ToFile() {
            return new DefaultEtcFile(FILE_NAME, GenerateFileData());
        }

        private String GenerateFileData() {
            var sb = new StringBuilder();
            // DnsServers must be assigned before ToFile is called; an empty array yields an empty
            // file.
            foreach(var dns in this.DnsServers) {
                sb.AppendFormat("nameserver {0}\n", dns);
            }
            return sb.ToString();
        }
    }
}
