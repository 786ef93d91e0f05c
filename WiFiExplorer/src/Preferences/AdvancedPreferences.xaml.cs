/*
 * Lets the Advanced settings page start a vendor database update check by passing its own hosting
 * window to the main window's update routine.
 */
using System.Windows;
using System.Windows.Controls;

namespace WiFiExplorer.Preferences
{
    public partial class AdvancedPreferences : UserControl
    {
        public AdvancedPreferences()
        {
            InitializeComponent();
        }

        private void CheckNowButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mainWindow = (MainWindow)App.Current.MainWindow;
            mainWindow.CheckForVendorDatabaseUpdates(Window.GetWindow(this), true);
        }
    }
}
