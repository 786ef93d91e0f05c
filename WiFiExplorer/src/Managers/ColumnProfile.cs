using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace WiFiExplorer.Managers
{
    /// <summary>
    /// A named set of columns for the networks grid. ProfileManager keeps the profiles; the one
    /// named by its SelectedProfileName is the active one.
    /// </summary>
    public class ColumnProfile : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        private string name = string.Empty;
        private string? pendingName;
        private bool isActive;

        public string Name
        {
            get => name;
            set
            {
                if (value != name)
                {
                    name = value;
                    OnPropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// The name being typed in the profiles page; it becomes Name only through
        /// ProfileManager.RenameProfile. Not saved.
        /// </summary>
        [JsonIgnore]
        public string? PendingName
        {
            get => pendingName;
            set
            {
                if (value != pendingName)
                {
                    pendingName = value;
                    OnPropertyChanged(nameof(PendingName));
                }
            }
        }

        public ObservableCollection<ProfileColumn> Columns { get; init; } = new ObservableCollection<ProfileColumn>();

        /// <summary>
        /// Set by ProfileManager on the selected profile only. Not saved: the file keeps the
        /// selected profile's name instead.
        /// </summary>
        [JsonIgnore]
        public bool IsActive
        {
            get => isActive;
            set
            {
                if (value != isActive)
                {
                    isActive = value;
                    OnPropertyChanged(nameof(IsActive));
                }
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
