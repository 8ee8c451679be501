/*
 * Drives a page-based wizard window: the pages are held in order in Pages, one of them is active,
 * and the Back, Next, Cancel and Close buttons are routed to callbacks on the active page. Back
 * and Next build a WizardPageEventArgs that names the neighbouring page and let the active page
 * cancel the move or name another target. The target is then activated and the sequence map of
 * steps is rebuilt. All four button commands pass through a guard that drops re-entrant calls and
 * calls within 500 ms of the previous one. Pages must be added before the window loads, because
 * Loaded activates page 0 when nothing is active yet.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Linq.Expressions;
using System.Reflection;
using DataONTAP.SystemSetup.MVVM.Framework;
using System.Windows.Forms;
using log4net;

namespace DataONTAP.SystemSetup.MVVM.Wizard
{
    public class WizardViewModel : WindowViewModel, IWizardViewModel
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Only the Navigate wrapper touches _navigating and _lastNavigate; MinValue lets the first
        /// click through.
        /// </summary>
        private bool _navigating;
        private DateTime _lastNavigate = DateTime.MinValue;
        private IWizardPage _activePage;
        private int _activeIndex;
        private bool _close;
        private bool _backEnabled;
        private bool _nextEnabled;
        private bool _closeEnabled;
        private bool _cancelEnabled;
        private Visibility _backVisibility;
        private Visibility _nextVisibility;
        private Visibility _closeVisibility;
        private Visibility _cancelVisibility;
        private Visibility _sequenceMapVisibility;
        private ObservableCollection<SequenceItem> _sequenceItems;
        private ICommand _cancelCommand;
        private ICommand _closeCommand;
        private ICommand _nextCommand;
        private ICommand _backCommand;

        public WizardViewModel()
        {
            Pages = new List<IWizardPage>();
            WindowLoaded += Loaded;
            WindowClosing += Closing;
            SequenceItems = new ObservableCollection<SequenceItem>();
            SequenceMapVisibility = Visibility.Collapsed;
            DisabledPages = new List<int>();
        }

        public string Title { get { return Program.ApplicationName; } }
        public string Version { get { return Program.ApplicationName + " " + Program.Version; } }

        /// <summary>
        /// Holds indexes into Pages; RebuildSequenceMap shows earlier pages listed here as not done
        /// and not clickable.
        /// </summary>
        public IList<int> DisabledPages { get; private set; }

        public IList<IWizardPage> Pages { get; private set; }

        public IWizardPage FindPage(string pageName)
        {
            return Pages.FirstOrDefault(page => page.Name == pageName);
        }

        public IWizardPage ActivePage
        {
            get { return _activePage; }
            // No change notification is raised for ActivePage itself, so bindings see the move
            // through ActiveIndex. A page missing from Pages would give ActiveIndex -1, and null
            // leaves ActiveIndex unchanged.
            set
            {
                _activePage = value;
                if (value != null)
                {
                    ActiveIndex = Pages.IndexOf(_activePage);
                }
            }
        }

        public int ActiveIndex
        {
            get { return _activeIndex; }
            set { ChangeProperty(ref _activeIndex, value, "ActiveIndex"); }
        }

        /// <summary>
        /// Set to true once a cancel or close has been accepted; the Closing handler skips the
        /// page's cancel query when it is already true.
        /// </summary>
        public bool Close
        {
            get { return _close; }
            set { ChangeProperty(ref _close, value, "Close"); }
        }

        public bool BackEnabled
        {
            get { return _backEnabled; }
            set { ChangeProperty(ref _backEnabled, value, "BackEnabled"); }
        }

        public bool NextEnabled
        {
            get { return _nextEnabled; }
            set { ChangeProperty(ref _nextEnabled, value, "NextEnabled"); }
        }

        public bool CloseEnabled
        {
            get { return _closeEnabled; }
            set { ChangeProperty(ref _closeEnabled, value, "CloseEnabled"); }
        }

        public bool CancelEnabled
        {
            get { return _cancelEnabled; }
            set { ChangeProperty(ref _cancelEnabled, value, "CancelEnabled"); }
        }

        public Visibility BackVisibility
        {
            get { return _backVisibility; }
            set { ChangeProperty(ref _backVisibility, value, "BackVisibility"); }
        }

        public Visibility NextVisibility
        {
            get { return _nextVisibility; }
            set { ChangeProperty(ref _nextVisibility, value, "NextVisibility"); }
        }

        public Visibility CloseVisibility
        {
            get { return _closeVisibility; }
            set { ChangeProperty(ref _closeVisibility, value, "CloseVisibility"); }
        }

        public Visibility CancelVisibility
        {
            get { return _cancelVisibility; }
            set { ChangeProperty(ref _cancelVisibility, value, "CancelVisibility"); }
        }

        public Visibility SequenceMapVisibility
        {
            get { return _sequenceMapVisibility; }
            set { ChangeProperty(ref _sequenceMapVisibility, value, "SequenceMapVisibility"); }
        }

        public ObservableCollection<SequenceItem> SequenceItems
        {
            get { return _sequenceItems; } 
            set
            {
                ChangeProperty(ref _sequenceItems, value, "SequenceItems");
            }
        }


        /// <summary>
        /// Wraps a button action so that a call is dropped while another navigation runs or within
        /// 500 ms of the end of the last one, measured in either direction of the clock. The
        /// finally block clears the flag and stamps the time even when the action throws. Example:
        /// Next clicked twice 200 ms apart runs only once.
        /// </summary>
        private Action Navigate(Action navigateAction)
        {
            return () =>
                {
                    if (_navigating || Math.Abs((_lastNavigate - Util.Instance.Now()).TotalMilliseconds) < 500)
                    {
                        return;
                    }
                    try
                    {
                        _navigating = true;
                        navigateAction();
                    }
                    finally
                    {
                        _lastNavigate = Util.Instance.Now();
                        _navigating = false;
                    }
                };
        }

        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(Navigate(DoCancel)));
            }
        }

        /// <summary>
        /// The active page can veto the cancel by setting e.Cancel in OnQueryCancel; with no active
        /// page the wizard closes at once.
        /// </summary>
        private void DoCancel()
        {
            var e = new CancelEventArgs();
            if (ActivePage != null)
            {
                _log.InfoFormat("User action: cancelButton clicked on {0}", ActivePage.GetType().Name);
                ActivePage.OnQueryCancel(e);
            }
            if (!e.Cancel)
            {
                Close = true;
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new RelayCommand(Navigate(DoClose)));
            }
        }

        /// <summary>
        /// Follows the same flow as DoCancel, but asks the page through OnWizardClose.
        /// </summary>
        private void DoClose()
        {
            var e = new CancelEventArgs();
            if (ActivePage != null)
            {
                _log.InfoFormat("User action: closeButton clicked on {0}", ActivePage.GetType().Name);
                ActivePage.OnWizardClose(e);
            }
            if (!e.Cancel)
            {
                Close = true;
            }
        }

        public ICommand NextCommand
        {
            get
            {
                return _nextCommand ?? (_nextCommand = new RelayCommand(Navigate(DoNext)));
            }
        }

        /// <summary>
        /// The active page's OnWizardNext can set Cancel to stay, or change NewPage, for example
        /// through MoveToPage, to jump elsewhere; PostChangePage then acts on what it left. On the
        /// last page the default target is the page itself.
        /// </summary>
        private void DoNext()
        {
            WizardPageEventArgs e = PreChangePage(+1);
            if (ActivePage != null)
            {
                _log.InfoFormat("User action: nextButton clicked on {0}", ActivePage.GetType().Name);
                ActivePage.OnWizardNext(e);
            }
            PostChangePage(e);
        }

        public ICommand BackCommand
        {
            get
            {
                return _backCommand ?? (_backCommand = new RelayCommand(Navigate(DoBack)));
            }
        }

        /// <summary>
        /// Mirrors DoNext; on the first page the default target is the first page itself.
        /// </summary>
        private void DoBack()
        {
            WizardPageEventArgs e = PreChangePage(-1);
            if (ActivePage != null)
            {
                _log.InfoFormat("User action: backButton clicked on {0}", ActivePage.GetType().Name);
                ActivePage.OnWizardBack(e);
            }
            PostChangePage(e);
        }

        public void RebuildSequenceMap()
        {
            SequenceMapVisibility = ActiveIndex == 0 ? Visibility.Collapsed : Visibility.Visible;
            SequenceItems.Clear();
            foreach (IWizardPage page in Pages)
            {
                // IndexOf gives the page's position in Pages, which is used both to pick the state
                // and as the item's Index.
                int index = Pages.IndexOf(page);
                string text = page.Description;
                bool enabled = index!=0;
                StopState state;
                if (index == ActiveIndex)
                {
                    state = StopState.Current;
                    enabled = false;
                }
                else if (index <= ActiveIndex)
                {
                    if (DisabledPages.Contains(index))
                    {
                        enabled = false;
                        state = StopState.ToDo;
                    }
                    else
                    {
                        state = StopState.Done;
                    }
                }
                else
                {
                    state = StopState.ToDo;
                    enabled = false;
                }
                // Walks back one DoBack at a time until the clicked step is reached, and stops if
                // a step leaves ActiveIndex where it was because the page cancelled. Example: with
                // page 4 active, clicking step 1 runs DoBack three times. DoBack is called
                // directly, outside the Navigate guard.
                var command = new RelayCommand<SequenceItem>((item) =>
                {
                    while (ActiveIndex > item.Index)
                    {
                        int before = ActiveIndex;
                        DoBack();
                        if (ActiveIndex >= before)
                        {
                            break;
                        }
                    }
                });
                SequenceItems.Add(new SequenceItem
                {
                    Text = text,
                    StopState = state,
                    Enabled = enabled,
                    First = index == 0,
                    Last = (index == Pages.Count - 1),
                    Middle = (index > 0) && (index < Pages.Count - 1),
                    Index = index,
                    Command = command
                });
            }
        }

        /// <summary>
        /// The index must fall within the sequence map as last built, so every call is ignored
        /// while SequenceItems is empty. Duplicates are not added, and the change shows at the next
        /// RebuildSequenceMap.
        /// </summary>
        public void DisablePage(int index)
        {
            if (index < 0 || index >= SequenceItems.Count)
            {
                return;
            }
            if (!DisabledPages.Contains(index))
            {
                DisabledPages.Add(index);
            }
        }

        /// <summary>
        /// Changes only the enabled flags; visibility stays as SetWizardButtons left it.
        /// </summary>
        public void EnableNavigationButtons(bool enable)
        {
            NextEnabled = enable;
            BackEnabled = enable;
            CancelEnabled = enable;
            CloseEnabled = enable;
        }

        private void Loaded(object sender, EventArgs args)
        {
            if (ActivePage == null)
            {
                SetActivePage(0);
            }
        }

        /// <summary>
        /// Runs whenever the window is closing. Unless a cancel or close was already accepted, the
        /// active page is asked and can keep the window open by setting args.Cancel.
        /// </summary>
        private void Closing(object sender, CancelEventArgs args)
        {
            if (!Close)
            {
                OnQueryCancel(args);
            }
        }

        public event EventHandler SetActive;

        /// <summary>
        /// Raises SetActive with a fresh object as sender rather than this wizard.
        /// </summary>
        public void OnSetActive(EventArgs e)
        {
            if (SetActive != null)
            {
                SetActive(new object(), e);
            }
        }

        public void SetActivePage(int pageIndex)
        {
            if (pageIndex < 0 || pageIndex >= Pages.Count)
            {
                // Any index outside 0 to Pages.Count - 1 throws.
                throw new ArgumentOutOfRangeException("pageIndex");
            }
            var page = Pages[pageIndex];
            SetActivePage(page);
        }

        public void SetActivePage(string newPageName)
        {
            var page = FindPage(newPageName);
            if (page == null)
            {
                // An unknown name throws. PostChangePage uses this overload, so a page that sets
                // NewPage to a name not in Pages makes navigation throw.
                throw new Exception(string.Format("Can't find page named {0}", newPageName));
            }
            SetActivePage(page);
        }

        /// <summary>
        /// The new page is shown and linked to this wizard before its OnSetActive runs, so it can
        /// use the wizard there. If it cancels, both pages get their visibility back, ActivePage
        /// stays as it was, and no SetActive event is raised.
        /// </summary>
        public void SetActivePage(IWizardPage newPage)
        {
            var e = new CancelEventArgs();
            if (ActivePage != null)
            {
                ActivePage.PageVisibility = Visibility.Collapsed;
            }
            newPage.PageVisibility = Visibility.Visible;
            newPage.WizardViewModel = this;
            newPage.OnSetActive(e);
            if (!e.Cancel)
            {
                ActivePage = newPage;
                OnSetActive(new EventArgs());
            }
            else
            {
                // Reset visibility of old page
                if (ActivePage != null)
                {
                    ActivePage.PageVisibility = Visibility.Visible;
                }
                newPage.PageVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Returns true when the masked bits form one value defined in WizardButtons and, when
        /// required is set, are non-zero. A mix of several flags passes only if the enum itself
        /// defines that combination.
        /// </summary>
        private bool ExactlyOneFlagSet(WizardButtons buttons, WizardButtons mask, bool required)
        {
            var selected = (buttons & mask);
            return (!required || selected != 0) && Enum.IsDefined(typeof (WizardButtons), selected);
        }

        /// <summary>
        /// Each button is enabled and visible exactly when its flag is set, so a button left out is
        /// both disabled and collapsed.
        /// </summary>
        public void SetWizardButtons(WizardButtons buttons)
        {
            BackEnabled = ((buttons & WizardButtons.Back) != 0);
            BackVisibility = (BackEnabled ? Visibility.Visible : Visibility.Collapsed);
            NextEnabled = ((buttons & WizardButtons.Next) != 0);
            NextVisibility = (NextEnabled ? Visibility.Visible : Visibility.Collapsed);
            CloseEnabled = ((buttons & WizardButtons.Close) != 0);
            CloseVisibility = (CloseEnabled ? Visibility.Visible : Visibility.Collapsed);
            CancelEnabled = ((buttons & WizardButtons.Cancel) != 0);
            CancelVisibility = (CancelEnabled ? Visibility.Visible : Visibility.Collapsed);
        }

        private WizardPageEventArgs PreChangePage(int delta)
        {
            // Out-of-range targets fall back to the current page, so Back on page 0 or Next on the
            // last page names the page that is already active.
            int newPageIndex = ActiveIndex + delta;
            if (newPageIndex < 0 || newPageIndex >= Pages.Count)
            {
                newPageIndex = ActiveIndex;
            }
            var newPage = Pages[newPageIndex];

            var e = new WizardPageEventArgs { NewPage = newPage.Name, Cancel = false };
            return e;
        }

        /// <summary>
        /// Only redirects the pending move; it takes effect in PostChangePage, and only if Cancel
        /// is still false there.
        /// </summary>
        public void MoveToPage(string pageName, WizardPageEventArgs args)
        {
            args.NewPage = pageName;
        }

        /// <summary>
        /// The sequence map is rebuilt even when the new page cancelled its activation, so it
        /// reflects whichever page is active afterwards.
        /// </summary>
        private void PostChangePage(WizardPageEventArgs e)
        {
            if (!e.Cancel)
            {
                SetActivePage(e.NewPage);
                RebuildSequenceMap();
            }
        }

        public void EnableNextButton(bool enabled)
        {
            NextEnabled = enabled;
        }

        public void EnableBackButton(bool enabled)
        {
            BackEnabled = enabled;
        }

        protected virtual void OnQueryCancel(CancelEventArgs e)
        {
            if (ActivePage != null)
            {
                ActivePage.OnQueryCancel(e);
            }
        }

        /// <summary>
        /// Any answer other than Yes cancels; this static form shows a Windows Forms message box
        /// owned by dialogParent.
        /// </summary>
        public static void QueryCancel(CancelEventArgs e, System.Windows.Forms.Control dialogParent)
        {
            DialogResult result = System.Windows.Forms.MessageBox.Show(dialogParent, ResourceStrings.SystemSetupWizard_DoYouWantToCancel(), ResourceStrings.SystemSetupWizard_Title(), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result != DialogResult.Yes)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Cancels when ShowMessageBox returns false, meaning the user did not confirm.
        /// </summary>
        public void QueryCancel(CancelEventArgs e, IWizardPage viewModel)
        {
            e.Cancel = !MVVMServices.ShowMessageBox(ResourceStrings.SystemSetupWizard_DoYouWantToCancel(), ResourceStrings.SystemSetupWizard_Title(), MessageBoxButton.YesNo, MessageBoxImage.Question);
        }
    }
}
