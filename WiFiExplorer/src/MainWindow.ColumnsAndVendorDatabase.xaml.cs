/*
 * Handles the networks grid's columns and the vendor database for the main window. A row is copied
 * to the clipboard as two CSV lines: headers, then values. An InfoElementField dragged over the
 * header row puts PlaceholderColumn in the grid to mark the drop spot, and the drop swaps it for a
 * real column. Notifications create columns or set the search filter through the dispatcher.
 * Vendor database checks and updates show progress and alert dialogs only when interactive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.DragDrop;
using Syrivo.NotificationCenter;
using WiFiExplorer.Extensions;
using WiFiExplorer.Properties;
using DragEventArgs = Telerik.Windows.DragDrop.DragEventArgs;
using Window = System.Windows.Window;

namespace WiFiExplorer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Registered with a default of false, so bindings read false until the property is set.
        /// </summary>
        public static readonly DependencyProperty IsInScanModeProperty =
            DependencyProperty.Register("IsInScanMode", typeof(bool), typeof(MainWindow), new PropertyMetadata(false));

        public static readonly DependencyProperty IsScanningProperty =
            DependencyProperty.Register("IsScanning", typeof(bool), typeof(MainWindow), new PropertyMetadata(false));

        public static readonly DependencyProperty IsBusyProperty =
            DependencyProperty.Register("IsBusy", typeof(bool), typeof(MainWindow), new PropertyMetadata(false));

        /// <summary>
        /// Columns are read in DisplayIndex order, not collection order, so the copied fields match
        /// what the user sees after reordering. A null data context copies nothing.
        /// </summary>
        private void CopyVisibleFieldsAndNamesToClipboard(object? dataContext)
        {
            if (dataContext == null)
                return;
            
            var names = new List<string>();
            var values = new List<string>();
            var columns = NetworksGridView.Columns
                .OfType<GridViewBoundColumnBase>()
                .Where(c => c.IsVisible)
                .OrderBy(c => c.DisplayIndex)
                .ToList();
            
            for(var i = 0; i < columns.Count; i++)
            {
                // The Color column holds no text, so it is left out of both lines.
                if(columns[i].UniqueName == "Color") // Skip the color drawing column
                    continue;
                // A null cell value becomes an empty field, keeping the names and values lists the
                // same length so each header stays over its value.
                var value = columns[i].GetValueForItem(dataContext)?.ToString() ?? string.Empty;
                var name = columns[i].Header.ToString() ?? string.Empty;
                names.Add(name.EscapeCsv());
                // The replacement runs after escaping, so a cell showing "✓" is copied as Present.
                values.Add(value.EscapeCsv().Replace("✓", "Present"));
            }

            // Any clipboard exception is swallowed, so a failed copy gives no message.
            try
            {
                System.Windows.Clipboard.SetText(string.Join(",", names) + Environment.NewLine + string.Join(",", values));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only drags carrying an InfoElementField under "DraggedData" are accepted and marked
        /// handled; other drags fall through unhandled.
        /// </summary>
        private void OnGridViewHeaderRowDragOver(object? sender, DragEventArgs e)
        {
            if (DragDropPayloadManager.GetDataFromObject(e.Data, "DraggedData") is not InfoElementField)
                return;

            e.Effects = System.Windows.DragDropEffects.All;
            e.Handled = true;
        }

        /// <summary>
        /// The new column takes PlaceholderColumn's DisplayIndex, so it lands where the placeholder
        /// was shown. If Identifier or Title is null, no column is made, but the drop is still
        /// marked handled.
        /// </summary>
        private void OnGridViewHeaderRowPreviewDrop(object? sender, DragEventArgs e)
        {
            if (DragDropPayloadManager.GetDataFromObject(e.Data, "DraggedData") is not InfoElementField draggedData)
                return;
            if (draggedData.Identifier != null && draggedData.Title != null)
            {
                CreateColumn(draggedData.Identifier, draggedData.Title, PlaceholderColumn.DisplayIndex);
                if (NetworksGridView.Columns.Contains(PlaceholderColumn))
                    NetworksGridView.Columns.Remove(PlaceholderColumn);
            }
            e.Handled = true;
        }

        private void OnGridViewHeaderRowDragEnter(object? sender, DragEventArgs e)
        {
            if (DragDropPayloadManager.GetDataFromObject(e.Data, "DraggedData") is not InfoElementField draggedData)
                return;

            // The hit test at the pointer position returns the innermost visual, so the loop walks
            // up the visual tree to the header cell that contains it.
            var ht = VisualTreeHelper.HitTest(e.Source as System.Windows.FrameworkElement, e.GetPosition(e.Source as System.Windows.FrameworkElement));
            if(ht != null)
            {
                System.Windows.DependencyObject? parent = ht.VisualHit;
                while((parent != null) && !(parent is GridViewHeaderCell))
                {
                    parent = VisualTreeHelper.GetParent(parent);
                }

                // The placeholder is inserted at most once per hover. It is never placed on the
                // Color column or on itself, and never when it is already in the collection.
                if (parent is GridViewHeaderCell cell && 
                    cell.Column != null &&
                    cell.Column.UniqueName != "Color" && 
                    cell.Column != PlaceholderColumn && 
                    !NetworksGridView.Columns.Contains(PlaceholderColumn) &&
                    draggedData.Title != null
                   )
                {
                    // Sized to the measured title, but never narrower than MinWidth.
                    PlaceholderColumn.Width = Math.Max(draggedData.Title.MeasureString(40), PlaceholderColumn.MinWidth);
                    // Taking the hovered column's DisplayIndex puts the placeholder into that
                    // column's slot.
                    PlaceholderColumn.DisplayIndex = cell.Column.DisplayIndex;
                    NetworksGridView.Columns.Add(PlaceholderColumn);
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Removing the placeholder when the drag leaves keeps a cancelled drag from leaving an
        /// empty column behind.
        /// </summary>
        private void OnGridViewHeaderRowDragLeave(object? sender, DragEventArgs e)
        {
            if (DragDropPayloadManager.GetDataFromObject(e.Data, "DraggedData") is not InfoElementField)
                return;

            if(NetworksGridView.Columns.Contains(PlaceholderColumn))
                NetworksGridView.Columns.Remove(PlaceholderColumn);
            e.Handled = true;
        }

        /// <summary>
        /// Identifier and title are read at once, and the column is created later on the dispatcher
        /// thread. The index Columns.Count appends it as the last column.
        /// </summary>
        public void HandleCreateColumnNotification(Notification notification)
        {
            if (notification.UserInfo != null)
            {
                var identifier = (string)notification.UserInfo["identifier"];
                var title = (string)notification.UserInfo["title"];
            
                Dispatcher.BeginInvoke(() =>
                {
                    CreateColumn(identifier, title, NetworksGridView.Columns.Count);
                }, DispatcherPriority.Normal);
            }
        }
        
        /// <summary>
        /// The filter is applied by setting the search box text on the dispatcher thread, as any
        /// typed search would be.
        /// </summary>
        public void HandleApplyFilterNotification(Notification notification)
        {
            if (notification.UserInfo != null)
            {
                var filter = (string)notification.UserInfo["filter"];
            
                Dispatcher.BeginInvoke(() =>
                {
                    SearchTextBox.Text = filter;
                }, DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// As an async void method, it catches only VendorDatabaseException; other exceptions are
        /// not handled here. The interactive flag decides whether progress, results and errors are
        /// shown.
        /// </summary>
        public async void CheckForVendorDatabaseUpdates(Window owner, bool interactive)
        {
            if (interactive)
                ShowProgressMessage(owner, "Checking for database updates...");
                
            try
            {
                if (!interactive)
                {
                    // Background checks are throttled; for example, a last check 10 hours ago
                    // returns without checking.
                    var timeElapsed = DateTime.Now - Settings.Default.LastVendorDatabaseCheck;
                    if (timeElapsed.TotalHours < 24)
                        return;
                }

                // The time is stored before the check runs, so a failing check still counts toward
                // the 24-hour wait.
                Settings.Default.LastVendorDatabaseCheck = DateTime.Now;

                var updatesAvailable = await VendorDatabase.SharedDatabase.CheckForUpdatesAsync();
                // The progress message is hidden before any dialog opens.
                if (interactive)
                    HideProgressMessage();

                if (updatesAvailable)
                {
                    // Only a background check with AutoUpdateVendorDatabase set updates without
                    // asking. An update chosen in the dialog runs interactively, so progress is
                    // shown even when the check was a background one.
                    if (!interactive && Settings.Default.AutoUpdateVendorDatabase)
                    {
                        UpdateVendorDatabase(owner, interactive);
                    }
                    else
                    {
                        var dialog = new AlertDialog { Owner = owner };
                        dialog.FirstButton.Content = "Update";
                        dialog.SecondButton.Content = "No";
                        dialog.MessageText.Text = "A new vendor database is available!";
                        dialog.InformativeText.Text = "Do you want to update it now?";
                        dialog.AlertStyle = AlertStyle.Warning;
                        var result = dialog.ShowAlert();

                        if (result == AlertResult.FirstButton)
                        {
                            UpdateVendorDatabase(owner, true);
                        }
                    }
                }
                else
                {
                    // Background checks stay silent when no update exists.
                    if (interactive)
                    {
                        var dialog = new AlertDialog { Owner = owner };
                        dialog.FirstButton.Content = "OK";
                        dialog.MessageText.Text = "The database is up-to-date!";
                        dialog.InformativeText.Text = "The existing database is the newest version available.";
                        dialog.AlertStyle = AlertStyle.Information;
                        dialog.ShowAlert();
                    }
                }
            }
            catch (VendorDatabaseException ex)
            {
                // Errors are shown only in interactive mode; background failures pass silently.
                if (interactive)
                    HideProgressMessageWithError("Unable to check for updates.", ex.Message);
            }
        }

        /// <summary>
        /// Awaits the shared database update. When interactive, it swaps the progress message for a
        /// success dialog or an error message.
        /// </summary>
        public async void UpdateVendorDatabase(Window owner, bool interactive)
        {
            if (interactive)
                ShowProgressMessage(owner, "Updating vendor database...");

            try
            {
                await VendorDatabase.SharedDatabase.UpdateAsync();
                if (interactive)
                {
                    HideProgressMessage();
                    
                    var dialog = new AlertDialog { Owner = owner };
                    dialog.FirstButton.Content = "OK";
                    dialog.MessageText.Text = "Update finished.";
                    dialog.InformativeText.Text = "The vendor database was updated successfully.";
                    dialog.AlertStyle = AlertStyle.Information;
                    dialog.ShowAlert();
                }
            }
            catch (VendorDatabaseException ex)
            {
                if (interactive)
                    HideProgressMessageWithError("Unable to update database.", ex.Message);
            }
        }

        /// <summary>
        /// Only SelectedProfileName changes update the profile combo box; other property changes
        /// are ignored.
        /// </summary>
        private void OnProfileManagerPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedProfileName")
                SelectActiveProfileInComboBox();
        }
    }
}
