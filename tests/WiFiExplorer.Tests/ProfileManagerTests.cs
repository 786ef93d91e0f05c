/*
 * Exercises the process-wide ProfileManager.SharedManager, whose state carries from one test to
 * the next. The constructor resets it each time: it replaces the factory columns with two known
 * ones and loads a profiles file in a fresh temporary folder. Each test therefore starts with the
 * Default profile alone. The tests cover persisting profiles and the selection, making names
 * unique, protecting the default profile, and the SelectedProfileName notifications. Dispose
 * deletes the folder and everything in it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WiFiExplorer.Managers;
using Xunit;

/// <summary>
/// Runs on the shared manager, each test on a profiles file of its own in a temporary folder.
/// </summary>
public class ProfileManagerTests : IDisposable
{
    private readonly string folder = Directory.CreateTempSubdirectory().FullName;
    private readonly ProfileManager manager = ProfileManager.SharedManager;

    public ProfileManagerTests()
    {
        // The manager is shared, so the columns another test added have to be cleared first, or
        // they would pile up in the new profiles.
        manager.FactoryColumns.Clear();
        manager.FactoryColumns.Add(new ProfileColumn { Identifier = "Ssid", Name = "Network", IsVisible = true, IsPinned = true, DisplayIndex = 0 });
        manager.FactoryColumns.Add(new ProfileColumn { Identifier = "Bssid", Name = "BSSID", IsVisible = true, DisplayIndex = 1 });
        // The file does not exist yet, and the first test expects loading it to leave the Default
        // profile alone.
        manager.Load(Path.Combine(folder, "profiles.json"));
    }

    public void Dispose() => Directory.Delete(folder, true);

    [Fact]
    public void SavesAndLoadsItsProfilesAndTheSelectedOne()
    {
        Assert.Equal(new[] { "Default" }, manager.Select(p => p.Name));
        var lab = manager.AddProfile("Lab", null);
        lab.Columns[0].DisplayName = "SSID";
        lab.Columns[1].Width = 140;
        manager.SelectedProfileName = "Lab";

        // Nothing is saved explicitly, yet the reload expects the added profile, its edits and the
        // selection to come back from the file.
        manager.Load(Path.Combine(folder, "profiles.json"));

        Assert.Equal(new[] { "Default", "Lab" }, manager.Select(p => p.Name));
        Assert.Equal("Lab", manager.SelectedProfileName);
        var selected = manager.SelectedProfile!;
        Assert.True(selected.IsActive);
        // Lab copies the factory columns. The first keeps width 0 and shows the header set on it,
        // "SSID". The second has no header of its own, so its DisplayName falls back to its name
        // "BSSID", and it carries the 140 width set above.
        Assert.Equal(new[] { ("Ssid", "Network", "SSID", true, true, 0, 0.0), ("Bssid", "BSSID", "BSSID", true, false, 1, 140.0) },
                     selected.Columns.Select(c => (c.Identifier, c.Name, c.DisplayName, c.IsVisible, c.IsPinned, c.DisplayIndex, c.Width)));
        // A column without a header of its own keeps showing its name when renamed.
        selected.Columns[1].Name = "Access Point";
        Assert.Equal("Access Point", selected.Columns[1].DisplayName);
    }

    [Fact]
    public void KeepsTheDefaultProfileAndNamesUnique()
    {
        var lab = manager.AddProfile("Lab", null);
        var copy = manager.DuplicateProfile(lab);
        var another = manager.AddProfile("Lab", null);
        // Duplicating appends " Copy" to the name, and adding a name already taken appends a
        // number: the second "Lab" becomes "Lab 2".
        Assert.Equal(("Lab Copy", "Lab 2"), (copy.Name, another.Name));
        // Renaming to a name another profile holds is refused with false rather than made unique.
        Assert.False(manager.RenameProfile(another, "Lab"));
        var defaultProfile = manager.Single(manager.IsDefaultProfile);
        // The default profile, found with IsDefaultProfile, cannot be removed.
        Assert.False(manager.RemoveProfile(defaultProfile));

        manager.SelectedProfileName = "Lab 2";
        Assert.True(manager.RenameProfile(another, "Roof"));
        // Renaming the selected profile carries SelectedProfileName along to the new name.
        Assert.Equal("Roof", manager.SelectedProfileName);

        var changes = new List<string?>();
        // Subscribed only now, so the notifications counted are the ones raised by the removal and
        // the reapply.
        manager.PropertyChanged += (s, e) => changes.Add(e.PropertyName);
        Assert.True(manager.RemoveProfile(another));
        manager.ReapplySelectedProfile();
        // Removing the selected profile falls back to Default, which becomes active while the
        // removed profile does not.
        Assert.Equal(("Default", true, false), (manager.SelectedProfileName, defaultProfile.IsActive, another.IsActive));
        // Exactly two SelectedProfileName notifications are expected across the removal and
        // ReapplySelectedProfile.
        Assert.Equal(new[] { "SelectedProfileName", "SelectedProfileName" }, changes.Where(n => n == "SelectedProfileName"));
    }
}
