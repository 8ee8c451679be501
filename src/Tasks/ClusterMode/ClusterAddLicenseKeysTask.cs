/*
 * Installs protocol license keys that the cluster does not already have. Run reads the installed
 * license packages and picks a protocol-to-key table: the demo table on a Simbox, otherwise the
 * entry-level table on entry-level models, otherwise the empty table. It then sends keys only for
 * protocols missing from the installed set. Errors returned by the add call are logged as
 * warnings, and the task still reports success.
 */
using System.Collections.Generic;
using System.Linq;
using GaldaLor.Ontapi;
using DataONTAP.C.Types.LicenseV2;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using log4net;
using System.Reflection;
using System.Threading.Tasks;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    /// <summary>
    /// Task to install CIFS, FCP, ISCSI and NFS protocol keys. In version ONTAP 8.0.1
    /// no additional licensing is required so silently fails 
    /// </summary>
    [Task.Id(typeof (ClusterStoragePoolConfigurationPageView), typeof (ClusterAddLicenseKeysTask))]
    public class ClusterAddLicenseKeysTask : Task, ITask<ClusterContext>

    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public const string DemoCifsKey = "DEMO_CIFS_LICENSE_KEY";
        public const string DemoFcpKey = "DEMO_FCP_LICENSE_KEY";
        public const string DemoIscsiKey = "DEMO_ISCSI_LICENSE_KEY";
        public const string DemoNfsKey = "DEMO_NFS_LICENSE_KEY";

        public const string VespaCifsKey = "ENTRY_LEVEL_CIFS_LICENSE_KEY";
        public const string VespaFcpKey = "ENTRY_LEVEL_FCP_LICENSE_KEY";
        public const string VespaIscsiKey = "ENTRY_LEVEL_ISCSI_LICENSE_KEY";
        public const string VespaNfsKey = "ENTRY_LEVEL_NFS_LICENSE_KEY";


        /// <summary>
        /// Keys are lowercase protocol names that Run compares with each installed package's
        /// ToString text. The default string comparison is case-sensitive, so a package whose text
        /// differs only in case counts as missing.
        /// </summary>
        public static Dictionary<string, string> DemoKeyLookup = new Dictionary<string, string>
        {
            {"cifs", DemoCifsKey},
            {"fcp", DemoFcpKey},
            {"iscsi", DemoIscsiKey},
            {"nfs", DemoNfsKey},
        };

        public static Dictionary<string, string> EntryLevelKeyLookup = new Dictionary<string, string>
        {
            {"cifs", VespaCifsKey},
            {"fcp", VespaFcpKey},
            {"iscsi", VespaIscsiKey},
            {"nfs", VespaNfsKey}
        };

        /// <summary>
        /// This table is empty, so on systems that are neither Simbox nor entry-level nothing is
        /// left to add, and Run returns success before calling AddLicense.
        /// </summary>
        public static Dictionary<string, string> OtherKeyLookup = new Dictionary<string, string>
        {
        };

        public string Description
        {
            get { return ResourceStrings.ClusterAddLicenseKeysTask_Description(); }
        }

        public TaskResult Run(ClusterContext context)
        {
            _log.DebugFormat("Looking up licensed features");
            LicenseV2Info[] licenses = context.Service.License.GetLicenses();
            string[] packages = licenses.Select(l => l.Package.ToString()).ToArray();

            string license = string.Join(",", packages);
            _log.InfoFormat("Cluster licenses already installed: {0}", license);

	        // Simbox takes precedence, so a context that is both Simbox and entry-level uses the
	        // demo keys.
	        var keyLookup = context.IsSimbox ? DemoKeyLookup : context.IsEntryLevelModel ? EntryLevelKeyLookup : OtherKeyLookup;
			// Example: on a Simbox with nfs and cifs installed, this yields fcp and iscsi.
			string[] addLicense = keyLookup.Keys.Except(packages).ToArray();

            if (!addLicense.Any())
            {
                _log.InfoFormat("There are no licenses to add");
                return TaskResult.Success();
            }

            string protocolList = string.Join(",", addLicense);
            _log.InfoFormat("Adding protocol licenses: {0}", protocolList);

			// Maps each missing protocol back to its key string. In the fcp/iscsi example, this
			// sends DEMO_FCP_LICENSE_KEY and DEMO_ISCSI_LICENSE_KEY together in one call.
			string[] keys = addLicense.Select(package => keyLookup[package]).ToArray();
			var result = context.Service.License.AddLicense(keys);

			// A null or empty result means no errors were reported; any entries are only logged.
			if (result != null && result.Any())
			{
				foreach(var r in result)
				{
					_log.WarnFormat("Error applying license: {0}", r.Description);
				}
			}

            return TaskResult.Success();
        }
        #region Task<ClusterContext> Members

        public event StatusUpdateHandler StatusUpdated = delegate { };

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            return TaskEstimate.FromSeconds(1);
        }
        #endregion
    }
}
