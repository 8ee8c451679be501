/*
 * Builds one /etc file per controller from its ControllerConfigData and writes it through the
 * controller's config-file service. Each subclass supplies CreateFile: the rc file from host name,
 * gateway, DNS domain and interfaces; the hosts file from host name, domain and interfaces; and
 * resolv.conf from the DNS servers. Run logs the outcome and returns either success or a failure
 * naming the file and the controller. The rc and hosts files take their interface entries from the
 * same GetInterfaces list, so both describe the same ports and addresses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service.SevenMode.ConfigFile;
using DataONTAP.SystemSetup.UI;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.SevenMode
{
    /// <summary>
    /// Writes one file under /etc on each controller from the network page's settings.
    /// </summary>
    public abstract class WriteEtcFileTask : NodeTask<SevenModeSystem, ControllerContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected abstract EtcFile CreateFile(ControllerContext node);

        public override TaskResult Run(ControllerContext node)
        {
            // CreateFile is called outside the try, so an exception while building the file leaves
            // Run and is recorded by the TaskRunner as a thrown exception rather than as this
            // failure result.
            var file = CreateFile(node);
            try
            {
                node.Service.ConfigFile.WriteEtcFile(file);
                _log.InfoFormat("Wrote /etc/{0} on controller {1}", file.GetName(), node);
                return TaskResult.Success();
            }
            catch (Exception e)
            {
                _log.ErrorFormat("Unable to write /etc/{0} on controller {1}: {2}", file.GetName(), node, e);
                // A failed result makes the TaskRunner stop before any later task on the page.
                return TaskResult.Fail(ResourceStrings.WriteEtcFileTask_UnableToWriteFile(file.GetName(), node.Name));
            }
        }

        public override TaskEstimate GetTaskEstimatePerNode(ControllerContext node)
        {
            return TaskEstimate.FromSeconds(0.5);
        }

        /// <summary>
        /// The configured ports with their addresses, masks and the partner's address on the same port.
        /// </summary>
        protected static IEnumerable<InterfaceEntry> GetInterfaces(ControllerConfigData config)
        {
            // Ports whose data address is null are skipped. The sequence is lazy, so it reads the
            // config again each time it is enumerated.
            foreach (var data in config.DataAddress.Where(d => d.Value != null))
            {
                IPAddress netmask;
                IPAddress partner;
                // TryGetValue leaves the out value null when the key is missing. For example, a
                // port with an address but no subnet or partner entry yields an entry with a null
                // Netmask and a null PartnerAddress, and no error is raised.
                config.DataSubnet.TryGetValue(data.Key, out netmask);
                config.PartnerDataAddress.TryGetValue(data.Key, out partner);
                yield return new InterfaceEntry { Name = data.Key, Address = data.Value, Netmask = netmask, PartnerAddress = partner };
            }
        }
    }

    [Task.Id(typeof(NetworkConfigurationWizardPage), typeof(WriteRcFileTask))]
    public class WriteRcFileTask : WriteEtcFileTask
    {
        public override string Description
        {
            get { return ResourceStrings.WriteRcFileTask_Description(); }
        }

        protected override EtcFile CreateFile(ControllerContext node)
        {
            var config = node.Config;
            // The gateway falls back to the management gateway only when the data gateway is null.
            // DNS is enabled when at least one server entry is non-null, so a list of two blanks
            // turns it off.
            var builder = new RcFileBuilder
                          {
                              HostName = config.SystemName,
                              DefaultGateway = config.DataDefaultGateway ?? config.MgmtDefaultGateway,
                              DnsDomainName = config.DnsDomainName,
                              DnsEnabled = config.DnsServers.Any(dns => dns != null)
                          };
            foreach (var iface in GetInterfaces(config))
            {
                builder.Interfaces.Add(iface);
            }
            return builder.ToFile();
        }
    }

    [Task.Id(typeof(NetworkConfigurationWizardPage), typeof(WriteHostsFileTask))]
    public class WriteHostsFileTask : WriteEtcFileTask
    {
        public override string Description
        {
            get { return ResourceStrings.WriteHostsFileTask_Description(); }
        }

        protected override EtcFile CreateFile(ControllerContext node)
        {
            // The hosts file uses the same host name and domain as the rc file, so both files
            // agree on the name they give the controller.
            var builder = new HostsFileBuilder { HostName = node.Config.SystemName, DnsDomainName = node.Config.DnsDomainName };
            foreach (var iface in GetInterfaces(node.Config))
            {
                builder.Interfaces.Add(iface);
            }
            return builder.ToFile();
        }
    }

    [Task.Id(typeof(NetworkConfigurationWizardPage), typeof(WriteResolvConfTask))]
    public class WriteResolvConfTask : WriteEtcFileTask
    {
        public override string Description
        {
            get { return ResourceStrings.WriteResolvConfTask_Description(); }
        }

        /// <summary>
        /// When every server is blank the builder gets an empty array, which matches DnsEnabled
        /// being false in the rc file.
        /// </summary>
        protected override EtcFile CreateFile(ControllerContext node)
        {
            // The secondary server may be left blank on the page.
            return new ResolvConfFileBuilder { DnsServers = node.Config.DnsServers.Where(dns => dns != null).ToArray() }.ToFile();
        }
    }
}
