/*
 * Builds disk layouts for each availability unit from a provisioning option, and words a
 * description of that option. A unit not marked as two-node adds one layout for its primary node.
 * A two-node unit adds a set of layouts covering its primary and secondary nodes. Only two-node
 * units produce active-passive layouts. Both methods are virtual, so subclasses can replace them.
 */
using System.Collections.Generic;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service.ClusterMode;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    public abstract class DiskProvisioningTaskBase : Task
    {
        public virtual List<IClusterDiskLayout> GetDiskLayouts(ClusterContext context, ClusterConfig.StorageProvisioningOptions poolOption)
        {
            var layoutList = new List<IClusterDiskLayout>();
            foreach (var unit in context.AvailabilityUnits)
            {
                // Order matters: the non-two-node cases are tested first, so the later Full and
                // Minimum branches see only two-node units and can safely read SecondaryNode. A
                // unit not marked two-node with ActivePassive matches no branch and adds nothing.
                if (!unit.IsTwoNodeCluster && poolOption == ClusterConfig.StorageProvisioningOptions.Minimum)
                {
                    layoutList.Add(unit.DiskCounts.CreateMinimumLayout(unit.PrimaryNode.Name));
                }
                else if (!unit.IsTwoNodeCluster && poolOption == ClusterConfig.StorageProvisioningOptions.Full)
                {
                    layoutList.Add(unit.DiskCounts.CreateFullLayout(unit.PrimaryNode.Name));
                }
                else if (unit.IsTwoNodeCluster && poolOption == ClusterConfig.StorageProvisioningOptions.ActivePassive)
                {
                    // ActivePassive only has a two-node form, so only a two-node unit with this
                    // option reaches here and uses SecondaryNode.
                    layoutList.AddRange(unit.DiskCounts.CreateActivePassiveLayout(unit.PrimaryNode.Name, unit.SecondaryNode.Name));
                }
                else if (poolOption == ClusterConfig.StorageProvisioningOptions.Full)
                {
                    layoutList.AddRange(unit.DiskCounts.CreateFullLayout(unit.PrimaryNode.Name, unit.SecondaryNode.Name));
                }
                else if (poolOption == ClusterConfig.StorageProvisioningOptions.Minimum)
                {
                    layoutList.AddRange(unit.DiskCounts.CreateMinimumLayout(unit.PrimaryNode.Name, unit.SecondaryNode.Name));
                }
            }
            return layoutList;
        }

        public virtual string GetDiskOptionDescription(ClusterContext context, ClusterConfig.StorageProvisioningOptions option)
        {
            var type = "multi-node";
            // Worked examples: one unit with one node and Minimum gives "minimum standalone"; one
            // unit with two nodes and Full gives "full active-active"; one unit with ActivePassive
            // returns "active-passive" at once. With several units or none, the type stays
            // "multi-node", so ActivePassive then yields plain "multi-node".
            if (context.AvailabilityUnits.Count == 1)
            {
                type = context.AvailabilityUnits[0].Nodes.Count == 1 ? "standalone" : "active-active";
                if (option == ClusterConfig.StorageProvisioningOptions.ActivePassive)
                    return "active-passive";
            }
            var poolType = option == ClusterConfig.StorageProvisioningOptions.Minimum ? "minimum " :
                           option == ClusterConfig.StorageProvisioningOptions.Full ? "full " : "";
            return poolType + type;
        }
    }
}
