/*
 * Runs consistency checks on discovered controllers: partners, switches, HA and cluster ports, and
 * cluster interfaces. Checks run per node or for a whole context, and the Model property points
 * back to the discovery model that exposes this validator.
 */
using DataONTAP.SystemSetup.Model;

namespace DataONTAP.SystemSetup.UI
{
    public interface IControllerDiscoveryValidator
    {
        void CheckPartners(IStorageSystemContext context);
        void CheckSwitches(ClusterContext context);
        void CheckHaClusterPorts(ClusterContext context);
        void CheckNode(ControllerContextBase nodeContext);
        void CheckContext(IStorageSystemContext context);
        bool CheckPartner(ControllerContextBase node);
        void CheckClusterInterfaces(ClusterNodeContext node);
        void CheckClusterPorts(ClusterNodeContext node);
        IControllerDiscoveryModel Model { get; set; }
    }
}
