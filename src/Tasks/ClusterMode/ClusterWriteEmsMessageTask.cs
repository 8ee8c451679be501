/*
 * Sends a status event to every node of the cluster, with each subclass supplying the category,
 * message and event id. Run stores the context in _context, then for each node records a version
 * usage key, calls FormatMessage and sends the event. Subclasses that read _context or update
 * usage counters rely on being called from inside that loop. Failures other than the usage-key
 * write are logged and swallowed, Run reports success either way, and _context is cleared when Run
 * ends.
 */
using System;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.Service.ClusterMode;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    public abstract class ClusterWriteEmsMessageTask : Task, ITask<ClusterContext>
    {
        private readonly log4net.ILog _log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private StatusUpdateHandler _statusUpdated = (a, b) => { return; };
        /// <summary>
        /// Set only while Run executes so FormatMessage overrides can read the configuration; null
        /// outside it.
        /// </summary>
        protected ClusterContext _context;

        /// <summary>
        /// Written by FormatMessage before each send, so they hold the values for the node being
        /// processed.
        /// </summary>
        public string Category { get; protected set; }
        public string Message { get; protected set; }
        public SystemSetupEmsEvents EventId { get; protected set; }

        public string Description
        {
            get { return ResourceStrings.ClusterWriteEmsMessageTask_Description(); }
        }


        /// <summary>
        /// Called once per node, just before the send; it must set Category, Message and EventId.
        /// </summary>
        protected abstract void FormatMessage(ClusterNodeContext controller);

        public TaskResult Run(ClusterContext context)
        {
            _context = context;
            try
            {
                // Key built from the running program's major and minor version, e.g. 3.2 gives
                // "SystemSetup.version.3.2"; it is set to 1 on each node.
                string compKey = string.Format("SystemSetup.version.{0}.{1}", Program.Version.Major,
                                               Program.Version.Minor);
                foreach (var controller in context.Nodes)
                {
                    // Track compat version, UI and back-end will get shipped at different times. This allows to track cross-compat.
                    try
                    {
                        // Only NaException is ignored here; a failure of any other type ends the
                        // loop through the outer catch.
                        controller.Service.Registry.SetUsage(controller.Config.NodeName, compKey, 1);
                    }
                    catch (GaldaLor.Ontapi.NaException)
                    {
                        // this can fail due to permissions, ignoring it is not a big deal
                    }
                    FormatMessage(controller);
                    // An exception from formatting or sending skips the remaining nodes, since the
                    // catch is outside the loop.
                    controller.Service.Ems.SendEmsInfo(controller.Config.NodeName, Category, Message, EventId);
                }
            }
            catch (Exception e)
            {
                // Logged with the whole context object; the error does not change the result.
                _log.ErrorFormat("Error writing EMS message to controller {0}: {1}", context, e);
            }
            finally
            {
                _context = null;
            }
            // Returned even after a logged failure, so a send failure is never reported as a task
            // failure.
            return TaskResult.Success();
        }

        public event StatusUpdateHandler StatusUpdated
        {
            // Same lock-free retry loop as the other tasks: CompareExchange swaps in the new
            // delegate only if the field still holds the one that was read, otherwise the loop
            // retries.
            add
            {
                StatusUpdateHandler a;
                StatusUpdateHandler onStatusUpdated = _statusUpdated;
                do
                {
                    a = onStatusUpdated;
                    StatusUpdateHandler statusUpdateHandler = (StatusUpdateHandler)Delegate.Combine(a, value);
                    onStatusUpdated = System.Threading.Interlocked.CompareExchange<StatusUpdateHandler>(ref _statusUpdated, statusUpdateHandler, a);
                }
                while ((object)onStatusUpdated != (object)a);
            }
            remove
            {
                StatusUpdateHandler a;
                StatusUpdateHandler onStatusUpdated = _statusUpdated;
                do
                {
                    a = onStatusUpdated;
                    StatusUpdateHandler statusUpdateHandler = (StatusUpdateHandler)Delegate.Remove(a, value);
                    onStatusUpdated = System.Threading.Interlocked.CompareExchange<StatusUpdateHandler>(ref _statusUpdated, statusUpdateHandler, a);
                }
                while ((object)onStatusUpdated != (object)a);
            }
        }

        public void Cancel()
        {
            // Cancel not supported yet
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            return TaskEstimate.FromSeconds(1.0d);
        }
    }

    [Task.Id(typeof(DataONTAP.SystemSetup.UI.ControllerDiscoveryWizardPage), typeof(ClusterWriteDiscoveryEmsMessageTask))]
    public class ClusterWriteDiscoveryEmsMessageTask : ClusterWriteEmsMessageTask
    {
        /// <summary>
        /// Also bumps the started counter on each node; an NaException there is ignored so the
        /// event is still sent.
        /// </summary>
        protected override void FormatMessage(ClusterNodeContext controller)
        {
            Message = ResourceStrings.ClusterWriteDiscoveryEmsMessageTask_Message();
            EventId = SystemSetupEmsEvents.DiscoveryConfigStarted;
            Category = "Status";
            try
            {
                controller.Service.Registry.IncrementUsage(controller.Config.NodeName, "SystemSetup.started");
            }
            catch (GaldaLor.Ontapi.NaException)
            {
                // this can fail due to permissions, ignoring it is not a big deal
            }
        }
    }


    [Task.Id(typeof(DataONTAP.SystemSetup.MVVM.View.ClusterSupportConfigurationPageView), typeof(ClusterWriteAutoSupportEmsMessageTask))]
    public class ClusterWriteAutoSupportEmsMessageTask : ClusterWriteEmsMessageTask
    {
        protected override void FormatMessage(ClusterNodeContext controller)
        {
            Message = DataONTAP.SystemSetup.ResourceStrings.CompletedAutoSupport();
            EventId = SystemSetupEmsEvents.AutoSupportConfigComplete;
            Category = "Status";
        }
    }

    [Task.Id(typeof(DataONTAP.SystemSetup.MVVM.View.ClusterNetworkConfigurationPageView), typeof(ClusterWriteNetworkEmsMessageTask))]
    public class ClusterWriteNetworkEmsMessageTask : ClusterWriteEmsMessageTask
    {
        protected override void FormatMessage(ClusterNodeContext controller)
        {
            Message = DataONTAP.SystemSetup.ResourceStrings.CompletedNetworkConfiguration();
            EventId = SystemSetupEmsEvents.NetworkConfigComplete;
            Category = "Status";
        }
    }

    [Task.Id(typeof(DataONTAP.SystemSetup.MVVM.View.ClusterStoragePoolConfigurationPageView), typeof(ClusterWritePoolEmsMessageTask))]
    public class ClusterWritePoolEmsMessageTask : ClusterWriteEmsMessageTask
    {
        /// <summary>
        /// Reads PoolOptions from _context, which is set only while Run executes; the node
        /// parameter is not used.
        /// </summary>
        protected override void FormatMessage(ClusterNodeContext clusterContext)
        {
            Message = DataONTAP.SystemSetup.ResourceStrings.CompletedStorageConfiguration(_context.Config.PoolOptions);
            EventId = SystemSetupEmsEvents.StorageConfigComplete;
            Category = "Status";
        }
    }


    [Task.Id(typeof(DataONTAP.SystemSetup.MVVM.View.ClusterDataNetworkConfigurationPageView), typeof(ClusterWriteVserverEmsMessageTask))]
    public class ClusterWriteVserverEmsMessageTask : ClusterWriteEmsMessageTask
    {
        protected override void FormatMessage(ClusterNodeContext controller)
        {
            Message = DataONTAP.SystemSetup.ResourceStrings.CompletedDataNetwork();
            EventId = SystemSetupEmsEvents.DataNetworkConfigComplete;
            Category = "Status";
        }
    }


    [Task.Id(typeof(DataONTAP.SystemSetup.MVVM.View.ClusterProtocolsConfigurationPageView), typeof(ClusterWriteProtocolsEmsMessageTask))]
    public class ClusterWriteProtocolsEmsMessageTask : ClusterWriteEmsMessageTask
    {
        /// <summary>
        /// Message is the resource text with the enabled protocols appended directly after it, e.g.
        /// CIFS and iSCSI enabled give the text followed by "CIFS, iSCSI", or "none" when nothing
        /// is enabled.
        /// </summary>
        protected override void FormatMessage(ClusterNodeContext controller)
        {
            System.Text.StringBuilder protocolsString = new System.Text.StringBuilder();
            protocolsString.Append(DataONTAP.SystemSetup.ResourceStrings.CompletedProtocolsConfiguration());

            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            if (_context.Config.EnableCifs) { list.Add("CIFS"); }
            if (_context.Config.EnableNfs) { list.Add("NFS"); }
            if (_context.Config.EnableIscsi) { list.Add("iSCSI"); }

            protocolsString.Append(list.Count > 0 ? string.Join(", ", list.ToArray()) : "none");

            Message = protocolsString.ToString();
            EventId = SystemSetupEmsEvents.ProtocolsConfigComplete;
            Category = "Status";
        }
    }

    [Task.Id(typeof(DataONTAP.SystemSetup.MVVM.View.ClusterProtocolsConfigurationPageView), typeof(ClusterWriteSummaryEmsMessageTask))]
    public class ClusterWriteSummaryEmsMessageTask : ClusterWriteEmsMessageTask
    {
        /// <summary>
        /// Sends the completion event and bumps the succeeded counter on each node; an NaException
        /// from the counter is ignored.
        /// </summary>
        protected override void FormatMessage(ClusterNodeContext controller)
        {
            Message = DataONTAP.SystemSetup.ResourceStrings.CompletedConfiguration();
            EventId = SystemSetupEmsEvents.ConfigurationComplete;
            Category = "Status";

            try
            {
                controller.Service.Registry.IncrementUsage(controller.Config.NodeName, "SystemSetup.succeeded");
            }
            catch (GaldaLor.Ontapi.NaException)
            {
                // this can fail due to permissions, ignoring it is not a big deal
            }
        }
    }
}
