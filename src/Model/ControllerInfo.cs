using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using DataONTAP.PowerShell.SDK.Cmdlets.Discovery;
using DataONTAP.SystemSetup.Service;

namespace DataONTAP.SystemSetup.Model
{
    /// <summary>
    /// A discovered controller (a 7-mode system or a cluster node) as it told about itself, and
    /// what was learned from it later.
    /// </summary>
    public class ControllerInfo
    {
        /// <summary>
        /// The models System Setup sets up, as patterns on the model name.
        /// </summary>
        public static readonly IList<Regex> SupportedModels = new List<Regex>
            {
                new Regex("^FAS22"),
                new Regex("^FAS25"),
                new Regex("^N3"),
                new Regex("^SIMBOX"),
            };

        private static readonly Regex EntryLevelModel = new Regex("^(FAS2|N3)");
        private static readonly Regex SimulatorModel = new Regex("^SIMBOX");

        public ControllerInfo()
        {
        }

        /// <summary>
        /// From the answer to SNMP discovery. A controller without a name is factory fresh and
        /// still has the empty factory password.
        /// </summary>
        public ControllerInfo(Controller controller)
        {
            Address = controller.Address;
            Name = controller.Name;
            ClusterName = controller.ClusterName;
            Model = controller.Model;
            SerialNumber = controller.SerialNumber;
            SystemID = controller.SystemId;
            PartnerName = controller.PartnerName;
            PartnerSystemId = controller.PartnerSystemId;
            Version = string.IsNullOrEmpty(controller.Version) ? null : new GaldalorVersion(controller.Version);
            IsClustered = controller.IsClustered;
            IsFactoryFresh = string.IsNullOrEmpty(controller.Name);
            Password = "";
        }

        public IPAddress Address { get; set; }
        public string Name { get; set; }
        public string ClusterName { get; set; }
        public string SerialNumber { get; set; }
        public string SystemID { get; set; }
        public string PartnerSystemId { get; set; }
        public string PartnerName { get; set; }
        /// <summary>
        /// Shared by both controllers of one chassis; null until InitControllerInfo read it.
        /// </summary>
        public string ChassisId { get; set; }
        /// <summary>
        /// Which slot of the chassis the controller is in; the nodes are sorted on it.
        /// </summary>
        public string ChassisLocation { get; set; }
        public string Model { get; set; }
        public GaldalorVersion Version { get; set; }

        public bool IsClustered { get; set; }

        public bool IsClusterMode
        {
            get { return IsClustered; }
            set { IsClustered = value; }
        }

        public bool IsFactoryFresh { get; set; }

        public bool IsSupportedModel
        {
            get { return Model != null && SupportedModels.Any(pattern => pattern.IsMatch(Model)); }
        }

        /// <summary>
        /// The password the controller is reached with.
        /// </summary>
        public string Password { get; set; }

        public IList<SimpleInterface> Interfaces { get; set; }
        public DiskCounts DiskCounts { get; set; }
        public string TimeZone { get; set; }
        public DateTime RebootTimeStamp { get; set; }

        public bool CifsVolumeCreated { get; set; }
        public bool NfsVolumeCreated { get; set; }
        public bool IscsiVolumeCreated { get; set; }

        public string NodeVserverName { get; set; }
        public string NodeManagementLifVserver { get; set; }
        public string ClusterPortVserver { get; set; }
        public string PreferredManagementPort { get; set; }
        public bool LifForceSubnetAssociation { get; set; }
        /// <summary>
        /// The largest aggregate the disk layout plans for. Nothing asks the controller for it, so
        /// it starts at the program's largest aggregate capacity; at zero no layout could be planned.
        /// </summary>
        public ulong MaximumAggregateSize { get; set; } = Helpers.MaxAggrCapacity;
        /// <summary>
        /// The largest flash pool the node takes. Nothing asks the controller for it either, so it
        /// starts at the flash pool limit the disk layout plans for.
        /// </summary>
        public long MaxFlashPoolCapacity { get; set; } = Service.ClusterMode.ClusterDiskCounts.DefaultMaxFlashPoolCapacity;

        internal static bool IsEntryLevel(string model)
        {
            return model != null && EntryLevelModel.IsMatch(model);
        }

        internal static bool IsSimulator(string model)
        {
            return model != null && SimulatorModel.IsMatch(model);
        }

        public override string ToString()
        {
            return string.Format("{0} {1} ({2})", Model, SerialNumber, Address);
        }

        public string ToDetailString()
        {
            var text = new StringBuilder();
            text.AppendFormat("Address: {0}\r\n", Address);
            text.AppendFormat("Name: {0}\r\n", Name);
            text.AppendFormat("Cluster name: {0}\r\n", ClusterName);
            text.AppendFormat("Model: {0}\r\n", Model);
            text.AppendFormat("Serial number: {0}\r\n", SerialNumber);
            text.AppendFormat("System id: {0}\r\n", SystemID);
            text.AppendFormat("Partner name: {0}\r\n", PartnerName);
            text.AppendFormat("Partner system id: {0}\r\n", PartnerSystemId);
            text.AppendFormat("Version: {0}\r\n", Version);
            text.AppendFormat("Clustered: {0}\r\n", IsClustered);
            text.AppendFormat("Factory fresh: {0}", IsFactoryFresh);
            return text.ToString();
        }
    }
}
