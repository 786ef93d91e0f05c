using WiFiExplorer.Managers;

namespace WiFiExplorer
{
    /// <summary>
    /// An entry of the profiles list: a column profile, or the Manage Profiles… command that opens
    /// the profiles preferences instead of selecting a profile.
    /// </summary>
    public class ProfileItem
    {
        public string? Header { get; set; }

        /// <summary>
        /// Null for the Manage Profiles… entry.
        /// </summary>
        public ColumnProfile? Profile { get; set; }

        public bool IsManageCommand { get; set; }

        /// <summary>
        /// The combo box shows an item by its text.
        /// </summary>
        public override string? ToString()
        {
            return Header;
        }
    }
}
