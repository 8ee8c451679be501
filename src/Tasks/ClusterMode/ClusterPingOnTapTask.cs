/*
 * Base class for tasks that ask the storage system itself to ping an address from one of its LIFs.
 * PingOnTap reports progress, calls the cluster network service with the LIF's owner and name, and
 * turns a false reply into a logged Fail result. Subclasses provide Run and Description and handle
 * exceptions, because PingOnTap does not catch them.
 */
using System;
using System.Net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    public abstract class ClusterPingOnTapTask : Task, ITask<Model.ClusterContext>
    {
        protected readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(ClusterPingOnTapTask));

        public abstract TaskResult Run(Model.ClusterContext context);

        protected TaskResult PingOnTap(Model.ClusterContext cluster, string lifOwner, string lifName, string lifDisplayName,
            string name, IPAddress destination, int @try = 1)
        {
            StatusUpdated(this, ResourceStrings.ClusterPingOnTapTask_Pinging(name, destination, lifOwner, lifDisplayName));
            _log.InfoFormat(ResourceStrings.ClusterPingOnTapTask_Pinging(name, destination, lifOwner, lifDisplayName));

            // The destination is sent as its text form.
            if (cluster.Service.Net.PingHost(lifOwner, lifName, destination.ToString(), @try) == false)
            {
                var message = ResourceStrings.ClusterPingOnTapTask_NotReachable(name, destination,
                                                                                lifDisplayName, lifOwner);
                
                _log.Error(message);
                return TaskResult.Fail(message);
            }
            return TaskResult.Success();
        }

        public virtual string Description { get { throw new Exception("Abstract method is not implemented"); } }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        public void Cancel() { }

        public TaskEstimate GetTaskEstimate(Model.ClusterContext context)
        {
            return TaskEstimate.FromSeconds(1);
        }
    }
}
