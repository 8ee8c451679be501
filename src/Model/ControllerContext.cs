/*
 * Holds one controller's setup state: its service handle, chosen configuration and flags for which
 * protocols and storage were set up. From Config and Info it derives the space still needed for
 * new volumes and a display name.
 */
using System;
using DataONTAP.SystemSetup.Service.SevenMode;

namespace DataONTAP.SystemSetup.Model {
    public class ControllerContext : ControllerContextBase {

        public IStorageController Service { get; set; }
        public ControllerConfigData Config { get; set; }

        public bool CifsBeenConfigured { get; set; }
        public bool NfsBeenConfigured { get; set; }
        public bool IscsiBeenConfigured { get; set; }
        public bool StorageBeenConfigured { get; set; }


        /// <summary>
        /// Counts a volume only if it is configured and not yet created. For example, NFS 10, CIFS
        /// 20 already created and iSCSI 5 give 15.
        /// </summary>
        public long GetSpaceRequiredForNewVolumes() {
            var nfsSpace = (Config.HasNfsVolume && !Info.NfsVolumeCreated) ? Config.NfsExportSize : 0;
            var cifsSpace = (Config.HasCifsVolume && !Info.CifsVolumeCreated) ? Config.CifsShareSize : 0;
            var iscsiSpace = (Config.HasIscsiVolume && !Info.IscsiVolumeCreated) ? Config.IscsiVolumeSize : 0;
            var total = nfsSpace + cifsSpace + iscsiSpace;

            return total;
        }


        public override string Name {
            get {
                // Falls back to ToString when there is no config or its system name is null or
                // empty.
                if (Config == null || String.IsNullOrEmpty(Config.SystemName)) {
                    return ToString();
                }
                return Config.SystemName;
            }
        }

        public override string SystemId {
            get { return (Info == null) ? null : Info.SystemID; }
        }

    }

}
