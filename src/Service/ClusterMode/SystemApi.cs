using System.Linq;
using log4net;
using GaldaLor.Ontapi;
using GaldaLor.Ontapi.Filer.C.System810;
using System.Reflection;
using DataONTAP.C.Types.System;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public class SystemApi : ISystemApi
    {
        private readonly IClusteredController _controller;
        /// <summary>
        /// One logger per declaring type, resolved through reflection at construction.
        /// </summary>
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public SystemApi(IClusteredController controller)
        {
            _controller = controller;
        }

        /// <summary>
        /// Sets the name of a cluster node.
        /// </summary>
        /// <param name="currentName">Current name of cluster node to change.</param>
        public void RenameNode(string currentName, string newName)
        {
            var rename = new SystemNodeRename
            {
                NewName = newName,
                Node = currentName,
            };
            this._controller.Invoke(rename);
        }

        /// <summary>
        /// Gets all node details.
        /// </summary>
        /// <returns><see cref="NodeDetailsInfo"/> for cluster.</returns>
        public System.Collections.Generic.IList<NodeDetailsInfo> GetNodes()
        {
            System.Collections.Generic.IList<NodeDetailsInfo> nodeDetails = this._controller.Iterator.GetItems<SystemNodeGetIter, NodeDetailsInfo, SystemNodeGetIterResult>();

            return nodeDetails;
        }

        /// <summary>
        /// Gets the system information of all nodes.
        /// </summary>
        /// <returns><see cref="SystemInfo"/> for cluster.</returns>
        public System.Collections.Generic.IList<SystemInfo> GetNodeInfos()
        {
            var api = new SystemGetNodeInfoIter();
            var result = this._controller.Invoke(api);

            return result.AttributesList;
        }

        /// <summary>
        /// Gets <see cref="NodeDetailsInfo"/> for a specific node.
        /// </summary>
        /// <param name="serial">Serial number for node to retrieve details.</param>
        /// <returns><see cref="NodeDetailsInfo"/> for node, <c>null</c> if not found.</returns>
        public NodeDetailsInfo GetNodeBySerial(string serial)
        {
            var nodeDetails = GetNodes();
            // Exact, case-sensitive serial match; gives null when no node matches.
            return nodeDetails.FirstOrDefault(n => serial == n.NodeSerialNumber);
        }

        /// <summary>
        /// Invokes a ONTAP system priority command.
        /// </summary>
        /// <param name="privilege">Privilege to invoke the command against: eg user, advanced, admin</param>
        /// <param name="args">Array of arguments return system command expects</param>
        /// <returns>Result from invoking the command.</returns>
        public SystemCliResult InvokeCli(string privilege, string[] args)
        {
            var api = new SystemCli
            {
                Args = args,
                Priv = privilege
            };

            return InvokeCli(api);
        }

        /// <summary>
        /// Invokes a ONTAP system priority command without specifying a privilege.
        /// </summary>
        /// <param name="args">Array of arguments return system command expects including the node Id to execute the command against</param>
        /// <returns>Result from invoking the command.</returns>
        public SystemCliResult InvokeCli(string[] args)
        {
            var api = new SystemCli
            {
                Args = args
            };

            return InvokeCli(api);
        }

        private SystemCliResult InvokeCli(SystemCli cmd)
        {
            // Every argument is logged, including registry values.
            _log.DebugFormat("Executing command: {0}", string.Join(" ", cmd.Args));

            var result = this._controller.Invoke(cmd);

            _log.DebugFormat("System command result ({0}): {1}", result.CliResultValue, result.CliOutput);

            return result;
        }

        /// <summary>
        /// Exits ONTAP node setup.
        /// </summary>
        /// <returns></returns>
        public SystemCliResult ExitConsoleSetup()
        {
            // Runs at diagnostic privilege and kills the ngsh process on the local node's system
            // shell, which ends console setup.
            return InvokeCli("diagnostic", new[] { "systemshell", "-node", "localhost", "-command", "\"pkill ngsh\"" });
        }

        /// <summary>
        /// Set an option on the dblade of the cluster node.
        /// </summary>
        /// <param name="nodeName">Name of the node</param>
        /// <param name="optionName">Option name</param>
        /// <param name="value">Value for the option</param>
        public void SetDbladeOption(string nodeName, string optionName, string value)
        {
            InvokeOnDblade(nodeName, new[] { "options", optionName, value });
        }

        /// <summary>
        /// Invokes a ONTAP blade priority command.
        /// </summary>
        /// <param name="nodename">Name of the node</param>
        /// <param name="args">Array of arguments the system command expects</param>
        public void InvokeOnDblade(string nodename, string[] args)
        {
            // The args are prefixed with "node run -node <name>", so the command runs on that
            // node; the CLI result is discarded.
            var prefix = new[] { "node", "run", "-node", nodename };

            var full = prefix.Concat(args).ToArray();

            InvokeCli(full);
        }
    }
}
