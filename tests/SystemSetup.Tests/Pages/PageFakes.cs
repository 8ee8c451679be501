/*
 * Provides in-memory versions of the network and storage page interfaces, a timer that counts its
 * calls, a presenter subclass that keeps WasActivated itself, and builders for 7-mode controller
 * contexts, ports and disk counts. Presenters under test write to and read from the views' plain
 * properties. The Run methods never run the task runner. They keep the title and state object they
 * were given and return RunResult, so a test can check what would have run and choose whether it
 * succeeds. RecordingTimer keeps the last callback so a test can invoke it by hand instead of
 * waiting for a period.
 */
using System;
using System.Collections.Generic;
using System.Net;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.Tasks;
using DataONTAP.SystemSetup.UI;

namespace DataONTAP.SystemSetup.Tests.Pages
{
    /// <summary>
    /// The WinForms pages derive from WizardPage, whose IWizardPage members carry WPF's
    /// Visibility; that type does not load under Mono. The presenters are therefore tested with
    /// these stand-ins of their page interfaces; Run records the flow the page would run.
    /// </summary>
    internal class RecordingNetworkView : INetworkConfigurationView
    {
        /// <summary>
        /// Both lists are created once and returned on every read, so anything a presenter adds
        /// through System1NetworkInterfaces or System2NetworkInterfaces stays visible to the test.
        /// </summary>
        private readonly NetworkInterfaceViewList _system1Interfaces = new NetworkInterfaceViewList();
        private readonly NetworkInterfaceViewList _system2Interfaces = new NetworkInterfaceViewList();

        public string System1Name { get; set; }
        public string System2Name { get; set; }
        public string System1SerialNumber { get; set; }
        public string System2SerialNumber { get; set; }
        public string DomainName { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
        public IPAddress System1DataAddress { get; set; }
        public IPAddress System2DataAddress { get; set; }
        public IPAddress DataSubnetMask { get; set; }
        public IPAddress DataDefaultGateway { get; set; }
        public IPAddress PrimaryDns { get; set; }
        public IPAddress SecondaryDns { get; set; }
        public SimpleInterface System1SelectedInterface { get; set; }
        public SimpleInterface System2SelectedInterface { get; set; }
        public string System1Fqdn { get; set; }
        public string System2Fqdn { get; set; }
        /// <summary>
        /// Null until ShowOrHideHaPairControls is called, which lets a test tell "never called"
        /// apart from "hidden".
        /// </summary>
        public bool? HaPairControlsShown { get; private set; }

        public INetworkInterfaceViewList System1NetworkInterfaces
        {
            get { return _system1Interfaces; }
        }

        public INetworkInterfaceViewList System2NetworkInterfaces
        {
            get { return _system2Interfaces; }
        }

        public void ShowOrHideHaPairControls(bool isHaConfig)
        {
            HaPairControlsShown = isHaConfig;
        }

        /// <summary>
        /// RunResult defaults to true, so Run reports success unless a test sets it to false;
        /// RunTitle and RunContext keep only the most recent call's values.
        /// </summary>
        public bool RunResult = true;
        public string RunTitle;
        public object RunContext;

        public bool Run<T>(TaskRunner<T> taskRunner, T system, string title) where T : ITaskState
        {
            // The task runner argument is ignored: no task runs, and only the title and state
            // object are kept for assertions.
            RunTitle = title;
            RunContext = system;
            return RunResult;
        }
    }

    internal class RecordingStorageView : IStorageConfigurationWizardPage
    {
        public string CifsShareName { get; set; }
        public string CifsDomain { get; set; }
        public string CifsDomainAdminName { get; set; }
        public string CifsDomainAdminPassword { get; set; }
        public bool CifsChecked { get; set; }
        public bool CifsEnabled { get; set; }
        public long CifsShareSize { get; set; }
        public bool NfsChecked { get; set; }
        public bool NfsEnabled { get; set; }
        public string NfsExportName { get; set; }
        public long NfsExportSize { get; set; }
        public bool IscsiChecked { get; set; }
        public bool IscsiEnabled { get; set; }
        public string IscsiVolumeName { get; set; }
        public long IscsiVolumeSize { get; set; }
        /// <summary>
        /// The setter drops the value: a presenter may assign it, but nothing is stored and it
        /// cannot be read back.
        /// </summary>
        public bool NfsExportEnabled { set { } }
        public string ProvisioningMessageFormat { get; set; }
        public StorageProvisioningOptions StorageProvisioningOption { get; set; }
        public bool AllowTwoNodeConfiguration { get; set; }
        public bool StorageProvisioningOptionEnabled { get; set; }
        public string Controller1Name { get; set; }
        public string Controller2Name { get; set; }
        public int Controller1ParityDiskCount { get; set; }
        public int Controller1DataDiskCount { get; set; }
        public int Controller1SpareDiskCount { get; set; }
        public int Controller2ParityDiskCount { get; set; }
        public int Controller2DataDiskCount { get; set; }
        public int Controller2SpareDiskCount { get; set; }
        public int AvailableSpareCount { get; set; }
        public string SpareDiskSizeFormatted { get; set; }
        public bool AllowTwoPoolsOption { get; set; }
        public bool AllowOnePoolOption { get; set; }

        /// <summary>
        /// The last reason the page was given for refusing storage configuration; null while it
        /// is allowed.
        /// </summary>
        public string DisallowedReason;

        /// <summary>
        /// After this call IsStorageConfigurationEnabled returns false, because the option has
        /// become None.
        /// </summary>
        public void DisallowStorageConfiguration(string reason)
        {
            // As on the page: None is chosen and the pool options are switched off.
            StorageProvisioningOption = StorageProvisioningOptions.None;
            AllowTwoPoolsOption = false;
            AllowOnePoolOption = false;
            DisallowedReason = reason;
        }

        /// <summary>
        /// Unlike DisallowStorageConfiguration, this leaves StorageProvisioningOption as it was, so
        /// any earlier option stays until the presenter or a test sets a new one.
        /// </summary>
        public void AllowStorageConfiguration()
        {
            AllowTwoPoolsOption = true;
            AllowOnePoolOption = true;
            DisallowedReason = null;
        }

        public bool IsStorageConfigurationEnabled()
        {
            // Any option other than None counts as enabled; for example, OnePool or TwoPools both
            // give true.
            return StorageProvisioningOption != StorageProvisioningOptions.None;
        }

        public bool RunResult = true;
        public string RunTitle;
        public object RunContext;

        /// <summary>
        /// Works like RecordingNetworkView.Run: it keeps the title and state, ignores the runner
        /// and returns RunResult.
        /// </summary>
        public bool Run<T>(TaskRunner<T> taskRunner, T system, string title) where T : ITaskState
        {
            RunTitle = title;
            RunContext = system;
            return RunResult;
        }
    }

    /// <summary>
    /// StorageConfigurationPresenter reads WasActivated from its WizardPage, which cannot load here;
    /// the property is virtual, so the test keeps it itself.
    /// </summary>
    internal class TestStorageConfigurationPresenter : StorageConfigurationPresenter
    {
        public TestStorageConfigurationPresenter(ISystemSetupWizardModel wizardModel, IStorageConfigurationWizardPage view)
            : base(wizardModel, view)
        {
        }

        /// <summary>
        /// Plain auto-property over the base's virtual one: it starts false and holds whatever the
        /// test or the presenter assigns.
        /// </summary>
        public override bool WasActivated { get; set; }
    }

    internal class RecordingTimer : ITimer
    {
        /// <summary>
        /// Starts and Stops count calls. Callback keeps only the latest Start's callback, and the
        /// period is dropped, so nothing fires until a test invokes Callback.
        /// </summary>
        public int Starts;
        public int Stops;
        public Action Callback;

        public void Start(Action callback, TimeSpan period)
        {
            Starts++;
            Callback = callback;
        }

        public void Stop()
        {
            Stops++;
        }

        /// <summary>
        /// Nothing to release, and a Dispose is not counted as a Stop.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// 7-mode systems as the discovery page files them in the wizard model.
    /// </summary>
    internal static class SevenModeSystems
    {
        /// <summary>
        /// Every controller gets version 8.1.2, time zone GMT and an empty ControllerConfigData.
        /// The ports array is copied into a new list for Info.Interfaces, and IPAddress.Parse
        /// throws FormatException on a malformed address.
        /// </summary>
        public static ControllerContext Controller(string serialNumber, string address, params SimpleInterface[] interfaces)
        {
            return new ControllerContext
                {
                    Info = new ControllerInfo
                        {
                            SerialNumber = serialNumber,
                            Address = IPAddress.Parse(address),
                            Version = new GaldalorVersion("8.1.2"),
                            Interfaces = new List<SimpleInterface>(interfaces),
                            TimeZone = "GMT"
                        },
                    Config = new ControllerConfigData()
                };
        }

        /// <summary>
        /// Speed is fixed at 1000 Mbps. A null address leaves IPv4Address null instead of being
        /// parsed, which gives a port with no IPv4 address.
        /// </summary>
        public static SimpleInterface Port(string name, bool up, string address = null)
        {
            return new SimpleInterface
                {
                    Name = name,
                    Up = up,
                    SpeedMbps = 1000,
                    IPv4Address = address == null ? null : IPAddress.Parse(address)
                };
        }

        /// <summary>
        /// TotalDiskCount is the sum of the three counts, so Disks(2, 3, 4) gives 9. Every spare is
        /// sized at 1024^4 bytes, which the storage page shows as "1 TB".
        /// </summary>
        public static DiskCounts Disks(int parity, int data, int spare)
        {
            return new DiskCounts
                {
                    ParityDiskCount = parity,
                    DataDiskCount = data,
                    SpareDiskCount = spare,
                    TotalDiskCount = parity + data + spare,
                    SpareDiskSize = 1024L * 1024 * 1024 * 1024
                };
        }
    }
}
