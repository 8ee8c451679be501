/*
 * Creates network failover groups by sending the failover-group create CLI command with the node,
 * group and port. AddToFailoverGroup sends the same create command.
 */
namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public class FailoverGroupApi : IFailoverGroupApi
    {
        private readonly IClusteredController _controller;

        public FailoverGroupApi(IClusteredController controller)
        {
            this._controller = controller;
        }

        public void CreateFailoverGroup(string nodeName, string groupName, string port)
        {
            this._controller.System.InvokeCli(new[] {"network", "interface", "failover-group", "create", "-failover-group", groupName, "-node", nodeName, "-port", port});
        }

        public void AddToFailoverGroup(string nodeName, string groupName, string port)
        {
            CreateFailoverGroup(nodeName, groupName, port);
        }
    }
}
