/*
 * Sets up the About window: it fixes the title, icon and app name, blanks the key and version
 * labels, then fills the version from the running assembly and marks beta or release-candidate
 * builds as "Beta Copy". A copy button puts the application's license key on the clipboard when
 * there is one.
 */
using System.Reflection;
using System.Windows;
using System;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using wyDay.TurboActivate;


namespace WiFiExplorer
{
    public partial class About : Window
    {
        public About()
        {
            InitializeComponent();

            this.Title = "About WiFi Explorer Pro";

            LicenseKey.Content = String.Empty;
            AppIconImage.Source = new BitmapImage(new Uri("pack://application:,,,/AppIcon.ico"));
            AppNameLabel.Content = "WiFi Explorer Pro";
            AppVersionLabel.Content = string.Empty;
            AppVersionDescription.Content = string.Empty;

            var ver = GetRunningVersion();
            // The assembly name can report no version, in which case the label stays empty.
            if (ver != null)
            {
                AppVersionLabel.Content = "Version " + ver.ToString();
            }

            if (App.IsBetaOrReleaseCandidate())
            {
                AppVersionDescription.Content = "Beta Copy";
            }
            
        }

        private void CopyKeyButton_Click(object sender, RoutedEventArgs e)
        {
            string LicenseKey = App.Current.GetLicenseKey();

            // A null key is skipped because Clipboard.SetDataObject throws on null data.
            if (LicenseKey != null)
                Clipboard.SetDataObject(LicenseKey);
        }

        private static Version GetRunningVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version;
        }
    }
}
