/*
 * Checks that SensorManager saves its sensors as JSON under fixed keys and loads them back in
 * order, that Sensor raises PropertyChanged only when a value changes, and that
 * ObservableNotifiableCollection relays item changes only for items it still holds.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using Syrivo.Collections;
using Syrivo.Sensor;
using Xunit;

public class SensorManagerTests
{
    [Fact]
    public void SaveThenLoadKeepsEverySensorUnderTheFilesKeys()
    {
        var path = Path.GetTempFileName();
        // SharedManager is one instance for all tests, so it is cleared before use.
        var manager = SensorManager.SharedManager;
        manager.Clear();
        var sensor = new Sensor(Guid.NewGuid(), "Roof", "sensor.local", 2222, "wlan1", SensorMode.Passive);
        manager.Add(sensor);
        // Made with Guid.Empty and the default port, interface and mode; after the reload it must
        // have a non-empty Id.
        manager.Add(new Sensor(Guid.Empty, "Lab", "lab.local"));
        manager.Save(path);

        // The keys of the first saved object are sorted ordinally before comparing, so their order
        // in the file does not matter.
        var keys = JsonDocument.Parse(File.ReadAllText(path)).RootElement[0].EnumerateObject().Select(x => x.Name);
        Assert.Equal(new[] { "address", "id", "interface", "mode", "name", "port" }, keys.OrderBy(x => x, StringComparer.Ordinal));

        manager.Clear();
        manager.Load(path);
        Assert.Equal(2, manager.Count);
        var loaded = manager[0];
        Assert.Equal((sensor.Id, "Roof", "sensor.local", (ushort)2222, "wlan1", SensorMode.Passive),
                     (loaded.Id, loaded.Name, loaded.Hostname, loaded.Port, loaded.WlanInterface, loaded.Mode));
        Assert.NotEqual(Guid.Empty, manager[1].Id);

        // Loading a missing file leaves the manager empty, dropping the two sensors loaded just
        // before.
        manager.Load(path + ".missing");
        Assert.Empty(manager);
        File.Delete(path);
    }

    [Fact]
    public void SensorRaisesPropertyChangedOnARealChangeOnly()
    {
        var sensor = new Sensor(Guid.NewGuid(), "Roof", "host");
        var changed = new System.Collections.Generic.List<string?>();
        sensor.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

        // Setting Name to its current value and Port to 22 raise nothing here; only the two real
        // changes are recorded.
        sensor.Name = "Roof";
        sensor.Port = 22;
        sensor.Name = "Attic";
        sensor.Mode = SensorMode.Active;

        Assert.Equal(new[] { "Name", "Mode" }, changed);
    }

    [Fact]
    public void CollectionFollowsItemsWhileTheyAreInIt()
    {
        var collection = new ObservableNotifiableCollection<Sensor>();
        var changes = new System.Collections.Generic.List<(object?, string?)>();
        var cleared = 0;
        collection.ItemPropertyChanged += (s, e) => changes.Add((e.Item, e.PropertyName));
        collection.CollectionCleared += (s, e) => cleared++;
        var kept = new Sensor(Guid.NewGuid(), "a", "h");
        var removed = new Sensor(Guid.NewGuid(), "b", "h");
        collection.AddRange(new[] { kept, removed });

        // The removed sensor, and after Clear the kept one, are no longer followed, so only the
        // change made while kept was still held is reported; Clear raises CollectionCleared once.
        collection.Remove(removed);
        removed.Name = "gone";
        kept.Name = "changed";
        collection.Clear();
        kept.Name = "after clear";

        Assert.Equal(new[] { ((object?)kept, (string?)"Name") }, changes);
        Assert.Equal(1, cleared);
    }
}
