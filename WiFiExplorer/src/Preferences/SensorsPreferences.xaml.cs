/*
 * Lets the user edit the list of sensors in a grid bound to the shared sensor manager. Grid events
 * supply defaults for new rows, tidy edited text and save the manager after each cell edit,
 * committed insert or confirmed removal. A double-click inside a cell starts editing. The buttons
 * add a row, remove the selected sensor after confirmation, or open diagnostics for the selected
 * sensor as a modal dialog.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Syrivo.Sensor;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using TextBox = System.Windows.Controls.TextBox;
using WiFiExplorer.Providers;

namespace WiFiExplorer.Preferences;

public partial class SensorsPreferences
{
	public SensorsPreferences()
	{
		this.InitializeComponent();

		// The grid edits the shared manager directly, and each edit, insert and removal is saved
		// to sensors.json at once.
		SensorsGridView.ItemsSource = SensorManager.SharedManager;
		SensorsGridView.KeyboardCommandProvider = new CustomKeyboardCommandProvider(SensorsGridView);
		SensorsGridView.GridLinesVisibility = GridLinesVisibility.None;
		SensorsGridView.CellEditEnded += SensorsGridView_CellEditEnded;
		SensorsGridView.PreparingCellForEdit += SensorsGridView_PreparingCellForEdit;
		SensorsGridView.AddingNewDataItem += SensorsGridView_AddingNewDataItem;
		SensorsGridView.RowEditEnded += SensorsGridView_RowEditEnded;
		SensorsGridView.PreviewMouseDoubleClick += SensorsGridView_PreviewMouseDoubleClick;
	}

	private void SensorsGridView_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
	{
		// Only double-clicks inside a cell start editing; headers and empty space are ignored.
		if (e.OriginalSource is FrameworkElement element && element.ParentOfType<GridViewCell>() != null)
		{
			SensorsGridView.BeginEdit();
		}
	}

	private void SensorsGridView_AddingNewDataItem(object? sender, GridViewAddingNewEventArgs e)
	{
		// Port 22, any interface and Auto mode, as the Sensor constructor defaults them.
		e.NewObject = new Sensor(Guid.NewGuid(), "New Sensor", string.Empty);
	}

	private void SensorsGridView_RowEditEnded(object? sender, GridViewRowEditEndedEventArgs e)
	{
		// Only inserts are saved here; edits to existing rows are saved cell by cell in
		// SensorsGridView_CellEditEnded.
		if (e.EditOperationType == GridViewEditOperationType.Insert)
		{
			SensorManager.SharedManager.Save();
		}
	}

	private void SensorsGridView_PreparingCellForEdit(object? sender, GridViewPreparingCellForEditEventArgs e)
	{
		if (e.EditingElement is TextBox textBox)
		{
			// The editing text box fills the row's height and centres its text vertically.
			textBox.VerticalAlignment = VerticalAlignment.Stretch;
			textBox.VerticalContentAlignment = VerticalAlignment.Center;
		}
	}

	private void SensorsGridView_CellEditEnded(object? sender, GridViewCellEditEndedEventArgs e)
	{
		if (e.Cell.DataContext is not Sensor sensor)
		{
			return;
		}

		// Columns are told apart by UniqueName. Any other column is left as edited, and the save
		// at the end still runs for it.
		if (e.Cell.Column.UniqueName == "Name")
		{
			// A sensor keeps a name: an empty or whitespace-only one restores the previous name.
			if (e.NewData is string name && name.Trim().Length == 0)
			{
				sensor.Name = e.OldData as string ?? string.Empty;
			}
		}
		else if (e.Cell.Column.UniqueName == "Hostname")
		{
			if (e.NewData is string hostname)
			{
				// Surrounding spaces are dropped, so " pi.local " is stored as "pi.local".
				sensor.Hostname = hostname.Trim();
			}
		}
		else if (e.Cell.Column.UniqueName == "WlanInterface")
		{
			// An empty interface lets the sensor pick its wireless interface.
			if (e.NewData is string wlanInterface)
			{
				sensor.WlanInterface = wlanInterface.Trim();
			}
		}

		// The manager is saved after every cell edit, even when the value did not change.
		SensorManager.SharedManager.Save();
	}

	private void AddButton_Click(object sender, RoutedEventArgs e)
	{
		// The new row is filled by SensorsGridView_AddingNewDataItem and saved by
		// SensorsGridView_RowEditEnded once the insert is committed.
		SensorsGridView.BeginInsert();
	}

	private void RemoveButton_Click(object sender, RoutedEventArgs e)
	{
		if (SensorsGridView.SelectedItem is not Sensor sensor)
		{
			return;
		}

		// The sensor is removed only on the first button, "Yes"; any other answer leaves the list
		// unchanged.
		if (AlertDialog.ShowConfirmationAlert(Window.GetWindow(this), "Are you sure you want to remove the selected sensor?", "This operation cannot be undone.", "Yes", "Cancel") == AlertResult.FirstButton)
		{
			SensorManager.SharedManager.Remove(sensor);
			SensorManager.SharedManager.Save();
		}
	}

	private void DiagnosticsButton_Click(object sender, RoutedEventArgs e)
	{
		// Without a selected sensor, the button does nothing.
		if (SensorsGridView.SelectedItem is Sensor sensor)
		{
			var diagnostics = new SensorDiagnostics(sensor)
			{
				Owner = Window.GetWindow(this)
			};
			diagnostics.ShowDialog();
		}
	}
}
