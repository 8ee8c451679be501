/*
 * Defines the storage system being set up: its controller nodes, availability units, flags for
 * cluster shape and platform, AutoSupport and EMS state, and validation results. It also defines a
 * flags enum that classifies what a subnet is used for.
 */
using System;
using System.Collections.Generic;
using DataONTAP.SystemSetup.Tasks;
using DataONTAP.SystemSetup.Service.ClusterMode;
using DataONTAP.SystemSetup.Service;

namespace DataONTAP.SystemSetup.Model
{
    public interface IStorageSystemContext
    {
        IList<ControllerContextBase> Nodes { get; }
        IList<AvailabilityUnit> AvailabilityUnits { get; }
        void Add(ControllerContextBase node);
        bool IsTwoNodeCluster { get; }
        bool IsPairedCluster { get; }
        bool HasNodes { get; }
        bool SupportSiteIsAccessible { get; set; }
        bool AutoSupportIsEnabled { get; set; }
        bool AutoSupportValidated { get; set; }
        AutoSupportTestState AutoSupportTestState { get; set; }
        string AutoSupportSubject { get; set; }
        bool EmsIsEnabled { get; set; }
        int LastExecutedTaskId { get; set; }
        int NodesNumber { get; }
        GaldalorVersion OntapVersion { get; }
        bool IsEntryLevelModel { get; }
        bool IsSimbox { get; }

        void Clear();
        string GetNodeNameBySystemId(string systemId);
        bool OwnsController(ControllerContextBase controller);
        ValidationTaskResult ConsolidateValidationResult();
        ValidationTaskResult ValidationErrors { get; set; }
    }

    /// <summary>
    /// Each value is a distinct bit so values can be OR-combined: None is 0, Management takes the
    /// implicit value 1, FileAccessOrSvmManagement is 1 &lt;&lt; 1 = 2, and IscsiAccess shifts that
    /// once more to 4. For example, Management | IscsiAccess is 5.
    /// </summary>
    [Flags]
    public enum SubnetType
    {
        /// <summary>
        /// None is zero, so HasFlag(SubnetType.None) is true for every value; test for "no use" by
        /// comparing with None instead.
        /// </summary>
        None,

        Management,


        /// <summary>
        /// SVM management and file access
        /// </summary>
        [System.ComponentModel.Description("SVM management and file access")]
        FileAccessOrSvmManagement = 1 << 1,


        /// <summary>
        /// iSCSI access
        /// </summary>
        [System.ComponentModel.Description("iSCSI access")]
        IscsiAccess = FileAccessOrSvmManagement << 1
    }
}
