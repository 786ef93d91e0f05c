/*
 * Holds the user's preferences as typed properties over ApplicationSettingsBase. Each property
 * reads and writes the base indexer under its own name through nameof, so the stored key is the
 * property name: renaming a property leaves an earlier saved value behind and brings back the
 * default. The default strings are converted to the declared type on first read, and each getter's
 * cast must match that type. Other code reads the shared instance Default, such as Units in Plot
 * and NetworkDetails.
 */
using System;
using System.Configuration;

namespace WiFiExplorer.Properties
{
    /// <summary>
    /// The program's user settings, kept by ApplicationSettingsBase in the user's configuration
    /// file; changes raise PropertyChanged and are written by Save().
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized marks this one instance as synchronized, so the base class locks its reads
        /// and writes. It returns the same object, which is why the cast back to Settings holds.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// Choices such as this one, WindowState and Theme are kept as int. A value outside an
        /// enum's range therefore loads without error and reaches whatever code casts it.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int GridLinesVisibility
        {
            get => (int)this[nameof(GridLinesVisibility)];
            set => this[nameof(GridLinesVisibility)] = value;
        }

        /// <summary>
        /// The default of 12 is the same size Plot uses for its scale text, though Plot does not
        /// read this setting.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("12")]
        public double FontSize
        {
            get => (double)this[nameof(FontSize)];
            set => this[nameof(FontSize)] = value;
        }

        /// <summary>
        /// This is a position, not an identifier, so its meaning depends on the order of whatever
        /// it indexes.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int SelectedViewIndex
        {
            get => (int)this[nameof(SelectedViewIndex)];
            set => this[nameof(SelectedViewIndex)] = value;
        }

        /// <summary>
        /// An unset value comes back as the default given here, not null, so readers get a string
        /// either way.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string LastUsedScanItemId
        {
            get => (string)this[nameof(LastUsedScanItemId)];
            set => this[nameof(LastUsedScanItemId)] = value;
        }

        /// <summary>
        /// NaN is also the default for Height, Left and Top. NaN compares unequal to every value,
        /// itself included, so a test for a stored bound needs double.IsNaN rather than ==.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("NaN")]
        public double Width
        {
            get => (double)this[nameof(Width)];
            set => this[nameof(Width)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("NaN")]
        public double Height
        {
            get => (double)this[nameof(Height)];
            set => this[nameof(Height)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("NaN")]
        public double Left
        {
            get => (double)this[nameof(Left)];
            set => this[nameof(Left)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("NaN")]
        public double Top
        {
            get => (double)this[nameof(Top)];
            set => this[nameof(Top)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int WindowState
        {
            get => (int)this[nameof(WindowState)];
            set => this[nameof(WindowState)] = value;
        }

        /// <summary>
        /// This stays true until code sets it false and calls Save; a change that is not saved is
        /// lost when the program exits.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool FirstTimeRun
        {
            get => (bool)this[nameof(FirstTimeRun)];
            set => this[nameof(FirstTimeRun)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool CheckForVendorDatabaseUpdates
        {
            get => (bool)this[nameof(CheckForVendorDatabaseUpdates)];
            set => this[nameof(CheckForVendorDatabaseUpdates)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool AutoUpdateVendorDatabase
        {
            get => (bool)this[nameof(AutoUpdateVendorDatabase)];
            set => this[nameof(AutoUpdateVendorDatabase)] = value;
        }

        /// <summary>
        /// The default is DateTime.MinValue, earlier than any real time. The time elapsed since it
        /// is therefore very large until a check is stored.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0001-01-01T00:00:00")]
        public DateTime LastVendorDatabaseCheck
        {
            get => (DateTime)this[nameof(LastVendorDatabaseCheck)];
            set => this[nameof(LastVendorDatabaseCheck)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("https://standards-oui.ieee.org/oui/oui.csv")]
        public string VendorDatabaseAddress
        {
            get => (string)this[nameof(VendorDatabaseAddress)];
            set => this[nameof(VendorDatabaseAddress)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool SuppressRemoveColumnAlert
        {
            get => (bool)this[nameof(SuppressRemoveColumnAlert)];
            set => this[nameof(SuppressRemoveColumnAlert)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool SuppressSaveAlert
        {
            get => (bool)this[nameof(SuppressSaveAlert)];
            set => this[nameof(SuppressSaveAlert)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool ShowNetworkLabels
        {
            get => (bool)this[nameof(ShowNetworkLabels)];
            set => this[nameof(ShowNetworkLabels)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool DeleteNetworksIfNotSeen
        {
            get => (bool)this[nameof(DeleteNetworksIfNotSeen)];
            set => this[nameof(DeleteNetworksIfNotSeen)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int MaxElapsedSecondsNotSeenIndex
        {
            get => (int)this[nameof(MaxElapsedSecondsNotSeenIndex)];
            set => this[nameof(MaxElapsedSecondsNotSeenIndex)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string OpenRecentFiles
        {
            get => (string)this[nameof(OpenRecentFiles)];
            set => this[nameof(OpenRecentFiles)] = value;
        }

        /// <summary>
        /// Plot and NetworkDetails compare this to Constants.UnitsPercentage: equal shows the
        /// signal in percent, and any other value shows dBm. Plot.Refresh invalidates the control's
        /// own rendering so its scale follows a change.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int Units
        {
            get => (int)this[nameof(Units)];
            set => this[nameof(Units)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("-30")]
        public int PerfectSignalStrength
        {
            get => (int)this[nameof(PerfectSignalStrength)];
            set => this[nameof(PerfectSignalStrength)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("-90")]
        public int WorstSignalStrength
        {
            get => (int)this[nameof(WorstSignalStrength)];
            set => this[nameof(WorstSignalStrength)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool HideSpectrumGraphsWhenEmpty
        {
            get => (bool)this[nameof(HideSpectrumGraphsWhenEmpty)];
            set => this[nameof(HideSpectrumGraphsWhenEmpty)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool NetworkLabelIncludesDeviceName
        {
            get => (bool)this[nameof(NetworkLabelIncludesDeviceName)];
            set => this[nameof(NetworkLabelIncludesDeviceName)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool NetworkLabelIncludesAnnotations
        {
            get => (bool)this[nameof(NetworkLabelIncludesAnnotations)];
            set => this[nameof(NetworkLabelIncludesAnnotations)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("200")]
        public double ColumnsGridViewNameWidth
        {
            get => (double)this[nameof(ColumnsGridViewNameWidth)];
            set => this[nameof(ColumnsGridViewNameWidth)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("200")]
        public double ColumnsGridViewFieldWidth
        {
            get => (double)this[nameof(ColumnsGridViewFieldWidth)];
            set => this[nameof(ColumnsGridViewFieldWidth)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int Theme
        {
            get => (int)this[nameof(Theme)];
            set => this[nameof(Theme)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string AdvancedDetailsState
        {
            get => (string)this[nameof(AdvancedDetailsState)];
            set => this[nameof(AdvancedDetailsState)] = value;
        }
    }
}
