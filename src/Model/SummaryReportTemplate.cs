/*
 * Renders an HTML summary of a system's setup as two side-by-side controller columns covering
 * networking, storage protocols, support status and next-step links. The constructor takes a
 * snapshot of the system's nodes. TransformText then writes fixed markup and values from the
 * private helpers, in document order, into the base class's GenerationEnvironment. Each helper
 * takes a column index and reads Config or Info of that controller. Every helper tolerates an
 * index past the end, so a one-controller system renders an empty second column instead of
 * failing.
 */
#pragma warning disable 1591

namespace DataONTAP.SystemSetup.Model {
    
    using System;
    using System.Linq;
    using DataONTAP.SystemSetup.Service;
    
    /// <summary>
    /// Class to produce the template output
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.TextTemplating", "10.0.0.0")]
    public class SummaryReportTemplate : SummaryReportTemplateBase {
        /// <summary>
        /// Controllers in the order system.Nodes yields them. Only entries 0 and 1 appear in the
        /// report.
        /// </summary>
        private readonly ControllerContext[] _controller;
        private readonly SevenModeSystem _system;

        /// <summary>
        /// Copies the node list once, so nodes added to the system afterwards are not reflected in
        /// this report.
        /// </summary>
        public SummaryReportTemplate(SevenModeSystem system) {
            _controller = system.Nodes.ToArray();
            _system = system;
        }

        private string GetSystemName(int index) {
            // This guard recurs in every per-index helper below. An index at or beyond the
            // controller count yields an empty string, or null for the state helpers, rather than
            // an out-of-range exception.
            if (index >= _controller.Length) {
                return "";
            }

            // Joins the system name and DNS domain with a dot. For example, SystemName "a" and
            // DnsDomainName "b" give "a.b".
            return _controller[index].Config.SystemName + "." + _controller[index].Config.DnsDomainName;
        }

        private string GetSerialNumber(int index) {
            if (index >= _controller.Length) {
                return "";
            }

            return _controller[index].Info.SerialNumber;
        }

        private string GetIPAddress(int index) {
            if (index >= _controller.Length) {
                return "";
            }

            // ConfiguredInterface is the key into DataAddress, so the address shown is the one
            // assigned to the configured interface.
            return _controller[index].Config.DataAddress[_controller[index].Config.ConfiguredInterface].ToString();
        }

        private string GetSubnetMask(int index) {
            if (index >= _controller.Length) {
                return "";
            }

            // Uses the same ConfiguredInterface key as GetIPAddress, so mask and address come from
            // the same interface.
            return _controller[index].Config.DataSubnet[_controller[index].Config.ConfiguredInterface].ToString();
        }

        private string GetDefaultGateway(int index) {
            if (index >= _controller.Length) {
                return "";
            }

            // The gateway is formatted by the library's IPAddressUtils helper rather than by its
            // own ToString.
            return WinDHCP.Library.IPAddressUtils.ToString(_controller[index].Config.DataDefaultGateway);
        }

        private string GetTimeZone(int index) {
            if (index >= _controller.Length) {
                return "";
            }

            return _controller[index].Info.TimeZone;
        }


        /// <summary>
        /// The three ways a protocol cell can render: "Not enabled", "Enabled" with no volume, or
        /// the volume's size and location.
        /// </summary>
        private enum StorageProtocolState {
            Disabled,
            Enabled,
            ShareCreated
        }

        /// <summary>
        /// A volume counts only when the protocol is also enabled, so HasCifsVolume with EnableCifs
        /// false reports Disabled. A null result for a missing controller matches no case in
        /// TransformText's switch, so that cell stays empty.
        /// </summary>
        private StorageProtocolState? GetCifsState(int index) {
            if (index >= _controller.Length) {
                return null;
            }

            if (_controller[index].Config.EnableCifs && _controller[index].Config.HasCifsVolume) {
                return StorageProtocolState.ShareCreated;
            }
            else if (_controller[index].Config.EnableCifs) {
                return StorageProtocolState.Enabled;
            }
            else {
                return StorageProtocolState.Disabled;
            }
        }

        /// <summary>
        /// Same precedence as GetCifsState: EnableNfs must be true before HasNfsVolume is
        /// considered.
        /// </summary>
        private StorageProtocolState? GetNfsState(int index) {
            if (index >= _controller.Length) {
                return null;
            }

            if (_controller[index].Config.EnableNfs && _controller[index].Config.HasNfsVolume) {
                return StorageProtocolState.ShareCreated;
            }
            else if (_controller[index].Config.EnableNfs) {
                return StorageProtocolState.Enabled;
            }
            else {
                return StorageProtocolState.Disabled;
            }
        }

        /// <summary>
        /// Same precedence as GetCifsState: EnableIscsi must be true before HasIscsiVolume is
        /// considered.
        /// </summary>
        private StorageProtocolState? GetIscsiState(int index) {
            if (index >= _controller.Length) {
                return null;
            }

            if (_controller[index].Config.EnableIscsi && _controller[index].Config.HasIscsiVolume) {
                return StorageProtocolState.ShareCreated;
            }
            else if (_controller[index].Config.EnableIscsi) {
                return StorageProtocolState.Enabled;
            }
            else {
                return StorageProtocolState.Disabled;
            }
        }

        private string GetCifsShareSize(int index) {
            if (index >= _controller.Length) {
                return "";
            }

            // Formats the configured size with the FormatDataSize extension from the Service
            // namespace. The size is the configured value, not a measured one.
            return _controller[index].Config.CifsShareSize.FormatDataSize();
        }

        private string GetNfsExportSize(int index) {
            if (index >= _controller.Length) {
                return "";
            }

            return _controller[index].Config.NfsExportSize.FormatDataSize();
        }

        private string GetIscsiVolumeSize(int index) {
            if (index >= _controller.Length) {
                return "";
            }

            return _controller[index].Config.IscsiVolumeSize.FormatDataSize();
        }

        private string GetCifsSharePath(int index) {
            if (index >= _controller.Length) {
                return "";
            }

            // Builds a UNC path from the data address and share name. For example, address A and
            // share S give \\A\S.
            return @"\\" + GetIPAddress(index) + @"\" + _controller[index].Config.CifsShareName;
        }

        private string GetNfsExportPath(int index) {
            if (index >= _controller.Length) {
                return "";
            }

            // Builds an NFS mount path of the form A:/vol/N from the same data address as the CIFS
            // path.
            return GetIPAddress(index) + ":/vol/" + _controller[index].Config.NfsExportName;
        }

        private string GetIscsiVolumeName(int index) {
            if (index >= _controller.Length) {
                return "";
            }

            // iSCSI has no network path, so the report shows only the volume name.
            return _controller[index].Config.IscsiVolumeName;
        }

        private string AutosupportStatus() {
            // Checks the system-wide AutoSupport flag before the test state, so a disabled system
            // reads "Not enabled" whatever its test result.
            if (!_system.AutoSupportIsEnabled) {
                return "Not enabled";
            }
            // Only the Tested state counts as success. Any other test state while enabled reports
            // "Failed".
            if (_system.AutoSupportTestState == Service.ClusterMode.AutoSupportTestState.Tested) {
                return "Enabled";
            }

            return "Failed";
        }
        
        /// <summary>
        /// "Create the template output"
        /// </summary>
        public virtual string TransformText() {
            // Writes the document head, stylesheet and the start of the Networking table. Each row
            // that follows has a label cell, then one cell for controller 0 and one for controller
            // 1.
            this.Write("<!DOCTYPE html>\r\n<html>\r\n\r\n<head>\r\n\r\n<title></title>\r\n\r\n<style>\r\nhtml {\r\n    ov" +
                    "erflow: auto;\r\n}\r\n\r\nbody {\r\n    font-family: Arial;\r\n\tcolor: #333333;\r\n}\r\n\r\nh1" +
                    " {\r\n    font-size: 10.25pt;\r\n    font-weight: bold;\r\n    margin-bottom: 1.5em;\r\n}\r" +
                    "\n\r\nh2 {\r\n    font-size: 10.25pt;\r\n    font-weight: normal;\r\n    margin-top: 1em;" +
                    "\r\n    margin-bottom: -.2em;\r\n}\r\n\r\np {\r\n    font-size: 8.25pt;\r\n}\r\n\r\nhr {\r\n  " +
                    "  border: 0px;\r\n    color: #cccccc;\r\n    background-color: #cccccc;\r\n    height:" +
                    " 1px;\r\n}\r\n\r\nli {\r\n    font-size: 8.25pt;\r\n}\r\n\r\ntable {\r\n    border-collapse" +
                    ": true;\r\n    margin-left: 35px;\r\n}\r\n\r\ntd {\r\n    font-size: 8.25pt;\r\n    padding:" +
                    " 0em 5em 0.3em 0.1em;\r\n}\r\n\r\ntd:first-child {\r\n    width: 15em;\r\n}\r\n\r\n#nextSteps" +
                    " td:first-child {\r\n    width: 50%;\r\n    vertical-align: top;\r\n}\r\n\r\n.important {" +
                    "\r\n    font-weight: bold;\r\n}\r\n</style>\r\n\r\n</head>\r\n\r\n<body>\r\n\r\n<h2>Networking<" +
                    "/h2>\r\n<hr />\r\n<table>\r\n    <tr>\r\n        <td>System name</td>\r\n        <td><stro" +
                    "ng>");
            // Every inserted value goes through ToStringHelper.ToStringWithCulture before being
            // appended.
            this.Write(this.ToStringHelper.ToStringWithCulture(GetSystemName(0)));
            this.Write("</strong></td>\r\n        <td><strong>");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetSystemName(1)));
            this.Write("</strong></td>\r\n    </tr><tr>\r\n        <td>Serial number</td>\r\n        <td>");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetSerialNumber(0)));
            this.Write("</td>\r\n        <td>");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetSerialNumber(1)));
            this.Write("</td>\r\n    </tr><tr>\r\n        <td>IP address</td>\r\n        <td>");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetIPAddress(0)));
            this.Write("</td>\r\n        <td>");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetIPAddress(1)));
            this.Write("</td>\r\n    </tr><tr>\r\n        <td>Subnet mask</td>\r\n        <td>");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetSubnetMask(0)));
            this.Write("</td>\r\n        <td>");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetSubnetMask(1)));
            this.Write("</td>\r\n    </tr><tr>\r\n        <td>Default gateway</td>\r\n        <td>");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetDefaultGateway(0)));
            this.Write("</td>\r\n        <td>");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetDefaultGateway(1)));
            this.Write("</td>\r\n    </tr><tr>\r\n        <td>Time zone</td>\r\n        <td>");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetTimeZone(0)));
            this.Write("</td>\r\n        <td>");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetTimeZone(1)));
            this.Write("</td>\r\n    </tr>\r\n</table>\r\n\r\n<h2>Storage</h2>\r\n<hr />\r\n<table>\r\n    <tr>\r\n      " +
                    "  <td>Windows (SMB/CIFS)</td>\r\n        <td>");
            // There is no default case. A null state from a missing controller writes nothing
            // between the surrounding td tags.
            switch (GetCifsState(0)) {
            case StorageProtocolState.ShareCreated:
            // For a created share, writes the size in bold followed by the UNC path on the next
            // line.
            this.Write("                <strong>");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetCifsShareSize(0)));
            this.Write("</strong><br />\r\n                ");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetCifsSharePath(0)));
            this.Write(" (deduplication enabled)\r\n                ");
            break;
            case StorageProtocolState.Enabled:
            this.Write("<strong>Enabled</strong>");
            break;
            case StorageProtocolState.Disabled:
            this.Write("Not enabled");
            break;
            }
            this.Write("</td>\r\n        <td>");
            switch (GetCifsState(1)) {
            case StorageProtocolState.ShareCreated:
            this.Write("                <strong>");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetCifsShareSize(1)));
            this.Write("</strong><br />\r\n                ");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetCifsSharePath(1)));
            this.Write(" (deduplication enabled)\r\n                ");
            break;
            case StorageProtocolState.Enabled:
            this.Write("<strong>Enabled</strong>");
            break;
            case StorageProtocolState.Disabled:
            this.Write("Not enabled");
            break;
            }
            this.Write("</td>\r\n    </tr><tr>\r\n        <td>UNIX/Linux (NFS)</td>\r\n        <td>");
            // The NFS cell follows the CIFS pattern but shows the export path of the form
            // address:/vol/name.
            switch (GetNfsState(0)) {
            case StorageProtocolState.ShareCreated:
            this.Write("<strong>");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetNfsExportSize(0)));
            this.Write("</strong><br />");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetNfsExportPath(0)));
            this.Write(" (deduplication enabled) ");
            break;
            case StorageProtocolState.Enabled:
            this.Write("<strong>Enabled</strong>");
            break;
            case StorageProtocolState.Disabled:
            this.Write("Not enabled");
            break;
            }
            this.Write("</td>\r\n        <td>");
            switch (GetNfsState(1)) {
            case StorageProtocolState.ShareCreated:
            this.Write("<strong>");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetNfsExportSize(1)));
            this.Write("</strong><br />");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetNfsExportPath(1)));
            this.Write(" (deduplication enabled) ");
            break;
            case StorageProtocolState.Enabled:
            this.Write("<strong>Enabled</strong>");
            break;
            case StorageProtocolState.Disabled:
            this.Write("Not enabled");
            break;
            }
            this.Write("</td>\r\n    </tr><tr>\r\n        <td>iSCSI</td>\r\n        <td>");
            // The iSCSI cell shows the volume name where CIFS and NFS show a path.
            switch (GetIscsiState(0)) {
            case StorageProtocolState.ShareCreated:
            this.Write("<strong>");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetIscsiVolumeSize(0)));
            this.Write("</strong><br />");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetIscsiVolumeName(0)));
            this.Write(" (deduplication enabled) ");
            break;
            case StorageProtocolState.Enabled:
            this.Write("<strong>Enabled</strong>");
            break;
            case StorageProtocolState.Disabled:
            this.Write("Not enabled");
            break;
            }
            this.Write("</td>\r\n        <td>");
            switch (GetIscsiState(1)) {
            case StorageProtocolState.ShareCreated:
            this.Write("<strong>");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetIscsiVolumeSize(1)));
            this.Write("</strong><br />");
            this.Write(this.ToStringHelper.ToStringWithCulture(GetIscsiVolumeName(1)));
            this.Write(" (deduplication enabled) ");
            break;
            case StorageProtocolState.Enabled:
            this.Write("<strong>Enabled</strong>");
            break;
            case StorageProtocolState.Disabled:
            this.Write("Not enabled");
            break;
            }
            this.Write("</td>\r\n    </tr>\r\n</table>\r\n\r\n<h2>Support</h2>\r\n<hr />\r\n<table>\r\n    <tr>\r\n   " +
                    "     <td>AutoSupport</td><td><strong>");
            // A single cell for the whole system, since AutoSupport status is read from _system
            // and not per controller.
            this.Write(this.ToStringHelper.ToStringWithCulture(AutosupportStatus()));
            this.Write("</strong></td>\r\n    </tr>\r\n</table>\r\n\r\n<h2>Next Steps</h2>\r\n<hr />\r\n<table id=\"ne" +
                    "xtSteps\">\r\n    <tr>\r\n    <td><a href=\"");
            // The same OemInfo URL serves as both the link target and its tooltip.
            this.Write(this.ToStringHelper.ToStringWithCulture(OemInfo.HelpUrl));
            this.Write("\" title=\"");
            this.Write(this.ToStringHelper.ToStringWithCulture(OemInfo.HelpUrl));
            this.Write("\" target=\"_blank\" >Register for support</a>\r\n    </td>\r\n    <td>\r\n        <ul>" +
                    "\r\n        <li>Create a support account</li>\r\n        <li>Register your storage syste" +
                    "m</li>\r\n        <li>Download licenses you ordered</li>\r\n        </ul> \r\n    </td>\r" +
                    "\n    </tr>\r\n    <tr>\r\n    <td><a href=\"");
            // Same pattern as the help link, using the OnCommandUrl value.
            this.Write(this.ToStringHelper.ToStringWithCulture(OemInfo.OnCommandUrl));
            this.Write("\" title=\"");
            this.Write(this.ToStringHelper.ToStringWithCulture(OemInfo.OnCommandUrl));
            this.Write("\" target=\"_blank\" >Download OnCommand System Manager</a>\r\n    </td>\r\n    <td>" +
                    "\r\n        <ul>\r\n        <li>Provision additional storage</li>\r\n        <li>Set up" +
                    " data protection</li>\r\n        </ul>\r\n    </td> \r\n    </tr>\r\n</table>\r\n\r\n</body>" +
                    "\r\n\r\n</html>\r\n");
            // Returns everything appended to GenerationEnvironment by the Write calls above.
            return this.GenerationEnvironment.ToString();
        }
    }
}

#pragma warning restore 1591
