/*
 * View model for the license part of the cluster setup page: it shows the licenses already on the
 * cluster, accepts new keys typed as free text, and applies or removes licenses one item at a
 * time. Typed text is split and checked in ValidateEnterLicencesText, and each valid key becomes
 * an item that ApplyLicenses puts on LicensesQueue. The queue calls Execute on each item and then
 * Completed or Failed, then OnIdle once it runs dry. The item's State chooses the branch in all
 * three, and HasErrors carries the outcome from the Execute step to the completion step. Each
 * apply or delete re-runs the license query, and RefreshLicenses then rebuilds AppliedLicenses
 * from SystemSetupWizardModel.ClusterNodes.AppliedLicenses.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Timers;
using System.Windows;
using DataONTAP.C.Types.LicenseV2;
using DataONTAP.SystemSetup.MVVM.Framework;
using DataONTAP.SystemSetup.MVVM.Patterns;
using DataONTAP.SystemSetup.Tasks.ClusterMode;
using log4net;
using GaldaLor.Ontapi.Filer.C;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.Wizard;

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
    public class ClusterLicensesViewModel : ViewModelBase
    {
        /// <summary>
        /// Values matched case-insensitively against a license's Type in RefreshLicenses; "license"
        /// marks a per-node license, and any other type is grouped with the cluster-wide (site and
        /// cluster) licenses.
        /// </summary>
        public class LicenseType
        {
            public const string Site = "site";
            public const string Cluster = "cluster";
            public const string Node = "license";

        }

        /// <summary>
        /// Two items count as equal when their Package matches, even if their serial numbers
        /// differ; both arguments must be non-null.
        /// </summary>
        public class LicenseItemComparer : IEqualityComparer<LicenseItemViewModel>
        {
            bool IEqualityComparer<LicenseItemViewModel>.Equals(LicenseItemViewModel x, LicenseItemViewModel y)
            {
                return x.Package == y.Package;
            }

            int IEqualityComparer<LicenseItemViewModel>.GetHashCode(LicenseItemViewModel obj)
            {
                return obj.Package.GetHashCode();
            }
        }

        public  ClusterSupportConfigurationPageViewModel ParentViewModel { get; set; }
        public IWizardViewModel WizardViewModel { get; set; }
        public ISystemSetupWizardModel SystemSetupWizardModel { get; set; }
        public ISystemSetupWizardViewModel SystemSetupWizardViewModel { get; set; }
        private readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Used three ways: to split the typed text into keys, to spot that the user has finished a
        /// key, and to swallow the separators that follow a key when it is cut out of the text.
        /// </summary>
        private readonly char[] _separators = new[] { ' ', ',', '\r', '\n', '\t' };

        /// <summary>
        /// One query task is reused for the re-query that follows every apply and every delete.
        /// </summary>
        private readonly ClusterQueryLicensesTask _clusterQueryLicensesTask = new ClusterQueryLicensesTask();

        private RelayCommand _applyCommand;
        public RelayCommand ApplyCommand
        {
            get { return _applyCommand; }
            set { ChangeProperty(ref _applyCommand, value, () => ApplyCommand); }
        }

        private ObservableCollection<LicenseItemViewModel> _appliedLicenses;

        public ObservableCollection<LicenseItemViewModel> AppliedLicenses
        {
            get { return _appliedLicenses; }
            set { ChangeProperty(ref _appliedLicenses, value, () => AppliedLicenses); }
        }

        private ObservableCollection<LicenseItemViewModel> _licenseNotifications;
        public ObservableCollection<LicenseItemViewModel> LicenseNotifications
        {
            get { return _licenseNotifications; }
            set { ChangeProperty(ref _licenseNotifications, value, () => LicenseNotifications); }
        }

        private string _enterLicenseKeys;
        public string EnterLicenseKeys
        {
            get
            {
                return _enterLicenseKeys;
            }
            set
            {
                // Validation runs only when ChangeProperty reports a change and the text ends in a
                // separator. Typing the letters of a key does not validate; typing a space, or
                // pasting text that ends in a newline, does.
                if (ChangeProperty(ref _enterLicenseKeys, value, () => EnterLicenseKeys) &&
                    !string.IsNullOrEmpty(_enterLicenseKeys) &&
                    _separators.Contains(_enterLicenseKeys.Last()))
                {
                    ForceTextValidation();
                }
            }
        }

        /// <summary>
        /// Plain auto-property with no notification of its own; the IsApplying setter keeps it the
        /// inverse of IsApplying and raises its change event by hand.
        /// </summary>
        public bool CanEnterLicenseKey { get; set; }

        private bool _isApplying;
        public bool IsApplying
        {
            get
            {
                return _isApplying;
            }

            set
            {
                ChangeProperty(ref _isApplying, value, () => IsApplying);
                CanEnterLicenseKey = !_isApplying;
                RaisePropertyChanged("CanEnterLicenseKey");
            }
        }

        private Visibility _licenseVisibility;
        public Visibility LicenseVisibility
        {
            get
            {
                return _licenseVisibility;
            }

            set
            {
                ChangeProperty(ref _licenseVisibility, value, () => LicenseVisibility);
            }
        }

        public TaskQueue<LicenseItemViewModel> LicensesQueue { get; set; }

        public ClusterLicensesViewModel(ClusterSupportConfigurationPageViewModel parentViewModel)
        {
            ParentViewModel = parentViewModel;
            WizardViewModel = parentViewModel.WizardViewModel;
            SystemSetupWizardModel = parentViewModel.SystemSetupWizardModel;
            SystemSetupWizardViewModel = parentViewModel.SystemSetupWizardViewModel;
            AppliedLicenses = new ObservableCollection<LicenseItemViewModel>();
            LicenseNotifications = new ObservableCollection<LicenseItemViewModel>();
            // Setting this through the property also sets CanEnterLicenseKey to true at start-up.
            IsApplying = false;
            // The command can run only while no apply or remove is in progress; OnIdle clears
            // IsApplying again.
            ApplyCommand = new RelayCommand(ApplyLicenses, () => !IsApplying);
            // Per item, the queue calls Execute and then Completed or Failed; OnIdle runs when the
            // queue has no work left.
            LicensesQueue = new TaskQueue<LicenseItemViewModel>(Execute, Completed, Failed, OnIdle);
        }

        /// <summary>
        /// Dispatches on the item's State; items in any other state are passed over. The background
        /// methods leave State unchanged, so Completed and Failed see the same state.
        /// </summary>
        public void Execute(LicenseItemViewModel licenseItem)
        {
            if (licenseItem.State == LicenseItemViewModel.LicenseState.ApplyingKey)
            {
                ApplyLicenseKeyOnBackground(licenseItem);
            }
            else if (licenseItem.State == LicenseItemViewModel.LicenseState.RemovingLicense)
            {
                DeleteLicenseOnBackground(licenseItem);
            }
        }

        public void Completed(LicenseItemViewModel licenseItem)
        {
            if (licenseItem.State == LicenseItemViewModel.LicenseState.ApplyingKey)
            {
                ApplyLicenseCompleted(licenseItem);
            }
            else if (licenseItem.State == LicenseItemViewModel.LicenseState.RemovingLicense)
            {
                RemoveLicenseCompleted(licenseItem);
            }
        }

        /// <summary>
        /// Refreshes the list first, so the shown licenses match the cluster even after an
        /// exception, then records a failure state on the item and shows an error box.
        /// </summary>
        public void Failed(LicenseItemViewModel licenseItem, Exception failure)
        {
            RefreshLicenses();

            if (licenseItem.State == LicenseItemViewModel.LicenseState.RemovingLicense)
            {
                licenseItem.State = LicenseItemViewModel.LicenseState.Failed;
                MessageBox.Show(ResourceStrings.ClusterSupportConfigurationPage_UnexpectedErrorOnLicense(licenseItem.Description),
                    ResourceStrings.ClusterSupportConfigurationPage_RemovingLicense(),
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else if (licenseItem.State == LicenseItemViewModel.LicenseState.ApplyingKey)
            {
                licenseItem.State = LicenseItemViewModel.LicenseState.FailedToRemove;
                MessageBox.Show(ResourceStrings.ClusterSupportConfigurationPage_UnexpectedErrorOnKey(licenseItem.Code),
                    ResourceStrings.ClusterSupportConfigurationPage_ApplyingLicense(),
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Turns navigation back on and clears IsApplying, which enables ApplyCommand and key entry
        /// again.
        /// </summary>
        public void OnIdle()
        {
            WizardViewModel.EnableNavigationButtons(true);
            IsApplying = false;
        }

        #region Apply

        private void ApplyLicenseKeyOnBackground(LicenseItemViewModel licenseItem)
        {
            _log.InfoFormat("Applying license key {0}...", licenseItem.Code);
            // AddLicense takes a list, but each item sends a single key, so a non-empty result
            // belongs to that key. Any result entry means failure, and only the first entry's
            // Description is shown.
            var licenseResult = SystemSetupWizardModel.ClusterNodes.Service.License.AddLicense(
                new List<string>() { licenseItem.Code });

            if (licenseResult != null && licenseResult.Any())
            {
                licenseItem.HasErrors = true;
                licenseItem.Message = licenseResult.First().Description;
                // The key is added to the message only when the service text does not already name
                // it.
                if (!licenseItem.Message.Contains(licenseItem.Code))
                {
                    licenseItem.Message = ResourceStrings.ClusterSupportConfigurationPage_LicenseFailed(licenseItem.Code, licenseItem.Message);
                }

                _log.InfoFormat("Error applying license key {0}: {1}", licenseItem.Code, licenseItem.Message);
            }

            _log.InfoFormat("Re-querying licenses for refresh...");
            // The re-query runs on both success and failure, so that ApplyLicenseCompleted can
            // rebuild the list from current data.
            _clusterQueryLicensesTask.Run(SystemSetupWizardModel.ClusterNodes);
        }

        private void ApplyLicenseCompleted(LicenseItemViewModel licenseItem)
        {
            RefreshLicenses();

            if (licenseItem.HasErrors)
            {
                licenseItem.State = LicenseItemViewModel.LicenseState.Failed;
                // A failed key goes to the top of the notifications and stays in the typed text,
                // so the user can correct it and apply again.
                MoveLicenseFromPendingToHistory(licenseItem);
                return;
            }

            // Only a successful key is removed from the text box, so applying again does not send
            // it twice.
            UpdateEnterLicenseKeysText(licenseItem.Code);

            licenseItem.State = LicenseItemViewModel.LicenseState.Done;
            licenseItem.Message = ResourceStrings.ClusterSupportConfigurationPage_LicenseWasApplied(licenseItem.Code);
            // Successes are appended at the end, whereas failures and removals are inserted at the
            // front.
            LicenseNotifications.Add(licenseItem);
        }

        // Removes the applied license key from the pending list (if any).
        internal void UpdateEnterLicenseKeysText(string licenseKey)
        {
            // Requires _enterLicenseKeys to be non-null; trimming here also removes a separator
            // left behind by an earlier cut.
            _enterLicenseKeys = _enterLicenseKeys.Trim();

            // Finds the first match only, ignoring case. With text "K1, K2", where K1 is the
            // 28-character key, index is 0, end starts at 28 and moves past ',' and ' ' to 30,
            // which leaves "K2".
            var index = _enterLicenseKeys.IndexOf(licenseKey, StringComparison.OrdinalIgnoreCase);
            if (index >= 0)
            {
                var end = index + licenseKey.Length;
                while (end < _enterLicenseKeys.Length && _separators.Contains(_enterLicenseKeys[end]))
                {
                    ++end;
                }

                // Only separators after the key are removed, so "K2 K1" becomes "K2 " until the
                // next trim.
                _enterLicenseKeys = _enterLicenseKeys.Substring(0, index) + _enterLicenseKeys.Substring(end);
            }

            // The backing field is written directly, which skips the setter's validation, so the
            // change event has to be raised here.
            RaisePropertyChanged("EnterLicenseKeys");
        }
        #endregion

        #region Delete
        private void DeleteLicenseOnBackground(LicenseItemViewModel licenseItem)
        {
            // The finally block runs the re-query even when DeleteLicense throws; the exception
            // still reaches the queue, which then calls Failed.
            try
            {
                _log.InfoFormat("Removing license {0}...", licenseItem.Description);
                var result = SystemSetupWizardModel.ClusterNodes.Service.License.DeleteLicense(licenseItem.Package,
                    licenseItem.SerialNumber);
                // A positive Errno means failure; a null result counts as success.
                if (result != null && result.Errno > 0)
                {
                    licenseItem.HasErrors = true;
                    // A node license names its serial number, because the same package can be
                    // deleted once per node serial.
                    licenseItem.Message = licenseItem.IsNodeLicense
                        ? string.Format("{0}/{1}: {2}", licenseItem.Description, licenseItem.SerialNumber,
                            result.FailureReason)
                        : string.Format("{0}: {1}", licenseItem.Description, result.FailureReason);

                    _log.InfoFormat("Error removing license {0}: {1}", licenseItem.Description, licenseItem.Message);
                }
            }
            finally
            {
                _log.InfoFormat("Re-querying licenses for refresh...");
                _clusterQueryLicensesTask.Run(SystemSetupWizardModel.ClusterNodes);
            }
        }

        private void RemoveLicenseCompleted(LicenseItemViewModel licenseItem)
        {
            RefreshLicenses();

            if (licenseItem.HasErrors)
            {
                licenseItem.State = LicenseItemViewModel.LicenseState.FailedToRemove;
                // Shows the remove button again so the user can retry, since RemoveLicense hid it
                // before queueing.
                licenseItem.RemoveVisibility = Visibility.Visible;
            }
            else
            {
                licenseItem.State = LicenseItemViewModel.LicenseState.Removed;
                licenseItem.Message = licenseItem.IsNodeLicense
                    ? ResourceStrings.ClusterSupportConfigurationPage_LicenseWasRemoved1(licenseItem.Description,
                        licenseItem.SerialNumber)
                    : ResourceStrings.ClusterSupportConfigurationPage_LicenseWasRemoved(licenseItem.Description);
            }
            LicenseNotifications.Insert(0, licenseItem);
        }
        #endregion

        /// <summary>
        /// Returns without change when the parent page is not clustered. Otherwise it clears
        /// AppliedLicenses and refills it from four groups of the model's license list.
        /// </summary>
        public void RefreshLicenses()
        {
            if (!ParentViewModel.IsClustered)
            {
                return;
            }

            // Get the licenses!
            _log.InfoFormat("Refreshing the applied licenses list...");
            AppliedLicenses.Clear();

            // First handle cluster, site
            var valid_cluster_licensing = SystemSetupWizardModel.ClusterNodes.AppliedLicenses.Where(info => !string.Equals(info.Type, LicenseType.Node, StringComparison.OrdinalIgnoreCase)).ToList();
            // The line above takes every license that is not node-type. This one takes node-type
            // licenses owned by the cluster name rather than by a node.
            var invalid_cluster_licensing = SystemSetupWizardModel.ClusterNodes.AppliedLicenses.Where(info => string.Equals(info.Type, LicenseType.Node, StringComparison.OrdinalIgnoreCase) && info.Owner == SystemSetupWizardModel.ClusterNodes.PrimaryNode.Info.ClusterName).ToList();

            // Second handle nodes
            var valid_licenses_grouped = SystemSetupWizardModel.ClusterNodes
                .AppliedLicenses.Where(
                    info =>
                    SystemSetupWizardModel.ClusterNodes.Nodes.Any(node => node.Name == info.Owner)
                    && string.Equals(info.Type, LicenseType.Node, StringComparison.OrdinalIgnoreCase))
                .GroupBy(info => info.Description).ToList();
            // Node-type licenses owned by neither a current node nor the cluster name, grouped by
            // Description into one item each. The group just before this takes node licenses whose
            // owner is a current node and builds its items with the node count.
            var invalid_licenses_grouped = SystemSetupWizardModel.ClusterNodes.AppliedLicenses.Where(
                info => SystemSetupWizardModel.ClusterNodes.Nodes.All(node => node.Name != info.Owner)
                && SystemSetupWizardModel.ClusterNodes.PrimaryNode.Info.ClusterName != info.Owner
                && string.Equals(info.Type, LicenseType.Node, StringComparison.OrdinalIgnoreCase)).GroupBy(info => info.Description).
                ToList();

            var appliedLicensesList = new List<LicenseItemViewModel>();

            // Add Active node licenses
            valid_licenses_grouped.ForEach(group =>
                appliedLicensesList.Add(new LicenseItemViewModel(this, group, SystemSetupWizardModel.ClusterNodes.Nodes.Count)));
            // Log Active node licenses
            valid_licenses_grouped.ForEach(group => _log.InfoFormat("Valid node license {0}: {1}", group.Key, group.Count()));

            // Add Inactive node licenses
            invalid_licenses_grouped.ForEach(group =>
                appliedLicensesList.Add(new LicenseItemViewModel(this, group)));
            // Log inactive node licenses
            invalid_licenses_grouped.ForEach(group => _log.InfoFormat("Invalid locked license {0}: {1}", group.Key, group.Count()));

            // Add node licenses owned by the cluster
            invalid_cluster_licensing.ForEach(info =>
                appliedLicensesList.Add(new LicenseItemViewModel(this, info, false)));
            // Log node licenses owned by the cluster
            invalid_cluster_licensing.ForEach(info => _log.InfoFormat("Valid cluster license {0}", info.Package));

            // Add cluster and site licenses
            valid_cluster_licensing.ForEach(info =>
                appliedLicensesList.Add(new LicenseItemViewModel(this, info, false)));
            // Log cluster and site licenses
            valid_cluster_licensing.ForEach(info => _log.InfoFormat("Valid site license {0}", info.Package));

            // OrderBy is stable, so items with the same Description keep the order in which the
            // groups were added above.
            AppliedLicenses.AddRange(appliedLicensesList.OrderBy(item => item.Description));
        }

        /// <summary>
        /// Returns an empty string for a valid key, otherwise a message naming the token. Length is
        /// checked first, then every character must be a letter or digit and also upper case. A
        /// digit is never upper case, so a 28-character token with a '7' in it is rejected.
        /// </summary>
        private string ValidateLicenseKey(string text)
        {
            if (text.Length != 28)
            {
                return string.Format("{0} must be exactly {1} characters", text, 28);
            }

            if (text.ToCharArray().Any(ch => !char.IsLetterOrDigit(ch) || !char.IsUpper(ch)))
            {
                return string.Format("{0} must contain only capital letters (A-Z)", text);
            }

            return string.Empty;
        }

        private bool IsValidLicenseKey(string text)
        {
            return string.IsNullOrEmpty(ValidateLicenseKey(text));
        }

        /// <summary>
        /// Returns without change when no typed key is valid; messages for invalid tokens are
        /// already in LicenseNotifications by then. Navigation is turned off before the items are
        /// queued, and OnIdle turns it back on.
        /// </summary>
        public void ApplyLicenses()
        {
            List<string> licenseKeys;
            if (!ValidateEnterLicencesText(out licenseKeys))
            {
                return;
            }

            WizardViewModel.EnableNavigationButtons(false);
            IsApplying = true;

            // Every valid token becomes its own item, so a key typed twice is queued twice. ToList
            // builds all items before the first one is queued.
            licenseKeys.Select(licenseKey => new LicenseItemViewModel(this) { Code = licenseKey, State = LicenseItemViewModel.LicenseState.ApplyingKey })
                .ToList()
                .ForEach(item => LicensesQueue.EnqueueTask(item));
        }

        public void RemoveLicense(LicenseItemViewModel licenseItem)
        {

            // Nothing changes unless the user answers Yes.
            if (!ParentViewModel.SystemSetupWizardViewModel.MVVMServices.ShowMessageBox(ResourceStrings.ClusterSupportConfigurationPage_AskingOnRemove(licenseItem.Description),
                ResourceStrings.ClusterSupportConfigurationPage_RemovingLicense(),
                MessageBoxButton.YesNo, MessageBoxImage.Question))
            {
                return;
            }

            // Clears earlier apply and remove messages, so the notifications show only this
            // removal's outcome.
            LicenseNotifications.Clear();
            licenseItem.RemoveVisibility = Visibility.Collapsed;

            licenseItem.State = LicenseItemViewModel.LicenseState.RemovingLicense;
            WizardViewModel.EnableNavigationButtons(false);


            // A grouped node license has no single serial number, so a new item built from it with
            // one serial set is queued for each entry in SerialNumbers. The grouped item itself is
            // not queued and keeps the RemovingLicense state.
            if (string.IsNullOrEmpty(licenseItem.SerialNumber))
            {
                foreach (var serialNumber in licenseItem.SerialNumbers)
                {
                    var delete_license = new LicenseItemViewModel(licenseItem) { SerialNumber = serialNumber };
                    LicensesQueue.EnqueueTask(delete_license);
                }
            }
            else
            {
                LicensesQueue.EnqueueTask(licenseItem);
            }
        }

        /// <summary>
        /// Runs only for its effect on LicenseNotifications; the list of keys it returns is not
        /// used.
        /// </summary>
        public void ForceTextValidation()
        {
            List<string> keys;
            ValidateEnterLicencesText(out keys);
        }

        /// <summary>
        /// Clearing the notifications here also drops earlier apply and remove results, every time
        /// the text is validated.
        /// </summary>
        private bool ValidateEnterLicencesText(out List<string> licenseKeys)
        {
            // Clear previous validation errors for keys
            LicenseNotifications.Clear();

            licenseKeys = new List<string>();

            // Nothing to validate
            if (string.IsNullOrEmpty(EnterLicenseKeys))
            {
                return false;
            }

            // Split license keys into tokens and validate them
            var entered_text = EnterLicenseKeys.Trim(new[] { ' ' });
            // Only spaces were trimmed on the line above; splitting on every separator and
            // dropping empty entries turns "K1,,\nK2" into two tokens.
            var tokens = entered_text.Split(_separators, StringSplitOptions.RemoveEmptyEntries);
            licenseKeys = tokens.Where(IsValidLicenseKey).ToList();
            // Each invalid token is validated again to get its message, and each message is shown
            // as an item in the Invalid state.
            var invalidLicenseKeys = tokens.Where(token => !IsValidLicenseKey(token)).Select(ValidateLicenseKey).ToArray();
            LicenseNotifications.AddRange(invalidLicenseKeys.Select(text => new LicenseItemViewModel(this) { Message = text, State = LicenseItemViewModel.LicenseState.Invalid }).ToList());

            // Returns false when no key is valid, even if invalid tokens were found, so
            // ApplyLicenses then only shows the errors.
            return licenseKeys.Any();
        }

        internal void MoveLicenseFromPendingToHistory(LicenseItemViewModel item)
        {
            // Puts the item at the front, so the newest result is shown first.
            LicenseNotifications.Insert(0, item);
        }
    }
}
