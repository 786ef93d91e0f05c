/*
 * Saves and opens scan results (pcap or pcapng captures, CSV files and clipboard text), rebuilds
 * the network list from a loaded session, and keeps the recently opened files list in the
 * settings. It also holds the window's handlers for drag and drop, sensor list changes, annotation
 * and filter changes, grid columns, search filter text and clipboard copy. Opening runs
 * SaveScanResultsIfNeeded, then OpenScanResults, InitializeScanSession, a thread-pool load,
 * ProcessScanResults queued back to the UI thread, and finally RefreshUI. IsBusy is set around
 * each load or save and is checked by the drag-and-drop handlers, so a second file can't be
 * dropped while one is loading.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.IO;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Threading;

using Syrivo.Collections;
using Syrivo.Sensor;
using Meziantou.Framework.Win32;
using Microsoft.Win32;
using NaturalSort.Extension;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using wyDay.TurboActivate;

using WiFiExplorer.Extensions;
using WiFiExplorer.Exceptions;

namespace WiFiExplorer {
    public partial class MainWindow: Window {
        #region Private methods

        // MARK: - Private methods

        private void HideProgressMessageWithError(string message, string information) {
            // Closes the progress message before showing the error alert, so the error is the only
            // message left after a failed background operation.
            HideProgressMessage();
            ShowErrorMessage(message, information);
        }

        /// <summary>
        /// Asks whether to save only when the alert isn't suppressed, the current session didn't
        /// come from a file, and it has at least one result; otherwise onSuccessCallback runs at
        /// once. With "Save", onSuccessCallback is handed to SaveScanResults and runs only after
        /// the file is written, so cancelling the file dialog runs neither callback. "Don't Save"
        /// runs onSuccessCallback, "Cancel" runs onCancelCallback, and any other result runs
        /// neither.
        /// </summary>
        private void SaveScanResultsIfNeeded(Action onSuccessCallback, Action onCancelCallback = null) {
            if (!Properties.Settings.Default.SuppressSaveAlert && CurrentScanMode != ScanMode.FileScan && (ScanSession?.Results.Any() == true)) {
                var alert = new AlertDialog{ Owner = this };
                alert.FirstButton.Content = "Save";
                alert.SecondButton.Content = "Don't Save";
                alert.ThirdButton.Content = "Cancel";
                alert.MessageText.Text = "Do you want to save the current scan results?";
                alert.InformativeText.Text = "Any data will be lost if you don't save it.";
                alert.AlertStyle = AlertStyle.Warning;
                alert.ShowSuppressionButton = true;
                var result = alert.ShowAlert();
                // The suppression checkbox is stored whichever button was pressed, so ticking it
                // and then choosing Cancel still turns the alert off for later prompts.
                Properties.Settings.Default.SuppressSaveAlert = alert.SuppressionButton.IsChecked ?? false;
                if (result == AlertResult.FirstButton) {
                    SaveScanResults(onSuccessCallback);
                } else if (result == AlertResult.SecondButton) {
                    onSuccessCallback?.Invoke();
                } else if (result == AlertResult.ThirdButton) {
                    onCancelCallback?.Invoke();
                }
                return;
            }
            onSuccessCallback?.Invoke();
        }

        private void SaveScanResults(Action onSuccessCallback = null) {
            // The pcapng entry comes first in the filter, so it is the type the dialog selects by
            // default.
            var saveFileDialog = new SaveFileDialog{ 
                Filter = "PCAP Next Generation file (*.pcapng)|*.pcapng" + "|" + "PCAP file (*.pcap)|*.pcap"
            };
            if (saveFileDialog.ShowDialog() == true) {
                // The scan is stopped before writing so the session isn't still being filled by a
                // live scan while it is saved.
                StopScan();
                var path = saveFileDialog.FileName;
                ShowProgressMessage(this, string.Format("Saving \"{0}\"", path), 250);
                SaveScanResultsAsync(path, onSuccessCallback);
            }
        }

        /// <summary>
        /// Declared async void, so every exception has to be caught here; the finally block clears
        /// IsBusy on both success and failure. If ScanSession is null nothing is written, but the
        /// code still goes on as if the save had succeeded.
        /// </summary>
        private async void SaveScanResultsAsync(string path, Action onSuccessCallback) {
            try {
                IsBusy = true;
                await Task.Run(() => { ScanSession?.Save(path); });
                // Set only once saved, so a failed save still prompts; this also avoids prompting
                // to save an empty session after opening a file.
                CurrentScanMode = ScanMode.FileScan;
                HideProgressMessage();
                // The status bar now names the saved file and hides the connection panel, the same
                // state that OpenScanResultsAsync sets after opening a file.
                ScanStatusBarLabel.Text = string.Format("File: {0}", path);
                ScanStatusBarDetailsLabel.Text = "";
                ScanStatusBarConnectionPanel.Visibility = Visibility.Hidden;
                onSuccessCallback?.Invoke();
            }
            catch (Exception ex) {
                HideProgressMessageWithError(string.Format("The file \"{0}\" could not be saved.", path), ex.Message);
            } finally {
                IsBusy = false;
            }
        }
        
        private void OpenScanResults() {
            var openFileDialog = new OpenFileDialog{
                Filter = "PCAP files (*.pcap;*.pcapng)" + "|" + "*.pcap;*.pcapng" + "|" +
                "CSV files (*.csv)" + "|" + "*.csv"
            };
            // Returns when the dialog is dismissed without choosing a file; only a confirmed
            // choice is passed on to the path overload.
            if (openFileDialog.ShowDialog() == false) {
                return;
            }
            OpenScanResults(openFileDialog.FileName);
        }

        private void OpenScanResults(string path) {
            // The file is checked before InitializeScanSession runs, so a missing path leaves the
            // current session and network list as they are.
            if (!File.Exists(path)) {
                ShowErrorMessage("Cannot open file.", string.Format("The file {0} does not exist.", path));
                return;
            }
            // The current session is replaced before loading starts, so if the load later fails
            // the window is left with a new, empty session.
            InitializeScanSession();
            ShowProgressMessage(this, string.Format("Opening \"{0}\"", path), 250);
            OpenScanResultsAsync(path);
        }

        private void OpenScanResultsFromText(string contents) {
            InitializeScanSession();
            ShowProgressMessage(this, "Retrieving networks from clipboard…", 250);
            OpenScanResultsFromTextAsync(contents);
        }

        /// <summary>
        /// The order matters: the scan is stopped and state reset before the new session replaces
        /// the old one. Setting FileScan mode here also means SaveScanResultsIfNeeded won't offer
        /// to save this session. NetworkDetails gets the same session instance and is marked as not
        /// live.
        /// </summary>
        private void InitializeScanSession() {
            StopScan();
            ResetState();
            CurrentScanMode = ScanMode.FileScan;
            ScanSession = new ScanSession();
            NetworkDetails.ScanSession = ScanSession;
            NetworkDetails.IsLive = false;
        }

        private async void OpenScanResultsAsync(string path) {
            try {
                IsBusy = true;
                // Loading and processing run on a thread pool thread to keep the window
                // responsive. ProcessScanResults then queues its own work back onto the
                // dispatcher.
                await Task.Run(() => {
                    ScanSession?.Load(path);
                    ProcessScanResults();
                });
                HideProgressMessage();
                // The path is added to the recent files list once the file has been read, even
                // when no networks are found in it.
                AddOpenRecentFile(path);
                // If ScanSession is null, the comparison with 0 is false and the else branch runs;
                // RefreshUI checks for null itself.
                if (ScanSession?.Results.Count == 0) {
                    ShowErrorMessage(string.Format("No networks were found in the file \"{0}.\"", path), "The file does not contain any valid beacon or probe response frames.");
                } else {
                    ScanStatusBarLabel.Text = string.Format("File: {0}", path);
                    ScanStatusBarDetailsLabel.Text = "";
                    ScanStatusBarConnectionPanel.Visibility = Visibility.Hidden;
                    RefreshUI();
                }
            } catch (InvalidPacketException ex) {
                HideProgressMessageWithError(string.Format("The file \"{0}\" could not be read.", path), String.Format("Failed to decode packet {0}.", ex.Number));
            } catch (Exception) {
                HideProgressMessageWithError(string.Format("The file \"{0}\" could not be read.", path), "The file does not have a supported format.");
            } finally {
                IsBusy = false;
            }
        }
        
        /// <summary>
        /// Works like OpenScanResultsAsync but reads from clipboard text. It doesn't touch the
        /// recent files list, and every failure is reported as an unsupported clipboard format.
        /// </summary>
        private async void OpenScanResultsFromTextAsync(string contents) {
            try {
                IsBusy = true;
                await Task.Run(() => {
                    ScanSession?.LoadFromContents(contents);
                    ProcessScanResults();
                });
                HideProgressMessage();
                if (ScanSession?.Results.Count == 0) {
                    ShowErrorMessage("No networks were found.", "The clipboard does not have any entries containing valid network information.");
                } else {
                    ScanStatusBarLabel.Text = "Data From Clipboard";
                    ScanStatusBarDetailsLabel.Text = "";
                    ScanStatusBarConnectionPanel.Visibility = Visibility.Hidden;
                    RefreshUI();
                }
            } catch (Exception) {
                HideProgressMessageWithError("The clipboard contents could not be read.", "The clipboard content does not have a supported format.");
            } finally {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Called from inside Task.Run, so the work is posted with BeginInvoke to the UI thread,
        /// which owns Networks. An empty or null session posts work that returns without adding
        /// anything.
        /// </summary>
        private void ProcessScanResults() {
            Dispatcher.BeginInvoke(new Action(() => {
                if (ScanSession == null || !ScanSession.Results.Any()) {
                    return;
                }
                // The newest snapshot's timestamp is the reference for age. For example, with a
                // limit of 60 seconds, a network last seen 90 seconds before that timestamp is
                // dropped when DeleteNetworksIfNotSeen is on, and one seen 30 seconds before it is
                // kept.
                var lastTimestamp = ScanSession.Results.Last().Timestamp;
                var removeOldNetworks = Properties.Settings.Default.DeleteNetworksIfNotSeen;
                // The setting stores an index into Constants.MaxElapsedSecondsNotSeen, not a
                // number of seconds.
                var seconds = Constants.MaxElapsedSecondsNotSeen[Properties.Settings.Default.MaxElapsedSecondsNotSeenIndex];
                var filteredResults = new ScanResults(lastTimestamp);
                foreach (var results in ScanSession.Results) {
                    foreach (var network in results.Networks) {
                        var isRecent = lastTimestamp.Subtract(network.Seen).TotalSeconds < seconds;
                        if (!removeOldNetworks || isRecent) {
                            filteredResults.Add(network);
                        }
                    }
                }
                // Maps a BSSID to the WPS device name of a network already processed. A network
                // whose CarrierBssid (or, if that is missing, its own Bssid) matches an earlier
                // entry gets that name as sameDevice. Only networks earlier in the enumeration can
                // be matched.
                var wpsDeviceNames = new Dictionary<string, string>();
                foreach (ScanNetwork scanNetwork in filteredResults.Networks) {
                    wpsDeviceNames.TryGetValue(scanNetwork.CarrierBssid ?? scanNetwork.Bssid, out var sameDevice);
                    // Annotations for the BSSID are joined into a single comma-separated string,
                    // the same format ResetAnnotations produces later.
                    var network = new Network(scanNetwork, sameDevice) {
                        Annotations = string.Join(", ", from a in AnnotationManager.SharedManager.GetAnnotations(scanNetwork.Bssid) select a.Value)
                    };
                    if (!(String.IsNullOrEmpty(network.DeviceName))) {
                        wpsDeviceNames[network.Bssid] = network.DeviceName;
                    }
                    Networks.Add(network);
                }
            }), DispatcherPriority.Normal);
        }

        private void RefreshUI() {
            if (ScanSession != null) {
                // Callers reach this only after Results.Count was found nonzero, so Last() has an
                // element to return.
                NetworkDetails.Refresh(ScanSession.Results.Last().Timestamp);
                NetworksGridView.Focus();
            }
        }
        
        /// <summary>
        /// Keeps a most-recent-first list of up to 10 paths, joined with '|' in one setting.
        /// Reopening a file moves its exact string to the front instead of adding it twice. Since
        /// only one path is added per call, removing the last entry is enough to stay within the
        /// limit: a list of 10 plus a new path becomes 11 and the oldest is dropped.
        /// </summary>
        internal static void AddOpenRecentFile(string fileName) {
            // When the setting is empty, Split returns one empty entry, which is kept and written
            // back; ComposeOpenRecentMenu splits with RemoveEmptyEntries, so such entries never
            // show as menu items.
            var currentPaths = (Properties.Settings.Default.OpenRecentFiles.Split('|')).ToList();
            if (currentPaths.Contains(fileName)) {
                currentPaths.Remove(fileName);
            }
            currentPaths.Insert(0, fileName);
            if (currentPaths.Count > 10) {
                currentPaths.RemoveAt(currentPaths.Count - 1);
            }
            Properties.Settings.Default.OpenRecentFiles = string.Join("|", currentPaths);
        }

        /// <summary>
        /// Deactivation runs on a thread pool thread. The more specific activation exceptions are
        /// caught first, so running out of deactivations gets its own title. onSuccessCallback runs
        /// only when deactivation succeeds.
        /// </summary>
        private async void DeactivateAsync(Action onSuccessCallback) {
            try {
                await Task.Run(() => { App.Current.Deactivate(); });
                HideProgressMessage();
                onSuccessCallback?.Invoke();
            } catch (NoMoreDeactivationsException ex) {
                HideProgressMessageWithError("Deactivation limit reached.", ex.Message);
            } catch (TurboActivateException ex) {
                HideProgressMessageWithError("Deactivation failed.", ex.Message);
            } catch (Exception ex) {
                HideProgressMessageWithError("Deactivation failed.", string.Format("Failed to deactivate this copy of WiFi Explorer Pro: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Rebuilds the Open Recent submenu each time it is composed. Existing files become items,
        /// and missing ones are removed from the setting afterwards. The separator and the Clear
        /// item are always added, but the submenu is enabled only when at least one file exists.
        /// </summary>
        private void ComposeOpenRecentMenu() {
            FileOpenRecentMenuItem.Items.Clear();
            var currentPaths = Properties.Settings.Default.OpenRecentFiles.Split("|", StringSplitOptions.RemoveEmptyEntries);
            var filesToRemove = new List<string>();
            var openRecentMenuItems = new List<MenuItem>();
            var itemsAdded = false;
            foreach (var currentPath in currentPaths) {
                if (!File.Exists(currentPath)) {
                    filesToRemove.Add(currentPath);
                } else {
                    itemsAdded = true;
                    var menuItem = new MenuItem{
                        Header = Path.GetFileName(currentPath).Replace("_", "__"),
                        Tag = currentPath,
                        Icon = AssociatedIconHelper.SharedHelper.GetIconImageForExtension(Path.GetExtension(currentPath))
                    };
                    menuItem.Click += FileOpenRecentMenuItem_Click;
                    openRecentMenuItems.Add(menuItem);
                }
            }
            foreach (var menuItem in openRecentMenuItems) {
                // Adds information about the directory where the file is.
                if (openRecentMenuItems.FindAll(x => Path.GetFileName(x.Tag as string) == Path.GetFileName(menuItem.Tag as string)).Count > 1) {
                    var path = menuItem.Tag as string;
                    if (path != null) {
                        menuItem.Header = (Path.GetFileName(path) + " - " + Path.GetDirectoryName(path)).Replace("_", "__");
                    }
                }
                FileOpenRecentMenuItem.Items.Add(menuItem);
            }
            FileOpenRecentMenuItem.Items.Add(new Separator());
            FileOpenRecentMenuItem.Items.Add(FileOpenRecentClearMenuItem);
            FileOpenRecentMenuItem.IsEnabled = itemsAdded;

            // Delete the files that do not exist from the list of recently opened files.
            if (filesToRemove.Any()) {
                // Only paths that no longer exist are removed; the order of the remaining ones is
                // kept.
                var updatedPaths = currentPaths.ToList();
                updatedPaths.RemoveAll(x => filesToRemove.Contains(x));
                Properties.Settings.Default.OpenRecentFiles = string.Join("|", updatedPaths);
            }
        }

        private void FileOpenRecentMenuItem_Click(object sender, RoutedEventArgs e) {
            var clickedMenuItem = (MenuItem)sender;
            // Opening waits for the save prompt, so a cancelled prompt leaves the current session
            // open.
            if (clickedMenuItem.Tag is string fileName) {
                SaveScanResultsIfNeeded(() => {
                    OpenScanResults(fileName);
                }, null); // Don't do anything if user cancelled save, e.g., by pressing the Escape key.
            }
        }

        private void FileOpenRecentClearMenuItem_Click(object sender, RoutedEventArgs e) {
            // Clearing the setting is enough, because the submenu is rebuilt from it the next time
            // the File menu is opened.
            Properties.Settings.Default.OpenRecentFiles = string.Empty;
        }

        private void ShowErrorMessage(string message, string information) {
            AlertDialog.ShowErrorAlert(this, message, information);
        }

        #endregion

        #region Event handlers

        // MARK: - Event handlers

        private void MainWindow_DragEnter(object sender, DragEventArgs e) {
            // The effect defaults to None, so the drop is refused unless exactly one file with an
            // allowed extension is dragged while nothing is loading or saving.
            e.Effects = DragDropEffects.None;
            if (!IsBusy && e.Data.GetDataPresent(DataFormats.FileDrop)) {
                var filenames = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (filenames.Length == 1) {
                    // Path.GetExtension includes the leading dot and the result is lowercased, so
                    // ".PCAPNG" and ".pcapng" are treated the same.
                    var extension = Path.GetExtension(filenames[0]).ToLower();
                    if (AllowedFileTypes.Contains(extension)) {
                        e.Effects = DragDropEffects.Copy;
                    }
                }
            }

            e.Handled = true;
        }

        private void MainWindow_Drop(object sender, DragEventArgs e) {
            e.Effects = DragDropEffects.None;
            if (!IsBusy && e.Data.GetDataPresent(DataFormats.FileDrop)) {
                string[] filenames = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (filenames.Length == 1) {
                    var extension = Path.GetExtension(filenames[0]).ToLower();
                    if (AllowedFileTypes.Contains(extension)) {
                        // The window is brought to the front before the save prompt, so the dialog
                        // appears over the window that received the drop.
                        Activate();
                        e.Effects = DragDropEffects.Copy;
                        SaveScanResultsIfNeeded(() => {
                            OpenScanResults(filenames[0]);
                        }, null); // Don't do anything if user cancelled save, e.g., by pressing the Escape key.
                    }
                }
            }

            e.Handled = true;
        }

        private void FileMenuItem_PreviewMouseDown(object sender, MouseButtonEventArgs e) {
            // Only a press on the top-level File menu rebuilds the recent list, not a press on one
            // of its child items, so the list reflects which files exist when the menu opens.
            if (e.Source == FileMenuItem) {
                ComposeOpenRecentMenu();
            }
        }

        private void OnSensorsCollectionCleared(object sender, EventArgs args) {
            // Finds the "Sensors" header in the scan mode list; if there is none, nothing is
            // changed.
            var item = ScanModeComboBox.Items.OfType<HeaderScanModeItem>().LastOrDefault(x => x.Header.StartsWith("Sensors"));
            if (item != null) {
                // The sensor items are copied into a list first, because they are removed from the
                // Items collection inside the loop.
                var removedItems = ScanModeComboBox.Items.OfType<SensorScanModeItem>().ToList();
                foreach (SensorScanModeItem scanModeItem in removedItems) {
                    var engine = ScanEngine as SensorScanEngine;
                    // The scan is stopped only if it is running on a sensor engine whose sensor is
                    // one of the items being removed.
                    if (engine != null && IsInScanMode && engine.Sensor == scanModeItem.Sensor) {
                        StopScan();
                    }
                    ScanModeComboBox.Items.Remove(scanModeItem);
                }
                item.Header = "Sensors: None";
            }
        }
        
        /// <summary>
        /// Removed sensors are matched to their list items by Id. New sensors are inserted after
        /// the last sensor item, or right after the header when there is none, so sensors stay
        /// grouped under the header in the order they arrive.
        /// </summary>
        private void OnSensorsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            var item = ScanModeComboBox.Items.OfType<HeaderScanModeItem>().LastOrDefault(x => x.Header.StartsWith("Sensors"));
            if (item != null) {
                if (e.OldItems != null) {
                    foreach (Sensor oldItem in e.OldItems) {
                        // Removes the item that belongs to the removed sensor, matched by Id.
                        var lastSensorItem = ScanModeComboBox.Items.OfType<SensorScanModeItem>().LastOrDefault(x => x.Sensor.Id == oldItem.Id);
                        if (lastSensorItem != null) {
                            // Stop scanning if scan mode is sensor MVP and the sensor is unavailable.
                            var scanEngine = ScanEngine as SensorScanEngine;
                            if (scanEngine != null && IsInScanMode && scanEngine.Sensor == oldItem) {
                                StopScan();
                                ShowErrorMessage("The scan operation has failed.", string.Format("The sensor '{0}' is not longer available.", oldItem.Name));
                            }
                            ScanModeComboBox.Items.Remove(lastSensorItem);
                            // After a removal, the header changes to "Sensors: None" only when no
                            // sensor items remain.
                            lastSensorItem = ScanModeComboBox.Items.OfType<SensorScanModeItem>().FirstOrDefault();
                            if (lastSensorItem == null) {
                                item.Header = "Sensors: None";
                            }
                        }
                    }
                }

                if (e.NewItems != null) {
                    foreach (var newItem in e.NewItems) {
                        var scanItem = new SensorScanModeItem((Sensor) newItem);
                        var lastSensorItem = ScanModeComboBox.Items.OfType<SensorScanModeItem>().LastOrDefault();
                        // Adding any sensor resets the header text from "Sensors: None" back to
                        // "Sensors".
                        item.Header = "Sensors";
                        var index = lastSensorItem != null
                            ? ScanModeComboBox.Items.IndexOf(lastSensorItem)
                            : ScanModeComboBox.Items.IndexOf(item);
                        ScanModeComboBox.Items.Insert(index + 1, scanItem);
                    }
                }
            }
        }
        
        private void OnSensorPropertyChanged(object sender, ItemPropertyChangedEventArgs args) {
            var item = args.Item as Sensor;
            if (item != null) {
                // The item's header follows the sensor's name. A change to any other property of
                // the selected sensor during a scan stops the scan and starts it again; a
                // notification without a property name doesn't restart it.
                var sensorItem = ScanModeComboBox.Items.OfType<SensorScanModeItem>().FirstOrDefault(x => x?.Sensor.Id == item.Id);
                if (sensorItem != null) {
                    sensorItem.Header = item.Name;
                    if (sensorItem == ScanModeComboBox.SelectedItem) {
                        if (args.PropertyName != null && !args.PropertyName.Equals("Name") && IsInScanMode) {
                            StopScan();
                            StartScan();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the joined annotation text for every listed network. The clear, change and
        /// property-change handlers below all call it, whatever changed.
        /// </summary>
        private void ResetAnnotations() {
            foreach (var network in Networks) {
                var annotations = AnnotationManager.SharedManager.GetAnnotations(network.Bssid);
                network.Annotations = string.Join(", ", from a in annotations select a.Value);
            }
        }

        private void OnAnnotationsCollectionCleared(object sender, EventArgs args) {
            ResetAnnotations();
        }

        private void OnAnnotationsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            ResetAnnotations();
        }

        private void OnAnnotationPropertyChanged(object sender, ItemPropertyChangedEventArgs args) {
            ResetAnnotations();
        }

        private void ResetCustomFilter() {
            CustomFilter = string.Empty;
            SetFilterAllToggleButtonState();
            NetworksGridView_Refresh();
        }
        
        /// <summary>
        /// Any change to the filter collection, including clearing it or changing a single
        /// property, rebuilds the whole custom filters panel.
        /// </summary>
        private void OnFiltersCollectionCleared(object sender, EventArgs args) {
            ComposeCustomFiltersPanel();
        }
        
        private void OnFiltersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            ComposeCustomFiltersPanel();
        }
        
        private void OnFilterPropertyChanged(object sender, ItemPropertyChangedEventArgs args) {
            ComposeCustomFiltersPanel();
        }
        
        private void CustomFiltersOverflowButton_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            // A left click opens the button's context menu placed at the button. Marking the event
            // handled stops further handling of the click.
            if (sender is Button button && button.ContextMenu != null) {
                button.ContextMenu.PlacementTarget = button;
                button.ContextMenu.IsOpen = true;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Adds a column bound to the row's Fields indexer under the identifier, unless a column
        /// with that name already exists. It then scrolls the grid to that column in either case.
        /// Without a given width, the title's measured width is used, with a minimum of 60.
        /// </summary>
        private void CreateColumn(string identifier, string title, int displayIndex = -1, double? width = null , bool isVisible = true, bool saveProfile = true) {
            if (NetworksGridView.Columns[identifier] == null) {
                var column = new GridViewDataColumn{
                    UniqueName = identifier,
                    Header = title,
                    DataMemberBinding = new Binding($"Fields[{identifier}]"),
                    Width = width ?? Math.Max(title.MeasureString(40d), 60d),
                    MinWidth = 60d,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    DisplayIndex = displayIndex < 0 ? NetworksGridView.Columns.Count - 1 : displayIndex,
                    IsVisible = isVisible
                };
                NetworksGridView.Columns.Add(column);
                if (saveProfile) {
                    SaveGridToSelectedProfile();
                }
            }
            NetworksGridView.ScrollIntoViewAsync(NetworksGridView.SelectedItem, NetworksGridView.Columns[identifier], _ => { });
        }

        /// <summary>
        /// Writes a filter expression into the search box. Names starting with "dot11." are used as
        /// they are; other names are looked up, and an unknown name leaves the search box
        /// unchanged.
        /// </summary>
        private void ApplyFilter(string name, string value, bool negate) {
            string fullIdentifier;
            if (name.StartsWith("dot11.")) {
                fullIdentifier = name;
            } else if (!Dot11NetFieldHelper.TryGetIdentifierForUniqueName(name, out fullIdentifier)) {
                return;
            }
            // An empty value or a check mark tests only whether the field is present: the result
            // is the bare identifier, or "NOT" followed by it when negated.
            if (string.IsNullOrEmpty(value) || value == "✓") {
                SearchTextBox.Text = negate ? $"NOT {fullIdentifier}" : fullIdentifier;
                return;
            }
            value = value.RemoveTrailingUnits();
            // A value that still has a space after its units are removed, such as two words, is
            // wrapped in double quotes so the expression reads it as one value.
            if (value.Contains(' ')) {
                value = "\"" + value + "\"";
            }
            SearchTextBox.Text = negate ? $"{fullIdentifier} != {value}" : $"{fullIdentifier} == {value}";
        }

        /// <summary>
        /// Copies one comma-separated row of the visible columns' values for the given row object.
        /// The columns are taken in their on-screen order.
        /// </summary>
        private void CopyVisibleFieldsToClipboard(object dataContext) {
            if (dataContext == null) {
                return;
            }
            var content = new List<string>();
            // Take into account the current order of columns.
            foreach (var column in NetworksGridView.Columns.OfType<GridViewBoundColumnBase>().Where(c => c.IsVisible).OrderBy(c => c.DisplayIndex).ToList()) {
                // Exclude the SSID color.
                if (column.UniqueName != "Color") {
                    var value = column.GetValueForItem(dataContext)?.ToString() ?? String.Empty;
                    // Each value is CSV-escaped so embedded commas don't split it, and check marks
                    // become the word "Present".
                    content.Add(value.EscapeCsv().Replace("✓", "Present"));
                }
            }
            try {
                // Any exception from the clipboard is ignored, so a failed copy shows no message.
                Clipboard.SetText(string.Join(",", content));
            } catch (Exception) { }
        }

        #endregion
    }
}
