using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace WiFiExplorer.Managers
{
    /// <summary>
    /// The column profiles of the networks grid, one of them selected, kept in profiles.json. The
    /// default profile is always there and cannot be removed; the profiles page keeps its name.
    /// </summary>
    public class ProfileManager : ObservableCollection<ColumnProfile>
    {
        private const string DefaultProfileName = "Default";

        private static readonly object locker = new();
        private static ProfileManager? instance;

        /// <summary>
        /// The file Save writes: the one Load read last, the default file until then.
        /// </summary>
        private string path = PathForProfiles();
        private string selectedProfileName = DefaultProfileName;

        private ProfileManager()
        {
            Add(new ColumnProfile { Name = DefaultProfileName, IsActive = true });
        }

        public static ProfileManager SharedManager
        {
            get
            {
                // Created lazily under the lock so concurrent first calls still share one
                // instance.
                lock (locker)
                {
                    instance ??= new ProfileManager();

                    return instance;
                }
            }
        }

        /// <summary>
        /// ObservableCollection keeps its PropertyChanged protected; this makes the same event
        /// public, so SelectedProfileName changes reach the windows.
        /// </summary>
        public new event PropertyChangedEventHandler? PropertyChanged
        {
            add => base.PropertyChanged += value;
            remove => base.PropertyChanged -= value;
        }

        /// <summary>
        /// The networks grid's own columns, as MainWindow finds them before any profile is
        /// applied. New and reset profiles start from copies of these. Not saved.
        /// </summary>
        public List<ProfileColumn> FactoryColumns { get; } = new List<ProfileColumn>();

        /// <summary>
        /// Setting it marks that profile active, saves, and raises PropertyChanged, on which the
        /// main window applies the profile to its grid.
        /// </summary>
        public string SelectedProfileName
        {
            get => selectedProfileName;
            set
            {
                if (value != selectedProfileName)
                {
                    selectedProfileName = value;
                    UpdateActiveProfile();
                    Save();
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(SelectedProfileName)));
                }
            }
        }

        /// <summary>
        /// Null when no profile has the selected name.
        /// </summary>
        public ColumnProfile? SelectedProfile => this.FirstOrDefault(p => p.Name == selectedProfileName);

        public bool IsDefaultProfile(ColumnProfile profile)
        {
            return profile.Name == DefaultProfileName;
        }

        /// <summary>
        /// Adds a profile with copies of the given columns, or of the factory columns when none are
        /// given. A name already in use gets a number: "New Profile 2", "New Profile 3".
        /// </summary>
        public ColumnProfile AddProfile(string name, IEnumerable<ProfileColumn>? columns)
        {
            string uniqueName = name;
            for (int number = 2; this.Any(p => p.Name == uniqueName); number++)
            {
                uniqueName = $"{name} {number}";
            }

            var profile = new ColumnProfile { Name = uniqueName };
            foreach (var column in columns ?? FactoryColumns)
            {
                profile.Columns.Add(column.Clone());
            }

            Add(profile);
            Save();
            return profile;
        }

        /// <summary>
        /// Refuses the default profile. Removing the selected profile selects the default one.
        /// </summary>
        public bool RemoveProfile(ColumnProfile profile)
        {
            if (IsDefaultProfile(profile) || !Remove(profile))
            {
                return false;
            }

            if (profile.IsActive)
            {
                profile.IsActive = false;
                SelectedProfileName = DefaultProfileName;
            }

            Save();
            return true;
        }

        /// <summary>
        /// Refuses a name another profile has (compared ordinally). Renaming the selected profile
        /// renames the selection with it.
        /// </summary>
        public bool RenameProfile(ColumnProfile profile, string newName)
        {
            if (this.Any(p => p != profile && p.Name == newName))
            {
                return false;
            }

            bool wasSelected = profile.Name == selectedProfileName;
            profile.Name = newName;
            if (wasSelected)
            {
                selectedProfileName = newName;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SelectedProfileName)));
            }

            Save();
            return true;
        }

        public ColumnProfile DuplicateProfile(ColumnProfile profile)
        {
            return AddProfile($"{profile.Name} Copy", profile.Columns);
        }

        /// <summary>
        /// Replaces the profile's columns with copies of the factory columns. Does not save.
        /// </summary>
        public void CloneFactoryColumnsInto(ColumnProfile profile)
        {
            profile.Columns.Clear();
            foreach (var column in FactoryColumns)
            {
                profile.Columns.Add(column.Clone());
            }
        }

        /// <summary>
        /// Raises PropertyChanged for SelectedProfileName without changing it, so the main window
        /// applies the selected profile's edited columns again.
        /// </summary>
        public void ReapplySelectedProfile()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(SelectedProfileName)));
        }

        public void Load()
        {
            Load(PathForProfiles());
        }

        /// <summary>
        /// Replaces the profiles with the file's. A missing or unreadable file leaves only the
        /// default profile, selected; a selected name the file does not hold selects the default.
        /// </summary>
        public void Load(string path)
        {
            this.path = path;
            Clear();
            selectedProfileName = DefaultProfileName;

            try
            {
                var file = JsonSerializer.Deserialize<ProfilesFile>(File.ReadAllText(path));
                if (file != null)
                {
                    foreach (var profile in file.Profiles)
                    {
                        Add(profile);
                    }

                    if (this.Any(p => p.Name == file.SelectedProfileName))
                    {
                        selectedProfileName = file.SelectedProfileName!;
                    }
                }
            }
            catch (Exception ex)
            {
                // Read and parse failures are only traced; callers get no exception.
                Trace.WriteLine(ex);
            }

            if (!this.Any(IsDefaultProfile))
            {
                Insert(0, new ColumnProfile { Name = DefaultProfileName });
            }

            UpdateActiveProfile();
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(SelectedProfileName)));
        }

        /// <summary>
        /// Writes the profiles and the selected name to the file Load read. The folder is not
        /// created here; a failed write is only traced.
        /// </summary>
        public void Save()
        {
            try
            {
                var file = new ProfilesFile { SelectedProfileName = selectedProfileName, Profiles = this.ToList() };
                File.WriteAllText(path, JsonSerializer.Serialize(file, new JsonSerializerOptions { WriteIndented = true }));
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        private void UpdateActiveProfile()
        {
            foreach (var profile in this)
            {
                profile.IsActive = profile.Name == selectedProfileName;
            }
        }

        private static string PathForProfiles()
        {
            return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WiFiExplorer"), "profiles.json");
        }

        private class ProfilesFile
        {
            public string? SelectedProfileName { get; set; }
            public List<ColumnProfile> Profiles { get; set; } = new List<ColumnProfile>();
        }
    }
}
