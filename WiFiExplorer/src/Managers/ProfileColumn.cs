using System.ComponentModel;
using System.Text.Json.Serialization;

namespace WiFiExplorer.Managers
{
    /// <summary>
    /// One column of a column profile: which grid column it is (Identifier, the column's
    /// UniqueName), its name, the header shown for it and its place, visibility and width.
    /// </summary>
    public class ProfileColumn : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        private string? identifier;
        private string? name;
        private string? displayName;
        private bool isVisible;
        private bool isPinned;
        private int displayIndex;
        private double width;

        public string? Identifier
        {
            get => identifier;
            set
            {
                if (value != identifier)
                {
                    identifier = value;
                    OnPropertyChanged(nameof(Identifier));
                }
            }
        }

        public string? Name
        {
            get => name;
            set
            {
                if (value != name)
                {
                    name = value;
                    OnPropertyChanged(nameof(Name));
                    // Without a header of its own the column shows its name, so that changes too.
                    if (displayName == null)
                    {
                        OnPropertyChanged(nameof(DisplayName));
                    }
                }
            }
        }

        /// <summary>
        /// The header shown for the column; falls back to Name when none was set. Only a header
        /// that was set is saved, so a renamed column without one shows its new name.
        /// </summary>
        [JsonIgnore]
        public string? DisplayName
        {
            get => displayName ?? name;
            set
            {
                if (value != displayName)
                {
                    displayName = value;
                    OnPropertyChanged(nameof(DisplayName));
                }
            }
        }

        [JsonInclude, JsonPropertyName("DisplayName")]
        private string? SavedDisplayName
        {
            get => displayName;
            set => displayName = value;
        }

        public bool IsVisible
        {
            get => isVisible;
            set
            {
                if (value != isVisible)
                {
                    isVisible = value;
                    OnPropertyChanged(nameof(IsVisible));
                }
            }
        }

        public bool IsPinned
        {
            get => isPinned;
            set
            {
                if (value != isPinned)
                {
                    isPinned = value;
                    OnPropertyChanged(nameof(IsPinned));
                }
            }
        }

        public int DisplayIndex
        {
            get => displayIndex;
            set
            {
                if (value != displayIndex)
                {
                    displayIndex = value;
                    OnPropertyChanged(nameof(DisplayIndex));
                }
            }
        }

        /// <summary>
        /// Zero means no width was recorded; the grid then keeps the column's own width.
        /// </summary>
        public double Width
        {
            get => width;
            set
            {
                if (value != width)
                {
                    width = value;
                    OnPropertyChanged(nameof(Width));
                }
            }
        }

        /// <summary>
        /// A copy that shares nothing with this column, so editing one leaves the other alone.
        /// </summary>
        public ProfileColumn Clone()
        {
            return new ProfileColumn
            {
                identifier = identifier,
                name = name,
                displayName = displayName,
                isVisible = isVisible,
                isPinned = isPinned,
                displayIndex = displayIndex,
                width = width,
            };
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
