using System;
using System.ComponentModel;
using System.Windows.Forms;
using DataONTAP.SystemSetup.MVVM.Framework;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.MVVM.ViewModel;
using DataONTAP.SystemSetup.Properties;
using DataONTAP.SystemSetup.SoftwareUpdate;
using log4net;

namespace DataONTAP.SystemSetup.UI {
    /// <summary> Splash screen form. </summary>
    public partial class SystemSetupSplashScreen : SystemSetupFormBase {
        
        private readonly OemSettings oemSettings = OemSettings.Default;
        private readonly ILog log = LogManager.GetLogger(typeof(SystemSetupSplashScreen));
        
        private Timer timer;
        private int tickCount;
        private SoftwareUpdateDialog updateDialog; 
        private bool canClose;
        private bool didUpdateCheckSucceed;
        private SplashScreenControl splashControl;


        public SystemSetupSplashScreen() {
            InitializeComponent();

            // Tweak the form        
            splashControl = OemInfo.SplashScreenControl;
            Controls.Add(splashControl);
            splashControl.Dock = DockStyle.Fill;
            splashControl.Version = String.Format("Version {0}.{1}", Program.Version.Major, Program.Version.Minor);
            splashControl.Copyright = OemInfo.Copyright;
        }


        private void SystemSetupSplashScreen_Load(Object sender, EventArgs args) {
            // The check runs only when both the OEM settings and the user settings allow it.
            var checkForUpdate = oemSettings.CheckForUpdate && Settings.Default.CheckForUpdate;
            splashControl.Running = false;

            // Start the hide-splash-screen delay timer
            timer = new Timer();
            tickCount = 0;
            timer.Interval = 500;
            timer.Tick += HideSplashScreen;
            
            // Don't allow the splash screen to end until the update check is done
            canClose = !checkForUpdate;
            // With the check disabled, count it as a success so the failure notice never appears.
            didUpdateCheckSucceed = !checkForUpdate;

            DialogResult = DialogResult.OK;

            timer.Start();
            
            // Kick-off a software update check
            if (checkForUpdate) {
                CheckForUpdate();
            } else {
                log.Warn("Update check is disabled; this software may be out-of-date");
            }
        }


        /// <summary> Retrieve software update info. </summary>
        private void CheckForUpdate() {
            splashControl.Running = true;
            var infoRetriever = new UpdateInfoRetriever();
            var worker = new BackgroundWorker();
            worker.RunWorkerCompleted += HandleSoftwareUpdateInfo;
            worker.DoWork += (s, args) => {
                try {
                    args.Result = infoRetriever.RetrieveUpdateInfo(
                        oemSettings.UpdateCheckUrl, oemSettings.HttpRequestTimeout);
                } catch (Exception e) {
                    log.WarnFormat("Unable to retrieve software update information: {0}", e);
                    // A null result is how HandleSoftwareUpdateInfo learns that the check failed.
                    args.Result = null;
                }

            };
            
            worker.RunWorkerAsync();
        }


        /// <summary> Update the splash screen with update info. </summary>
        private void HandleSoftwareUpdateInfo(object sender, RunWorkerCompletedEventArgs args) {
            splashControl.Running = false;
            var info = (UpdateInfo) args.Result;
            if (info == null) {
                didUpdateCheckSucceed = false;
            } else {
                didUpdateCheckSucceed = true;
            }
            var version = Program.Version;

            // Offer the update dialog when a newer version is available
            if ((info != null) && (version.CompareTo(info.LatestVersion) < 0)) {
                updateDialog = new SoftwareUpdateDialog(info);
                updateDialog.FormClosed += (s, a) => {
                    // Accepting the update dialog returns Cancel from the splash screen. Any other
                    // way of closing it returns OK.
                    DialogResult = updateDialog.DialogResult == DialogResult.OK ? DialogResult.Cancel : DialogResult.OK;
                    // The timer keeps ticking at 500 ms in this path, so the splash closes on the
                    // first tick after the update dialog closes.
                    canClose = true;
                };
                FormUtils.ShowCentered(updateDialog, this);
                // Return here so the close waits for the update dialog instead of starting the
                // shortened delay.
                return;
            }

            // Shorten the splash screen delay since the update check is complete
            timer.Stop();
            // The splash stays up at least about 3 seconds in total, counted in 500 ms ticks. For
            // example, after 2 ticks it waits 3000 - 1000 = 2000 ms more. From 6 ticks on it waits
            // only 100 ms.
            var remainingTime = 3000 - 500 * tickCount;
            if (remainingTime <= 0) {
                remainingTime = 100;        // A short lived tick to launch the main dialog
            }
            timer.Interval = remainingTime;
            DialogResult = DialogResult.OK;

            canClose = true;
            timer.Start();
        }


        private void HideSplashScreen(Object sender, EventArgs e) {
            // Ticks are counted even while waiting, because the remaining delay is worked out from
            // this count.
            tickCount++;
            if (canClose) {
                timer.Stop();
                
                // If the software updates don't check properly the splash screen will fail.
                // This is something that creates a bad impression to users. If there is a problem
                // with the update proocess do not show the splash screen, show an information dialog.
                if (!didUpdateCheckSucceed) {
                    var viewModel = new UpdateFailedViewModel();
                    // The notice is shown before Close, so setup goes on only after it is
                    // dismissed.
                    MVVMServices.ShowDialogOnForm<UpdateFailedDialog>(viewModel, null);
                }
                
                Close();
            }
        }
    }
}
