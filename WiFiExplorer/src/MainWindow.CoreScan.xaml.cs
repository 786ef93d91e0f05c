/*
 * Sets up the Wi-Fi subsystem for the main window and merges each scan's results into the Networks
 * list shown in the grid. ProcessScan matches scanned networks to existing records by BSSID and
 * frequency and gives new records their annotations and device names. It then marks records stale
 * and, when the setting is on, removes those unseen too long. Finally it refreshes details and
 * status, and on a session's first result scrolls to and selects the connected networks.
 */
using ManagedNativeWifi;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Windows.Devices.Geolocation;

namespace WiFiExplorer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Initialization

        /// <summary>
        /// Returns true once the player exists and its interface, connection and link events are
        /// wired; any exception shows a fatal alert and returns false.
        /// </summary>
        async Task<bool> InitializeWifiSubsystem()
        {
            try
            {
                NativeWifiPlayer = new NativeWifiPlayer();
                NativeWifiPlayer.InterfaceChanged += NativeWifiPlayer_InterfaceChanged;
                NativeWifiPlayer.ConnectionChanged += NativeWifiPlayer_ConnectionChanged;
                NativeWifiPlayer.LinkChanged += NativeWifiPlayer_LinkChanged;
                return true;
            }
            catch (Exception ex)
            {
                // Catch the special case of an UnauthorizedAccessException, which can happen if
                // the user needs to grant location access.

                string title;
                string message;

                // This exception triggers a location access request; only a Denied answer gets the
                // Settings instructions, and any other status gets the generic permissions
                // message.
                if (ex is UnauthorizedAccessException)
                {
                    GeolocationAccessStatus status = await Geolocator.RequestAccessAsync();

                    if (status == GeolocationAccessStatus.Denied)
                    {
                        title = "Windows requires that WiFi Explorer Pro has location access to scan nearby Wi-Fi networks.";
                        message = "To allow this, go to Windows Settings > Privacy & security > Location, and make sure location access is turned on for WiFi Explorer Pro.";
                    }
                    else
                    {
                        title = "WiFi Explorer Pro cannot scan for wireless networks.";
                        message = "The application does not have enough permissions to scan for wireless networks.";
                    }
                }
                else
                {
                    title = "WiFi Explorer Pro encountered an unexpected error.";
                    message = $"An unexpected error occurred while initializing the Wi-Fi subsystem.\n\nError: {ex.Message}";
                }

                AlertDialog.ShowFatalAlert(this, title, message, Constants.SupportUrl);
                return false;
            }
        }

        #endregion

        #region Core Scan

        enum ScanMode
        {
            ActiveScan,
            SensorScan,
            FileScan,
        }

        void ProcessScan(ScanResults results)
        {
            // One timestamp serves the whole pass, so every network in this scan gets the same
            // LastSeen and all age checks compare against it.
            var now = DateTime.UtcNow;

            // Results arriving outside scan mode are ignored.
            if (IsInScanMode)
            {
                ScanSession?.Add(results);

                lock (Networks)
                {
                    // Built fresh on each call, so a device name found for a new network reaches
                    // only later networks of the same scan whose CarrierBssid, or Bssid when that
                    // is null, equals its Bssid.
                    var macToDevice = new Dictionary<string, string>();

                    // Match existing BSSID records
                    foreach (var scanNetwork in results.Networks)
                    {
                        macToDevice.TryGetValue(scanNetwork.CarrierBssid ?? scanNetwork.Bssid, out string deviceName);

                        // A record is keyed by BSSID plus frequency, so one BSSID on two bands
                        // gives two rows; SingleOrDefault expects at most one record per pair.
                        var network = Networks.SingleOrDefault(x => (x?.Bssid == scanNetwork.Bssid) && (x?.Frequency == scanNetwork.Frequency));

                        if (network == null)
                        {
                            network = new Network(scanNetwork, deviceName);
                            // Annotations are looked up only when a record is created and are
                            // stored as their values joined by ", ".
                            network.Annotations = string.Join(", ", AnnotationManager.SharedManager.GetAnnotations(network.Bssid).Select(i => i.Value));

                            if (!string.IsNullOrEmpty(network.DeviceName))
                            {
                                macToDevice[network.Bssid] = network.DeviceName;
                            }

                            Networks.Add(network);
                        }
                        else
                        {
                            // Existing records are updated in place, so the same object stays in
                            // the grid.
                            network.SetParameters(scanNetwork);
                        }

                        network.LastSeen = now;
                    }

                    // Now look for networks that have not been seen
                    var doDelete = Properties.Settings.Default.DeleteNetworksIfNotSeen;

                    try
                    {
                        // The setting is an index into MaxElapsedSecondsNotSeen; an out-of-range
                        // index throws here, and the catch below skips the whole stale and delete
                        // pass.
                        var maxTimeBeforeDelete = Constants.MaxElapsedSecondsNotSeen[Properties.Settings.Default.MaxElapsedSecondsNotSeenIndex];
                        var notSeenNetworks = new List<Network>();

                        foreach (var network in Networks)
                        {
                            // Staleness is recomputed for every record on each pass, and the
                            // LastSeen notification is raised even for records this scan did not
                            // touch.
                            network.IsStale = (now - network.LastSeen).TotalSeconds >= Constants.StaleThresholdSeconds;
                            network.NotifyPropertyChanged(nameof(network.LastSeen));

                            if (doDelete == false)
                            {
                                continue;
                            }

                            // Strictly greater: with a 60-second limit, a record last seen 61
                            // seconds ago is removed and one seen exactly 60 seconds ago stays.
                            if ((now - network.LastSeen).TotalSeconds > maxTimeBeforeDelete)
                            {
                                notSeenNetworks.Add(network);
                            }
                        }

                        // Remove all networks that have not been seen in a while

                        if (doDelete)
                        {
                            // Removal waits until after the loop because removing from Networks
                            // while enumerating it would throw; a selected record is deselected
                            // before it is removed.
                            foreach (var network in notSeenNetworks)
                            {
                                if (NetworksGridView.SelectedItem == network)
                                {
                                    NetworksGridView.SelectedItem = null;
                                }

                                Networks.Remove(network);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.Write(ex);
                    }

                    // Update Details section
                    NetworkDetails.Refresh(DateTime.UtcNow);

                    // Update footer
                    UpdateScanStatusBar();

                    // Determine if connected, view has been scrolled, and we have a 'new' record
                    var engine = ScanEngine as ScanEngine;

                    if (engine != null)
                    {
                        var connectedNetworks = MarkConnectedNetworks(engine.InterfaceId);

                        // Runs only on the session's first result and only when some network is
                        // marked connected.
                        if (ScanSession?.Results.Count == 1 && connectedNetworks.Count > 0)
                        {
                            var network = connectedNetworks[0];

                            if (NetworksGridView.Items.Count > 0)
                            {
                                // Scrolls to the last row, then back to the connected network, and
                                // only in that second callback replaces the selection with all
                                // connected networks.
                                NetworksGridView.ScrollIntoViewAsync(NetworksGridView.Items[NetworksGridView.Items.Count - 1], f =>
                                {
                                    NetworksGridView.ScrollIntoViewAsync(network, d =>
                                    {
                                        // We defer selection of the connected network until the scrollview yields.

                                        NetworksGridView.SelectedItems.Clear();

                                        foreach (var n in connectedNetworks)
                                        {
                                            NetworksGridView.SelectedItems.Add(n);
                                        }
                                    });
                                });
                            }
                        }
                    }

                    // Update if nobody else did
                    if (results.Networks.Count == 0)
                    {
                        UpdateStatusBar();
                    }

                    // Process any unapplied filter requests if the user has set them
                    if (!string.IsNullOrEmpty(Filter))
                    {
                        // A non-empty filter is reapplied after every merge, so new and changed
                        // records are filtered too.
                        NetworksGridView_Refresh();
                    }
                }
            }
        }

        #endregion
    }

}
