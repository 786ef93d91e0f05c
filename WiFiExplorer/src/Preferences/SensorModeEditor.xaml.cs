/*
 * Holds a sensor mode in the Mode dependency property and exposes the members of SensorMode as
 * Modes. The property is registered under the name "Mode" to match its CLR wrapper, and
 * SensorModeColumn binds to it through SensorModeProperty.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace WiFiExplorer.Preferences;

/// <summary>
/// Interaction logic for SensorModeEditor.xaml
/// </summary>
public partial class SensorModeEditor
{
	public static readonly DependencyProperty SensorModeProperty =
		DependencyProperty.Register("Mode", typeof(Syrivo.Sensor.SensorMode), typeof(SensorModeEditor), null);
		
	public SensorModeEditor()
	{
		InitializeComponent();
	}

	public Syrivo.Sensor.SensorMode Mode
	{
		get => (Syrivo.Sensor.SensorMode) GetValue(SensorModeProperty);
		set => SetValue(SensorModeProperty, value);
	}
		
	private IEnumerable<Telerik.Windows.Data.EnumMemberViewModel>? modes;
	public IEnumerable<Telerik.Windows.Data.EnumMemberViewModel> Modes
	{
		get
		{
			// The list is built on first read and then reused by each later read on this instance.
			modes ??= Telerik.Windows.Data.EnumDataSource.FromType(typeof(Syrivo.Sensor.SensorMode));
			return modes;
		}
	}
}
