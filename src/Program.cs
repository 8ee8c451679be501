using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using log4net;
using log4net.Config;
using log4net.Repository;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.MVVM.ViewModel;
using DataONTAP.SystemSetup.UI;
using System.Windows.Threading;
using System.Diagnostics;

namespace DataONTAP.SystemSetup
{
    public static class Program
    {
        /// <summary>
        /// Only usable once InitLog4Net has loaded the configuration in Main. Messages logged
        /// before that are not written to the configured appenders.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof (Program));
        private static Version _version = typeof (Program).Assembly.GetName().Version;
        /// <summary>
        /// Doubles as the Windows event log source name and the application name shown to the user
        /// and passed to the firewall.
        /// </summary>
        private const string EventSource = "System Setup";

        // handle for mutex
        private static Mutex _singleAppInstanceMutex;

        public static SynchronizationContext UIContext { get; set;}

        /// <summary>
        /// The wizard view model, whose MVVM services show the main wizard window.
        /// </summary>
        public static ISystemSetupWizardViewModel WizardViewModel { get; set; }

        public static string ApplicationName
        {
            get { return EventSource; }
        }

        public static Version Version
        {
            get { return _version; }
        }

        /// <summary>
        /// Returns the path of the first appender that is both named "FileAppender" and exactly of
        /// type FileAppender, so subclasses do not match. Returns null if logging is not configured
        /// or no such appender exists.
        /// </summary>
        public static string LogFile
        {
            get
            {
                // Reflect over log4net repositories and configurations to find the log file.                
                foreach (ILoggerRepository repository in LogManager.GetAllRepositories())
                {
                    foreach (log4net.Appender.IAppender appender in repository.GetAppenders())
                    {
                        if (appender.Name.Equals("FileAppender") &&
                            typeof (log4net.Appender.FileAppender).Equals(appender.GetType()))
                        {
                            return ((log4net.Appender.FileAppender) appender).File;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// WinForms and WPF both need a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        internal static void Main(string[] args)
        {
            // The installer calls the program with /init or /uninit. These switches only register
            // the event source and firewall rules, then return without taking the mutex or showing
            // UI.
            if (args.Length > 0 && args[0].ToLower() == "/init")
            {
                PerformInstallInit();
                return;
            }

            if (args.Length > 0 && args[0].ToLower() == "/uninit")
            {
                PerformUninstallUninit();
                return;
            }
            // Establish the application mutex indicating system is in use
            // May not have the mutex if another instance is running (would fail with exception)
            else if (CreateAppMutex() || _singleAppInstanceMutex.WaitOne(TimeSpan.FromSeconds(10)))
            {
                // We own the mutex
                try
                {

                    // Must run before ConfigureExceptionHandling so that the handlers' _log.Error
                    // calls reach the configured appenders.
                    InitLog4Net();
                    
                    // Exceptions will be logged as they ARE "unhandled", and the program
                    // will exit.
                    ConfigureExceptionHandling();

                    _log.InfoFormat("System Setup {0}", Version);

                    ConfigureVisualStyle();

                    // Must run before Application.Run, because the WPF dispatcher hook and
                    // UIContext depend on the controls being created on this thread.
                    InitUISynchronizationContext();

                    Application.Run(new SystemSetupApplicationContext());
                }
                finally
                {
                    // Always releases the mutex, even when Application.Run throws, so a later
                    // instance's 10-second wait can succeed.
                    ExitForm(0);
                }
            }
            else
            {
                MessageBox.Show("Another instance of System Setup is already running.", EventSource, MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                // A nonzero exit code tells the caller that this run did nothing because another
                // instance was running.
                Environment.ExitCode = 1;
            }
        }

        /// <summary>
        /// Sets the exit code, releases the single-instance mutex once, and asks the message loops
        /// to end. Nulling the field makes a second call skip the release.
        /// </summary>
        public static void ExitForm(int code)
        {
            Environment.ExitCode = code;

            // Release the mutex before exiting
            if (null != _singleAppInstanceMutex)
            {
                _singleAppInstanceMutex.ReleaseMutex();
                _singleAppInstanceMutex = null;
            }
            Application.Exit();
        }

        private static void ConfigureVisualStyle()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }

        private static bool CreateAppMutex()
        {
            bool createdNew = false;

            // Requests initial ownership. createdNew is true only when this call created the named
            // mutex, and only then does this thread already own it.
            _singleAppInstanceMutex = new Mutex(true, @"GaldaLor-SystemSetup-SingleInstanceMutex", out createdNew);
            return createdNew;
        }

        private static void PerformUninstallUninit()
        {
            SystemSetupApplicationContext.RemoveFirewallRules();
        }

        /// <summary>
        /// Must run elevated. Creating an event source and changing firewall rules both need
        /// administrative rights.
        /// </summary>
        private static void PerformInstallInit()
        {
            // add the event source if it doesn't exist
            if (!EventLog.SourceExists(EventSource))
            {
                System.Diagnostics.Trace.WriteLine("Creating event source " + EventSource);
                EventLog.CreateEventSource(EventSource, "Application");
            }
            
            // Old rules are removed before new ones are added, so running the install step again
            // does not leave duplicate rules.
            SystemSetupApplicationContext.RemoveFirewallRules();
            SystemSetupApplicationContext.AddFirewallRules();            
        }

        private static void ConfigureExceptionHandling()
        {
            // Catch middle tier errors
            AppDomain.CurrentDomain.UnhandledException += LogUnhandledException;
            // Catch WinForms presentation tier errors
            Application.ThreadException += LogUnhandledException;
            // Sends UI-thread exceptions to Application.ThreadException instead of the AppDomain
            // handler, so they are shown and logged once by the WinForms handler.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
        }

        private static void InitLog4Net()
        {

            // Must be set before XmlConfigurator.Configure so that layouts referring to the Brand
            // property can resolve it.
            log4net.GlobalContext.Properties["Brand"] = OemInfo.BrandShort;

            // The path is relative, so it resolves against the current working directory, not the
            // executable's folder.
            XmlConfigurator.Configure(new FileInfo("SystemSetupLogSettings.xml"));

        }

        /// <summary>
        /// The SynchronizationContext is used to invoke multi-threaded
        /// Tasks that require a UIContext for GUI updates.
        /// Here, both WinForms and WPF Contexts are set.
        /// 
        /// Implemented because wizardViewModel.SetStatus calls
        /// were failing because they were on the middle tier.
        /// 
        /// However, this approach does not invoke the GUI update
        /// for the wizard tasks because the present UI architectures
        /// in WPF forms (AddDevicesView) and WinForms (SSETaskForm)
        /// is different. For the former, the GUI updates are via MVVM, 
        /// but for the latter it is not.
        /// 
        /// This UIContext is used in async contexts. 
        /// One could alternatively a relegate the async code to T1
        /// which would enable the use of WPF/WinForms automatically.
        /// However, for some long-running tasks like DataReceive, it's
        /// important to not overload T1 with the user-interupt-independent task. 
        /// 
        /// In such situations, after an async call, any UI update calls can still 
        /// be done on the T1 dispatcher thread, which may be currently shielded 
        /// in the current context by a scoped null sync context (WPF/WinForms)
        /// </summary>
        private static void InitUISynchronizationContext()
        {
            // Creation of these enforces the initialization of the synchronization contexts
            new System.Windows.Forms.Control();
            // Creating a WPF control installs a dispatcher on this thread. The Current context
            // read next is whichever context the last constructor installed.
            new System.Windows.Controls.Control();

            // The UIContext is used in Task instantiations that need to update GUIs
            // with events from outside the main dispatcher thread.
            UIContext = SynchronizationContext.Current;

            // Catch presentation tier WPF errors
            Dispatcher.CurrentDispatcher.UnhandledException += LogUnhandledException;
        }

        #region Exception Handling

        /// <summary>
        /// Each of the three unhandled-exception handlers logs the error, shows it, and exits with
        /// code 1, for the WPF, WinForms and AppDomain sources respectively.
        /// </summary>
        public static void LogUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs args)
        {
            Exception e = args.Exception;
            //1. Log Message
            _log.Error(e);
            //2. Display Message
            ShowThreadExceptionDialog(e);
            //3. Exit
            ExitForm(1);
        }

        private static void LogUnhandledException(object sender, ThreadExceptionEventArgs args)
        {
            Exception e = args.Exception;
            //1. Log Message
            _log.Error(e);
            //2. Display Message
            ShowThreadExceptionDialog(e);
            //3. Exit
            ExitForm(1);
        }

        private static void LogUnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            // ExceptionObject is cast directly, which assumes every thrown object is an Exception.
            Exception e = (Exception)args.ExceptionObject;
            //1. Log Message
            _log.Error(e);
            //2. Display Message
            ShowThreadExceptionDialog(e);
            //3. Exit
            ExitForm(1);
        }

        private static void ShowThreadExceptionDialog(Exception e)
        {
            string message =
                "An application error occurred. Contact technical support with the following information:\n\n" +
                e.Message +
                "\n\nStack Trace:\n" +
                e.StackTrace;
            MessageBox.Show(message, "Unexpected Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        #endregion

        #region Nested type: SystemSetupApplicationContext


        internal class SystemSetupApplicationContext : ApplicationContext
        {
            private const string UNABLE_TO_DETERMINE_STATUS =
                "System Setup cannot determine whether your Windows firewall will allow this application to discover new storage systems.\r\nYou may need to manually add an exception for SystemSetup.exe or disable your firewall";

            private const string UNABLE_TO_ALLOW_ACCESS =
                "System Setup cannot communicate through the Windows firewall which is required to discover new storage systems.\r\nYou may need to manually add an exception to allow SystemSetup.exe on public and private networks or disable your firewall";

            private const string ERROR_REMOVING_FIREWALL_RULES =
                "System Setup is unable to remove firewall rules.  You may need to manually remove any rules from the Windows firewall.";

            public static SystemSetupApplicationContext CurrentContext;

            private readonly SystemSetupSplashScreen _splashScreen;


            public SystemSetupApplicationContext()
            {
                // No main form is set, so closing the splash screen does not end the message loop.
                // Only ExitApp does, through ExitThread.
                MainForm = null;
                CurrentContext = this;
                _splashScreen = new SystemSetupSplashScreen();
                _splashScreen.FormClosed += HandleSplashScreenClosed;
                _splashScreen.Show();
            }


            private void HandleSplashScreenClosed(object sender, EventArgs args)
            {
                // The wizard continues only when the splash screen closed with OK. Any other
                // result ends the application.
                if (_splashScreen.DialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    CheckFirewall();
                    ShowMainForm();
                }
                else
                {
                    ExitApp();
                }
                _splashScreen.Dispose();
            }

            /// <summary>
            /// Leaves existing access in place when UDP port 67 is already allowed. Otherwise it
            /// tries to add an application rule. Failures never throw. They are written to the
            /// console and shown in a dialog unless silent is set.
            /// </summary>
            public static void CheckFirewall(bool silent = false)
            {
                FirewallService fs = null;
                try
                {
                    fs = new FirewallService();
                    if (fs.IsPortAllowed(67, System.Net.Sockets.ProtocolType.Udp, null))
                    {
                        return;
                    }
                }
                catch (Exception)
                {
                    if (!silent)
                        MessageBox.Show(UNABLE_TO_DETERMINE_STATUS, "Unable to Determine Firewall Status",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Console.Out.WriteLine(UNABLE_TO_DETERMINE_STATUS);
                    return;
                }
                try
                {
                    // Reached only when the status check succeeded but reported the port as
                    // blocked, so fs is non-null here.
                    fs.AllowApplication(ApplicationName);
                }
                catch (Exception)
                {
                    if (!silent)
                        MessageBox.Show(UNABLE_TO_ALLOW_ACCESS, "Unable to Allow Firewall Access", MessageBoxButtons.OK,
                                        MessageBoxIcon.Warning);
                    Console.Out.Write(UNABLE_TO_ALLOW_ACCESS);
                }
            }

            private void ShowMainForm()
            {
                // Marriage of MVVM <-> form; done BEFORE instantiation of AddStorageView
                Program.WizardViewModel = new SystemSetupWizardViewModel();

                // The callback passed here ends the application context, so closing the wizard
                // window exits the program.
                Program.WizardViewModel.MVVMServices.ShowWindow<SystemSetupWizardView>(vm => { ExitApp(); });
            }

            public void ExitApp()
            {
                Program._log.InfoFormat("System Setup exited");
                ExitThread();
            }

            /// <summary>
            /// Catches every failure so that the /uninit and /init switches never end in an
            /// unhandled exception. The only report is a console line.
            /// </summary>
            internal static void RemoveFirewallRules()
            {
                try
                {
                    var fs = new FirewallService();
                    fs.RemoveApplicationRules();
                }
                catch
                {
                    Console.Out.WriteLine(ERROR_REMOVING_FIREWALL_RULES);
                }
            }

            public static void AddFirewallRules()
            {
                try
                {
                    var fs = new FirewallService();
                    fs.AllowApplication(ApplicationName);
                }
                catch (Exception)
                {
                    Console.Out.Write(UNABLE_TO_ALLOW_ACCESS);
                }
            }
        }

        #endregion
    }
}
