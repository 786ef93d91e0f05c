/*
 * Connects the main window's toolbar, menu, keyboard and scan-engine events to scanning,
 * filtering, view settings and helper windows. Scan failures are posted to the dispatcher, where
 * they stop the scan and show an error dialog whose buttons can retry, open a help page or open
 * the sensor preferences. The quick-filter toggles, the single-choice custom filters and the
 * search box each store their own filter string (QuickFilter, CustomFilter, Filter). After a
 * change, each one calls NetworksGridView_Refresh, which refreshes the collection view at
 * background priority and keeps the selection and focus where it can.
 * SetFilterAllToggleButtonState keeps the "All" toggle checked only while no other filter is
 * active. View commands change only the stored Settings.Default values, and the progress box is
 * shown after a delay so that short operations never display it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Linq;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using WiFiExplorer.Preferences;
using WiFiExplorer.Properties;
using Syrivo.NotificationCenter;
using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;

namespace WiFiExplorer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Posts the work to the application's dispatcher, so stopping the scan and showing modal
        /// dialogs happen on the UI thread no matter which thread raised the event.
        /// </summary>
        private void ScanEngine_OnScanFailed(IScanEngine engine, ScanEngineError error) {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() => {
                string titleText = "";
                string? messageText = null;
                string? actionButtonUrl = null;

                // The scan is stopped before any dialog appears, so choosing Retry later restarts
                // a scan that is already stopped.
                StopScan();

                // The local engine gives one specific message for an interface that is turned off;
                // every other error gets a generic message plus a support button.
                if (engine is ScanEngine) {
                    titleText = "Failed to scan for wireless networks.";

                    if (error == ScanEngineError.InterfaceTurnedOffError) {
                        messageText = "The selected wireless interface is off. Please turn it on to scan for wireless networks.";
                    }
                    else {
                        messageText = "An unknown error has occurred.";
                        actionButtonUrl = Constants.SupportUrl;
                    }

                    // In the local-engine branch both paths set messageText, so this test always
                    // passes here and the dialog is always shown.
                    if (messageText != null) {
                        var alert = new AlertDialog() { Owner = this };
                        alert.FirstButton.Content = "Retry";
                        alert.SecondButton.Content = "Cancel";

                        // The third button only gets content when a support URL exists, and the
                        // result is only acted on when that URL is non-null.
                        if (actionButtonUrl != null) {
                            alert.ThirdButton.Content = "Contact Support";
                        }

                        alert.MessageText.Text = titleText;
                        alert.InformativeText.Text = messageText;

                        alert.AlertStyle = AlertStyle.Error;

                        // ShowAlert is modal and returns the pressed button; Cancel (the second
                        // button) falls through with no further action.
                        AlertResult ret = alert.ShowAlert();
                        if (ret == AlertResult.FirstButton) {
                            // Retry
                            StartScan();
                        }
                        else if (ret == AlertResult.ThirdButton && actionButtonUrl != null) {
                            // Support
                            Process.Start(new ProcessStartInfo(actionButtonUrl) {
                                UseShellExecute = true
                            });
                        }
                    }
                }
                else if (engine is SensorScanEngine || engine is UnsecureSensorScanEngine) {

                    // A secure sensor engine takes this path; an unsecure one gets null here and
                    // falls to the else branch below.
                    SensorScanEngine? sensorScanEngine = engine as SensorScanEngine;
                    if (sensorScanEngine != null) {
                        titleText = "Failed to scan for wireless networks on \"" + sensorScanEngine.Sensor.Name + "\".";

                        // Cases that leave messageText null (UserCanceledError,
                        // InvalidCredentialsError) show no dialog at all, because the shared
                        // dialog code below needs a message.
                        switch (error) {
                            case ScanEngineError.UserCanceledError:
                                break;

                            case ScanEngineError.InvalidCredentialsError:
                                // The user must re-enter the authentication credentials
                                StartScan();
                                break;

                            case ScanEngineError.PasswordExpiredError:
                                messageText = "The current user's password has expired. Please login to the sensor and change the password, then try again.";
                                break;

                            case ScanEngineError.InsufficientPermissionsError:
                                messageText = "The current user on \"" + sensorScanEngine.Sensor.Hostname + "\" doesn't have enough permissions to scan for wireless networks.";
                                break;

                            case ScanEngineError.ActiveModeNotAvailableError:
                                messageText = "Active scan mode requires 'scandump' to be installed on the sensor.";
                                // This is the only case in the sensor branch that sets
                                // actionButtonUrl, which turns the third button into "Learn More…"
                                // instead of "Manage Sensors".
                                actionButtonUrl = "https://github.com/vendor-example/scandump";
                                break;

                            case ScanEngineError.HostResolutionError:
                                titleText = "Cannot connect to \"" + sensorScanEngine.Sensor.Name + "\".";
                                messageText = "Could not resolve hostname \"" + sensorScanEngine.Sensor.Hostname + "\".";
                                break;

                            case ScanEngineError.InterfaceNotFoundError:
                                // A configured interface name is quoted in the message; when the
                                // name is empty, a generic "no interface" message is used instead.
                                if (sensorScanEngine.Sensor.WlanInterface.Length > 0) {
                                    messageText = "The wireless interface \"" + sensorScanEngine.Sensor.WlanInterface + "\" was not found.";
                                }
                                else {
                                    messageText = "No wireless interface was found.";
                                }
                                break;

                            case ScanEngineError.InterfaceNotAvailableError:
                                messageText = "The wireless interface is already in use.";
                                break;

                            case ScanEngineError.InternalError:
                                messageText = "Please make sure that a supported Wi-Fi adapter is plugged in or use a valid interface name.";
                                break;

                            // Every error not listed above is reported as a connection failure,
                            // and the title is replaced with a connect-specific one.
                            default:
                                titleText = "Cannot connect to \"" + sensorScanEngine.Sensor.Name + "\"";
                                // The port is appended only when it isn't 22; for example,
                                // Hostname "sensor1" with Port 2222 gives "sensor1:2222", while
                                // Port 22 gives just "sensor1".
                                string endpoint = string.Format("{0}{1}",
                                    sensorScanEngine.Sensor.Hostname,
                                    sensorScanEngine.Sensor.Port != 22 ? $":{sensorScanEngine.Sensor.Port}" : string.Empty);
                                messageText = "Cannot connect to " + endpoint + " to perform a scan for wireless networks.";
                                break;
                        }
                    }
                    else {
                        // An unsecure sensor only separates host-resolution failures; any other
                        // error becomes the same connection message, with the same port formatting
                        // as above.
                        UnsecureSensorScanEngine? unsecureSensorScanEngine = engine as UnsecureSensorScanEngine;
                        if (unsecureSensorScanEngine != null) {
                            titleText = "Failed to scan for wireless networks on \"" + unsecureSensorScanEngine.Sensor.Name + "\".";

                            if (error == ScanEngineError.HostResolutionError) {
                                titleText = "Cannot connect to \"" + unsecureSensorScanEngine.Sensor.Name + "\".";
                                messageText = "Could not resolve hostname \"" + unsecureSensorScanEngine.Sensor.Hostname + "\".";
                            }
                            else {
                                titleText = "Cannot connect to \"" + unsecureSensorScanEngine.Sensor.Name + "\"";
                                string endpoint = string.Format("{0}{1}",
                                    unsecureSensorScanEngine.Sensor.Hostname,
                                    unsecureSensorScanEngine.Sensor.Port != 22 ? $":{unsecureSensorScanEngine.Sensor.Port}" : string.Empty);
                                messageText = "Cannot connect to " + endpoint + " to perform a scan for wireless networks.";
                            }
                        }
                    }

                    // This dialog is shared by both sensor engine types, so it is shown whenever
                    // either branch above set a message.
                    if (messageText != null) {
                        var alert = new AlertDialog() { Owner = this };
                        alert.FirstButton.Content = "Retry";
                        alert.SecondButton.Content = "Cancel";
                        // With no URL the third button opens the sensor preferences, which lets
                        // the user correct the host, port or interface.
                        alert.ThirdButton.Content = actionButtonUrl == null ? "Manage Sensors" : "Learn More…";

                        alert.MessageText.Text = titleText;
                        alert.InformativeText.Text = messageText;

                        alert.AlertStyle = AlertStyle.Error;

                        AlertResult ret = alert.ShowAlert();
                        if (ret == AlertResult.FirstButton) {
                            // Retry
                            StartScan();
                        }
                        else if (ret == AlertResult.ThirdButton) {
                            // The button label set earlier matches this check, so "Learn More…"
                            // always opens the URL and "Manage Sensors" always opens the
                            // preferences page.
                            if (actionButtonUrl != null) {
                                // Visit the URL
                                Process.Start(new ProcessStartInfo(actionButtonUrl) {
                                    UseShellExecute = true
                                });
                            }
                            else {
                                // Show Sensors Preferences
                                this.OpenPreferences("SensorsPreferences");
                            }
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// The sender is cast directly, so this handler must only be attached to Button instances.
        /// </summary>
        private void Button_OnStartStop(object sender, RoutedEventArgs e) {
            Button button = (Button)sender;
            if (button == this.StartButton) {
                // StartScan is passed as a callback, which leaves SaveScanResultsIfNeeded to
                // decide when, or whether, the new scan starts.
                SaveScanResultsIfNeeded(() => {
                    StartScan();
                });
            }
            else if (button == this.StopButton) {
                StopScan();
            }
        }

        #region Filters

        private void ManageFiltersButton_Click(object sender, RoutedEventArgs e) {
            OpenPreferences("FiltersPreferences");
        }

        /// <summary>
        /// "All" ends up checked only when no other quick toggle, custom toggle or overflow menu
        /// item is checked; the first checked one found unchecks "All" and returns at once.
        /// </summary>
        private void SetFilterAllToggleButtonState() {
            foreach (ToggleButton toggleButton in this.QuickFiltersPanel.ChildrenOfType<ToggleButton>()) {
                // The All button itself is skipped so that its own checked state doesn't count as
                // an active filter.
                if (toggleButton != this.FilterAllToggleButton) {
                    if (toggleButton.IsChecked == true) {
                        this.FilterAllToggleButton.IsChecked = false;
                        return;
                    }
                }
            }

            foreach (ToggleButton toggleButton in this.CustomFiltersPanel.ChildrenOfType<ToggleButton>()) {
                if (toggleButton.IsChecked == true) {
                    this.FilterAllToggleButton.IsChecked = false;
                    return;
                }
            }

            // The overflow button may have no context menu; the null-conditional with
            // Enumerable.Empty turns that case into an empty loop.
            foreach (MenuItem menuItem in CustomFiltersOverflowButton.ContextMenu?.Items.OfType<MenuItem>() ?? Enumerable.Empty<MenuItem>()) {
                if (menuItem.IsChecked) {
                    this.FilterAllToggleButton.IsChecked = false;
                    return;
                }
            }

            this.FilterAllToggleButton.IsChecked = true;
        }

        /// <summary>
        /// Clears every quick and custom filter; "All" is then re-checked at the end, so clicking
        /// it can never leave it unchecked.
        /// </summary>
        private void FilterAllToggleButton_Click(object sender, RoutedEventArgs e) {
            // Uncheck all quick filters
            foreach (ToggleButton toggleButton in this.QuickFiltersPanel.ChildrenOfType<ToggleButton>()) {
                toggleButton.IsChecked = false;
            }

            // Uncheck all custom filters
            foreach (ToggleButton toggleButton in this.CustomFiltersPanel.ChildrenOfType<ToggleButton>()) {
                toggleButton.IsChecked = false;
            }
            foreach (MenuItem menuItem in CustomFiltersOverflowButton.ContextMenu?.Items.OfType<MenuItem>() ?? Enumerable.Empty<MenuItem>()) {
                menuItem.IsChecked = false;
            }

            // The view is refreshed only when a filter string actually changes, which avoids a
            // redundant refresh when nothing was active.
            if (this.QuickFilter != string.Empty || this.CustomFilter != string.Empty) {
                this.QuickFilter = string.Empty;
                this.CustomFilter = string.Empty;
                this.NetworksGridView_Refresh();
            }

            this.FilterAllToggleButton.IsChecked = true;
        }

        /// <summary>
        /// Keeps the band toggles (2.4/5/6 GHz) mutually exclusive, and Open/Secure mutually
        /// exclusive, before rebuilding the quick filter from every checked toggle.
        /// </summary>
        private void FilterToggleButton_Click(object sender, RoutedEventArgs e) {
            List<string> filters = new List<string>();

            ToggleButton sendingButton = (ToggleButton)sender;
            if (sendingButton == this.Filter2GHzToggleButton) {
                this.Filter5GHzToggleButton.IsChecked = false;
                this.Filter6GHzToggleButton.IsChecked = false;
            }
            else if (sendingButton == this.Filter5GHzToggleButton) {
                this.Filter2GHzToggleButton.IsChecked = false;
                this.Filter6GHzToggleButton.IsChecked = false;
            }
            else if (sendingButton == this.Filter6GHzToggleButton) {
                this.Filter2GHzToggleButton.IsChecked = false;
                this.Filter5GHzToggleButton.IsChecked = false;
            }
            else if (sendingButton == this.FilterOpenToggleButton) {
                this.FilterSecureToggleButton.IsChecked = false;
            }
            else if (sendingButton == this.FilterSecureToggleButton) {
                this.FilterOpenToggleButton.IsChecked = false;
            }

            foreach (ToggleButton toggleButton in this.QuickFiltersPanel.ChildrenOfType<ToggleButton>()) {
                // Only checked buttons with a Tag contribute; the Tag is cast to string, so
                // quick-filter tags must be strings.
                if (toggleButton.IsChecked == true && toggleButton.Tag != null) {
                    filters.Add((string)toggleButton.Tag);
                }
            }

            // Switches the spectrum toggles to match the band filter: a 6 GHz filter selects the 6
            // GHz plot, and a 2.4 or 5 GHz filter selects the regular plot.
            if (this.SpectrumPlot.IsVisible) {
                if (this.Filter6GHzToggleButton.IsChecked == true) {
                    this.SpectrumToggleButton.IsChecked = false;
                    this.Spectrum6GHzToggleButton.IsChecked = true;
                }
            }
            else if (this.SpectrumPlot6GHz.IsVisible) {
                if (this.Filter2GHzToggleButton.IsChecked == true || this.Filter5GHzToggleButton.IsChecked == true) {
                    this.SpectrumToggleButton.IsChecked = true;
                    this.Spectrum6GHzToggleButton.IsChecked = false;
                }
            }

            // The tags are ANDed together; for example, two checked buttons tagged X and Y give "X
            // AND Y", and no checked buttons give an empty string, which means no quick filter.
            string newFilter = string.Join(" AND ", filters);
            if (newFilter != this.QuickFilter) {
                this.QuickFilter = newFilter;
                this.NetworksGridView_Refresh();
            }

           // Runs last, after the checked states above are final, so that "All" reflects the new
           // combination.
           this.SetFilterAllToggleButtonState();
        }

        /// <summary>
        /// Custom filters are single-choice: every other custom toggle and every overflow menu item
        /// is unchecked before the clicked one is applied.
        /// </summary>
        private void CustomFilterToggleButton_Click(object sender, RoutedEventArgs e) {
            ToggleButton clickedButton = (ToggleButton)sender;

            foreach (ToggleButton toggleButton in this.CustomFiltersPanel.ChildrenOfType<ToggleButton>()) {
                if (toggleButton != clickedButton) {
                    toggleButton.IsChecked = false;
                }
            }

            foreach (MenuItem menuItem in CustomFiltersOverflowButton.ContextMenu?.Items.OfType<MenuItem>() ?? Enumerable.Empty<MenuItem>()) {
                menuItem.IsChecked = false;
            }

            // The Tag must hold a Filter; unchecking the clicked button clears CustomFilter rather
            // than applying the filter's Value.
            Filter filter = (Filter)clickedButton.Tag;
            string newFilter = clickedButton.IsChecked == true ? filter.Value : string.Empty;
            if (newFilter != this.CustomFilter) {
                this.CustomFilter = newFilter;
                this.NetworksGridView_Refresh();
            }

            this.SetFilterAllToggleButtonState();
        }

        #endregion
        #region Search Box

        private void SearchTextBox_TextChanged(object sender, Telerik.Windows.Controls.AutoSuggestBox.TextChangedEventArgs e) {
            // The text is trimmed, so adding or removing spaces at the ends doesn't trigger a
            // refresh.
            string searchText = this.SearchTextBox.Text.Trim();

            if (this.Filter != searchText) {
                this.Filter = searchText;
                this.NetworksGridView_Refresh();
            }

            // Suggestions are offered only while the user types, not when the text is set by code
            // or by choosing a suggestion.
            if (e.Reason == Telerik.Windows.Controls.AutoSuggestBox.TextChangeReason.UserInput) {
                string filterText = this.SearchTextBox.Text.Trim();

                // After trimming, a space can only be inside the text, so multi-word input gets no
                // suggestions; for example, "abc" can get suggestions but "abc def" can't.
                if (!filterText.Contains(' ')) {
                    List<string> filterSuggestions = FilterSuggestions.SharedInstance.SuggestionsForFilter(filterText);
                    // An empty suggestion list falls through to clear ItemsSource, so a dropdown
                    // from earlier typing doesn't stay open.
                    if (filterSuggestions.Count > 0) {
                        this.SearchTextBox.ItemsSource = filterSuggestions;
                        return;
                    }
                }
            }

            this.SearchTextBox.ItemsSource = null;
        }

        private void SearchTextBox_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Enter) {
                // Move focus to the Networks DataGrid
                Keyboard.ClearFocus();
                this.NetworksGridView.Focus();

                // Marking the key as handled stops Enter from reaching other handlers after focus
                // has moved to the grid.
                e.Handled = true;
            }
            else if (e.Key == Key.Escape) {
                // Clear filter text
                this.SearchTextBox.Text = string.Empty;

                // Clear focus in the search box
                Keyboard.ClearFocus();

                // Marking the key as handled keeps Escape from also reaching other handlers, such
                // as the window's own key handling.
                e.Handled = true;
            }
        }

        private void SearchTextBox_Loaded(object sender, RoutedEventArgs e) {
            // Use foreground color for text insertion caret since it defaults to black color
            if (this.SearchTextBox.Template
                    .FindName("PART_TextBox", this.SearchTextBox) is RadWatermarkTextBox innerTextBox) {
                // If the template has no such part, or the part is another type, the pattern match
                // fails and nothing is changed.
                innerTextBox.SetResourceReference(System.Windows.Controls.Primitives.TextBoxBase.CaretBrushProperty, "ForegroundBrush");
            }
        }

        private void ClearSearchButton_Click(object sender, RoutedEventArgs e) {
            this.SearchTextBox.Text = string.Empty;
        }

        #endregion

        private void UpdateStatusBar() {
            // Holds the lock on Networks while reading its count, so the total and the percentage
            // come from the same snapshot.
            lock (this.Networks) {
                double percentage = 0.0;
                // Without this check an empty list would divide zero by zero; the percentage stays
                // 0 instead.
                if (this.Networks.Any()) {
                    percentage = ((double)this.NetworksGridView.Items.Count / this.Networks.Count) * 100.0;
                }
                // The "{2:0}" format rounds to a whole number; for example, 1 of 3 networks
                // displayed gives 33.33…, shown as "33%".
                this.FooterLabel.Text = String.Format("Networks Found: {0}, Displayed: {1} ({2:0}%)", this.Networks.Count, this.NetworksGridView.Items.Count, percentage);
            }
        }

        private void NetworksGridView_Refresh() {
            // The refresh is queued at Background priority, so it runs after pending input and
            // rendering work, and each call queues its own refresh.
            Dispatcher.BeginInvoke(() => {
                ICollectionView collectionView = this.ViewSource.View;

                // WPF doesn't allow Refresh during an EditItem or AddNew transaction, so the
                // refresh is skipped while a row is being edited or added.
                if (collectionView is IEditableCollectionView editableCollectionView) {
                    if (editableCollectionView.IsEditingItem || editableCollectionView.IsAddingNew) {
                        return;
                    }
                }

                bool hasFocus = this.NetworksGridView.IsFocused;
                Network? selectedItem = this.NetworksGridView.SelectedItem as Network;

                // Refresh re-applies the filtering, which can remove the selected network from the
                // view or move the selection.
                collectionView.Refresh();

                // If the refresh changed the selection, it is cleared so the grid doesn't
                // highlight a row the user didn't pick.
                if (this.NetworksGridView.SelectedItem != selectedItem) {
                    this.NetworksGridView.SelectedItem = null;
                }

                // Focus is restored only if the grid had it before, so a refresh started from the
                // search box doesn't take focus from the search box.
                if (hasFocus) {
                    this.NetworksGridView.Focus();
                }
            }, DispatcherPriority.Background);
        }

        private void NetworksGridView_PreviewKeyDown(object sender, KeyEventArgs e) {
            lock (this.NetworksGridView) {
                // Escape clears the selection, and is consumed only when there was something
                // selected.
                if (e.Key == Key.Escape) {
                    if (this.NetworksGridView.SelectedItem != null) {
                        this.NetworksGridView.SelectedItem = null;
                        e.Handled = true;
                    }
                }
                else if (e.Key == Key.Down) {
                    // With no selection, Down selects the first row and Up selects the last; in
                    // both cases the key is consumed even when the grid is empty.
                    if (this.NetworksGridView.SelectedItem == null) {
                        if (this.NetworksGridView.Items.Count > 0) {
                            object item = this.NetworksGridView.Items[0];
                            // The selection is set in the callback that runs after the row has
                            // been scrolled into view, and the captured item is used so that a
                            // later change to Items has no effect.
                            this.NetworksGridView.ScrollIntoViewAsync(item, (f) => {
                                this.NetworksGridView.SelectedItem = item;
                            });
                        }
                        e.Handled = true;
                    }
                }
                else if (e.Key == Key.Up) {
                    if (this.NetworksGridView.SelectedItem == null) {
                        if (this.NetworksGridView.Items.Count > 0) {
                            object item = this.NetworksGridView.Items[this.NetworksGridView.Items.Count - 1];
                            this.NetworksGridView.ScrollIntoViewAsync(item, (f) => {
                                this.NetworksGridView.SelectedItem = item;
                            });
                        }
                        e.Handled = true;
                    }
                }
            }
        }

        private void TabbedViewToggleButton_Click(object sender, RoutedEventArgs e) {
            // Works like a radio group: only the clicked button stays checked, even if it was
            // already checked before the click.
            foreach (ToggleButton toggleButton in this.TabbedViewButtons) {
                toggleButton.IsChecked = toggleButton == sender;
            }

            int index = this.TabbedViewButtons.IndexOf((ToggleButton)sender);

            // The position of the button in TabbedViewButtons is stored as the selected view
            // index, so the button order defines the stored index.
            Settings.Default.SelectedViewIndex = index;

            this.NetworksGridView.Focus();
        }

        /// <summary>
        /// Each help menu item opens its page in the default browser through the shell.
        /// </summary>
        private void MenuItemHelp_Click(object sender, RoutedEventArgs e) {
            Process.Start(new ProcessStartInfo("https://docs.vendor.example/wifiexplorerpro-windows") {
                UseShellExecute = true
            });
        }

        private void MenuItemReportIssue_Click(object sender, RoutedEventArgs e) {
            Process.Start(new ProcessStartInfo(Constants.SupportUrl) {
                UseShellExecute = true
            });
        }

        private void MenuItemReleaseNotes_Click(object sender, RoutedEventArgs e) {
            Process.Start(new ProcessStartInfo("https://www.vendor.example/release-notes/wifiexplorerpro-windows/") {
                UseShellExecute = true
            });
        }

        private void MenuItemDeactivate_Click(object sender, RoutedEventArgs e) {
            // Deactivation runs only if the user confirms with the first button.
            if (AlertDialog.ShowConfirmationAlert(this, "Do you want to deactivate this copy of WiFi Explorer Pro?", "Once deactivated, you may use your license key to activate WiFi Explorer Pro on another computer.", "Deactivate", "Cancel") == AlertResult.FirstButton) {
                // The completion callback shows a modal dialog first, and only after it is closed
                // does it call Abort and shut down the application, so the user always sees the
                // result.
                this.DeactivateAsync(() => {
                    AlertDialog alert = new AlertDialog() { Owner = this };
                    alert.FirstButton.Content = "Quit";
                    alert.MessageText.Text = "Your license key was successfully deactivated.";
                    alert.InformativeText.Text = "Thank you for using WiFi Explorer Pro!";
                    alert.AlertStyle = AlertStyle.Information;
                    alert.ShowAlert();

                    this.Abort();
                    Application.Current.Shutdown();
                });
            }
        }

        private void FileOpenCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            this.OpenScanResults();
        }

        private void FileSaveAsCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            this.SaveScanResults();
        }

        private void FileSettingsCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            // Passing no page name opens the preferences at their default page.
            this.OpenPreferences();
        }

        private void ActivateMenuItem_Click(object sender, RoutedEventArgs e) {
            ((App)App.Current).Activate(this);
        }

        private void FileExitCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            this.Close();
        }

        private void EditCopyCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            // Copy goes to the focused element when it is a text input, so ordinary text copying
            // still works; otherwise the visible fields of the selected network are copied.
            IInputElement? focusedElement = FocusManager.GetFocusedElement(this);
            if (focusedElement is RadWatermarkTextBox || focusedElement is System.Windows.Controls.Primitives.TextBoxBase || focusedElement is System.Windows.Controls.PasswordBox) {
                ApplicationCommands.Copy.Execute(null, focusedElement);
            }
            else {
                this.CopyVisibleFieldsToClipboard(this.NetworksGridView.SelectedItem);
            }
        }

        /// <summary>
        /// Follows the same focus test as the Execute handler, so the command's enabled state
        /// matches what Execute would do.
        /// </summary>
        private void EditCopyCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            IInputElement? focusedElement = FocusManager.GetFocusedElement(this);
            if (focusedElement is RadWatermarkTextBox || focusedElement is System.Windows.Controls.Primitives.TextBoxBase || focusedElement is System.Windows.Controls.PasswordBox) {
                e.CanExecute = ApplicationCommands.Copy.CanExecute(null, focusedElement);
            }
            else {
                // Outside a text input, copying needs a selected network.
                e.CanExecute = this.NetworksGridView.SelectedItem != null;
            }
        }

        private void EditPasteCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            IInputElement? focusedElement = FocusManager.GetFocusedElement(this);
            if (focusedElement is RadWatermarkTextBox || focusedElement is System.Windows.Controls.Primitives.TextBoxBase || focusedElement is System.Windows.Controls.PasswordBox) {
                ApplicationCommands.Paste.Execute(null, focusedElement);
            }
            else {
                // Outside a text input, the clipboard text is loaded as scan results instead of
                // being inserted anywhere.
                this.OpenScanResultsFromText(Clipboard.GetText());
            }
        }

        private void EditPasteCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            IInputElement? focusedElement = FocusManager.GetFocusedElement(this);
            if (focusedElement is RadWatermarkTextBox || focusedElement is System.Windows.Controls.Primitives.TextBoxBase || focusedElement is System.Windows.Controls.PasswordBox) {
                e.CanExecute = ApplicationCommands.Paste.CanExecute(null, focusedElement);
            }
            else {
                // Outside a text input, paste is enabled whenever the clipboard contains any text,
                // even text that may not parse as scan results.
                e.CanExecute = Clipboard.ContainsText();
            }
        }

        private void ViewShowNetworkLabels_Executed(object sender, ExecutedRoutedEventArgs e) {
            Settings.Default.ShowNetworkLabels = !Settings.Default.ShowNetworkLabels;
        }

        private void ViewSizeAllColumnsToFit_Executed(object sender, ExecutedRoutedEventArgs e) {
            // Only visible columns with a header are resized, so columns with no header keep their
            // current width.
            foreach (GridViewColumn column in this.NetworksGridView.Columns) {
                if (column.Header != null && column.IsVisible) {
                    // The column is set to Auto, a layout pass is forced so ActualWidth is
                    // measured, and then that measured width is set as a fixed width; this needs
                    // one synchronous layout pass per column.
                    column.Width = GridViewLength.Auto;
                    NetworksGridView.UpdateLayout();
                    column.Width = column.ActualWidth;
                }
            }

            // The new widths are saved to the selected profile, so they carry over to later use of
            // that profile.
            this.SaveGridToSelectedProfile();
        }

        private void ViewShowColumnSeparatorLines_Executed(object sender, ExecutedRoutedEventArgs e) {
            // The current state is read from the grid, not from the setting; each case stores the
            // setting code for the next state, and only the column (vertical) lines are toggled.
            switch (this.NetworksGridView.GridLinesVisibility) {
                case GridLinesVisibility.None:
                    Settings.Default.GridLinesVisibility = 3;
                    break;

                case GridLinesVisibility.Both:
                    Settings.Default.GridLinesVisibility = 1;
                    break;

                case GridLinesVisibility.Horizontal:
                    Settings.Default.GridLinesVisibility = 0;
                    break;

                case GridLinesVisibility.Vertical:
                    Settings.Default.GridLinesVisibility = 2;
                    break;
            }
        }

        private void ViewShowRowSeparatorLines_Executed(object sender, ExecutedRoutedEventArgs e) {
            // Works like the column toggle above but toggles only the row lines; an unknown state
            // leaves the setting unchanged.
            switch (this.NetworksGridView.GridLinesVisibility) {
                case GridLinesVisibility.None:
                    Settings.Default.GridLinesVisibility = 1;
                    break;

                case GridLinesVisibility.Both:
                    Settings.Default.GridLinesVisibility = 3;
                    break;

                case GridLinesVisibility.Horizontal:
                    Settings.Default.GridLinesVisibility = 2;
                    break;

                case GridLinesVisibility.Vertical:
                    Settings.Default.GridLinesVisibility = 0;
                    break;
            }
        }

        private void ViewMakeTextBiggerCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            // The size is capped at 16; for example, 15.5 + 1 = 16.5 becomes 16.
            double fontSize = Settings.Default.FontSize + 1.0;
            Settings.Default.FontSize = Math.Min(fontSize, 16.0);
        }

        private void ViewMakeTextBiggerCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // CanExecute defaults to false, so the command is disabled once the size reaches 16.
            if (Settings.Default.FontSize < 16.0) {
                e.CanExecute = true;
            }
        }

        private void ViewMakeTextSmallerCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            // The size never goes below 10; for example, 10.5 - 1 = 9.5 becomes 10.
            double fontSize = Settings.Default.FontSize - 1.0;
            Settings.Default.FontSize = Math.Max(fontSize, 10.0);
        }

        private void ViewMakeTextSmallerCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // The command is disabled once the size reaches 10, the same way as the bigger-text
            // check above.
            if (Settings.Default.FontSize > 10.0) {
                e.CanExecute = true;
            }
        }

        private void OpenPreferences(System.String? prefs = null) {
            // The existing preferences window is reused when Activate succeeds; otherwise a new
            // one is created. prefs then chooses the page, such as "SensorsPreferences" or
            // "FiltersPreferences".
            if (this.SettingsWindow == null || !this.SettingsWindow.Activate()) {
                this.SettingsWindow = new PreferencesWindow();
            }

            this.SettingsWindow.ShowAt(prefs);
        }

        private void About_Click(object sender, RoutedEventArgs e) {
            // Show is called only on a newly created window; an existing About window is just
            // activated.
            if (this.AboutWindow == null || !this.AboutWindow.Activate()) {
                this.AboutWindow = new About();
                this.AboutWindow.Show();
            }
        }

        #region Progress Box

        private void ShowProgressMessage(System.Windows.Window owner, string message, int afterMillisecondsDelay = 250) {
            // The box is created at once but shown later, so HideProgressMessage can cancel it
            // before it ever appears.
            this.ProgressBox = new ProgressBox() { Owner = owner };
            this.ProgressBox.Message.Text = message;
            // After the delay, a thread-pool continuation calls into the dispatcher; if
            // HideProgressMessage has already set ProgressBox to null, the ?. skips ShowDialog, so
            // operations shorter than the delay never display the box.
            Task.Delay(afterMillisecondsDelay).ContinueWith((_) => {
                Application.Current.Dispatcher.Invoke(() => {
                    // ShowDialog is modal, so this Invoke call doesn't return until the box is
                    // closed.
                    this.ProgressBox?.ShowDialog();
                });
            });
        }

        private void HideProgressMessage() {
            // Does nothing when no box exists; setting the field to null is what stops a pending
            // delayed show from opening the box.
            this.ProgressBox?.Close();
            this.ProgressBox = null;
        }

        #endregion
    }
}
