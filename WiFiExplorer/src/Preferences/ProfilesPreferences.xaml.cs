/*
 * A WPF preferences panel for managing the column profiles held by the shared profile manager:
 * listing, adding, removing, renaming, duplicating, resetting, importing and exporting profiles,
 * and editing the columns of the selected profile. The profiles grid is bound to the shared
 * manager. Selecting a profile points the columns grid at that profile's Columns collection, and
 * the remove button is enabled only for profiles the manager does not report as default. Column
 * changes are saved through the manager and reapplied when the edited profile is the manager's
 * selected one. Loaded subscribes to the manager's PropertyChanged; Unloaded removes that
 * subscription and stores the columns grid widths in settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using WiFiExplorer.Managers;
using WiFiExplorer.Models;
using WiFiExplorer.Properties;

namespace WiFiExplorer.Preferences
{
    public partial class ProfilesPreferences : UserControl
    {
        /// <summary>
        /// True while CommitProfileRename is running. An Enter or LostFocus that arrives during the
        /// commit returns at once, so the rename is not committed a second time.
        /// </summary>
        private bool committingProfileRename;
        /// <summary>
        /// True while CommitColumnRename is running. ColumnsGridView_SelectionChanged also checks
        /// it, so a selection change raised by CommitEdit does not start a nested commit.
        /// </summary>
        private bool committingColumnRename;

        public ProfilesPreferences()
        {
            InitializeComponent();
            // Stored widths are applied before the grids are bound to data.
            RestoreColumnsGridWidths();

            // The manager serves as both the profile list and the binding context, so added or
            // removed profiles appear in the grid through the manager itself.
            ProfilesGridView.ItemsSource = ProfileManager.SharedManager;
            DataContext = ProfileManager.SharedManager;
        }

        #region Lifecycle

        private void ProfilesPreferences_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribed at every load and removed in Unloaded.
            ProfileManager.SharedManager.PropertyChanged += ProfileManager_PropertyChanged;

            // The match is by Name against the manager's SelectedProfileName. If no profile has
            // that name, the grid selection is left unchanged.
            ColumnProfile selectedProfile = ProfileManager.SharedManager.FirstOrDefault(p => p.Name == ProfileManager.SharedManager.SelectedProfileName);
            if (selectedProfile != null)
            {
                ProfilesGridView.SelectedItem = selectedProfile;
                ProfilesGridView.ScrollIntoView(selectedProfile);
            }
        }

        private void ProfilesPreferences_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing the handler here stops the long-lived shared manager from holding this
            // control and calling into it after it is unloaded.
            ProfileManager.SharedManager.PropertyChanged -= ProfileManager_PropertyChanged;
            SaveColumnsGridWidths();
        }

        #endregion

        #region ColumnsGridView width persistence

        private void SaveColumnsGridWidths()
        {
            // Widths are read from ActualWidth. If the column lookup returns null, the fallback of
            // 120 or 200 is stored instead.
            Settings.Default.ColumnsGridViewNameWidth = ColumnsGridView.Columns["Name"]?.ActualWidth ?? 120;
            Settings.Default.ColumnsGridViewFieldWidth = ColumnsGridView.Columns["Field"]?.ActualWidth ?? 200;
            Settings.Default.Save();
        }

        private void RestoreColumnsGridWidths()
        {
            // A stored width of zero or less is skipped, so the column keeps its existing width.
            if (Settings.Default.ColumnsGridViewNameWidth > 0)
            {
                ColumnsGridView.Columns["Name"].Width = Settings.Default.ColumnsGridViewNameWidth;
            }
            if (Settings.Default.ColumnsGridViewFieldWidth > 0)
            {
                ColumnsGridView.Columns["Field"].Width = Settings.Default.ColumnsGridViewFieldWidth;
            }
        }

        #endregion

        #region Synchronization

        private void ProfileManager_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only SelectedProfileName changes cause a sync. Other manager properties are ignored
            // here.
            if (e.PropertyName == nameof(ProfileManager.SelectedProfileName))
            {
                SyncSelectedProfile();
            }
        }

        private void SyncSelectedProfile()
        {
            ColumnProfile profile = ProfileManager.SharedManager.SelectedProfile;

            ProfilesGridView.SelectedItem = profile;
            ColumnsGridView.ItemsSource = profile?.Columns;
            // The button is disabled both when the manager has no selected profile and when the
            // selected profile is a default one.
            RemoveProfileButton.IsEnabled = profile is not null && !ProfileManager.SharedManager.IsDefaultProfile(profile);
        }

        #endregion

        #region Profile actions

        private void AddProfileButton_Click(object sender, RoutedEventArgs e)
        {
            // The new profile is selected and scrolled into view, so its row is visible straight
            // away.
            ColumnProfile profile = ProfileManager.SharedManager.AddProfile("New Profile", null);
            ProfilesGridView.SelectedItem = profile;
            ProfilesGridView.ScrollIntoView(profile);
        }

        private void RemoveProfileButton_Click(object sender, RoutedEventArgs e)
        {
            if (ProfilesGridView.SelectedItem as ColumnProfile is not { } profile)
            {
                return;
            }

            AlertResult result = AlertDialog.ShowConfirmationAlert(
                Window.GetWindow(this),
                "Are you sure you want to remove the selected profile?",
                "This operation cannot be undone.",
                "Yes",
                "Cancel");

            // Only the first button ("Yes") proceeds. Cancel or any other result leaves the
            // profile in place.
            if (result != AlertResult.FirstButton)
            {
                return;
            }

            // If the manager refuses the removal, the UI is left exactly as it was.
            if (!ProfileManager.SharedManager.RemoveProfile(profile))
            {
                return;
            }

            // After a removal, both grids and the remove button are realigned with whatever the
            // manager now reports as its selected profile.
            SyncSelectedProfile();
        }

        #endregion

        #region Profile grid events

        private void ProfilesGridView_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangeEventArgs e)
        {
            // With no profile selected, the columns grid is emptied and removal is disabled.
            if (ProfilesGridView.SelectedItem as ColumnProfile is { } profile)
            {
                ColumnsGridView.ItemsSource = profile.Columns;
                RemoveProfileButton.IsEnabled = !ProfileManager.SharedManager.IsDefaultProfile(profile);
            }
            else
            {
                ColumnsGridView.ItemsSource = null;
                RemoveProfileButton.IsEnabled = false;
            }

            // The columns grid's source may have changed, so the remove-column button state is
            // recomputed.
            UpdateRemoveColumnButtonState();
        }

        private void ProfilesGridView_BeginningEdit(object sender, Telerik.Windows.Controls.GridViewBeginningEditRoutedEventArgs e)
        {
            if (e.Row?.Item is not ColumnProfile profile)
            {
                return;
            }

           // Default profiles cannot be renamed inline, so their edit is cancelled before it
           // starts.
           if (ProfileManager.SharedManager.IsDefaultProfile(profile))
            {
                e.Cancel = true;
            }
        }

        private void ProfilesGridView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ProfilesGridView.SelectedItem as ColumnProfile is not { } profile)
            {
                return;
            }

            if (ProfileManager.SharedManager.IsDefaultProfile(profile))
            {   
                return;
            }

            // The editor works on PendingName, seeded here from Name. Only RenameProfile, called
            // from CommitProfileRename, changes Name itself.
            profile.PendingName = profile.Name;
            ProfilesGridView.BeginEdit();
        }

        private void ProfilesGridView_DragOver(object sender, DragEventArgs e)
        {
            // Copy is offered only when IsValidProfileDrop accepts every dropped file. Marking the
            // event handled keeps the grid's own drag handling out.
            e.Effects = IsValidProfileDrop(e) ? DragDropEffects.Copy : DragDropEffects.None;
            e.Handled = true;
        }

        private void ProfilesGridView_Drop(object sender, DragEventArgs e)
        {
            // Files are filtered again one by one. A file with the wrong extension, a null
            // payload, or an exception is skipped without a message. If two of three files import,
            // both are added and the last one ends up selected.
            if (!e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                return;
            }

            foreach (string file in (string[])e.Data.GetData(DataFormats.FileDrop)!)
            {
                string ext = Path.GetExtension(file);
                if (!string.Equals(ext, ".json", StringComparison.OrdinalIgnoreCase) &&
                    !string.Equals(ext, ".profile", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                try
                {
                    ColumnProfile? imported = ImportProfileFromFile(file);
                    if (imported is null)
                    {
                        continue;
                    }

                    ProfilesGridView.SelectedItem = imported;
                    ProfilesGridView.ScrollIntoView(imported);
                }
                catch
                {
                }
            }
        }

        private void ProfileNameEditor_KeyDown(object sender, KeyEventArgs e)
        {
            if (ProfilesGridView.SelectedItem as ColumnProfile is not { } profile)
            {
                return;
            }

            // Enter commits the rename. Escape restores PendingName from Name and cancels. Handled
            // stops the grid from also acting on the key.
            if (e.Key == Key.Enter)
            {
                CommitProfileRename(profile);
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                profile.PendingName = profile.Name;
                ProfilesGridView.CancelEdit();
                e.Handled = true;
            }
        }

        private void ProfileNameEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            // Losing focus also commits the rename. After Enter has renamed "A" to "B", a
            // following LostFocus finds PendingName equal to Name and only cancels the edit.
            if (ProfilesGridView.SelectedItem as ColumnProfile is { } profile)
            {
                CommitProfileRename(profile);
            }
        }

        /// <summary>
        /// Every dropped file must end in .json or .profile and deserialize to a non-null export
        /// payload. A single bad file rejects the whole drop. Each file is read and parsed on every
        /// DragOver event.
        /// </summary>
        private bool IsValidProfileDrop(DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                return false;
            }

            var files = (string[])e.Data.GetData(DataFormats.FileDrop)!;
            // An empty file list is rejected.
            if (files.Length == 0)
            {
                return false;
            }

            foreach (string file in files)
            {
                string ext = Path.GetExtension(file);
                if (!string.Equals(ext, ".json", StringComparison.OrdinalIgnoreCase) &&
                    !string.Equals(ext, ".profile", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                try
                {
                    var payload = JsonSerializer.Deserialize<Pro3ProfileExport>(File.ReadAllText(file));
                    if (payload is null)
                    {
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        private void CommitProfileRename(ColumnProfile profile)
        {
            if (committingProfileRename)
            {
				return;
            }

            if (ProfileManager.SharedManager.IsDefaultProfile(profile))
            {
                ProfilesGridView.CancelEdit();
                return;
            }

            committingProfileRename = true;
            try
            {
                // The name is trimmed and written back, so "  Home  " becomes "Home" both in the
                // editor and in the comparison below.
                string newName = profile.PendingName?.Trim() ?? string.Empty;
                profile.PendingName = newName;

                // A blank name restores the old name and abandons the edit.
                if (string.IsNullOrWhiteSpace(newName))
                {
                    profile.PendingName = profile.Name;
                    ProfilesGridView.CancelEdit();
                    return;
                }

                // The comparison is ordinal, so "home" against "Home" counts as a change and goes
                // on to RenameProfile.
                if (string.Equals(newName, profile.Name, StringComparison.Ordinal))
                {
                    ProfilesGridView.CancelEdit();
                    return;
                }

                // A false return from RenameProfile is reported to the user as a name clash, and
                // PendingName is restored before the alert.
                if (!ProfileManager.SharedManager.RenameProfile(profile, newName))
                {
                    profile.PendingName = profile.Name;
                    AlertDialog.ShowErrorAlert(
                        Window.GetWindow(this),
                        $"A profile named \"{newName}\" already exists.",
                        "Please choose a different name.");
                    ProfilesGridView.CancelEdit();
                    return;
                }

                // The grid edit is committed only after the manager has accepted the new name.
                ProfilesGridView.CommitEdit();
            }
            finally
            {
                // The flag is cleared in finally, so it is reset even if the alert or the rename
                // throws.
                committingProfileRename = false;
            }
        }

        #endregion

        #region Column grid events

        private void ColumnsGridView_BeginningEdit(object sender, Telerik.Windows.Controls.GridViewBeginningEditRoutedEventArgs e)
        {
            if (e.Row?.Item is not ProfileColumn column)
            {
                return;
            }

            // Only the Show cell of the Bssid column is locked. Its other cells, and every cell of
            // other columns, stay editable.
            if (!string.Equals(column.Identifier, "Bssid", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            string columnName = e.Cell?.Column?.UniqueName;

            if (columnName == "Show")
            {
                e.Cancel = true;
            }
        }

        private void ColumnsGridView_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangeEventArgs e)
        {
            // Changing the column selection commits any pending name edit. That commit also saves
            // and, when it applies, reapplies the profile.
            if (!committingColumnRename)
            {
                CommitColumnRename();
            }

            UpdateRemoveColumnButtonState();
        }

        private void ColumnsGridView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click starts editing only when the current cell is in the Name column.
            if (ColumnsGridView.CurrentCell?.Column?.UniqueName != "Name")
            {
                return;
            }

            ColumnsGridView.CurrentCell.BeginEdit();
        }

        private void ColumnNameEditor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                CommitColumnRename();
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                // Escape discards the edit without saving.
                ColumnsGridView.CancelEdit();
                e.Handled = true;
            }
        }

        private void ColumnNameEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            CommitColumnRename();
        }

        private void CommitColumnRename()
        {
            if (committingColumnRename)
            {
                return;
            }

            committingColumnRename = true;
            try
            {
                // CommitEdit pushes the editor value into the ProfileColumn before Save persists
                // it. The save runs even when nothing was being edited.
                ColumnsGridView.CommitEdit();
                ProfileManager.SharedManager.Save();

                // The profile is reapplied only when the one shown in the grid is also the
                // manager's selected profile.
                if (ProfilesGridView.SelectedItem as ColumnProfile is { } profile &&
                    ReferenceEquals(ProfileManager.SharedManager.SelectedProfile, profile))
                {
                    ProfileManager.SharedManager.ReapplySelectedProfile();
                }
            }
            finally
            {
                committingColumnRename = false;
            }
        }

        #endregion

        #region Add/Remove column

        private void UpdateRemoveColumnButtonState()
        {
			// Only columns whose Identifier starts with "dot11" (case-insensitive) can be removed.
			// A null Identifier or no selection disables the button.
			bool enabled = ColumnsGridView.SelectedItem as ProfileColumn is { Identifier: not null } column &&
                          column.Identifier.StartsWith("dot11", StringComparison.OrdinalIgnoreCase);
            RemoveColumnButton.IsEnabled = enabled;
        }

        #endregion

        #region Profile menu

        private void DuplicateProfileMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (ProfilesGridView.SelectedItem as ColumnProfile is not { } profile)
            {
                return;
            }

            // The copy is selected and scrolled into view.
            ColumnProfile duplicated = ProfileManager.SharedManager.DuplicateProfile(profile);
            ProfilesGridView.SelectedItem = duplicated;
            ProfilesGridView.ScrollIntoView(duplicated);
        }

        private void ResetProfileMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (ProfilesGridView.SelectedItem as ColumnProfile is not { } profile)
            {
                return;
            }

            AlertResult result = AlertDialog.ShowConfirmationAlert(
                Window.GetWindow(this),
                "Are you sure you want to reset the selected profile?",
                "This operation cannot be undone.",
                "Yes",
                "Cancel");

            if (result != AlertResult.FirstButton)
            {
                return;
            }

           // The profile's columns are replaced with the factory set and saved. They are reapplied
           // only when the profile is active.
           ProfileManager.SharedManager.CloneFactoryColumnsInto(profile);
            ProfileManager.SharedManager.Save();

            if (profile.IsActive)
            {
                ProfileManager.SharedManager.ReapplySelectedProfile();
            }

            // Setting ItemsSource to null and back forces the grid to rebind and show the replaced
            // columns.
            ColumnsGridView.ItemsSource = null;
            ColumnsGridView.ItemsSource = profile.Columns;
            ProfilesGridView.SelectedItem = profile;
        }

        private void ImportMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog
            {
                Title = "Import Profile",
                Filter = "Profile Files (*.profile)|*.profile|JSON Files (*.json)|*.json",
                DefaultExt = ".profile"
            };

            // ShowDialog returns a nullable bool, and anything other than true counts as
            // cancelled.
            if (dialog.ShowDialog(Window.GetWindow(this)) != true)
            {
                return;
            }

            // Unlike the drop path, a failed import here is reported to the user through an alert.
            try
            {
                ColumnProfile? imported = ImportProfileFromFile(dialog.FileName);
                if (imported is null)
                {
                    return;
                }

                ProfilesGridView.SelectedItem = imported;
                ProfilesGridView.ScrollIntoView(imported);
            }
            catch
            {
                AlertDialog.ShowErrorAlert(
                    Window.GetWindow(this),
                    "The selected file could not be imported.",
                    "The file may be invalid or corrupted.");
            }
        }

        private void ExportMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (ProfilesGridView.SelectedItem as ColumnProfile is not { } profile)
            {
                return;
            }

            // The suggested file name is the profile name with a .profile extension.
            var dialog = new SaveFileDialog
            {
                Title = "Export Profile",
                Filter = "Profile Files (*.profile)|*.profile",
                FileName = $"{profile.Name}.profile",
                DefaultExt = ".profile"
            };

            if (dialog.ShowDialog(Window.GetWindow(this)) != true)
            {
                return;
            }

            // The profile is converted to the export payload and serialized with indentation. Only
            // the file write sits inside the try block.
            Pro3ProfileExport payload = Pro3ProfileExporter.Export(profile);
            var options = new JsonSerializerOptions { WriteIndented = true };
            string json = JsonSerializer.Serialize(payload, options);
            try
            {
                File.WriteAllText(dialog.FileName, json);
            }
            catch (Exception ex)
            {
                // A write failure, such as a read-only path, is reported instead of escaping the
                // click handler.
                AlertDialog.ShowErrorAlert(Window.GetWindow(this), "The profile could not be exported.", ex.Message);
            }
        }

        #endregion

        #region Add column dialog wiring

        private void AddColumnButton_Click(object sender, RoutedEventArgs e)
        {
            var window = new AddColumnWindow
            {
                Owner = Window.GetWindow(this)
            };

            // Only an OK result (true) continues.
            bool? dialogResult = window.ShowDialog();
            if (dialogResult != true)
            {
                return;
            }

            Dot11Field? field = window.SelectedField;
            if (field == null)
            {
                return;
            }

            ColumnProfile? profile = ProfilesGridView.SelectedItem as ColumnProfile;
            if (profile == null)
            {
                return;
            }

            // A field whose identifier, compared ordinally, is already in the profile is ignored
            // without a message.
            if (profile.Columns.Any(c => string.Equals(c.Identifier, field.Field, StringComparison.Ordinal)))
            {
                return;
            }

            // DisplayIndex is taken before the Add, so a profile with 5 columns gets the new
            // column at index 5, at the end.
            profile.Columns.Add(new ProfileColumn
            {
                Identifier = field.Field,
                Name = field.Name,
                IsVisible = true,
                DisplayIndex = profile.Columns.Count,
            });

            ProfileManager.SharedManager.Save();
            if (ReferenceEquals(ProfileManager.SharedManager.SelectedProfile, profile))
            {
                ProfileManager.SharedManager.ReapplySelectedProfile();
            }

			// Rebinding makes the grid show the added column.
			ColumnsGridView.ItemsSource = null;
            ColumnsGridView.ItemsSource = profile.Columns;
        }

		private void RemoveColumnButton_Click(object sender, RoutedEventArgs e)
        {
            if (ProfilesGridView.SelectedItem as ColumnProfile is not { } profile)
            {
                return;
            }

            if (ColumnsGridView.SelectedItem as ProfileColumn is not { } column)
            {
                return;
            }

            // The "dot11" rule is checked again here, so a column outside it is not removed even
            // if the button state is out of date.
            if (column.Identifier?.StartsWith("dot11", StringComparison.OrdinalIgnoreCase) != true)
            {
                return;
            }

            profile.Columns.Remove(column);

            // Display indexes are renumbered to close the gap. Removing index 2 of 5 leaves
            // indexes 0 to 3.
            for (int i = 0; i < profile.Columns.Count; i++)
            {
                profile.Columns[i].DisplayIndex = i;
            }

            ProfileManager.SharedManager.Save();
            if (ReferenceEquals(ProfileManager.SharedManager.SelectedProfile, profile))
            {
                ProfileManager.SharedManager.ReapplySelectedProfile();
            }

            ColumnsGridView.ItemsSource = null;
            ColumnsGridView.ItemsSource = profile.Columns;
			// The removed column was the selection, so the button state is recomputed.
			UpdateRemoveColumnButtonState();
        }

        #endregion

        #region Import helpers

        private ColumnProfile? ImportProfileFromFile(string file)
        {
            // Read and parse errors are not caught here. The drop handler swallows them, and the
            // import menu item shows an alert.
            var payload = JsonSerializer.Deserialize<Pro3ProfileExport>(File.ReadAllText(file));
            if (payload is null)
            {
                return null;
            }

            // Each imported identifier is resolved to the name of the factory column with the same
            // identifier, or to the identifier itself when no factory column matches.
            ColumnProfile importedTemplate = Pro3ProfileImporter.Import(
                payload,
                identifier => ProfileManager.SharedManager.FactoryColumns.FirstOrDefault(c => c.Identifier == identifier)?.Name ?? identifier);

            // The profile is created through the manager so it joins the shared list. Its initial
            // columns are then cleared and replaced with the imported ones before saving.
            ColumnProfile imported = ProfileManager.SharedManager.AddProfile(importedTemplate.Name, null);
            imported.Columns.Clear();

            foreach (ProfileColumn column in importedTemplate.Columns)
            {
                imported.Columns.Add(column);
            }

            ProfileManager.SharedManager.Save();
            return imported;
        }
        #endregion
    }
}
