/*
 * Reads and changes service processor network settings through a clustered controller, turning
 * each API call's result into simple return values. Lookups return dictionaries keyed by node name
 * or lists of subnet names, and configuration calls return the controller's failure reason on
 * error or null on success. Each public method issues its own calls; none shares state beyond the
 * controller passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using DataONTAP.Api.Cluster;
using DataONTAP.Api.Cluster.ServiceProcessor;

namespace DataONTAP.SystemSetup.Service.ClusterMode {
	public class ServiceProcessorApi : IServiceProcessorApi {
		private readonly IClusteredController _controller;

		public ServiceProcessorApi(IClusteredController controller) {
			_controller = controller;
		}

		/// <summary>
		/// Queries each node separately for service processors with an IP configured and keeps the
		/// first non-null address of the first match; nodes with no match or no address are left
		/// out of the result.
		/// </summary>
		public Dictionary<string, IPAddress> GetServiceProcessors(IList<string> nodes) {
			var spDictionary = new Dictionary<string, IPAddress>();
			foreach (var node in nodes) {
				IList<ServiceProcessorInfo> spInfo = _controller.Iterator.GetItems<ServiceProcessorGetIter, ServiceProcessorInfo, ServiceProcessorGetIterResult>(new ServiceProcessorInfo {
					Node = node,
					IsIpConfigured = true
				});
				if (spInfo.Any()) {
					ServiceProcessorInfo item = spInfo.First();
					if (item != null) {
						IpAddress ip = (item.IpAddress != null)?(item.IpAddress.First(i => i != null)):(null);
						if (ip != null) {
							spDictionary.Add(node, (ip.ToString()).ToIPAddress());
						}
					}
				}
			}
			return spDictionary;
		}

		public String ConfigureServiceProcessor(String subnet, String addressfamily) {

			var api = new ServiceProcessorAutoConfigurationEnable {
				AddressFamily = addressfamily,
				SubnetName = subnet
			};

			var result = _controller.Invoke(api);

			// A positive Errno means failure; a null result or zero Errno is treated as success
			// and returns null.
			if (result != null && result.Errno > 0) {
				return result.FailureReason;
			}

			return null;
		}

		public String RemoveServiceProcessorConfiguration(String addressfamily) {
			//Disable auto config
			var autoConfig = new ServiceProcessorAutoConfigurationDisable {
				AddressFamily = addressfamily
			};
			// The result of disabling auto-configuration is not checked; only the later network
			// modify result decides the return value.
			_controller.Invoke(autoConfig);
			//Set Service Processor Network to 'none'
			var spNetworkModify = new ServiceProcessorNetworkModifyIter {
				Query = new ServiceProcessorNetworkInfo(),
				Attributes = new ServiceProcessorNetworkInfo {
					Dhcp = "none",
					SubnetName = string.Empty,
					IpAddress = (IpAddress)"0.0.0.0",
					IsEnabled = false
				}
			};
			var spNetworkModifyResult = _controller.Invoke(spNetworkModify);
			return (spNetworkModifyResult.IsNotNullEmptyOrDefault() && spNetworkModifyResult.Errno > 0) ? spNetworkModifyResult.FailureReason : null;
		}

		public Dictionary<string, string> GetServiceProcessorIPAddresses() {
			IList<ServiceProcessorNetworkInfo> spConfigured = _controller.Iterator.GetItems<ServiceProcessorNetworkGetIter, ServiceProcessorNetworkInfo, ServiceProcessorNetworkGetIterResult>();
			if (spConfigured == null) {
				return null;
			}
			var serviceProcessorIpAddress = new Dictionary<string, string>();
			// Entries without an address are skipped; a node with several addresses gets them
			// joined in one string, for example two entries give "first, second".
			spConfigured.ToList().ForEach(delegate(ServiceProcessorNetworkInfo networkinfo) {
				if (networkinfo.IpAddress.IsNotNullEmptyOrDefault()) {
					if (!serviceProcessorIpAddress.ContainsKey(networkinfo.Node)) {
						serviceProcessorIpAddress.Add(networkinfo.Node, networkinfo.IpAddress.ToString());
					} else {
						serviceProcessorIpAddress[networkinfo.Node] = serviceProcessorIpAddress[networkinfo.Node]
						                                         + ", " + networkinfo.IpAddress.ToString();
					}
				}
			});
			return serviceProcessorIpAddress;
		}

		public List<string> GetServiceProcessorConfiguredSubnets() {
			var spAutoConfig = new ServiceProcessorAutoConfigurationGet();
			ServiceProcessorAutoConfigurationGetResult spAutoConfigResult = _controller.Invoke(spAutoConfig);
			if (spAutoConfigResult == null || spAutoConfigResult.Attributes == null || spAutoConfigResult.Attributes.Value == null) {
				return null;
			}
			var spSubnets = new List<string>();
			if (spAutoConfigResult.Attributes.Value.SubnetNameV4 != null) {
				spSubnets.Add(spAutoConfigResult.Attributes.Value.SubnetNameV4);
			}
			if (spAutoConfigResult.Attributes.Value.SubnetNameV6 != null) {
				spSubnets.Add(spAutoConfigResult.Attributes.Value.SubnetNameV6);
			}
			// Returns null rather than an empty list when neither the IPv4 nor the IPv6 subnet
			// name is set.
			if (!spSubnets.IsNullEmptyOrDefault()) {
				return spSubnets;
			}
			return null;
		}

	}
}
