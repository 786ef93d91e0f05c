using System;
using System.Windows;
using System.Windows.Controls;

namespace WiFiExplorer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Engines report from their own threads; ProcessScan changes the grid's list, so it runs on
        /// the dispatcher.
        /// </summary>
        private void ScanEngine_OnNetworksFound(IScanEngine engine, ScanResults results)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => ProcessScan(results)));
        }

        /// <summary>
        /// Puts back the item the change in e replaced, without handling that change as a new
        /// choice (which would start another scan).
        /// </summary>
        private void ReselectPreviousItemInScanModeComboBox(SelectionChangedEventArgs e)
        {
            ScanModeComboBox.SelectionChanged -= ScanModeComboBox_SelectionChanged;
            ScanModeComboBox.SelectedItem = e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null;
            ScanModeComboBox.SelectionChanged += ScanModeComboBox_SelectionChanged;
        }

        #region Title Bar

        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void MaximizeButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = (this.WindowState == WindowState.Maximized) ? WindowState.Normal : WindowState.Maximized;
        }

        #endregion // Title Bar
    }
}
