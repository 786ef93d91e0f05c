/*
 * Checks AnnotationManager's CSV save and load, how a load merges into the annotations already
 * held, and how GetAnnotations matches a BSSID against exact entries and wildcard patterns.
 */
using System;
using System.IO;
using System.Linq;
using WiFiExplorer;
using Xunit;

public class AnnotationManagerTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own temp folder, removed
    /// with its contents in Dispose.
    /// </summary>
    private readonly string folder = Directory.CreateTempSubdirectory().FullName;
    /// <summary>
    /// The manager is shared, so every test clears it first.
    /// </summary>
    private readonly AnnotationManager manager = AnnotationManager.SharedManager;

    public void Dispose() => Directory.Delete(folder, true);

    [Fact]
    public void SavedAnnotationsLoadBackFromCsv()
    {
        manager.Clear();
        manager.Add(new Annotation("00:11:22:33:44:55", "Kitchen, ground floor"));
        manager.Add(new Annotation("00:11:22:*", "Lab"));
        var path = Path.Combine(folder, "annotations.csv");

        manager.Save(path);
        manager.Clear();
        manager.Load(path);

        // One row per annotation with no header; a value holding a comma is quoted, and the quotes
        // are gone again after loading.
        Assert.Equal(["00:11:22:33:44:55,\"Kitchen, ground floor\"", "00:11:22:*,Lab"], File.ReadAllLines(path));
        Assert.Equal(["00:11:22:33:44:55=Kitchen, ground floor", "00:11:22:*=Lab"], manager.Select(a => $"{a.Bssid}={a.Value}"));
    }

    [Fact]
    public void ImportMergesAndTheFileWinsForTheSameBssid()
    {
        manager.Clear();
        manager.Add(new Annotation("00:11:22:33:44:01", "old"));
        manager.Add(new Annotation("00:11:22:33:44:02", "kept"));
        var path = Path.Combine(folder, "import.csv");
        // The file changes one BSSID, adds another and has a row without a comma, which adds
        // nothing; the entry absent from the file stays. The results are sorted because the merged
        // order is not checked.
        File.WriteAllText(path, "00:11:22:33:44:01,new\n00:11:22:33:44:03,added\nshort row\n");

        manager.Load(path);

        Assert.Equal(["00:11:22:33:44:01=new", "00:11:22:33:44:02=kept", "00:11:22:33:44:03=added"],
            manager.Select(a => $"{a.Bssid}={a.Value}").Order());

        // A file that cannot be read adds nothing and keeps what is there.
        manager.Load(Path.Combine(folder, "missing.csv"));
        Assert.Equal(3, manager.Count);
    }

    [Theory]
    [InlineData("00:11:22:33:44:55", "exact")]      // an exact BSSID wins outright
    [InlineData("00:11:22:33:44:66", "vendor")]     // a pattern drops the "*" fallback
    [InlineData("00:11:22:AA:44:66", "vendor,wildcard-digit")]
    [InlineData("AA:BB:CC:DD:EE:FF", "everything")] // only "*" matches
    [InlineData("00:11:22:aa:44:66", "vendor")]     // patterns are case-sensitive
    public void GetAnnotationsFindsTheAnnotationsForABssid(string bssid, string expected)
    {
        // For 00:11:22:AA:44:66 both "00:11:22:*" and "00:11:22:?A:44:66" match, "?" standing for
        // the one character A, so both are returned and "*" is not; the lowercase form fails "?A"
        // and gets only the vendor entry.
        manager.Clear();
        manager.AddRange([new Annotation("*", "everything"), new Annotation("00:11:22:*", "vendor"),
                          new Annotation("00:11:22:?A:44:66", "wildcard-digit"), new Annotation("00:11:22:33:44:55", "exact")]);

        Assert.Equal(expected, string.Join(",", manager.GetAnnotations(bssid).Select(a => a.Value)));
    }
}
