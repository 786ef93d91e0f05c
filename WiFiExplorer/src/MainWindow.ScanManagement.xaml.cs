/*
 * Runs the main window's scan lifecycle: picking a scan source in the scan-mode combo box,
 * starting and stopping a scan engine for a wireless interface or a sensor, showing the live
 * connection in the status bar, and filtering the networks grid. Show initializes the Wi-Fi
 * subsystem, fills the combo box and then either opens a results file or starts a scan. Every
 * switch of source calls StopScan, which stops the engine and unhooks its four events, before a
 * StartScanWith method builds a new ScanSession and engine and hooks them again. Native Wi-Fi and
 * engine events are posted to a dispatcher before they touch window state. ResolveLinks keeps a
 * per-BSSID cache of link information in fields that persist between status bar updates.
 */
namespace WiFiExplorer
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Timers;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;

    using ManagedNativeWifi;

    using Microsoft.Win32;
    using Syrivo.Collections;

    using Syrivo.NotificationCenter;
    using Syrivo.Radiotap;

    using Telerik.Windows.Controls;
    using Converters;
    using Preferences;

    using Syrivo;
    using Syrivo.Sensor;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Control events

        #region Title Bar

        #region Preferences Button

        /// <summary>
        /// Handles a click on an entry of the custom-filters overflow menu, whose Tag carries the
        /// Filter. Selection is exclusive: every toggle button in CustomFiltersPanel and every
        /// other menu item is unchecked, so at most the clicked item stays checked. If the click
        /// left it unchecked, the custom filter is reset. Otherwise the grid is refreshed only when
        /// the filter expression actually differs, so picking the active entry again does not
        /// re-filter the grid.
        /// </summary>
        private void CustomFiltersOverflowButtonContextMenu_ItemClick(object sender, RoutedEventArgs e)
        {
            if ((sender is MenuItem menuItem) && 
                menuItem.Tag is Filter filter)
            {
                foreach (var toggleButton in CustomFiltersPanel.ChildrenOfType<System.Windows.Controls.Primitives.ToggleButton>())
                {
                    toggleButton.IsChecked = false;
                }

                if (menuItem.Parent is ContextMenu contextMenu)
                {
                    foreach (MenuItem item in contextMenu.Items)
                    {
                        if (item != menuItem)
                        {
                            item.IsChecked = false;
                        }
                    }
                }

                if (menuItem.IsChecked == false)
                {
                    ResetCustomFilter();
                }
                else if (this.CustomFilter != filter.Value)
                {
                    this.CustomFilter = filter.Value;
                    NetworksGridView_Refresh();
                }

                // Called on both paths, after the custom filter has been set or reset.
                SetFilterAllToggleButtonState();
            }
        }

        #endregion

        #endregion

        #region Status Bar

        /// <summary>
        /// Rebuilds the status bar from scratch on each call. Every label is first put back to its
        /// idle value and then filled either from the live connection of the selected interface or
        /// from the selected sensor. It is called after scans start or stop, after selection
        /// changes, and from the native connection and link events.
        /// </summary>
        public void UpdateScanStatusBar()
        {  
            // In file-scan mode the status bar is left exactly as it is while the loaded results
            // are shown.
            if (this.CurrentScanMode == ScanMode.FileScan)
            {
                return;
            }

            // These defaults keep values from an earlier connection or source from surviving into
            // the new state.
            ScanStatusBarLabel.Text = "Not scanning";
            ScanStatusBarDetailsLabel.Text = string.Empty;

            ScanStatusBarBssidLabel.Text = string.Empty;
            ScanStatusBarMloLabel.Visibility = Visibility.Hidden;
            ScanStatusBarChannelLabel.Text = string.Empty;
            ScanStatusBarBandLabel.Text = string.Empty;
            ScanStatusBarTransmitRateLabel.Text = string.Empty;
            ScanStatusBarReceiveRateLabel.Text = string.Empty;

            ScanStatusBarSecurityIcon.Visibility = Visibility.Hidden;
            ScanStatusBarGenerationIcon.Visibility = Visibility.Hidden;
            ScanStatusBarVendorIcon.Visibility = Visibility.Hidden;
            ScanStatusBarConnectionPanel.Visibility = Visibility.Visible;

            if (ScanModeComboBox.SelectedItem is InterfaceScanModeItem selectedInterfaceItem)
            {
                ScanStatusBar.Visibility = Visibility.Visible;

                bool isConnected = false;

                // The OS connection list is queried on every call. Only the connected entry whose
                // Id matches the selected interface is used, and the loop breaks right after
                // handling it.
                foreach (var connectionInfo in NativeWifi.EnumerateInterfaceConnections())
                {
                    if (connectionInfo.Id == selectedInterfaceItem.Id &&
                        connectionInfo.IsConnected)
                    {
                        isConnected = true;

                        // The links may come from the cache in ResolveLinks when the driver
                        // reported none this time.
                        var (isMultiLink, links) = ResolveLinks(connectionInfo);

                        ScanStatusBarDetailsLabel.Text = $"{connectionInfo.Ssid}";
                        ScanStatusBarMloLabel.Visibility = isMultiLink ? Visibility.Visible : Visibility.Hidden;
                        ScanStatusBarBssidLabel.Text = $"{connectionInfo.Bssid}";
                        ScanStatusBarSecurityIcon.Visibility = connectionInfo.IsSecure ? Visibility.Visible : Visibility.Hidden;

                        // The rates are treated as kbps and divided by 1000 for display, so a
                        // value of 866000 is shown as "866 Mbps".
                        ScanStatusBarTransmitRateLabel.Text = $"{connectionInfo.TransmitRate / 1000} Mbps";
                        ScanStatusBarReceiveRateLabel.Text = $"{connectionInfo.ReceiveRate / 1000} Mbps";

                        // The PHY type maps to a Wi-Fi generation: Ht gives 4, Vht 5, He 6 and Eht
                        // 7. Any other type stays 0, which hides the icon instead of loading an
                        // image.
                        int generation = 0;
                        if (connectionInfo.PhyType == PhyType.Ht)
                        {
                            generation = 4;
                        }
                        else if (connectionInfo.PhyType == PhyType.Vht)
                        {
                            generation = 5;
                        }
                        else if (connectionInfo.PhyType == PhyType.He)
                        {
                            generation = 6;
                        }
                        else if (connectionInfo.PhyType == PhyType.Eht)
                        {
                            generation = 7;
                        }

                        if (generation > 0)
                        {
                            // The generation number selects the image asset, for example
                            // wi-fi_6.png for He.
                            ScanStatusBarGenerationIconMask.ImageSource = new BitmapImage(new Uri($"pack://application:,,,/Assets;component/Images/wi-fi_{generation}.png", UriKind.Absolute));
                            ScanStatusBarGenerationIcon.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            ScanStatusBarGenerationIcon.Visibility = Visibility.Hidden;
                        }

                        // The vendor is looked up from the BSSID text. A null result hides the
                        // vendor icon.
                        var vendor = VendorDatabase.SharedDatabase.VendorForBSSID(connectionInfo.Bssid.ToString());
                        if (vendor != null)
                        {
                            ScanStatusBarVendorIconBrush.ImageSource = VendorDatabase.SharedDatabase.IconForVendor(vendor);
                            ScanStatusBarVendorIcon.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            ScanStatusBarVendorIcon.Visibility = Visibility.Hidden;
                        }

                        // With known links, the channel label lists each link ordered by band. For
                        // example, links on 6 GHz channel 5 at 160 MHz and on 5 GHz channel 36
                        // with bandwidth 0 give "36 (5 GHz) + 5 (6 GHz, 160 MHz)". The band label
                        // is cleared because each band already appears in that text.
                        if (links.Count > 0)
                        {
                            var resolvedLinks = links.OrderBy(l => l.Band).ToList();

                            ScanStatusBarChannelLabel.Text = string.Join(" + ",
                                resolvedLinks.Select(l => l.Bandwidth > 0
                                    ? $"{l.Channel} ({l.Band} GHz, {l.Bandwidth} MHz)"
                                    : $"{l.Channel} ({l.Band} GHz)"));
                            ScanStatusBarBandLabel.Text = string.Empty;
                        }
                        else
                        {
                            // Without links, the channel is the OS connected-channel number and
                            // the band comes from the BSS entry whose BSSID and channel both
                            // match. If no entry matches, both labels keep the empty values set
                            // above.
                            var channelNumber = NativeWifi.GetConnectedChannelNumber(selectedInterfaceItem.Id);
                            foreach (var bssNetwork in NativeWifi.EnumerateBssNetworks(selectedInterfaceItem.Id))
                            {
                                if (bssNetwork.Bssid.ToString() == connectionInfo.Bssid.ToString() && bssNetwork.Channel == channelNumber)
                                {
                                    ScanStatusBarChannelLabel.Text = $"{bssNetwork.Channel}";
                                    ScanStatusBarBandLabel.Text = $"{bssNetwork.Band} GHz";
                                    break;
                                }
                            }
                        }

                        ScanStatusBarConnectionPanel.Visibility = Visibility.Visible;

                        break;
                    }
                }

                // Covers both the case of no connection entry for this interface and the case
                // where that entry is not connected.
                if (isConnected == false)
                {
                    ScanStatusBarDetailsLabel.Text = "Not associated";
                }

                // Only while in scan mode is the "Not scanning" text replaced.
                if (IsInScanMode)
                {
                    ScanStatusBarLabel.Text = "Scanning: Wi-Fi";
                }
            }
            else if (ScanModeComboBox.SelectedItem is SensorScanModeItem selectedSensorItem)
            {
                // For a sensor, only the scanning text and the sensor hostname are filled, and
                // only while scanning. The connection fields keep their reset values.
                ScanStatusBar.Visibility = Visibility.Visible;

                if (IsInScanMode)
                {
                    ScanStatusBarLabel.Text = $"Scanning: {selectedSensorItem.Sensor.Name}";
                    ScanStatusBarDetailsLabel.Text = $"{selectedSensorItem.Sensor.Hostname}";
                }
            }
        }

        #endregion

        #endregion Control events

        #region initialization

        /// <summary>
        /// Hides Window.Show with an overload that takes an optional results file. The window is
        /// shown before the awaited Wi-Fi initialization. If initialization fails, the combo box is
        /// never composed and no scan or file load happens. The combo box is composed before the
        /// status bar update because UpdateScanStatusBar reads the selected item. A file name opens
        /// saved results instead of starting a live scan.
        /// </summary>
        public async void Show(string fileName = null)
        {
            base.Show();

            var wifiSubsystemIsInitialized = await InitializeWifiSubsystem();

            if (wifiSubsystemIsInitialized == false)
            {
                return;
            }

            ComposeScanModeComboBox();
            UpdateScanStatusBar();

            if (fileName != null)
            {
                OpenScanResults(fileName);
            }
            else
            {
                StartScan();
            }
        }

        /// <summary>
        /// Removes the Closing handler first so that Close bypasses MainWindow_Closing, which would
        /// otherwise cancel the close and run the save-and-shutdown path. Child windows are closed
        /// explicitly.
        /// </summary>
        public void Abort()
        {
            this.Closing -= MainWindow_Closing;

            this.AboutWindow?.Close();
            this.SettingsWindow?.Close();

            Close();
        }

        private void ScanModeComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A null selection, such as the one while items are being replaced, is ignored.
            if (ScanModeComboBox.SelectedItem == null)
            {
                return;
            }

            if (ScanModeComboBox.SelectedItem is ScanModeItem scanModeItem)
            {
                // The "ManageSensors" entry is a command, not a scan source. The previous
                // selection is restored and the sensor preferences are opened.
                if (scanModeItem.UniqueName == "ManageSensors")
                {
                    ReselectPreviousItemInScanModeComboBox(e);
                    OpenPreferences("SensorsPreferences");
                    return;
                }

                // Switching the source goes through SaveScanResultsIfNeeded. The first callback
                // stops the current engine, records the chosen item and starts the new source. The
                // second callback puts the combo box back on the previously selected item.
                SaveScanResultsIfNeeded(() => {
                    // As in StartScan, the running engine is stopped and unhooked first.
                    StopScan();

                    if (scanModeItem is InterfaceScanModeItem selectedNetworkInterfaceScanItem)
                    {
                        // The id is stored as text in the settings. MainWindow_Closing persists it
                        // through Settings.Save.
                        WiFiExplorer.Properties.Settings.Default.LastUsedScanItemId = selectedNetworkInterfaceScanItem.Id.ToString();

                        StartScanWithInterface(selectedNetworkInterfaceScanItem.InterfaceInfo.Id);
                    }
                    else if (scanModeItem is SensorScanModeItem selectedSensorItem)
                    {
                        WiFiExplorer.Properties.Settings.Default.LastUsedScanItemId = selectedSensorItem.Id.ToString();

                        StartScanWithSensor(selectedSensorItem.Sensor);
                    }
                }, () =>
                {
                    ReselectPreviousItemInScanModeComboBox(e);
                });
            }

            // Runs after the switch logic so the status bar matches the current selection and scan
            // mode.
            UpdateScanStatusBar();
        }

        /// <summary>
        /// Raised when a WiFi interface arrives or departs.
        /// </summary>
        private void NativeWifiPlayer_InterfaceChanged(object sender, InterfaceChangedEventArgs e)
        {
            // The work is posted to the window's dispatcher because it edits combo box items and
            // may stop the scan, and WPF controls can only be touched on their own thread.
            base.Dispatcher.BeginInvoke(new Action(() =>
            {
                // StartsWith matches both "Wireless Interfaces" and "Wireless Interfaces: None".
                // If no such header exists, the event is ignored.
                var interfacesHeaderItem = ScanModeComboBox.Items
                                                .OfType<HeaderScanModeItem>()
                                                .FirstOrDefault(x => x.Header.StartsWith("Wireless Interfaces"));

                if (interfacesHeaderItem != null)
                {
                    // The event is treated as a toggle. An interface not yet listed is added as an
                    // arrival, and one already listed is removed as a departure.
                    var existentInterfaceScanModeItem = ScanModeComboBox.Items
                                                            .OfType<InterfaceScanModeItem>()
                                                            .FirstOrDefault(x => x?.InterfaceInfo.Id == e.InterfaceId);

                    if (existentInterfaceScanModeItem == null)
                    {
                        // If the OS no longer lists the interface, nothing is added.
                        var changedInterfaceInfo = NativeWifi.EnumerateInterfaces().FirstOrDefault(x => x?.Id == e.InterfaceId);

                        if (changedInterfaceInfo != null)
                        {
                            var interfaceScanModeItem = new InterfaceScanModeItem(changedInterfaceInfo);

                            InterfaceScanModeItem lastInterfaceScanModeItem = ScanModeComboBox.Items.OfType<InterfaceScanModeItem>().LastOrDefault();

                            // At least one interface is about to be listed, so the "None" suffix
                            // is dropped.
                            interfacesHeaderItem.Header = "Wireless Interfaces";

                            // The new item goes right after the last interface item, or right
                            // after the header when there is none. For example, with the header at
                            // index 0 and interfaces at 1 and 2, it is inserted at 3.
                            var insertionIndex = (lastInterfaceScanModeItem != null) ? ScanModeComboBox.Items.IndexOf(lastInterfaceScanModeItem) : ScanModeComboBox.Items.IndexOf(interfacesHeaderItem);
                            ScanModeComboBox.Items.Insert(insertionIndex + 1, interfaceScanModeItem);

                            // The item is auto-selected only when nothing is selected. Setting
                            // SelectedItem raises SelectionChanged, and that handler starts the
                            // scan.
                            if (ScanModeComboBox.SelectedItem == null)
                            {
                                ScanModeComboBox.SelectedItem = interfaceScanModeItem;
                            }
                        }
                    }
                    else
                    {
                        ScanModeComboBox.Items.Remove(existentInterfaceScanModeItem);

                        // The scan is stopped only when the current engine is a running ScanEngine
                        // bound to the departed interface.
                        if (ScanEngine is ScanEngine interfaceScanEngine && interfaceScanEngine.IsRunning() && interfaceScanEngine.InterfaceId == e.InterfaceId)
                        {
                            StopScan();
                        }

                        var firstInterfaceScanModeItem = ScanModeComboBox.Items.OfType<InterfaceScanModeItem>().FirstOrDefault();

                        if (firstInterfaceScanModeItem != null)
                        {
                            // StopScan keeps the ScanEngine reference, so this test still sees a
                            // stopped engine. A null engine fails the test, and then the selection
                            // is left unchanged.
                            if (ScanEngine is ScanEngine)
                            {
                                ScanModeComboBox.SelectedItem = firstInterfaceScanModeItem;
                            }
                        }
                        else
                        {
                            // No interfaces remain, so the header says so.
                            interfacesHeaderItem.Header = "Wireless Interfaces: None";
                        }
                    }
                }
            }), DispatcherPriority.Normal);
        }

        /// <summary>
        /// Resolves the MLO link information of the connection. When the driver
        /// reports no links, falls back on the last link information known for
        /// the connected BSSID.
        /// </summary>
        private (bool isMultiLink, IReadOnlyList<ConnectionLink> links) ResolveLinks(InterfaceConnectionInfo connectionInfo)
        {
            // A null connection yields a null BSSID string.
            var connectedBssidString = connectionInfo?.Bssid.ToString();

            // Forget the cached link information when we roam to a different AP.
            if (connectedBssidString != _lastKnownGoodLinksBssid)
            {
                // Any mismatch, including a null connection while a BSSID is cached, clears the
                // cache. Links learned on one AP are therefore never reported for another.
                _lastKnownGoodLinksBssid = null;
                _lastKnownGoodLinks = Array.Empty<ConnectionLink>();
                _lastKnownGoodIsMultiLinkConnection = false;
            }

            // This check comes after the cache check so that a null connection also clears the
            // cache.
            if (connectionInfo == null)
            {
                return (false, Array.Empty<ConnectionLink>());
            }

            // The driver provided the link information -- remember it in case it
            // goes missing later.
            if (connectionInfo.Links.Count > 0)
            {
                // Example: the driver reports two links for BSSID X, and the next poll for X
                // reports none. The two cached links and their multi-link flag are returned. After
                // a roam to BSSID Y with no links, the result is an empty list and false.
                _lastKnownGoodLinksBssid = connectedBssidString;
                _lastKnownGoodLinks = connectionInfo.Links;
                _lastKnownGoodIsMultiLinkConnection = connectionInfo.IsMultiLinkConnection;

                return (connectionInfo.IsMultiLinkConnection, connectionInfo.Links);
            }

            // Fall back on the last known good link information.
            return (_lastKnownGoodIsMultiLinkConnection, _lastKnownGoodLinks);
        }

        /// <summary>
        /// Sets IsConnected on every network in Networks, clearing it on the rest, and returns the
        /// networks that matched. With no connected entry for the interface, every network is
        /// marked disconnected and the list is empty.
        /// </summary>
        private List<Network> MarkConnectedNetworks(Guid interfaceId)
        {
            var connectionInfo = NativeWifi.EnumerateInterfaceConnections()
                                    .FirstOrDefault(c => c.Id == interfaceId && c.IsConnected == true);

            var connectedNetworkList = new List<Network>();
            // -1 is only a placeholder. When there is no connection, the && below short-circuits
            // before the channel is compared.
            var connectedChannel = (connectionInfo != null) ? NativeWifi.GetConnectedChannelNumber(interfaceId) : -1;

            foreach (var network in Networks)
            {
                var isConnected = connectionInfo != null && IsConnectedNetwork(network, connectionInfo, connectedChannel);

                network.IsConnected = isConnected;

                if (isConnected)
                {
                    connectedNetworkList.Add(network);
                }
            }

            return connectedNetworkList;
        }

        /// <summary>
        /// A network that carries an MLD MAC address is matched on that address;
        /// otherwise the BSSID and channel must both match.
        /// </summary>
        private static bool IsConnectedNetwork(Network network, InterfaceConnectionInfo connectionInfo, int connectedChannel)
        {
            if (network.Fields.HasField(MultiLinkMldMacAddressFieldId))
            {
                return network.Fields[MultiLinkMldMacAddressFieldId].ToString() == connectionInfo.Bssid.ToString();
            }

            // Network.Bssid is compared as text with the connection BSSID's ToString output, so
            // both sides must use the same format.
            return network.Bssid == connectionInfo.Bssid.ToString()
                    && network.Channel == connectedChannel;
        }

        /// <summary>
        /// Raised when the WiFi interface associates with (or disassociates from) an access point.
        /// </summary>
        private void NativeWifiPlayer_ConnectionChanged(object sender, EventArgs e)
        {
            // The status bar is always refreshed. Connected networks are re-marked only while an
            // interface engine is actively scanning, which is the span from ScanStarted to
            // ScanCompleted.
            base.Dispatcher.BeginInvoke(new Action(() =>
            {
                UpdateScanStatusBar();

                if (IsScanning == true &&
                    ScanEngine is ScanEngine engine)
                {
                    MarkConnectedNetworks(engine.InterfaceId);
                }
            }), DispatcherPriority.Normal);
        }

        /// <summary>
        /// Raised when the link parameters for the connected network change.
        /// </summary>
        private void NativeWifiPlayer_LinkChanged(object sender, EventArgs e)
        {
            // Link changes only alter the connection details, so only the status bar is rebuilt.
            base.Dispatcher.BeginInvoke(new Action(() =>
            {
                UpdateScanStatusBar();
            }), DispatcherPriority.Normal);
        }

        private async void Default_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Signal thresholds and units affect both the grid values and the spectrum plots.
            if (e.PropertyName == "PerfectSignalStrength" ||
                e.PropertyName == "WorstSignalStrength" ||
                e.PropertyName == "Units")
            {
                await Task.Run(() =>
                {
                    NetworksGridView_Refresh();

                    this.SpectrumPlot.Refresh();
                    this.SpectrumPlot6GHz.Refresh();
                });
            }
            else if (e.PropertyName == "HideSpectrumGraphsWhenEmpty" ||
                     e.PropertyName == "NetworkLabelIncludesDeviceName" ||
                     e.PropertyName == "NetworkLabelIncludesAnnotations" ||
                     e.PropertyName == "ShowNetworkLabels")
            {
                await Task.Run(() =>
                {
                    this.SpectrumPlot.Refresh();
                    this.SpectrumPlot6GHz.Refresh();
                });
            }
            else if (e.PropertyName == "GridLinesVisibility")
            {
                // The stored setting is converted to the Telerik grid-lines enum.
                NetworksGridView.GridLinesVisibility = GridLinesVisibilityToTelerikGridLinesVisibilityConverter.Convert(Properties.Settings.Default.GridLinesVisibility);
            }
            else if (e.PropertyName == "FontSize")
            {
                NetworksGridView.FontSize = Properties.Settings.Default.FontSize;
                // Rows are kept 12 units taller than the font, so a font size of 12 gives a row
                // height of 24.
                NetworksGridView.RowHeight = NetworksGridView.FontSize + 12;
            }
        }

        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The close is always cancelled here. The actual exit happens in the callback, which
            // stops the scan, closes child windows and calls Application.Shutdown. The handler is
            // removed first so that the close caused by the shutdown is not cancelled again.
            SaveScanResultsIfNeeded(() => {

                StopScan();

                this.AboutWindow?.Close();
                this.SettingsWindow?.Close();

                this.Closing -= MainWindow_Closing;

                WiFiExplorer.App.Current.Shutdown();
            });
            e.Cancel = true;

            // RestoreBounds holds the normal-state size and position even while the window is
            // maximized or minimized. The four checks keep unusable values out of the saved
            // settings.
            var restoreBounds = this.RestoreBounds;

            // Ensure restore bounds are always valid coordinates
            if (IsValidDimension(restoreBounds.Width) &&
                IsValidDimension(restoreBounds.Height) &&
                IsValidCoordinate(restoreBounds.Left) &&
                IsValidCoordinate(restoreBounds.Top))
            {
                Properties.Settings.Default.Width = restoreBounds.Width;
                Properties.Settings.Default.Height = restoreBounds.Height;
                Properties.Settings.Default.Left = restoreBounds.Left;
                Properties.Settings.Default.Top = restoreBounds.Top;
            }

            // Minimized is stored as Normal so that the next launch does not start minimized.
            // Maximized is kept.
            Properties.Settings.Default.WindowState = (this.WindowState == WindowState.Minimized ?
                                                        (int)WindowState.Normal : (int)this.WindowState);

            // This Save also persists LastUsedScanItemId and any other settings changed during the
            // session.
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Keeps the grid in step with the spectrum plot. A null network clears the grid selection.
        /// Otherwise the row is selected only in the callback, after it has been scrolled into
        /// view.
        /// </summary>
        private void SpectrumPlot_SelectionChanged(object sender, Network network)
        {
            if (network == null)
            {
                NetworksGridView.SelectedItem = null;
            
                return;
            }

            NetworksGridView.ScrollIntoViewAsync(network, (f) =>
            {
                NetworksGridView.SelectedItem = network;
            });
        }

        #endregion

        #region Filtering

        /// <summary>
        /// Combines the quick, custom and general filter strings, each wrapped in parentheses and
        /// joined with AND, skipping empty ones. For example, a QuickFilter "a" and a Filter "b"
        /// give "(a) AND (b)". IsFiltered mirrors the rejection so that other views can tell hidden
        /// networks apart.
        /// </summary>
        private void ViewSource_Filter(object sender, FilterEventArgs e)
        {
            if (e.Item is Network network)
            {
                var filters = new List<string>();

                if (QuickFilter != string.Empty)
                {
                    filters.Add("(" + QuickFilter + ")");
                }

                if (CustomFilter != string.Empty)
                {
                    filters.Add("(" + CustomFilter + ")");
                }

                if (Filter != string.Empty)
                {
                    filters.Add("(" + Filter + ")");
                }

                var finalFilter = string.Join(" AND ", filters.ToArray());

                e.Accepted = network.MatchesFilterExpression(finalFilter);

                network.IsFiltered = !e.Accepted;
            }
        }

        #endregion

        /// <summary>
        /// Clears the collected networks and the title and footer before a new scan. The clear and
        /// the view refresh both run under a lock on the Networks collection.
        /// </summary>
        private void ResetState()
        {
            Title = "WiFi Explorer Pro";
            FooterLabel.Text = string.Empty;

            lock (Networks)
            {
                Networks.Clear();
                this.ViewSource.View.Refresh();
            }
        }

        #region Scan Management

        /// <summary>
        /// Stops any current engine first, then starts the source matching the selected item's
        /// type. If the item is neither an interface nor a sensor, nothing starts and the status
        /// bar shows "Not scanning".
        /// </summary>
        private void StartScan()
        {
            StopScan();

            if (ScanModeComboBox.SelectedItem is InterfaceScanModeItem selectedNetworkInterfaceScanItem)
            {
                WiFiExplorer.Properties.Settings.Default.LastUsedScanItemId = selectedNetworkInterfaceScanItem.Id.ToString();

                StartScanWithInterface(selectedNetworkInterfaceScanItem.InterfaceInfo.Id);
            }
            else if (ScanModeComboBox.SelectedItem is SensorScanModeItem selectedSensorItem)
            {
                WiFiExplorer.Properties.Settings.Default.LastUsedScanItemId = selectedSensorItem.Id.ToString();

                StartScanWithSensor(selectedSensorItem.Sensor);
            }

            UpdateScanStatusBar();
        }

        /// <summary>
        /// Expects the caller to have already run StopScan, because this method replaces ScanEngine
        /// without unhooking the old engine's events.
        /// </summary>
        private void StartScanWithInterface(Guid interfaceId)
        {
            ResetState();

            IsInScanMode = true;
            // Setting ActiveScan here means UpdateScanStatusBar no longer takes its file-scan
            // early return.
            CurrentScanMode = ScanMode.ActiveScan;

            // Each scan gets a new session, shared with NetworkDetails, which is switched to live
            // mode.
            this.ScanSession = new ScanSession(interfaceId);
            this.NetworkDetails.ScanSession = this.ScanSession;
            this.NetworkDetails.IsLive = true;

            this.ScanEngine = new ScanEngine(interfaceId);
            // The handlers are attached before Start so that no event raised at startup is missed.
            this.ScanEngine.NetworksFound += ScanEngine_OnNetworksFound;
            this.ScanEngine.ScanStarted += ScanEngine_OnScanStarted;
            this.ScanEngine.ScanCompleted += ScanEngine_OnScanCompleted;
            this.ScanEngine.ScanFailed += ScanEngine_OnScanFailed;
            this.ScanEngine.Start();
        }

        /// <summary>
        /// The sensor counterpart of StartScanWithInterface, with the same precondition that the
        /// caller has already run StopScan.
        /// </summary>
        private void StartScanWithSensor(Sensor sensor)
        {
            ResetState();

            IsInScanMode = true;
            CurrentScanMode = ScanMode.SensorScan;

            // A sensor session is created without an interface id.
            this.ScanSession = new ScanSession();
            this.NetworkDetails.ScanSession = this.ScanSession;
            this.NetworkDetails.IsLive = true;

            // The bounds are inclusive. A port equal to either default limit selects
            // UnsecureSensorScanEngine, and any other port selects SensorScanEngine.
            if (Constants.DefaultUnsecureSensorPortLow <= sensor.Port && sensor.Port <= Constants.DefaultUnsecureSensorPortHigh)
            {
                this.ScanEngine = new UnsecureSensorScanEngine(sensor);
            }
            else
            {
                this.ScanEngine = new SensorScanEngine(sensor);
            }

            this.ScanEngine.NetworksFound += ScanEngine_OnNetworksFound;
            this.ScanEngine.ScanStarted += ScanEngine_OnScanStarted;
            this.ScanEngine.ScanCompleted += ScanEngine_OnScanCompleted;
            this.ScanEngine.ScanFailed += ScanEngine_OnScanFailed;
            this.ScanEngine.Start();
        }

        /// <summary>
        /// Does nothing to the engine when none exists. The engine reference is kept rather than
        /// cleared, so later type checks on ScanEngine still see it.
        /// </summary>
        private void StopScan()
        {
            if (ScanEngine != null)
            {
                ScanEngine.Stop();
                // Detaching the handlers means events from a stopped engine no longer reach this
                // window.
                ScanEngine.NetworksFound -= ScanEngine_OnNetworksFound;
                ScanEngine.ScanCompleted -= ScanEngine_OnScanCompleted;
                ScanEngine.ScanStarted -= ScanEngine_OnScanStarted;
                ScanEngine.ScanFailed -= ScanEngine_OnScanFailed;
            }

            IsInScanMode = false;

            // NetworkDetails leaves live mode and redraws from its current data.
            this.NetworkDetails.IsLive = false;
            this.NetworkDetails.Refresh();
            
            UpdateScanStatusBar();
        }

        #region ScanEngine events

        /// <summary>
        /// ScanEngine event handler for when scan is started.
        /// </summary>
        private void ScanEngine_OnScanStarted(IScanEngine engine)
        {
            // The flag is set through the application dispatcher. Any exception while posting is
            // traced instead of propagating into the engine that raised the event.
            try
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    IsScanning = true;
                }));
            }
            catch (Exception ex)
            {
                Trace.Write(ex);
            }
        }

        /// <summary>
        /// ScanEngine event handler for when scan is completed.
        /// </summary>
        private void ScanEngine_OnScanCompleted(IScanEngine engine)
        {
            // Mirrors ScanStarted by clearing IsScanning on the dispatcher and tracing any
            // exception while posting.
            try
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    IsScanning = false;
                }));
            }
            catch (Exception ex)
            {
                Trace.Write(ex);
            }
        }

        #endregion ScanEngine events

        #endregion Scan Management
    }
}
