using System.Collections.Generic;
using System.Linq;
using DataONTAP.SystemSetup.Model.Validation;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.Service.ClusterMode;
using DataONTAP.SystemSetup.Service.SevenMode;
using GaldaLor.Ontapi;

namespace DataONTAP.SystemSetup.Model
{
    /// <summary>
    /// The systems chosen on the discovery page (a 7-mode system or a cluster) and the input
    /// validators of the pages. The controllers are reached through the controller client.
    /// </summary>
    public class SystemSetupWizardModel : ISystemSetupWizardModel
    {
        private const string SevenModeUser = "root";

        private readonly IControllerService _controllerService;

        public SystemSetupWizardModel()
            : this(new ControllerServiceFactory())
        {
        }

        public SystemSetupWizardModel(IControllerService controllerService)
        {
            _controllerService = controllerService;
            SevenModeControllers = new SevenModeSystem();
            ClusterNodes = new ClusterContext();

            OntapPasswordValidator = new TextValidator(new NotEmptyRule());
            HostNameValidator = new TextValidator(new NotEmptyRule(), new WrongLettersRule("[^A-Za-z0-9-]"));
            DomainNameValidator = new TextValidator(new NotEmptyRule(), new WrongLettersRule("[^A-Za-z0-9.-]"));
            CifsDomainAdminValidator = new TextValidator(new NotEmptyRule());
            CifsDomainValidator = new TextValidator(new WrongLettersRule("[^A-Za-z0-9.-]"));
            CifsShareNameValidator = new TextValidator(new WrongLettersRule("[^A-Za-z0-9_.$-]"));
            NfsExportNameValidator = new TextValidator(new WrongLettersRule("[^A-Za-z0-9_]"));
            VolumeNameValidator = new TextValidator(new WrongLettersRule("[^A-Za-z0-9_]"));
            VolumeSizeValidator = new SpaceSizeValidator(20L.ToMB());
        }

        public SevenModeSystem SevenModeControllers { get; private set; }
        public ClusterContext ClusterNodes { get; private set; }

        public TextValidator OntapPasswordValidator { get; private set; }
        public TextValidator HostNameValidator { get; private set; }
        public TextValidator DomainNameValidator { get; private set; }
        public TextValidator CifsDomainAdminValidator { get; private set; }
        public TextValidator CifsDomainValidator { get; private set; }
        public TextValidator CifsShareNameValidator { get; private set; }
        public TextValidator NfsExportNameValidator { get; private set; }
        public TextValidator VolumeNameValidator { get; private set; }
        public SpaceSizeValidator VolumeSizeValidator { get; private set; }

        public bool NoPoolConfigured { get; set; }
        public bool SkipVserverConfiguration { get; set; }

        /// <summary>
        /// Logs on with the discovered password and reads where the controller sits: ChassisId is
        /// the same for both controllers of an HA pair, ChassisLocation is its slot. A cluster node
        /// also gets its name and its node vserver, the one its node management LIF is in, which
        /// before a cluster exists holds its cluster ports too. Throws the client's exception when
        /// the controller cannot be reached or the password is wrong.
        /// </summary>
        public void InitControllerInfo(ControllerInfo controller)
        {
            if (controller.IsClustered)
            {
                var service = ConnectCluster(controller, controller.Password);
                var node = service.System.GetNodeInfos().First(info => info.SystemSerialNumber == controller.SerialNumber);
                controller.ChassisId = GetChassisId(node.SystemId, node.PartnerSystemId);
                controller.ChassisLocation = node.ControllerAddress;
                controller.Name = node.SystemName;
                controller.NodeVserverName = service.Net.GetInterfaces()
                    .Where(lif => lif.Role == "node_mgmt" && lif.HomeNode == node.SystemName)
                    .Select(lif => lif.Vserver).FirstOrDefault();
                controller.NodeManagementLifVserver = controller.ClusterPortVserver = controller.NodeVserverName;
            }
            else
            {
                var service = _controllerService.Connect7MAsRoot(controller.Address, controller.Password);
                var info = service.System.GetSystemInfo();
                controller.ChassisId = GetChassisId(info.SystemId, info.PartnerSystemId);
                controller.ChassisLocation = info.ControllerAddress;
            }
        }

        /// <summary>
        /// The pair's system ids in order, so both partners give the same id; a controller
        /// without partner gives its own.
        /// </summary>
        private static string GetChassisId(string systemId, string partnerSystemId)
        {
            if (string.IsNullOrEmpty(partnerSystemId))
            {
                return systemId;
            }
            var ids = new List<string> { systemId, partnerSystemId };
            ids.Sort(System.StringComparer.Ordinal);
            return string.Join("-", ids.ToArray());
        }

        public bool IsHaPairConfig()
        {
            return SevenModeControllers.IsTwoNodeCluster;
        }

        /// <summary>
        /// Files the controller under the cluster or the 7-mode system, with a client for it. The
        /// client connects on its first call, so a controller whose password is not known yet
        /// can be added.
        /// </summary>
        public void AddController(ControllerInfo controllerInfo)
        {
            if (controllerInfo.IsClustered)
            {
                var node = new ClusterNodeContext
                               {
                                   Info = controllerInfo,
                                   Service = ConnectCluster(controllerInfo, controllerInfo.Password)
                               };
                ClusterNodes.Add(node);
                if (ClusterNodes.Service == null)
                {
                    ClusterNodes.Service = node.Service;
                    ClusterNodes.Address = controllerInfo.Address;
                }
            }
            else
            {
                SevenModeControllers.Add(new ControllerContext
                                             {
                                                 Info = controllerInfo,
                                                 Config = new ControllerConfigData(),
                                                 Service = new StorageController(controllerInfo.Address.ToString(), SevenModeUser,
                                                                                 controllerInfo.Password, ManagementProtocol.HTTPS)
                                             });
            }
        }

        /// <summary>
        /// True when every chosen controller accepts the password; false when one refuses it.
        /// </summary>
        public bool CheckPassword(string password)
        {
            try
            {
                foreach (var node in SevenModeControllers.Nodes)
                {
                    _controllerService.Connect7MAsRoot(node.Info.Address, password);
                }
                foreach (var node in ClusterNodes.Nodes)
                {
                    ConnectCluster(node.Info, password).System.GetNodeInfos();
                }
            }
            catch (NaAuthException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The chosen controllers are already set up: they are reached with their current
        /// password from now on.
        /// </summary>
        public void EnableReconfigurationUsingExistingPassword(string controllerPassword)
        {
            foreach (var node in SevenModeControllers.Nodes)
            {
                node.Info.Password = controllerPassword;
                node.Service.Credentials = new OntapiCredential(node.Service.UserName, controllerPassword);
            }
            foreach (var node in ClusterNodes.Nodes)
            {
                node.Info.Password = controllerPassword;
                node.Service.Credentials = new OntapiCredential(node.Service.UserName, controllerPassword);
            }
        }

        private IClusteredController ConnectCluster(ControllerInfo controller, string password)
        {
            return _controllerService.ConnectCluster(controller.Address,
                                                     new OntapiCredential(ClusteredController.ADMIN_USER, password));
        }
    }
}
