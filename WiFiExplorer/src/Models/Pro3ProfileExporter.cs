/*
 * Turns a ColumnProfile into the Pro3ProfileExport form a .profile file holds, the reverse of
 * Pro3ProfileImporter.Import.
 */
using System.Linq;
using WiFiExplorer.Managers;

namespace WiFiExplorer.Models
{
    public static class Pro3ProfileExporter
    {
        /// <summary>
        /// Columns are written in DisplayIndex order, each with the header it shows.
        /// </summary>
        public static Pro3ProfileExport Export(ColumnProfile profile)
        {
            // Column names are not written; Import gets them back from the identifier, and it
            // reads a null Title, or one equal to the name, as no header of its own.
            return new Pro3ProfileExport
            {
                Name = profile.Name,
                Columns = profile.Columns
                    .OrderBy(c => c.DisplayIndex)
                    .Select(c => new Pro3ProfileExportColumn
                    {
                        Identifier = c.Identifier,
                        Title = c.DisplayName,
                        Visible = c.IsVisible,
                        Pinned = c.IsPinned,
                        Width = c.Width,
                    })
                    .ToList(),
            };
        }
    }
}
