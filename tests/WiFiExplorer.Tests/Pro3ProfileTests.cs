/*
 * Exports a column profile through Pro3ProfileExporter, round-trips it through System.Text.Json,
 * and imports it back with Pro3ProfileImporter, checking that every column field comes through.
 * The importer takes the export and a function that maps a column identifier to its name. The
 * theory feeds hand-written JSON that the importer must refuse with InvalidDataException.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using WiFiExplorer.Managers;
using WiFiExplorer.Models;
using Xunit;

public class Pro3ProfileTests
{
    [Fact]
    public void AnExportedProfileImportsBackWithTheSameColumns()
    {
        var profile = new ColumnProfile { Name = "Survey" };
        profile.Columns.Add(new ProfileColumn { Identifier = "Ssid", Name = "Network", IsVisible = true, IsPinned = true, DisplayIndex = 0, Width = 180 });
        profile.Columns.Add(new ProfileColumn { Identifier = "dot11.tim.dtim_period", Name = "DTIM Period", DisplayName = "DTIM", IsVisible = true, DisplayIndex = 2 });
        profile.Columns.Add(new ProfileColumn { Identifier = "Channel", Name = "Channel", DisplayName = "Ch", DisplayIndex = 1 });
        // The importer's name lookup. ToDictionary throws on a repeated key, so the three
        // identifiers here must stay distinct.
        var names = profile.Columns.ToDictionary(c => c.Identifier!, c => c.Name!);

        var json = JsonSerializer.Serialize(Pro3ProfileExporter.Export(profile));
        var imported = Pro3ProfileImporter.Import(JsonSerializer.Deserialize<Pro3ProfileExport>(json)!, identifier => names[identifier]);

        Assert.Equal("Survey", imported.Name);
        // Columns come back in display order, not in the order they were added: Ssid (0), Channel
        // (1), then the DTIM column (2), with unset widths compared at their defaults.
        Assert.Equal(profile.Columns.OrderBy(c => c.DisplayIndex).Select(c => (c.Identifier, c.Name, c.DisplayName, c.IsVisible, c.IsPinned, c.DisplayIndex, c.Width)),
                     imported.Columns.Select(c => (c.Identifier, c.Name, c.DisplayName, c.IsVisible, c.IsPinned, c.DisplayIndex, c.Width)));
    }

    /// <summary>
    /// The cases are a profile with no name, a column with no identifier (only a title), and one
    /// identifier listed twice.
    /// </summary>
    [Theory]
    [InlineData("""{"columns":[{"identifier":"Ssid"}]}""")]
    [InlineData("""{"name":"Lab","columns":[{"title":"Network"}]}""")]
    [InlineData("""{"name":"Lab","columns":[{"identifier":"Ssid"},{"identifier":"Ssid"}]}""")]
    public void ImportRefusesAProfileWithoutNameOrWithAColumnMissingOrTwice(string json)
    {
        var export = JsonSerializer.Deserialize<Pro3ProfileExport>(json)!;
        // The lookup returns the identifier unchanged, so any refusal comes from the profile's
        // shape and never from a missing name.
        Assert.Throws<InvalidDataException>(() => Pro3ProfileImporter.Import(export, identifier => identifier));
    }
}
