using System.Collections.Generic;
using System.Net;

using DataONTAP.SystemSetup.MVVM.Framework;
using DataONTAP.SystemSetup.MVVM.Wizard;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.UI;

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
	/// <summary>
	/// Selects seven-mode or cluster page sets and tracks IP addresses assigned across pages.
	/// </summary>
	public interface ISystemSetupWizardViewModel : IWizardViewModel, IWindowViewModel
	{
		bool IsClustered { get; }

		// Specifies the array of pages controlled by the wizard's view model for a 7-mode cluster head
		List<IWizardPage> SevenModePages { get; }

		// Specifies the array of pages controlled by the wizard's view model for 8.1.2 or later 8.0.4 clusters
		List<IWizardPage> ClusterModePages { get; }

		ClusterNetworkConfigurationPageViewModel ClusterNetworkConfigurationPageViewModel { get; set; }
		ClusterStoragePoolConfigurationPageViewModel ClusterStoragePoolConfigurationPageViewModel { get; set; }
		ClusterDataNetworkConfigurationPageViewModel ClusterDataNetworkConfigurationPageViewModel { get; set; }
		ClusterProtocolsConfigurationPageViewModel ClusterProtocolsConfigurationPageViewModel { get; set; }

		/// <summary>
		/// Maps each property name to the IP address it claims, so pages can detect duplicates.
		/// </summary>
		Dictionary<string, IPAddress> UsedAddressesByProperty { get; set; }
		Dictionary<string, string> DisplayNames { get; set; }
		/// <summary>
		/// Count defaults to one address.
		/// </summary>
		IPAddress GetFirstAvailableIPAddress(string start, int count = 1);

		/// <summary>
		/// The returned string is a result or message for the caller; the display name defaults to
		/// empty.
		/// </summary>
		string AddIPAddress(string propertyName, IPAddress address, string displayName = "");
		bool RemoveIPAddress(string name);
		/// <summary>
		/// Returns a string rather than a bool, so a non-empty result can describe the conflicting
		/// owner.
		/// </summary>
		string IsAddressInUse(string name, IPAddress address);

		void SetClustered(bool isClusterSelected);

		ISystemSetupWizardModel SystemSetupWizardModel { get; }
		TaskRunnerUI TaskRunner { get; set; }
	}
}
