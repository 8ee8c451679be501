/*
 * Declares node-level calls: rename a node, list nodes, look one up by serial number, run CLI
 * arguments with or without an explicit privilege, leave console setup, and set an option or run
 * arguments on a named node's Dblade.
 */
using System.Collections.Generic;
using DataONTAP.C.Types.System;
using GaldaLor.Ontapi.Filer.C.System810;

// ReSharper disable once CheckNamespace
namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public interface ISystemApi
    {
        void RenameNode(string currentName, string newName);
        IList<NodeDetailsInfo> GetNodes();
        IList<SystemInfo> GetNodeInfos();
        NodeDetailsInfo GetNodeBySerial(string serial);
        SystemCliResult InvokeCli(string privilege, string[] args);

        SystemCliResult InvokeCli(string[] args);
        SystemCliResult ExitConsoleSetup();

        void SetDbladeOption(string nodeName, string optionName, string value);

        void InvokeOnDblade(string nodename, string[] args);
    }
}
