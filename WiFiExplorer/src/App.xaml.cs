using System;
using System.IO;
using System.Linq;
using System.Windows;
using Syrivo.Sensor;
using WiFiExplorer.Managers;
using WiFiExplorer.Properties;
using WiFiExplorer.Themes;
using wyDay.TurboActivate;

namespace WiFiExplorer
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The licence client every licence question of the program goes to.
        /// </summary>
        private readonly TurboActivate TA = new TurboActivate();

        public static new App Current => (App)Application.Current;

        public static bool IsBetaOrReleaseCandidate()
        {
            return Constants.BetaOrReleaseCandidate;
        }

        /// <summary>
        /// Whole days left until the beta cutoff, 0 once it has passed.
        /// </summary>
        public static int BetaOrReleaseCandidateDaysRemaining()
        {
            return Math.Max(0, (Constants.BetaOrReleaseCandidateExpirationDate - DateTime.Today).Days);
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // The managers keep their files in %LOCALAPPDATA%\WiFiExplorer; a missing file leaves
            // a manager empty.
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WiFiExplorer"));
            SensorManager.SharedManager.Load();
            FilterManager.SharedManager.Load();
            AnnotationManager.SharedManager.Load();
            ProfileManager.SharedManager.Load();

            ThemeManager.ApplyTheme((AppTheme)Settings.Default.Theme, false);

            // Without a licence in force only the activation dialog shows, and Quit, or closing it
            // without activating, ends the program.
            if (!IsActivated() && !Activate(null, "Quit"))
            {
                Shutdown();
                return;
            }

            // The first argument, if any, is a scan file to open instead of starting a scan.
            MainWindow mainWindow = new MainWindow();
            MainWindow = mainWindow;
            mainWindow.Show(e.Args.FirstOrDefault());
        }

        /// <summary>
        /// Filters and annotations are changed only through the main window and saved here; the
        /// sensors and profiles are saved where they are edited. A run that ended at the licence
        /// dialog saves nothing.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            if (MainWindow is MainWindow)
            {
                FilterManager.SharedManager.Save();
                AnnotationManager.SharedManager.Save();

                // The main window skips the vendor database check on the first run only.
                Settings.Default.FirstTimeRun = false;
                Settings.Default.Save();
            }

            base.OnExit(e);
        }

        private bool IsActivated()
        {
            // Where the licence server cannot be reached, the activation kept on this computer
            // decides.
            IsGenuineResult result = TA.IsGenuineEx();
            return result == IsGenuineResult.Genuine || result == IsGenuineResult.GenuineFeaturesChanged || (result == IsGenuineResult.InternetError && TA.IsActivated());
        }

        /// <summary>
        /// Shows the activation dialog; true when it activated this copy.
        /// </summary>
        public bool Activate(Window? owner, string cancelButtonTitle = "Cancel")
        {
            ActivateLicenseDialog dialog = new ActivateLicenseDialog(TA, cancelButtonTitle)
            {
                Owner = owner,
                WindowStartupLocation = owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner,
            };

            return dialog.ShowDialog() == true;
        }

        /// <summary>
        /// Throws a TurboActivateException when this copy cannot be deactivated.
        /// </summary>
        public void Deactivate()
        {
            TA.Deactivate();
        }

        /// <summary>
        /// Null when no key is saved.
        /// </summary>
        public string? GetLicenseKey()
        {
            return TA.GetPKey();
        }
    }
}
