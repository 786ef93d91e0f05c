/*
 * Defines a grid column for sensor modes that shows the bound value as padded text and edits it
 * with a SensorModeEditor. Both elements bind to the column's DataMemberBinding path. The editor's
 * binding is two-way and updates on every property change, so a mode picked in the editor reaches
 * the row item at once.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace WiFiExplorer.Preferences;

public class SensorModeColumn : GridViewBoundColumnBase
{
	public override FrameworkElement CreateCellElement(GridViewCell cell, object dataItem)
	{
		var textBlock = new TextBlock { Padding = new Thickness(3, 0, 0, 0) };
		textBlock.SetBinding(TextBlock.TextProperty, new Binding(DataMemberBinding.Path.Path));
		return textBlock;
	}
		
	public override FrameworkElement CreateCellEditElement(GridViewCell cell, object dataItem)
	{
		FrameworkElement modeEditor = new SensorModeEditor();
		modeEditor.SetBinding(SensorModeEditor.SensorModeProperty, CreateBinding(DataMemberBinding.Path.Path));
		return modeEditor;
	}

	private Binding CreateBinding(string property)
	{
		return new Binding(property) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
	}
}
