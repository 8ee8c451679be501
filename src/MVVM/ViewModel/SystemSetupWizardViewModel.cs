/*
 * Runs the setup wizard. One model object is shared by all pages built here, and the controller
 * discovery page is always first in Pages. SetClustered fills the rest of Pages from either the
 * cluster-mode list or the seven-mode list. The class also keeps a registry of IP addresses keyed
 * by property name, with one display name per entry, which can spot duplicate addresses and
 * suggest the next free address range.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.Control;
using DataONTAP.SystemSetup.MVVM.Framework;
using DataONTAP.SystemSetup.MVVM.Wizard;
using DataONTAP.SystemSetup.UI;
using log4net;
using WinDHCP.Library;
using IPAddressUtils = WinDHCP.Library.IPAddressUtils;
using MessageBox = System.Windows.MessageBox;

#endregion

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
    /// <summary>
    /// View model for our System Setup wizard.
    /// </summary>
    public class SystemSetupWizardViewModel
        : WizardViewModel, ISystemSetupWizardViewModel
    {
        #region Public Properties

        /// <summary>
        /// Contains the data we gather from our wizard.
        /// </summary>
        public ISystemSetupWizardModel SystemSetupWizardModel { get; internal set; }
        /// <summary>
        ///  A user interface for applying our settings.
        /// </summary>
        public TaskRunnerUI TaskRunner { get; set; }

        #endregion

        #region Private Fields

        /// <summary>
        /// For logging
        /// </summary>
        private readonly ILog _log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        #endregion

        #region ctor

        public SystemSetupWizardViewModel()
        {
            ClusterModePages = new List<IWizardPage>();
            SevenModePages = new List<IWizardPage>();
            SystemSetupWizardModel = new SystemSetupWizardModel();

            ClusterNetworkConfigurationPageViewModel = new ClusterNetworkConfigurationPageViewModel(SystemSetupWizardModel, this);
            ClusterStoragePoolConfigurationPageViewModel = new ClusterStoragePoolConfigurationPageViewModel(SystemSetupWizardModel, this);
            ClusterDataNetworkConfigurationPageViewModel = 
                new ClusterDataNetworkConfigurationPageViewModel(SystemSetupWizardModel, this);
            ClusterProtocolsConfigurationPageViewModel = new ClusterProtocolsConfigurationPageViewModel(SystemSetupWizardModel, this);
            ClusterSupportConfigurationPageViewModel = new ClusterSupportConfigurationPageViewModel(SystemSetupWizardModel, this);
            // The discovery page goes straight into Pages and is the only page SetClustered keeps;
            // every other page waits in a mode list.
            Pages.Add(new ControllerDiscoveryViewModel(SystemSetupWizardModel).GetWizardPage());

            ClusterModePages.Add(ClusterNetworkConfigurationPageViewModel);
            ClusterModePages.Add(ClusterSupportConfigurationPageViewModel);
            ClusterModePages.Add(ClusterStoragePoolConfigurationPageViewModel);
            ClusterModePages.Add(ClusterDataNetworkConfigurationPageViewModel);
            ClusterModePages.Add(ClusterProtocolsConfigurationPageViewModel);
            ClusterModePages.Add(new ClusterSummaryPresenter(SystemSetupWizardModel).GetWizardPage());

            SevenModePages.Add(new NetworkConfigurationPresenter(SystemSetupWizardModel).GetWizardPage());
            SevenModePages.Add(new StorageConfigurationPresenter(SystemSetupWizardModel).GetWizardPage());
            // The same support page instance sits in both mode lists, so switching mode reuses it
            // together with whatever it holds.
            SevenModePages.Add(ClusterSupportConfigurationPageViewModel);
            SevenModePages.Add(new ConfigurationSummaryViewModel(SystemSetupWizardModel).GetWizardPage());

            // Both dictionaries share keys: each property name that AddIPAddress records gets an
            // address and a display name.
            UsedAddressesByProperty = new Dictionary<string, IPAddress>();
            DisplayNames = new Dictionary<string, string>();
        }

        #endregion

        #region Wizard Pages

        public bool IsClustered { get; private set; }

        public List<IWizardPage> SevenModePages { get; private set; }
        public List<IWizardPage> ClusterModePages { get; private set; }

        public ClusterNetworkConfigurationPageViewModel ClusterNetworkConfigurationPageViewModel { get; set; }
        public ClusterStoragePoolConfigurationPageViewModel ClusterStoragePoolConfigurationPageViewModel { get; set; }
        public ClusterDataNetworkConfigurationPageViewModel ClusterDataNetworkConfigurationPageViewModel { get; set; }
        public ClusterProtocolsConfigurationPageViewModel ClusterProtocolsConfigurationPageViewModel { get; set; }
        public ClusterSupportConfigurationPageViewModel ClusterSupportConfigurationPageViewModel { get; set; }

        public void SetClustered(bool isClusterSelected)
        {
            IsClustered = isClusterSelected;
            // Everything after index 0 is dropped so that only the discovery page survives a mode
            // switch; calling again with the other flag replaces the pages rather than appending
            // to them.
            while (Pages.Count > 1)
            {
                Pages.RemoveAt(1);
            }

            foreach (var page in isClusterSelected ? ClusterModePages : SevenModePages)
            {
                // The Contains check keeps a page from being listed twice.
                if (!Pages.Contains(page))
                {
                    Pages.Add(page);
                }
            }
        }

        #region Validations

        public Dictionary<string, IPAddress> UsedAddressesByProperty { get; set; }

        public Dictionary<string, string> DisplayNames { get; set; }

        /// <summary>
        /// Returns the empty string when the address is recorded, or the name of the property
        /// already holding that address, in which case nothing is stored. An already registered
        /// property just gets its address replaced, with no duplicate check, and its display name
        /// stays as first given.
        /// </summary>
        public string AddIPAddress(string propertyName, IPAddress address, string displayName = "")
        {
            if (UsedAddressesByProperty.ContainsKey(propertyName))
            {
                UsedAddressesByProperty[propertyName] = address;
                return string.Empty;
            }
            if (UsedAddressesByProperty.ContainsValue(address))
            {
                return UsedAddressesByProperty.FirstOrDefault(pair => Equals(pair.Value, address)).Key;
            }
            UsedAddressesByProperty.Add(propertyName, address);
            DisplayNames.Add(propertyName, string.IsNullOrEmpty(displayName) ? propertyName : displayName);
            return string.Empty;
        }

        public bool RemoveIPAddress(string name)
        {
            if (UsedAddressesByProperty.ContainsKey(name))
            {
                UsedAddressesByProperty.Remove(name);
                DisplayNames.Remove(name);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Looks for the first gap of at least count free addresses among used addresses from the
        /// start property's address upward. An unknown start falls back to IPAddress.Any, so all
        /// used addresses are considered. Returns null when no address qualifies, and the address
        /// after the highest one when no gap fits.
        /// </summary>
        public virtual IPAddress GetFirstAvailableIPAddress(string start, int count = 1)
        {
            var startIPAddress = UsedAddressesByProperty.ContainsKey(start) ? UsedAddressesByProperty[start] : IPAddress.Any;
            var addresses = UsedAddressesByProperty.Select(pair => pair.Value).Where(a => IPAddressUtils.Compare(a, startIPAddress) >= 0).ToArray();
            if (addresses.Length == 0)
            {
                return null;
            }

            // Sorts numerically; the first candidate is one past the lowest used address.
            Array.Sort(addresses, (a1, a2) => IPAddressUtils.ToInt64(a1).CompareTo(IPAddressUtils.ToInt64(a2)));
            var address = IPAddressUtils.Add(addresses[0], 1);
            for (var i = 1; i < addresses.Length; i++)
            {
                var upper = addresses[i];
                // Free room between the candidate and the next used address. With used .1, .2 and
                // .5 and a count of 2: candidate .2 meets .2 with a gap of 0 and moves to .3; .3
                // against .5 gives a gap of 2, so .3 is returned.
                var freeCount = IPAddressUtils.ToInt64(upper) - IPAddressUtils.ToInt64(address);
                if (freeCount >= count)
                {
                    return address;
                }
                address = IPAddressUtils.Add(upper, 1);
            }
            return address;
        }

        /// <summary>
        /// Returns the comma-separated display names of other properties that hold the same
        /// address. The result is empty if there are none, or if the address is null or empty. Each
        /// key needs a DisplayNames entry, which AddIPAddress adds along with the address.
        /// </summary>
        public string IsAddressInUse(string name, IPAddress address)
        {
            if (IPAddressUtils.IsNullOrEmpty(address))
            {
                return string.Empty;
            }
            return string.Join(", ",
                UsedAddressesByProperty.Where(pair => pair.Key != name && Equals(pair.Value, address))
                    .Select(p => DisplayNames[p.Key])
                    .ToArray());
        }

        #endregion

        #endregion
    }
}
