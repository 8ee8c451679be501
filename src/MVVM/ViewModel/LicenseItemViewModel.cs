/*
 * Holds one row of the cluster-license list: a license's package, description, serial number(s),
 * expiry, tooltip text and progress state, plus a remove command that calls back into the owning
 * ClusterLicensesViewModel. One license record goes through the info constructor. Per-node records
 * that share a key go through one of two grouping constructors, which reuse the info constructor
 * and then replace the serial number with a list. Setting Description derives ShortDescr, and
 * setting Expiration derives ExpirationVisibility. Both happen only when ChangeProperty reports
 * that the value actually changed.
 */
using System;
using System.Windows;
using System.Linq;
using C = DataONTAP.C;
using DataONTAP.SystemSetup.MVVM.Framework;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
    public class LicenseItemViewModel : ViewModelBase
    {
        /// <summary>
        /// ApplyingKey is fixed at 4, so value 3 is unused and every later member shifts up: Done
        /// is 5, Failed 6 and IncompleteNodes 12.
        /// </summary>
        public enum LicenseState
        {
            None,
            Invalid,
            DownloadingKey,
            ApplyingKey = 4,
            Done,
            Failed,
            RemovingLicense,
            Removed,
            FailedToRemove,
            InvalidNodes,
            IncompleteNodes
        }

        private LicenseItemViewModel.LicenseState _state;
        public bool IsClusterLicense
        {
            get
            {
                // Only the "base" package counts as the cluster license, and the info constructor
                // keeps its remove button hidden.
                return this.Package == "base";
            }
        }
        public bool IsSameLicense(string package)
        {
            return this.Package == package;
        }
        public bool HasErrors { get; set; }
        public string ToolTip { get; private set; }
        public string NodesInfo { get; private set; }
        public Visibility ExpirationVisibility { get; set; }
        public List<string> SerialNumbers { get; set; }
        public bool IsNodeLicense { get; set; }

        public LicenseItemViewModel.LicenseState State
        {
            get
            {
                return this._state;
            }
            set
            {
                ChangeProperty(ref this._state, value, () => this.State);
            }
        }

        private string _code;
        public string Code
        {
            get { return _code; }
            set { ChangeProperty(ref _code, value, () => Code); }
        }

        private Visibility _removeVisibility;
        public Visibility RemoveVisibility
        {
            get { return _removeVisibility; }
            set { ChangeProperty(ref _removeVisibility, value, () => RemoveVisibility); }
        }

        private string _serialNumber;
        public string SerialNumber
        {
            get { return _serialNumber; }
            set { ChangeProperty(ref _serialNumber, value, () => SerialNumber); }
        }

        private string _message;
        public string Message
        {
            get { return _message; }
            set { ChangeProperty(ref _message, value, () => Message); }
        }

        private string _package;
        public string Package
        {
            get { return _package; }
            set { ChangeProperty(ref _package, value, () => Package); }
        }
        
        private string _description;
        public string Description
        {
            get { return _description; }
            set
            {
                // ShortDescr is recomputed only when the description really changes. For example,
                // "NFS License" matches the case-insensitive " license" suffix, and its last 8
                // characters are cut to leave "NFS", while "FlexClone" is copied unchanged.
                if (ChangeProperty(ref _description, value, () => Description))
                {
                    if (_description.EndsWith(" license", StringComparison.OrdinalIgnoreCase))
                    {
                        ShortDescr = _description.Substring(0, _description.Length - " license".Length);
                    }
                    else
                    {
                        ShortDescr = _description;
                    }
                }
            }
        }

        private string _shortDescr;

        public string ShortDescr
        {
            get { return _shortDescr; }
            set { ChangeProperty(ref _shortDescr, value, () => ShortDescr); }
        }
        
        private string _expiration;
        public string Expiration
        {
            get { return _expiration; }
            set
            {
                // A value equal to the localized "does not expire" text hides the expiration
                // field. ToolTip is re-announced so bindings refresh, although this setter does
                // not rebuild the tooltip text itself.
                if (ChangeProperty(ref _expiration, value, () => this.Expiration))
                {
                    ExpirationVisibility = string.Equals(_expiration, ResourceStrings.ClusterSupportConfigurationPage_DoesNotExpire())
                        ? Visibility.Collapsed : Visibility.Visible;
                    RaisePropertyChanged("ToolTip");
                }
            }
        }

        private RelayCommand _removeCommand;
        public RelayCommand RemoveCommand
        {
            get { return _removeCommand; }
            set { ChangeProperty(ref _removeCommand, value, () => this.RemoveCommand); }
        }

        public LicenseItemViewModel(ClusterLicensesViewModel parent)
        {
            // The can-execute check reads RemoveVisibility, so hiding the remove button also
            // disables the command.
            RemoveCommand = new RelayCommand(
                () => { parent.RemoveLicense(this); },
                () =>
                {
                    return RemoveVisibility != Visibility.Collapsed;
                }
            );
            // Single licenses keep SerialNumbers null, and the grouping constructors fill the list
            // later.
            this.SerialNumbers = null;
            IsNodeLicense = false;
        }

        public LicenseItemViewModel(ClusterLicensesViewModel parent, C.Types.LicenseV2.LicenseV2Info info, bool groupLicense = false)
            : this(parent)
        {
            this.State = LicenseItemViewModel.LicenseState.Done;
            this.Code = info.Package;
            this.Package = info.Package;
            this.SerialNumber = info.SerialNumber;
            this.Description = info.Description;
            this.NodesInfo = string.Empty;
            // Removal is offered unless the license is base, or is cifs/nfs while the cluster has
            // a CIFS/NFS server name set, or is iscsi while iSCSI is enabled.
            this.RemoveVisibility = !IsClusterLicense &&
                                    !(IsSameLicense("cifs") &&
                                      !string.IsNullOrEmpty(parent.SystemSetupWizardModel.ClusterNodes.CifsServer)) &&
                                    !(IsSameLicense("nfs") &&
                                      !string.IsNullOrEmpty(parent.SystemSetupWizardModel.ClusterNodes.NfsServer)) &&
                                    !(IsSameLicense("iscsi") &&
                                      parent.SystemSetupWizardModel.ClusterNodes.IscsiEnabled)
                                        ? Visibility.Visible
                                        : Visibility.Collapsed;

            var expirationValue = info.ExpirationTimeDT.ToString();
            this.ExpirationVisibility = string.IsNullOrEmpty(expirationValue) ? Visibility.Collapsed : Visibility.Visible;
            // The tooltip starts as the description on one line followed by either the "does not
            // expire" text or the localized expiry date.
            this.ToolTip = Description + Environment.NewLine + (string.IsNullOrEmpty(expirationValue)
                                   ? ResourceStrings.ClusterSupportConfigurationPage_DoesNotExpire()
                                   : ResourceStrings.
                                         ClusterSupportConfigurationPage_ExpiresOn(info.ExpirationTimeDT.ToString()));
            // Grouped construction stops here, so no "Cluster license"/"Site license" line is
            // appended and the grouping constructor adds its own lines instead.
            if (groupLicense)
            {
                return;
            }
            // Types "license" and "cluster", matched case-insensitively, are labelled as cluster
            // licenses, and any other type, including null, is labelled a site license.
            if (string.Equals(info.Type, "license", StringComparison.OrdinalIgnoreCase)
                || string.Equals(info.Type, "cluster", StringComparison.OrdinalIgnoreCase))
            {
                this.ToolTip += Environment.NewLine + "Cluster license";
            }
            else
            {
                this.ToolTip += Environment.NewLine + "Site license";
            }
        }

        /// <summary>
        /// Builds one row from per-node licenses sharing a grouping key, using the first record for
        /// the package and description. allNodes is the node count of the cluster.
        /// </summary>
        public LicenseItemViewModel(ClusterLicensesViewModel parent,
            IGrouping<string, C.Types.LicenseV2.LicenseV2Info> group, int allNodes)
            : this(parent, group.First(), true)
        {
            // Coverage of every node counts as complete. For example, a group of 2 in a 4-node
            // cluster shows the 2-of-4 node text and sets State to IncompleteNodes, overriding the
            // Done set by the info constructor.
            if (allNodes == group.Count())
            {
                NodesInfo = ResourceStrings.ClusterSupportConfigurationPage_AllNodesLicense();
            }
            else
            {
                NodesInfo = ResourceStrings.ClusterSupportConfigurationPage_NodeLicense(group.Count(), allNodes);
                State = LicenseState.IncompleteNodes;
            }
            ToolTip += Environment.NewLine;
            ToolTip += NodesInfo;
            ToolTip += Environment.NewLine;
            // The tooltip then lists each owner on its own line.
            ToolTip += string.Join(Environment.NewLine, group.Select(info => info.Owner).ToArray());
            // The single serial is cleared because the group has one serial per node, kept in
            // SerialNumbers.
            SerialNumber = string.Empty;
            SerialNumbers = group.Select(info => info.SerialNumber).ToList();
        }

        /// <summary>
        /// Builds one row for a group of licenses flagged as invalid, and State is forced to
        /// InvalidNodes.
        /// </summary>
        public LicenseItemViewModel(ClusterLicensesViewModel parent,
            IGrouping<string, C.Types.LicenseV2.LicenseV2Info> group)
            : this(parent, group.First(), true)
        {
            State = LicenseState.InvalidNodes;
            int count = group.Count();
            // A count above 1 uses the plural message that includes the count, and a single record
            // uses the singular form.
            NodesInfo = count > 1 ? ResourceStrings.ClusterSupportConfigurationPage_InvalidNodeLicenses(count) : ResourceStrings.ClusterSupportConfigurationPage_InvalidNodeLicense();
            ToolTip += Environment.NewLine;
            ToolTip += ResourceStrings.ClusterSupportConfigurationPage_WrongLicenses();
            ToolTip += Environment.NewLine;
            // The tooltip lists each offending serial number on its own line.
            ToolTip += string.Join(Environment.NewLine, group.Select(info => info.SerialNumber).ToArray());
            SerialNumber = string.Empty;
            SerialNumbers = group.Select(info => info.SerialNumber).ToList();
        }

        /// <summary>
        /// Copies the visible fields from another row and marks the result as a node license. It
        /// does not chain to the parent constructor, so RemoveCommand, ToolTip, NodesInfo,
        /// SerialNumber and SerialNumbers are not set here.
        /// </summary>
        public LicenseItemViewModel(LicenseItemViewModel another)
        {
            this.State = another.State;
            this.Code = another.Code;
            this.RemoveVisibility = another.RemoveVisibility;
            this.Message = another.Message;
            this.Package = another.Package;
            // Assigning through the setters re-derives ShortDescr and ExpirationVisibility from
            // the copied values.
            this.Description = another.Description;
            this.Expiration = another.Expiration;
            IsNodeLicense = true;
        }
    }
}
