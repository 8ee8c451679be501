/*
 * Declares cluster volume calls: list volumes, check or change a volume's export policy, rename a
 * volume and get back a decimal, and create a volume with an aggregate, a size in bytes, a
 * junction path and a security style.
 */
using System.Collections.Generic;
using DataONTAP.C.Types.Volume;

// ReSharper disable once CheckNamespace
namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public interface IVolumeApi
    {
        IList<VolumeInfo> GetVolumes();
        bool VolumeExportPolicyExists(string vserver, string volumeName, string policyName);
        decimal RenameVolume(string vserver, string oldName, string newName);
        void CreateVolume(string vserver, string volumeName, string aggregate, long sizeBytes, string junctionPath,
            string securityStyle, string comment);

        void ModifyVolumePolicy(string vserver, string volumeName, string policyNamde);
    }
}
