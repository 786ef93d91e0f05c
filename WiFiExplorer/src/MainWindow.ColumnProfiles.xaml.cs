/*
 * Keeps the NetworksGridView columns and the selected column profile in step, in both directions.
 * Applying a profile removes and creates "dot11" custom columns, copies header, visibility and
 * width, reorders pinned then other columns, and sets the frozen count. Grid resize, reorder and
 * freeze events write the layout back through SaveGridToSelectedProfile. The applyingProfile and
 * isSavingGridState flags stop these two paths from feeding into each other. The same partial
 * class also handles the profile combo box, window load and resize, keyboard shortcuts, spectrum
 * highlighting for selected networks, and saving annotations.
 */
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using Telerik.Windows.DragDrop;
using ManagedNativeWifi;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Pipes;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Microsoft.Win32;
using PcapngUtils.Common;
using PcapngUtils.Pcapng;
using PcapngUtils.Pcapng.BlockTypes;
using Meziantou.Framework.Win32;
using WiFiExplorer.Extensions;
using WiFiExplorer.Managers;
using WiFiExplorer.Properties;
using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;

namespace WiFiExplorer
{
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Removes a grid column only if its UniqueName starts with "dot11" and no profile entry
		/// has that identifier; built-in columns are never touched. Identifiers match without
		/// regard to case. ToList takes a snapshot so the Columns collection is not changed while
		/// it is being enumerated. Example: profile {dot11A}, grid {Network, dot11A, dot11B}: only
		/// dot11B is removed.
		/// </summary>
		private void RemoveOrphanedCustomColumns (ColumnProfile profile)
		{
			HashSet<string> profileColumnNames = profile.Columns
				.Where (c => !string.IsNullOrWhiteSpace (c.Identifier))
				.Select (c => c.Identifier)
				.ToHashSet (StringComparer.OrdinalIgnoreCase);
			foreach (var column in NetworksGridView.Columns.OfType<GridViewColumn> ().Where (c => c.UniqueName.StartsWith ("dot11", StringComparison.OrdinalIgnoreCase) && !profileColumnNames.Contains (c.UniqueName)).ToList ()) {
				NetworksGridView.Columns.Remove (column);
			}
		}

		/// <summary>
		/// Adds a grid column for each "dot11" profile entry that has none yet. An empty display
		/// name falls back to the identifier, and a width of zero or less is passed as null.
		/// </summary>
		private void EnsureCustomProfileColumnsExist (ColumnProfile profile)
		{
			foreach (var profileColumn in profile.Columns.ToList ()) {
				if (string.IsNullOrWhiteSpace (profileColumn.Identifier) || !profileColumn.Identifier.StartsWith ("dot11", StringComparison.OrdinalIgnoreCase)) {
					continue;
				}

				// The indexer returns null when no column has this UniqueName, so existing columns
				// are neither duplicated nor reset here.
				if (NetworksGridView.Columns[profileColumn.Identifier] is not null) {
					continue;
				}

				var displayName = string.IsNullOrWhiteSpace (profileColumn.DisplayName) ? profileColumn.Identifier : profileColumn.DisplayName;
				CreateColumn (profileColumn.Identifier, displayName, profileColumn.DisplayIndex, profileColumn.Width > 0 ? profileColumn.Width : null, profileColumn.IsVisible, false);
			}
		}

		/// <summary>
		/// Raises applyingProfile for the whole method so that width, order and frozen-count events
		/// caused by these changes are not saved back into the profile. The finally block clears
		/// the flag even if a step throws.
		/// </summary>
		private void ApplyProfileColumnsToGrid (ColumnProfile profile)
		{
			applyingProfile = true;
		try {
			// Custom columns are not removed when this runs while a save is still in progress.
			if (!isSavingGridState) {
				RemoveOrphanedCustomColumns (profile);
			}

			EnsureCustomProfileColumnsExist (profile);

			// ToDictionary uses the default case-sensitive comparer and throws on duplicate
			// identifiers, unlike the case-insensitive set used for removal.
			var profileColumns = profile.Columns
				.Where (c => !string.IsNullOrWhiteSpace (c.Identifier))
				.ToDictionary (c => c.Identifier, c => c);

			// Columns with no profile entry keep their current header, visibility and width. A
			// profile width of zero or less also leaves the current width unchanged.
			foreach (GridViewColumn gridViewColumn in NetworksGridView.Columns) {
				if (profileColumns.TryGetValue (gridViewColumn.UniqueName, out var profileColumn)) {
					gridViewColumn.Header = string.IsNullOrWhiteSpace (profileColumn.DisplayName) ? profileColumn.Identifier : profileColumn.DisplayName;
					gridViewColumn.IsVisible = profileColumn.IsVisible;
					if (profileColumn.Width > 0) {
						gridViewColumn.Width = profileColumn.Width;
					}
				}
			}

			// Reorder columns based on profile DisplayIndex.
			// Pinned columns (including Network at index 0) are moved first
			// so they sit at the left; non-pinned columns follow.
			int insertAt = 1; // index 0 is already Network
			// Only pinned entries that are also visible count as pinned; a pinned but hidden entry
			// is placed with the non-pinned ones below.
			var pinnedColumns = profile.Columns
				.Where (c => c.IsPinned && c.IsVisible)
				.OrderBy (c => c.DisplayIndex)
				.ToList ();

			// insertAt advances only when a grid column exists, so missing identifiers leave no
			// gap. Example: pinned B (DisplayIndex 1) and A (DisplayIndex 3) go to positions 1 and
			// 2, and non-pinned columns start at 3.
			foreach (var profileColumn in pinnedColumns) {
				var gridColumn = NetworksGridView.Columns[profileColumn.Identifier];
				if (gridColumn is not null) {
					NetworksGridView.ReorderColumns (gridColumn.DisplayIndex, insertAt);
					insertAt++;
				}
			}

			// Pinned entries are excluded by exact identifier; everything else follows in profile
			// DisplayIndex order.
			foreach (var profileColumn in profile.Columns.Where (c => !pinnedColumns.Any (p => p.Identifier == c.Identifier)).OrderBy (c => c.DisplayIndex)) {
				var gridColumn = NetworksGridView.Columns[profileColumn.Identifier];
				if (gridColumn is not null) {
					NetworksGridView.ReorderColumns (gridColumn.DisplayIndex, insertAt);
					insertAt++;
				}
			}

			// The frozen count covers Network plus every pinned visible column that has a grid
			// column, the ones moved to the left above.
			NetworksGridView.LeftFrozenColumnCount = 1 + pinnedColumns.Count (c => NetworksGridView.Columns[c.Identifier] is not null);
		} finally {
			applyingProfile = false;
		}
		}

		/// <summary>
		/// Copies the current grid layout into the selected profile and persists it. It does
		/// nothing during an apply or when no profile is selected. isSavingGridState is cleared in
		/// finally even if the save fails.
		/// </summary>
		private void SaveGridToSelectedProfile ()
		{
			if (applyingProfile) {
				return;
			}

			ColumnProfile profile = ProfileManager.SharedManager.SelectedProfile;
			if (profile is null) {
				return;
			}

			isSavingGridState = true;
			try {
				PopulateProfileColumns (profile);
				ProfileManager.SharedManager.Save ();
			} finally {
				isSavingGridState = false;
			}
		}

		private void ApplySelectedProfile ()
		{
			ColumnProfile profile = ProfileManager.SharedManager.SelectedProfile;
			if (profile is null) {
				return;
			}

			ApplyProfileColumnsToGrid (profile);
		}

		/// <summary>
		/// Reacts only to changes of the selected profile name, and not while a profile is being
		/// applied.
		/// </summary>
		private void ProfileManager_PropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName != nameof (ProfileManager.SelectedProfileName)) {
				return;
			}

			if (applyingProfile) {
				return;
			}

			ApplySelectedProfile ();
		}

		/// <summary>
		/// Rebuilds the list as one item per profile, then a separator, then a command item that
		/// has no Profile.
		/// </summary>
		private void InitializeProfilesComboBox ()
		{
			ProfilesComboBox.Items.Clear ();
			foreach (ColumnProfile profile in ProfileManager.SharedManager) {
				ProfilesComboBox.Items.Add (new ProfileItem { Header = profile.Name, Profile = profile });
			}
			ProfilesComboBox.Items.Add (new Separator ());
			ProfilesComboBox.Items.Add (new ProfileItem { Header = "Manage Profiles…", IsManageCommand = true });
			SelectActiveProfileInComboBox ();
		}

		/// <summary>
		/// Matches by profile name; if no name matches, the combo box ends up with no selection.
		/// </summary>
		private void SelectActiveProfileInComboBox ()
		{
			ProfilesComboBox.SelectedItem = ProfilesComboBox.Items
				.OfType<ProfileItem> ()
				.FirstOrDefault (i => i.Profile?.Name == ProfileManager.SharedManager.SelectedProfileName);
		}

		/// <summary>
		/// Selecting the separator or the manage command puts the selection back on the active
		/// profile, so neither stays shown as selected. Choosing the profile that is already active
		/// does nothing.
		/// </summary>
		private void ProfilesComboBox_SelectionChanged (object sender, SelectionChangedEventArgs e)
		{
			if (ProfilesComboBox.SelectedItem is Separator) {
				SelectActiveProfileInComboBox ();
				return;
			}

			if (ProfilesComboBox.SelectedItem is not ProfileItem item) {
				return;
			}

			if (item.IsManageCommand) {
				OpenPreferences ("ProfilesPreferences");
				SelectActiveProfileInComboBox ();
				return;
			}

			if (item.Profile is null) {
				return;
			}

			if (ProfileManager.SharedManager.SelectedProfileName == item.Profile.Name) {
				return;
			}

			ProfileManager.SharedManager.SelectedProfileName = item.Profile.Name;
			ApplySelectedProfile ();
		}

		private void MainWindow_SizeChanged (object sender, SizeChangedEventArgs e)
		{
			ComposeCustomFiltersPanel ();
		}

		/// <summary>
		/// The vendor database update check is skipped on the first run and when it is turned off
		/// in settings.
		/// </summary>
		private void MainWindow_Loaded (object sender, RoutedEventArgs e)
		{
			this.AdjustStartupLocation ();
			UpdateWindowMargin ();

			Settings.Default.PropertyChanged += Default_PropertyChanged;

			VendorDatabase.SharedDatabase.Updated += VendorDatabase_Updated;
			if (!Settings.Default.FirstTimeRun && Settings.Default.CheckForVendorDatabaseUpdates) {
				CheckForVendorDatabaseUpdates (this, false);
			}

			this.ComposeCustomFiltersPanel ();
		}

		private void MainWindow_StateChanged (object sender, EventArgs e)
		{
			UpdateWindowMargin ();
		}

		/// <summary>
		/// Escape clears the search only if it has text or focus, then returns focus to the grid.
		/// Ctrl+C and Ctrl+V require Control alone, so Ctrl+Shift+C is not handled here.
		/// </summary>
		private void MainWindow_PreviewKeyDown (object sender, KeyEventArgs e)
		{
			IInputElement focusedElement = FocusManager.GetFocusedElement (this);
			if (e.Key == Key.Escape) {
				if (!string.IsNullOrEmpty (SearchTextBox.Text) || SearchTextBox.IsFocused) {
					SearchTextBox.Text = string.Empty;
					Keyboard.ClearFocus ();
					NetworksGridView.Focus ();
					e.Handled = true;
				}
			}
			else if ((e.Key == Key.C && Keyboard.Modifiers == ModifierKeys.Control)) {
				// While a text input has focus, Ctrl+C is left to that control, and nothing is
				// copied when no row is selected.
				if (focusedElement is not RadWatermarkTextBox && focusedElement is not TextBoxBase && focusedElement is not PasswordBox) {
					if (NetworksGridView.SelectedItem is not null) {
						this.CopyVisibleFieldsToClipboard (NetworksGridView.SelectedItem);
						e.Handled = true;
					}
				}
			}
			else if ((e.Key == Key.V && Keyboard.Modifiers == ModifierKeys.Control)) {
				// Only handle the Ctrl+V shortcut if we are not in one of the apps'
				// text input controls, otherwise it will override the default one.
				if (focusedElement is not RadWatermarkTextBox && focusedElement is not TextBoxBase && focusedElement is not PasswordBox) {
					string text = Clipboard.GetText ();
					if (!string.IsNullOrWhiteSpace (text)) {
						this.OpenScanResultsFromText (text);
						e.Handled = true;
					}
				}
			}
		}

		/// <summary>
		/// When maximized, each side of the margin is the resize border plus the fixed frame border
		/// for that axis; otherwise the margin is zero.
		/// </summary>
		private void UpdateWindowMargin ()
		{
			// WindowChrome behaves differently when the window is maximized vs. not.
			// In order to have the window be seemlesly integrated with the taskbar when maximized,
			// a different margin is needed.

			// See https://stackoverflow.com/a/29782476, https://stackoverflow.com/a/49705555.

			if (WindowState == WindowState.Maximized) {
				var resizeBorderThickness = SystemParameters.WindowResizeBorderThickness;
				MainGrid.Margin = new Thickness {
					Left = resizeBorderThickness.Left + SystemParameters.FixedFrameVerticalBorderWidth,
					Top = resizeBorderThickness.Top + SystemParameters.FixedFrameHorizontalBorderHeight,
					Right = resizeBorderThickness.Right + SystemParameters.FixedFrameVerticalBorderWidth,
					Bottom = resizeBorderThickness.Bottom + SystemParameters.FixedFrameHorizontalBorderHeight
				};
			}
			else {
				MainGrid.Margin = new Thickness (0);
			}
		}

		/// <summary>
		/// Only the header row accepts drops. The drag-over handler is registered with
		/// handledEventsToo set to true, so it still runs when another handler has already marked
		/// the event handled.
		/// </summary>
		private void NetworksGridView_RowLoaded (object sender, RowLoadedEventArgs e)
		{
			if (e.Row is GridViewHeaderRow) {
				e.Row.AllowDrop = true;
				DragDropManager.AddDragOverHandler (e.Row, OnGridViewHeaderRowDragOver, true);
				DragDropManager.AddPreviewDropHandler (e.Row, OnGridViewHeaderRowPreviewDrop);
				DragDropManager.AddDragEnterHandler (e.Row, OnGridViewHeaderRowDragEnter);
				DragDropManager.AddDragLeaveHandler (e.Row, OnGridViewHeaderRowDragLeave);
			}
		}

		/// <summary>
		/// A frozen count of zero is changed back to one so the first column stays frozen, and the
		/// layout is then saved.
		/// </summary>
		private void NetworksGridView_FrozenColumnsChanged (object sender, Telerik.Windows.Controls.GridView.GridView.FrozenColumnsChangedEventArgs e)
		{
			if (applyingProfile) {
				return;
			}

			if (NetworksGridView.LeftFrozenColumnCount == 0) {
				NetworksGridView.LeftFrozenColumnCount = 1;
			}
			SaveGridToSelectedProfile ();
		}

		private void NetworksGridView_ColumnWidthChanged (object sender, Telerik.Windows.Controls.ColumnWidthChangedEventArgs e)
		{
			if (applyingProfile) {
				return;
			}

			SaveGridToSelectedProfile ();
		}

		private void NetworksGridView_ColumnDisplayIndexChanged (object sender, Telerik.Windows.Controls.GridViewColumnEventArgs e)
		{
			if (applyingProfile) {
				return;
			}

			SaveGridToSelectedProfile ();
		}

		private void NetworksGridView_DataLoaded (object sender, EventArgs e)
		{
			UpdateStatusBar ();
		}

		/// <summary>
		/// Highlight mode is on whenever anything is selected, and IsHighlighted is recomputed for
		/// every network. Channels of 2.4 and 5 GHz networks go to the main plot and 6 GHz channels
		/// to the 6 GHz plot. The toggles switch to the plot for that band only if the other plot
		/// is visible, and with a mixed selection the last matching network decides which toggle
		/// ends up checked.
		/// </summary>
		private void NetworksGridView_SelectionChanged (object sender, Telerik.Windows.Controls.SelectionChangeEventArgs e)
		{
			var selectedNetworks = NetworksGridView.SelectedItems.OfType<Network> ().ToList ();
			SpectrumPlot.HighlightedMode = selectedNetworks.Count > 0;
			SpectrumPlot.HighlightedChannels.Clear ();
			SpectrumPlot6GHz.HighlightedMode = selectedNetworks.Count > 0;
			SpectrumPlot6GHz.HighlightedChannels.Clear ();

			foreach (Network network in Networks) {
				network.IsHighlighted = selectedNetworks.Contains (network);
			}

			foreach (Network network in selectedNetworks) {
				if (network.Is2GHz () || network.Is5GHz ()) {
					SpectrumPlot.HighlightedChannels.Add (network.Channel);
					if (SpectrumPlot6GHz.IsVisible) { // Focus on the new spectrum plot
						SpectrumToggleButton.IsChecked = true;
						Spectrum6GHzToggleButton.IsChecked = false;
					}
				}
				else if (network.Is6GHz ()) {
					SpectrumPlot6GHz.HighlightedChannels.Add (network.Channel);
					if (SpectrumPlot.IsVisible) { // Focus on the new spectrum plot
						SpectrumToggleButton.IsChecked = false;
						Spectrum6GHzToggleButton.IsChecked = true;
					}
				}
			}

			// The detail panels show a network only when exactly one is selected; zero or several
			// selections clear them.
			Network selectedNetwork = selectedNetworks.Count == 1 ? selectedNetworks[0] : null;
			NetworkDetails.Network = selectedNetwork;
			AdvancedDetails.Network = selectedNetwork;
		}

		private void NetworksGridView_PreparingCellForEdit (object sender, GridViewPreparingCellForEditEventArgs e)
		{
			// Workaround copied from https://www.telerik.com/forums/editing-content-inside-of-grid-cell-with-a-left-padding
			lock (NetworksGridView) {
				if (e.EditingElement is TextBox textBox) {
					textBox.VerticalAlignment = VerticalAlignment.Stretch;
					textBox.VerticalContentAlignment = VerticalAlignment.Center;
					textBox.Padding = new Thickness (6, 0, 0, 0);
				}
			}
		}

		/// <summary>
		/// The value is trimmed before use, for example "  home " becomes "home". Annotations are
		/// keyed by BSSID. An existing annotation is updated, or removed if the trimmed value is
		/// empty, and a new one is added only when the value is not empty.
		/// </summary>
		private void NetworksGridView_CellEditEnded (object sender, GridViewCellEditEndedEventArgs e)
		{
			// When a cell edit is committed save the annotation
			lock (NetworksGridView) {
				if (e.Cell.Column.UniqueName == "Annotations") {
					if (e.NewData is string annotationValue) {
						if (e.Cell.DataContext is Network network) {
							annotationValue = annotationValue.Trim ();
							network.Annotations = annotationValue;
							Annotation annotation = AnnotationManager.SharedManager.GetAnnotation (network.Bssid);
							if (annotation is not null) {
								// Already exists, update it or remove from the database if the value is empty.
								if (annotationValue.Length > 0) {
									annotation.Value = annotationValue;
								}
								else {
									AnnotationManager.SharedManager.Remove (annotation);
								}
							}
							else {
								// Create a new one if the user has typed something
								if (annotationValue.Length > 0) {
									AnnotationManager.SharedManager.Add (new Annotation (network.Bssid, annotationValue));
								}
							}
						}
					}
				}
			}
		}
	}
}
