/*
 * Adapts a Sensor into a ScanModeItem by passing its Name to the base constructor, copying its Id
 * and exposing the sensor itself.
 */
using Syrivo.Sensor;
using System.Windows;
using System.Windows.Controls;

namespace WiFiExplorer
{
    internal class SensorScanModeItem : ScanModeItem
    {
        public Sensor Sensor { get; }

        public SensorScanModeItem(Sensor sensor) : base(sensor.Name)
        {
            Id = sensor.Id;
            Sensor = sensor;
        }
    }
}
