/*
 * Lets the user edit the shared filter list in a Telerik grid whose rows are Filter objects held
 * by FilterManager.SharedManager. The constructor binds the grid to that manager and attaches the
 * edit handlers, so grid edits act directly on the manager's items. New rows get defaults in
 * AddingNewDataItem, and CellEditEnded writes each edited cell back to its Filter by column name.
 * Buttons and menu items add, remove, import, export or clear entries through the same manager.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using TextBox = System.Windows.Controls.TextBox;
using WiFiExplorer.Providers;

namespace WiFiExplorer.Preferences;

public partial class FiltersPreferences
{
	public FiltersPreferences()
	{
		this.InitializeComponent();
		
		// The grid works on the shared manager itself, which is why RemoveButton_Click can cast
		// ItemsSource back to FilterManager.
		FiltersGridView.ItemsSource = FilterManager.SharedManager;
		FiltersGridView.KeyboardCommandProvider = new CustomKeyboardCommandProvider(FiltersGridView);
		FiltersGridView.GridLinesVisibility = GridLinesVisibility.None;
		FiltersGridView.CellEditEnded += FiltersGridView_CellEditEnded;
		FiltersGridView.PreparingCellForEdit += FiltersGridView_PreparingCellForEdit;
		FiltersGridView.AddingNewDataItem += FiltersGridView_AddingNewDataItem;
		FiltersGridView.RowEditEnded += FiltersGridView_RowEditEnded;
		FiltersGridView.PreviewMouseDoubleClick += FiltersGridView_PreviewMouseDoubleClick;
	}

	private void FiltersGridView_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
	{
		// Only a double-click that lands inside a cell starts editing; clicks on headers or empty
		// grid space do nothing.
		if (e.OriginalSource is FrameworkElement element && element.ParentOfType<GridViewCell>() != null)
		{
			FiltersGridView.BeginEdit();
		}
	}
	
	private void FiltersGridView_AddingNewDataItem(object sender, GridViewAddingNewEventArgs e)
	{
		// Each new row gets a fresh Guid, the label "New Filter" and an empty value.
		var filter = new Filter(Guid.NewGuid(), "New Filter", string.Empty, true);
		e.NewObject = filter;
	}
	
	private void FiltersGridView_RowEditEnded(object? sender, GridViewRowEditEndedEventArgs e)
	{
		if (e.EditOperationType == GridViewEditOperationType.Insert)
		{
			if (e.EditedItem is Filter filter)
			{
				// Inserted filters always end up shown, whatever the Show cell held during the
				// insert.
				filter.Show = true;
			}
		}
	}

	private void FiltersGridView_PreparingCellForEdit(object sender, GridViewPreparingCellForEditEventArgs e)
	{
		if (e.EditingElement is TextBox textBox)
		{
			textBox.VerticalAlignment = VerticalAlignment.Stretch;
			textBox.VerticalContentAlignment = VerticalAlignment.Center;
		}
		else if (e.EditingElement is CheckBox checkBox)
		{
			// Entering edit mode on a check box flips it and commits at once, so one edit gesture
			// toggles the value.
			checkBox.IsChecked = !checkBox.IsChecked;
			FiltersGridView.CommitEdit();
		}
	}

	private void FiltersGridView_CellEditEnded(object sender, GridViewCellEditEndedEventArgs e)
	{
		if (e.Cell.Column.UniqueName == "Label")
		{
			// Whitespace-only labels count as empty too: "   " trims to length 0, so the label
			// goes back to its text from before the edit.
			if (e.NewData is string value && value.Trim().Length == 0)
			{
				// Don't allow empty string for a filter label
				if (e.Cell.DataContext is Filter filter)
				{
					filter.Label = e.OldData as string;
				}
			}
		}
		else if (e.Cell.Column.UniqueName == "Value")
		{
			// Unlike the label, any string is accepted as the value, including an empty one.
			if (e.NewData is string value)
			{
				if (e.Cell.DataContext is Filter filter)
				{
					filter.Value = value;
				}
			}
		}
		else if (e.Cell.Column.UniqueName == "Show")
		{
			if (e.NewData is bool show)
			{
				if (e.Cell.DataContext is Filter filter)
				{
					filter.Show = show;
				}
			}
		}
	}
	
	private void AddButton_Click(object sender, RoutedEventArgs e)
	{
		FiltersGridView.BeginInsert();
	}

	private void RemoveButton_Click(object sender, RoutedEventArgs e)
	{
		// Nothing is removed unless "Yes" is chosen and a filter is selected.
		if (AlertDialog.ShowConfirmationAlert(Window.GetWindow(this), "Are you sure you want to remove the selected filter?", "This operation cannot be undone.", "Yes", "Cancel") == AlertResult.FirstButton)
		{
			if (FiltersGridView.SelectedItem is Filter filter)
			{
				var filterManager = (FilterManager) FiltersGridView.ItemsSource;
				filterManager.Remove(filter);
			}
		}
	}

	private void MoreButton_Click(object sender, RoutedEventArgs e)
	{
		if (sender is Button moreButton)
		{
			var contextMenu = moreButton.ContextMenu;
			contextMenu.PlacementTarget = moreButton;
			contextMenu.IsOpen = true;
			// On a left click the menu opens under the button, and marking the click handled stops
			// it from routing further.
			e.Handled = true;
		}
	}

	private void MoreButton_MouseUp(object? sender, MouseButtonEventArgs e)
	{
		if (e.ChangedButton == MouseButton.Right)
		{
			// Right-button releases are marked handled so they go no further along the route.
			e.Handled = true;
		}
	}

	private void ImportMenuItem_Click(object sender, RoutedEventArgs e)
	{
		// Import accepts .filterlist or .json, while export writes only .filterlist; the manager
		// is called only when the dialog returns true, so cancelling changes nothing.
		OpenFileDialog openFileDialog = new OpenFileDialog
		{
			Title = "Import Filters",
			Filter = "Filter List Files (*.filterlist)|*.filterlist|JSON Files (*.json)|*.json",
			DefaultExt = ".filterlist"
		};

		bool? result = openFileDialog.ShowDialog();
		if (result == true)
		{
			FilterManager.SharedManager.Load(openFileDialog.FileName);
		}
	}
	
	private void ExportMenuItem_Click(object sender, RoutedEventArgs e)
	{
		SaveFileDialog saveFileDialog = new SaveFileDialog
		{
			Title = "Export Filters",
			Filter = "Filter List Files (*.filterlist)|*.filterlist",
			DefaultExt = ".filterlist"
		};

		bool? result = saveFileDialog.ShowDialog();
		if (result == true)
		{
			FilterManager.SharedManager.Save(saveFileDialog.FileName);
		}
	}
	
	private void RemoveAllMenuItem_Click(object sender, RoutedEventArgs e)
	{
		if (AlertDialog.ShowConfirmationAlert(Window.GetWindow(this), "Are you sure you want to remove all filters?", "This operation cannot be undone.", "Yes", "Cancel") == AlertResult.FirstButton)
		{
			FilterManager.SharedManager.Clear();
		}
	}
}
