using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace WiFiExplorer.Models
{
    /// <summary>
    /// A column profile as a .profile file holds it: its name and its columns in display order,
    /// each by identifier and header. Column names are not in the file; the importer takes them
    /// from the program.
    /// </summary>
    public class Pro3ProfileExport
    {
        [JsonPropertyName("name")]
        public string? Name { get; set; }

        [JsonPropertyName("columns")]
        public List<Pro3ProfileExportColumn> Columns { get; set; } = new List<Pro3ProfileExportColumn>();
    }

    public class Pro3ProfileExportColumn
    {
        [JsonPropertyName("identifier")]
        public string? Identifier { get; set; }

        [JsonPropertyName("title")]
        public string? Title { get; set; }

        [JsonPropertyName("visible")]
        public bool Visible { get; set; }

        [JsonPropertyName("pinned")]
        public bool Pinned { get; set; }

        [JsonPropertyName("width")]
        public double Width { get; set; }
    }
}
