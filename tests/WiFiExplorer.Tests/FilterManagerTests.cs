/*
 * Checks that FilterManager saves filters as a JSON array and loads them back unchanged, and that
 * loading a file replaces the whole list unless the file cannot be read.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using WiFiExplorer;
using Xunit;

public class FilterManagerTests : IDisposable
{
    private readonly string folder = Directory.CreateTempSubdirectory().FullName;
    private readonly FilterManager manager = FilterManager.SharedManager;

    public void Dispose() => Directory.Delete(folder, true);

    /// <summary>
    /// Joins all four fields, so comparing these strings compares every field of every filter.
    /// </summary>
    private static string Describe(Filter f) => $"{f.Id} {f.Label} {f.Value} {f.Show}";

    [Fact]
    public void SavedFiltersLoadBackFromTheFileKeys()
    {
        manager.Clear();
        manager.Add(new Filter(Guid.NewGuid(), "Office", "\"Office\" AND 5GHz", true));
        manager.Add(new Filter(Guid.NewGuid(), "Weak", "dot11.net.rssi < -75", false));
        var saved = manager.Select(Describe).ToList();
        var path = Path.Combine(folder, "filters.json");

        manager.Save(path);
        manager.Clear();
        manager.Load(path);

        Assert.Equal(saved, manager.Select(Describe));
        var first = JsonDocument.Parse(File.ReadAllText(path)).RootElement[0];
        // The saved keys come in this order, with a filter's Value stored under "filter".
        Assert.Equal(["id", "label", "filter", "show"], first.EnumerateObject().Select(p => p.Name));
        // The quotes inside the filter text survive JSON escaping and come back as typed.
        Assert.Equal("\"Office\" AND 5GHz", first.GetProperty("filter").GetString());
    }

    [Fact]
    public void ImportReplacesTheList()
    {
        manager.Clear();
        manager.Add(new Filter(Guid.NewGuid(), "Old", "open", true));
        var path = Path.Combine(folder, "shared.filterlist");
        File.WriteAllText(path, """[{"id":"6f1c2a1e-0c1d-4e0a-9a57-3d2f0b9c1a11","label":"WPA3","filter":"wpa3 OR owe","show":true}]""");

        // Unlike the annotation import, the "Old" filter is gone after loading.
        manager.Load(path);

        Assert.Equal(["6f1c2a1e-0c1d-4e0a-9a57-3d2f0b9c1a11 WPA3 wpa3 OR owe True"], manager.Select(Describe));

        // An unreadable file replaces nothing.
        manager.Load(Path.Combine(folder, "missing.filterlist"));
        Assert.Equal(["6f1c2a1e-0c1d-4e0a-9a57-3d2f0b9c1a11 WPA3 wpa3 OR owe True"], manager.Select(Describe));
    }
}
