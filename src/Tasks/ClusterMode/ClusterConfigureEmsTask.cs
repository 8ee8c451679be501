/*
 * Applies the cluster's EMS notification settings on the primary node as one setup task tied to
 * the support configuration page. Run clears any existing mail, SNMP trap host and syslog routing,
 * then, if EMS is enabled, sets up only the destination for the chosen notify method and routes
 * events to it. The outcome is written back to the context as EmsIsEnabled.
 */
namespace DataONTAP.SystemSetup.Tasks.ClusterMode {
	using System;
	using System.Linq;
	using log4net;
	using DataONTAP.SystemSetup.MVVM.View;
	using DataONTAP.SystemSetup.Model;
	using Service.ClusterMode;

	[Task.Id(typeof (ClusterSupportConfigurationPageView), typeof (ClusterConfigureEmsTask))]
	public class ClusterConfigureEmsTask : Task, ITask<ClusterContext> {
		private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private const string TaskDescription = "Configuring Ems settings";
		private const string MailDestination = "mail";
		private const string SnmpDestination = "traphost";
		private const string SysLogDestination = "syslog";

		#region ITask<TConfig> Members

		public TaskResult Run(ClusterContext context) {
			// Skipping when nothing changed leaves existing destinations and EmsIsEnabled
			// untouched.
			if ( !context.EmsConfigurationsChanged ) {
				return TaskResult.Success();
			}
			try {
				DeleteDestination(context.PrimaryNode, MailDestination);
				// The trap host destination only has its routes removed here, not the destination
				// itself; the Snmp case later modifies it in place.
				context.PrimaryNode.Service.Ems.DeleteRouteEntries(SnmpDestination);
				DeleteDestination(context.PrimaryNode, SysLogDestination);

				if ( context.Config.EnableEMS ) {
					switch ( context.Config.NotifyMethod ) {
						case ClusterConfig.EMSNotifyProtocols.Smtp:
							// Only the first configured mail host is used, both as the mail server
							// and in the destination.
							context.PrimaryNode.Service.Ems.ConfigureMailServer(
								context.Config.MailHosts.FirstOrDefault().Host);
							context.PrimaryNode.Service.Ems.CreateMailDestination(
								MailDestination,
								context.Config.MailHosts.FirstOrDefault().Host,
								context.Config.NotifyUsers.ToArray());
							context.PrimaryNode.Service.Ems.AddRouteEntries(MailDestination, EmsLogLevel.Critical,
							                                                EmsLogLevel.Alert, default(EmsLogLevel));
							break;
						case ClusterConfig.EMSNotifyProtocols.Snmp:
							context.PrimaryNode.Service.Ems.ModifySnmpDestination(SnmpDestination,
							                                                      context.Config.SNMPServer,
							                                                      context.Config.SNMPCommunity);
							context.PrimaryNode.Service.Ems.AddRouteEntries(SnmpDestination, new EmsLogLevel[] {});
							break;
						case ClusterConfig.EMSNotifyProtocols.Syslog:
							context.PrimaryNode.Service.Ems.CreateSysLogDestination(SysLogDestination,
							                                                        context.Config.SyslogServer);
							context.PrimaryNode.Service.Ems.AddRouteEntries(SysLogDestination, new EmsLogLevel[] {});
							break;
					}
				}

				// Reached only when every call succeeded; any exception instead sets EmsIsEnabled
				// to false and fails the task with the exception message.
				context.EmsIsEnabled = context.Config.EnableEMS;
			}
			catch ( Exception ex ) {
				_log.Error("Error while configuring EMS ", ex);
				context.EmsIsEnabled = false;
				return TaskResult.Fail(ex.Message);
			}
			return TaskResult.Success();
		}

		/// <summary>
		/// Removes routes before the destination itself, and does nothing when the destination does
		/// not exist.
		/// </summary>
		private void DeleteDestination(ClusterNodeContext node, string destination) {
			var mailDestination = node.Service.Ems.GetDestination(destination);
			if ( mailDestination != null ) {
				node.Service.Ems.DeleteRouteEntries(destination);
				node.Service.Ems.DeleteDestination(destination);
			}
		}

		public event StatusUpdateHandler StatusUpdated;

		private void updateStatus(string status) {
			if ( StatusUpdated != null ) {
				StatusUpdated(this, status);
			}
		}

		public void Cancel() {
			// Nothing to cancel right now, task execution will be very fast intended to be used both with or without progress reporting UI component.
		}

		public string Description {
			get { return TaskDescription; }
		}

		public TaskEstimate GetTaskEstimate(ClusterContext context) {
			// Thirty seconds per node, so a two-node cluster is estimated at 60 seconds.
			return TaskEstimate.FromSeconds(context.Nodes.Count*30);
		}

		#endregion
	}
}
