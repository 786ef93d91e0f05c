using System;
using System.IO;
using System.Linq;
using WiFiExplorer.Managers;

namespace WiFiExplorer.Models
{
    public static class Pro3ProfileImporter
    {
        /// <summary>
        /// Builds a profile, not yet in ProfileManager, from a .profile file's contents. Each
        /// column's name comes from nameForIdentifier; a title equal to that name is no header of
        /// its own. DisplayIndex follows the file's order.
        /// </summary>
        /// <exception cref="InvalidDataException">The profile has no name, or a column has no
        /// identifier or the same identifier as another.</exception>
        public static ColumnProfile Import(Pro3ProfileExport export, Func<string, string> nameForIdentifier)
        {
            if (string.IsNullOrWhiteSpace(export.Name))
            {
                throw new InvalidDataException("The profile has no name.");
            }

            var profile = new ColumnProfile { Name = export.Name.Trim() };
            foreach (var column in export.Columns)
            {
                // The main window looks columns up by identifier, so each must be there once.
                if (string.IsNullOrWhiteSpace(column.Identifier) || profile.Columns.Any(c => c.Identifier == column.Identifier))
                {
                    throw new InvalidDataException($"The profile has a column without an identifier or twice the same: \"{column.Identifier}\".");
                }

                string name = nameForIdentifier(column.Identifier);
                profile.Columns.Add(new ProfileColumn
                {
                    Identifier = column.Identifier,
                    Name = name,
                    DisplayName = string.IsNullOrWhiteSpace(column.Title) || column.Title == name ? null : column.Title,
                    IsVisible = column.Visible,
                    IsPinned = column.Pinned,
                    DisplayIndex = profile.Columns.Count,
                    Width = column.Width,
                });
            }

            return profile;
        }
    }
}
