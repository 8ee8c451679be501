/*
 * Performs volume operations on a clustered controller. GetVolumes pulls every volume through the
 * controller's Iterator. Rename, create, export policy change and export policy lookup each send
 * one request scoped to a named vserver through InvokeOnVServer. The modify and lookup requests
 * use an iterator-style form in which Query holds a VolumeAttributes template matched on volume
 * name.
 */
using System.Collections.Generic;
using System.Linq;
using DataONTAP.C.Types.Volume;
using GaldaLor.Ontapi.Filer.C.Volume820;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public class VolumeApi : IVolumeApi
    {
        public const string NtfsSecurity = "ntfs";
        public const string UnixSecurity = "unix";
        public const string MixedSecurity = "mixed";
        private readonly IClusteredController _controller;

        public VolumeApi(IClusteredController controller)
        {
            _controller = controller;
        }

        public IList<VolumeInfo> GetVolumes()
        {
            return _controller.Iterator.GetItems<VolumeGetIter, VolumeInfo, VolumeGetIterResult>();
        }

        /// <summary>
        /// Returns the job id from the rename response, or 0 when the response carries none.
        /// </summary>
        public decimal RenameVolume(string vserver, string oldName, string newName)
        {
            var request = new VolumeRenameAsync {VolumeName = oldName, NewVolumeName = newName};
            var result = _controller.InvokeOnVServer<VolumeRenameAsyncResult>(vserver, request);

            return result.ResultJobid.GetValueOrDefault();
        }

        public void CreateVolume(string vserver, string volumeName, string aggregate, long sizeBytes,
                                 string junctionPath, string securityStyle, string comment)
        {
            // sizeBytes is sent as its digit string, so 1073741824 becomes "1073741824".
            // junctionPath and securityStyle are passed through unchanged.
            var request = new VolumeCreate
                          {
                              Volume = volumeName,
                              ContainingAggrName = aggregate,
                              Size = sizeBytes.ToString(),
                              JunctionPath = junctionPath,
                              VolumeSecurityStyle = securityStyle,
                              VolumeComment = comment
                          };

            _controller.InvokeOnVServer<VolumeCreateResult>(vserver, request);
        }

        public void ModifyVolumePolicy(string vserver, string volumeName, string policyName)
        {
            // Query picks the volumes whose name equals volumeName, and Attributes carries the
            // values to apply, here only the export policy name.
            var request = new VolumeModifyIter
                          {
                              Query = new[] {new VolumeAttributes {Name = volumeName}},
                              Attributes = new[]
                                           {
                                               new VolumeAttributes
                                               {
                                                   Name = volumeName,
                                                   VolumeExportAttributes = new VolumeExportAttributes {Policy = policyName}
                                               }
                                           }
                          };
            _controller.InvokeOnVServer<VolumeModifyIterResult>(vserver, request);
        }

        public bool VolumeExportPolicyExists(string vserver, string volumeName, string policyName)
        {
            // DesiredAttributes with an empty VolumeExportAttributes asks only for the export
            // attributes of each matched volume.
            var request = new VolumeGetIter
                          {
                              Query = new[] {new VolumeAttributes {Name = volumeName}},
                              DesiredAttributes = new[]
                                                  {new VolumeAttributes {VolumeExportAttributes = new VolumeExportAttributes()}}
                          };

            var result = _controller.InvokeOnVServer<VolumeGetIterResult>(vserver, request);
            // True when any returned volume has exactly policyName as its policy, compared with
            // case-sensitive ordinal equality. No matching volume gives false.
            return result.AttributesList.Any(attr => attr.VolumeExportAttributes.Policy==policyName);
        }
    }
}
