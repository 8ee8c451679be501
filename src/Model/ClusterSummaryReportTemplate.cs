namespace DataONTAP.SystemSetup.Model {
    using System;
    
    /// <summary>
    /// Class to produce the template output
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.TextTemplating", "10.0.0.0")]
    public class ClusterSummaryReportTemplate : ClusterSummaryReportTemplateBase {

        private DataONTAP.SystemSetup.Service.ClusterMode.IClusterDiskLayout[] _layouts;

        private ClusterContext _ClusterField;

        private DataONTAP.SystemSetup.Service.ClusterMode.IClusterDiskLayout[] Layouts {
            get {
                if ((this._layouts == null)) {
                    if ((this.Cluster.Nodes.Count == 2)) {
                        this._layouts = new DataONTAP.SystemSetup.Service.ClusterMode.IClusterDiskLayout[] {
                                this.Cluster.DiskCounts.GetCurrentLayout(this.Cluster.PrimaryNode.Name),
                                this.Cluster.DiskCounts.GetCurrentLayout(this.Cluster.SecondaryNode.Name)};
                    }
                    else {
                        this._layouts = new DataONTAP.SystemSetup.Service.ClusterMode.IClusterDiskLayout[] {
                                this.Cluster.DiskCounts.GetCurrentLayout(this.Cluster.PrimaryNode.Name)};
                    }
                }
                return this._layouts;
            }
        }
        
        private int Unassigned {
            get {
                if (((this.Layouts == null) 
                            || (System.Linq.Enumerable.Any(this.Layouts) == false))) {
                    return 0;
                }
                return System.Linq.Enumerable.First(this.Layouts).HddUnassignedCount;
            }
        }
        
        private string GetNodeName(int index) {
            if ((index < this.Cluster.Nodes.Count)) {
                return this.Cluster.Nodes[index].Config.NodeName;
            }
            return string.Empty;
        }
        
        private string GetIPAddress(int index) {
            if ((index < this.Cluster.Nodes.Count)) {
                return this.Cluster.Nodes[index].Config.NodeMgmtAddress.ToString();
            }
            return string.Empty;
        }
        
        private string GetSerialNumber(int index) {
            if ((index < this.Cluster.Nodes.Count)) {
                return this.Cluster.Nodes[index].Info.SerialNumber;
            }
            return string.Empty;
        }
        
        private string GetModel(int index) {
            if ((index < this.Cluster.Nodes.Count)) {
                return this.Cluster.Nodes[index].Info.Model;
            }
            return string.Empty;
        }
        
        private string GetDNSServer(int index) {
            if ((index < this.Cluster.Config.DnsServers.Count)) {
                return this.Cluster.Config.DnsServers[index].ToString();
            }
            return string.Empty;
        }
        
        private string VserverAddress {
            get {
                if ((this.Cluster.Config.VserverPrimaryAddress != null)) {
                    return this.Cluster.Config.VserverPrimaryAddress.ToString();
                }
                return string.Empty;
            }
        }
        
        private string VserverNetworkMask {
            get {
                if ((this.Cluster.Config.VserverNetworkMask != null)) {
                    return this.Cluster.Config.VserverNetworkMask.ToString();
                }
                return string.Empty;
            }
        }
        
        private string VserverGateway {
            get {
                if ((this.Cluster.Config.VserverGateway != null)) {
                    return this.Cluster.Config.VserverGateway.ToString();
                }
                return string.Empty;
            }
        }
        
        private System.Collections.Generic.IList<AggregateReportInfo> GetAggregates() {
            DataONTAP.SystemSetup.Service.ClusterMode.IClusterDiskCounts diskCounts = this.Cluster.DiskCounts;
            if (((diskCounts == null) 
                        || (diskCounts.Aggregates == null))) {
                return new System.Collections.Generic.List<AggregateReportInfo>();
            }
            return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(diskCounts.GetDataAggregates(), (Func<DataONTAP.C.Types.Aggr.AggrAttributes, AggregateReportInfo>)(a => new AggregateReportInfo {
                        Name = a.Name,
                        Capacity = DataONTAP.SystemSetup.Service.ZapiExtensions.FormatDataSize(System.Convert.ToInt64(a.AggrSpaceAttributes.SizeTotal)),
                    })));
        }
        
        private string SsdCapacity(string aggrName) {
            DataONTAP.C.Types.Aggr.AggrAttributes item = System.Linq.Enumerable.First(this.Cluster.DiskCounts.Aggregates, a => (a.Name == aggrName));
            if (((item != null) 
                        && (item.AggrSpaceAttributes.HybridCacheSizeTotal != null))) {
                long size = System.Convert.ToInt64(item.AggrSpaceAttributes.HybridCacheSizeTotal);
                if ((size > 0)) {
                    return string.Format("with {0} Flash Pool cache", DataONTAP.SystemSetup.Service.ZapiExtensions.FormatDataSize(size));
                }
            }
            return "";
        }
        
        private string GetRootCount(int index) {
            if ((index < this.Layouts.Length)) {
                return this.Layouts[index].RootCount.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            return string.Empty;
        }
        
        private string GetParityCount(int index) {
            if ((index < this.Layouts.Length)) {
                return this.Layouts[index].HddParityCount.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            return string.Empty;
        }
        
        private string GetSpareCount(int index) {
            if ((index < this.Layouts.Length)) {
                return this.Layouts[index].HddSpareCount.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            return string.Empty;
        }
        
        private string GetDataCount(int index) {
            if ((index < this.Layouts.Length)) {
                return this.Layouts[index].HddDataCount.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            return string.Empty;
        }
        
        private string GetUnassignedCount() {
            return this.Unassigned.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        
        private string ShareName {
            get {
                if ((this.Cluster.Config.EnableCifs == false)) {
                    return "Not enabled";
                }
                if (string.IsNullOrEmpty(this.Cluster.Config.CifsShareName)) {
                    return ResourceStrings.ClusterSummary_Enabled();
                }
                return string.Format("\\\\{0}\\{1}", this.Cluster.Config.VserverName, this.Cluster.Config.CifsShareName);
            }
        }
        
        private string ShareSize {
            get {
                if (((this.Cluster.Config.EnableCifs == true) 
                            && (string.IsNullOrEmpty(this.Cluster.Config.CifsShareName) == false))) {
                    return DataONTAP.SystemSetup.Service.ZapiExtensions.FormatDataSize(this.Cluster.Config.CifsShareSize);
                }
                return string.Empty;
            }
        }
        
        private string ExportName {
            get {
                if ((this.Cluster.Config.EnableNfs == false)) {
                    return "Not enabled";
                }
                if (string.IsNullOrEmpty(this.Cluster.Config.NfsExportName)) {
                    return ResourceStrings.ClusterSummary_Enabled();
                }
                string serverName = ((this.Cluster.Config.EnableCifs || (this.Cluster.Config.VserverPrimaryAddress == null)) 
                            ? this.Cluster.Config.VserverName 
                            : this.Cluster.Config.VserverPrimaryAddress.ToString());
                return string.Format("{0}:/{1}", serverName, this.Cluster.Config.NfsExportName);
            }
        }
        
        private string ExportSize {
            get {
                if (((this.Cluster.Config.EnableNfs == true) 
                            && (string.IsNullOrEmpty(this.Cluster.Config.NfsExportName) == false))) {
                    return DataONTAP.SystemSetup.Service.ZapiExtensions.FormatDataSize(this.Cluster.Config.NfsExportSize);
                }
                return string.Empty;
            }
        }
        
        private string VolumeName {
            get {
                if ((this.Cluster.Config.EnableIscsi == false)) {
                    return "Not enabled";
                }
                if (string.IsNullOrEmpty(this.Cluster.Config.IscsiVolumeName)) {
                    return ResourceStrings.ClusterSummary_Enabled();
                }
                return this.Cluster.Config.IscsiVolumeName;
            }
        }
        
        private string VolumeSize {
            get {
                if (((this.Cluster.Config.EnableIscsi == true) 
                            && (string.IsNullOrEmpty(this.Cluster.Config.IscsiVolumeName) == false))) {
                    return DataONTAP.SystemSetup.Service.ZapiExtensions.FormatDataSize(this.Cluster.Config.IscsiVolumeSize);
                }
                return string.Empty;
            }
        }
        
        private string GetIscsiAddressesByNode(int index) {
            string[] addresses = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(this.Cluster.Nodes[index].Config.IscsiAddresses, (Func<System.Net.IPAddress, string>)(ip => ip.ToString())));
            if ((System.Linq.Enumerable.Any(addresses) == false)) {
                return ResourceStrings.ClusterSummary_NotConfigured();
            }
            return string.Join(", ", addresses);
        }
        
        private string AutosupportStatus() {
            if ((this.Cluster.AutoSupportIsEnabled == false)) {
                return "";
            }
            if ((this.Cluster.AutoSupportTestState == DataONTAP.SystemSetup.Service.ClusterMode.AutoSupportTestState.Tested)) {
                return "";
            }
            if ((this.Cluster.AutoSupportTestState == DataONTAP.SystemSetup.Service.ClusterMode.AutoSupportTestState.Failed)) {
                return "Unable to reach HTTP destination, verify internet connectivity";
            }
            return "Unable to determine status, verify AutoSupport configuration using System Manager";
        }
        
        private string AutosupportState() {
            if ((this.Cluster.AutoSupportIsEnabled == false)) {
                return "Not enabled";
            }
            if ((this.Cluster.AutoSupportTestState == DataONTAP.SystemSetup.Service.ClusterMode.AutoSupportTestState.Tested)) {
                return "Enabled";
            }
            return "";
        }
        
        private string GetLicenses() {
            return string.Join(", ", System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(this.Cluster.LicenseStatuses, status => (status.Method != "none")), (Func<DataONTAP.C.Types.LicenseV2.LicenseV2StatusInfo, string>)(status => string.Format("{0}", status.Package)))));
        }
        
        public virtual string TransformText() {
            this.Write("<!DOCTYPE html>\r\n<html>\r\n\r\n<head>\r\n\r\n<title></title>\r\n\r\n<style>\r\nhtml {\r\n    overflow: auto;" +
                    "\r\n}\r\n\r\nbody {\r\n    font-family: Arial;\r\n\tcolor: #333333;\r\n}\r\n\r\nh1 {\r\n    font-size: 1" +
                    "0.25pt;\r\n    font-weight: bold;\r\n    margin-bottom: 1.5em;\r\n}\r\n\r\nh2 {\r\n    font-size:" +
                    " 10.25pt;\r\n    font-weight: normal;\r\n    margin-top: 1em;\r\n    margin-bottom: -.2em;\r" +
                    "\n}\r\n\r\np {\r\n    font-size: 8.25pt;\r\n}\r\n\r\nhr {\r\n    border: 0px;\r\n    color: #cccccc;" +
                    "\r\n    background-color: #cccccc;\r\n    height: 1px;\r\n}\r\n\r\nli {\r\n    font-size: 8.25p" +
                    "t;\r\n}\r\n\r\ntable {\r\n    border-collapse: true;\r\n    margin-left: 35px;\r\n}\r\n\r\ntd {\r\n    f" +
                    "ont-size: 8.25pt;\r\n    padding: 0em 5em 0.3em 0.1em;\r\n}\r\n\r\ntd:first-child {\r\n    width" +
                    ": 20em;\r\n}\r\n\r\n#nextSteps td:first-child {\r\n    width: 50%;\r\n    vertical-align: top;" +
                    "\r\n}\r\n\r\n.important {\r\n    font-weight: bold;\r\n}\r\n\r\n.indent {\r\n\tpadding-left: 1em;\r\n}\r" +
                    "\n\r\n.separator {\r\n\theight: 1em;\r\n}\r\n\r\n</style>\r\n\r\n</head>\r\n\r\n<body>\r\n  <h2>Managem" +
                    "ent Network</h2>\r\n  <hr/>\r\n  <table>\r\n    <tr>\r\n        <td></td>\r\n        <td>Name" +
                    "</td>\r\n        <td>IP address</td>\r\n    </tr>\r\n    <tr>\r\n        <td>Cluster</td>\r\n   " +
                    "     <td><strong>");
            this.Write(this.ToStringHelper.ToStringWithCulture(Cluster.Config.ClusterName));
            this.Write("</strong></td>\r\n        <td><strong>");
            this.Write(this.ToStringHelper.ToStringWithCulture(Cluster.Config.ClusterMgmtAddress));
            this.Write("</strong></td>\r\n    </tr>\r\n    <tr>\r\n        <td>Node(s)</td>\r\n        <td><strong cl" +
                    "ass=\"indent\">");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetNodeName(0)));
            this.Write("</strong></td>\r\n        <td><strong>");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetIPAddress(0)));
            this.Write("</strong></td>\r\n    </tr>\r\n");
            if ((Cluster.Nodes.Count > 1)) {
                this.Write("    <tr>\r\n        <td></td>\r\n        <td><strong class=\"indent\">");
                this.Write(this.ToStringHelper.ToStringWithCulture(GetNodeName(1)));
                this.Write("</strong></td>\r\n        <td><strong>");
                this.Write(this.ToStringHelper.ToStringWithCulture(GetIPAddress(1)));
                this.Write("</strong></td>\r\n    </tr>\r\n");
            }
            this.Write("\t<tr class=\"separator\"></tr>\r\n    <tr>\r\n        <td>Network mask</td>\r\n        <td>" +
                    "<strong>");
            this.Write(this.ToStringHelper.ToStringWithCulture(Cluster.Config.MgmtSubnetMask));
            this.Write("</strong></td>\r\n        <td></td>\r\n    </tr>\r\n    <tr>\r\n        <td>Gateway</td>\r\n  " +
                    "      <td><strong>");
            this.Write(this.ToStringHelper.ToStringWithCulture(Cluster.Config.MgmtDefaultGateway));
            this.Write("</strong></td>\r\n        <td></td>\r\n    </tr>\r\n    <tr>\r\n        <td>Domain name</" +
                    "td>\r\n        <td><strong>");
            this.Write(this.ToStringHelper.ToStringWithCulture(Cluster.Config.DnsDomainName));
            this.Write("</strong></td>\r\n        <td></td>\r\n    </tr>\r\n    <tr>\r\n        <td>Preferred DNS " +
                    "server</td>\r\n        <td><strong>");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetDNSServer(0)));
            this.Write("</strong></td>\r\n        <td></td>\r\n    </tr>\r\n    <tr>\r\n        <td>Alternate DNS" +
                    " server</td>\r\n        <td><strong>");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetDNSServer(1)));
            this.Write("</strong></td>\r\n        <td></td>\r\n    </tr>\r\n    <tr>\r\n        <td>Cluster admi" +
                    "nistrator user</td>\r\n        <td><strong>admin</strong></td>\r\n        <td></td>\r\n   " +
                    " </tr>\r\n    <tr>\r\n        <td>Cluster time zone</td>\r\n        <td><strong>");
            this.Write(this.ToStringHelper.ToStringWithCulture(Cluster.TimeZone));
            this.Write("</strong></td>\r\n        <td></td>\r\n    </tr>\r\n  </table>\r\n\r\n  <h2>Support</h2>\r\n  <" +
                    "hr />\r\n  <table>\r\n      <tr>\r\n        <td>AutoSupport</td><td><strong>");
            this.Write(this.ToStringHelper.ToStringWithCulture(AutosupportState()));
            this.Write("</strong> ");
            this.Write(this.ToStringHelper.ToStringWithCulture(AutosupportStatus()));
            this.Write("</td>\r\n      </tr>\r\n      <tr>\r\n        <td>Licensed packages</td><td><strong>");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetLicenses()));
            this.Write("</strong> </td>\r\n      </tr>\r\n  </table>\r\n\r\n  <h2>Storage</h2>\r\n  <hr/>\r\n\r\n\t");
            if ((GetAggregates().Count == 0)) {
                this.Write("    <table>\r\n\t    <tr><td>No aggregates created</td> <td></td></tr>\r\n    </table>\r\n" +
                        "  ");
            }
            this.Write("\t");
            if ((GetAggregates().Count != 0)) {
                this.Write("  <table>\r\n    <tr><td>Aggregate(s) created </td></tr>\r\n\t");
                foreach (AggregateReportInfo aggregate in GetAggregates()) {
                    this.Write("\t\t<tr>\r\n\t\t\t<td>");
                    this.Write(this.ToStringHelper.ToStringWithCulture(aggregate.Name));
                    this.Write("</td>\r\n            <td><strong>");
                    this.Write(this.ToStringHelper.ToStringWithCulture(aggregate.Capacity));
                    this.Write("</strong> ");
                    this.Write(this.ToStringHelper.ToStringWithCulture(SsdCapacity(aggregate.Name)));
                    this.Write("</td>\r\n\t\t</tr>\r\n\t");
                }
                this.Write("  </table>\r\n  ");
            }
            this.Write("\r\n  <h2>Data Network</h2>\r\n  <hr/>\r\n\r\n  ");
            if (string.IsNullOrEmpty(Cluster.Config.VserverName)) {
                this.Write("  <table>\r\n    <tr><td>No storage virtual machine created</td></tr>\r\n  </table>\r\n  " +
                        "");
            }
            this.Write("\r\n  ");
            if (!string.IsNullOrEmpty(Cluster.Config.VserverName)) {
                this.Write("  <table>\r\n    <tr>\r\n        <td>Storage virtual machine name</td>\r\n        <td><s" +
                        "trong>");
                this.Write(this.ToStringHelper.ToStringWithCulture(Cluster.Config.VserverName));
                this.Write("</strong></td>\r\n    </tr>\r\n    <tr>\r\n        <td>IP address</td>\r\n        <td><str" +
                        "ong>");
                this.Write(this.ToStringHelper.ToStringWithCulture(VserverAddress));
                this.Write("</strong></td>\r\n    </tr>\r\n    <tr>\r\n        <td>Network nask</td>\r\n        <t" +
                        "d><strong>");
                this.Write(this.ToStringHelper.ToStringWithCulture(VserverNetworkMask));
                this.Write("</strong></td>\r\n    </tr>\r\n    <tr>\r\n        <td>Gateway</td>\r\n        <td><str" +
                        "ong>");
                this.Write(this.ToStringHelper.ToStringWithCulture(VserverGateway));
                this.Write("</strong></td>\r\n    </tr>\r\n    <tr>\r\n        <td>Storage virtual machine admin " +
                        "user</td>\r\n        <td><strong>vsadmin</strong></td>\r\n    </tr>\r\n  </table>\r\n  ");
            }
            this.Write("\r\n  <h2>Protocols</h2>\r\n  <hr/>\r\n  <table>\r\n\t  <tr>\r\n\t\t  <td>Windows (SMB or CIFS" +
                    ") share</td>\r\n\t\t  <td><strong>");
            this.Write(this.ToStringHelper.ToStringWithCulture(ShareName));
            this.Write("</strong></td>\r\n\t\t  <td><strong>");
            this.Write(this.ToStringHelper.ToStringWithCulture(ShareSize));
            this.Write("</strong>\r\n");
            if ((this.Cluster.CifsDedupConfigured == true)) {
                this.Write("          (deduplication enabled)\r\n");
            }
            this.Write("          </td>\r\n\t  </tr>\r\n\t  <tr>\r\n\t\t  <td>NFS export</td>\r\n\t\t  <td><strong" +
                    ">");
            this.Write(this.ToStringHelper.ToStringWithCulture(ExportName));
            this.Write("</strong></td>\r\n\t\t  <td><strong>");
            this.Write(this.ToStringHelper.ToStringWithCulture(ExportSize));
            this.Write("</strong>\r\n");
            if ((this.Cluster.NfsDedupConfigured == true)) {
                this.Write("          (deduplication enabled)\r\n");
            }
            this.Write("          </td>\r\n\t  </tr>\r\n\t  <tr>\r\n\t\t  <td>iSCSI LUN volume</td>\r\n\t\t  <td><s" +
                    "trong>");
            this.Write(this.ToStringHelper.ToStringWithCulture(VolumeName));
            this.Write("</strong></td>\r\n\t\t  <td><strong>");
            this.Write(this.ToStringHelper.ToStringWithCulture(VolumeSize));
            this.Write("</strong>\r\n");
            if ((this.Cluster.IscsiDedupConfigured == true)) {
                this.Write("          (deduplication enabled)\r\n");
            }
            this.Write("          </td>\r\n");
            if (Cluster.Config.EnableIscsi) {
                this.Write("    <tr>\r\n      <td>iSCSI addresses</td>\r\n    </tr>\r\n    <tr>\r\n      <td><span" +
                        " class=\"indent\">");
                this.Write(this.ToStringHelper.ToStringWithCulture(GetNodeName(0)));
                this.Write("</span></td>\r\n      <td><strong>");
                this.Write(this.ToStringHelper.ToStringWithCulture(GetIscsiAddressesByNode(0)));
                this.Write("</strong></td>\r\n    </tr>\r\n");
                if ((this.Cluster.Nodes.Count > 1)) {
                    this.Write("    <tr>\r\n      <td ><span class=\"indent\">");
                    this.Write(this.ToStringHelper.ToStringWithCulture(GetNodeName(1)));
                    this.Write("</span></td>\r\n      <td><strong>");
                    this.Write(this.ToStringHelper.ToStringWithCulture(GetIscsiAddressesByNode(1)));
                    this.Write("</strong></td>\r\n    </tr>\r\n");
                }
            }
            this.Write("\t  </tr>\r\n  </table>\r\n\r\n  <h2>Next Steps</h2>\r\n  <hr />\r\n  <table id=\"nextSteps\">\r\n" +
                    "\t  <tr>\r\n\t\t  <td><a href=\"");
            this.Write(this.ToStringHelper.ToStringWithCulture(OemInfo.HelpUrl));
            this.Write("\" title=\"");
            this.Write(this.ToStringHelper.ToStringWithCulture(OemInfo.HelpUrl));
            this.Write("\" target=\"_blank\" >Register for support</a></td>\r\n\t  <tr>\r\n\t  <tr>\r\n\t\t  <td>\r\n\t" +
                    "\t\t  <ul>\r\n\t\t\t  <li>Create a support account</li>\r\n\t\t\t  <li>Register your storage" +
                    " system</li>\r\n\t\t\t  <li>Download licenses you ordered</li>\r\n\t\t\t  </ul> \r\n\t\t  </td" +
                    ">\r\n\t  </tr>\r\n\r\n\t  <tr>\r\n\t\t  <td><a href=\"");
            this.Write(this.ToStringHelper.ToStringWithCulture(OemInfo.OnCommandUrl));
            this.Write("\" title=\"");
            this.Write(this.ToStringHelper.ToStringWithCulture(OemInfo.OnCommandUrl));
            this.Write("\" target=\"_blank\" >Download OnCommand System Manager</a></td>\r\n\t  </tr>\r\n\t  <tr>\r\n" +
                    "\t\t  <td>\r\n\t\t\t  <ul>\r\n\t\t\t  <li>Provision additional storage</li>\r\n\t\t\t  <li>Set up" +
                    " data protection</li>\r\n\t\t\t  </ul>\r\n\t\t  </td> \r\n\t  </tr>\r\n  </table>\r\n</body>" +
                    "\r\n\r\n</html>");
            return this.GenerationEnvironment.ToString();
        }
        
        private ClusterContext Cluster {
            get {
                return this._ClusterField;
            }
        }
        
        public virtual void Initialize() {
            if ((this.Errors.HasErrors == false)) {
                bool ClusterValueAcquired = false;
                if (this.Session.ContainsKey("Cluster")) {
                    if ((typeof(ClusterContext).IsAssignableFrom(this.Session["Cluster"].GetType()) == false)) {
                        this.Error("The type \'DataONTAP.SystemSetup.Model.ClusterContext\' of the parameter \'Cluster\'" +
                                " did not match the type of the data passed to the template.");
                    }
                    else {
                        this._ClusterField = ((ClusterContext)(this.Session["Cluster"]));
                        ClusterValueAcquired = true;
                    }
                }
                if ((ClusterValueAcquired == false)) {
                    object data = System.Runtime.Remoting.Messaging.CallContext.LogicalGetData("Cluster");
                    if ((data != null)) {
                        if ((typeof(ClusterContext).IsAssignableFrom(data.GetType()) == false)) {
                            this.Error("The type \'DataONTAP.SystemSetup.Model.ClusterContext\' of the parameter \'Cluster\'" +
                                    " did not match the type of the data passed to the template.");
                            return;
                        }
                        this._ClusterField = ((ClusterContext)(data));
                    }
                }
            }
        }
    }
    
    public class AggregateReportInfo {
        
        /// <summary>
        /// contains the name of the given aggregate
        /// </summary>
        public string Name;
        
        /// <summary>
        /// contains the capacity of the given aggregate
        /// </summary>
        public string Capacity;
    }
}
