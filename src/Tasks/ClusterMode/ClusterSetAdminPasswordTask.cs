/*
 * Changes the admin password through each node's own service connection, then moves that
 * connection to the new credentials so that later calls keep authenticating. The first node whose
 * change throws ends the run with a failure naming that node. Nodes before it keep the new
 * password, and later nodes are not touched. An empty or missing new password makes the task do
 * nothing.
 */
using System;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using GaldaLor.Ontapi;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    /// <summary>
    /// Gives the admin user of every node the new password before the cluster is created or
    /// joined, and moves the connections over to it. A node already using it is left alone.
    /// </summary>
    [Task.Id(typeof(ClusterNetworkConfigurationPageView), typeof(ClusterSetAdminPasswordTask))]
    public class ClusterSetAdminPasswordTask : Task, ITask<ClusterContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Description
        {
            get { return ResourceStrings.ClusterSetAdminPasswordTask_Description(); }
        }

        public TaskResult Run(ClusterContext context)
        {
            var password = context.Config.NewPassword;
            if (string.IsNullOrEmpty(password))
            {
                return TaskResult.Success();
            }

            foreach (var node in context.Nodes)
            {
                if (node.Service.Credentials.Password == password)
                {
                    _log.InfoFormat("Node {0} already uses the new admin password", node.Name);
                    continue;
                }

                var userName = node.Service.UserName;
                try
                {
                    _log.InfoFormat("Setting the password of user {0} on node {1}", userName, node.Name);
                    // Null stands where ClusterSetVserverAuthTask passes a storage virtual machine
                    // name. The user is the one this node's service is logged in as.
                    node.Service.Security.ModifyPassword(null, userName, password);
                }
                catch (Exception e)
                {
                    _log.Error("Unable to set the admin password", e);
                    return TaskResult.Fail(ResourceStrings.ClusterSetAdminPasswordTask_UnableToSetAdminPassword(node.Name, e.Message));
                }

                // Done only after the change succeeded. Swapping credentials earlier would leave
                // the connection sending a password the node does not have if the change failed.
                node.Service.Credentials = new OntapiCredential(userName, password);
                node.Info.Password = password;
                // The context's shared service may be a separate object that talks to the same
                // address as this node. Its credentials are updated too, or it would keep sending
                // the old password.
                if (context.Service != null && !ReferenceEquals(context.Service, node.Service) && context.Service.IsSameAddress(node.Info.Address))
                {
                    context.Service.Credentials = new OntapiCredential(userName, password);
                }
            }
            return TaskResult.Success();
        }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            return TaskEstimate.FromSeconds(context.Nodes.Count);
        }
    }
}
