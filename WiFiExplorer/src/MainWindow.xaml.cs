/*
 * Main window code-behind for a Wi-Fi scanner. The constructor builds a live-sorted, live-filtered
 * CollectionViewSource over the Networks collection and shows it in the Telerik grid. The same
 * collection also feeds both spectrum plots. The constructor also subscribes to grid, plot,
 * sensor, annotation, filter, profile and notification-center events, and restores view and grid
 * settings from Properties.Settings. OnSourceInitialized then restores the saved window geometry,
 * skipping any invalid values. The column-profile section keeps each ProfileManager profile's
 * column list and the grid's columns in step: it seeds empty profiles from factory columns
 * captured off the grid, pushes edits made to the selected profile's columns back to the grid, and
 * saves them. The applyingProfile and isLoadingProfileColumns flags stop those edits from echoing
 * while columns are rebuilt or applied.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Syrivo.Collections;
using Syrivo.NotificationCenter;
using Syrivo.Sensor;
using ManagedNativeWifi;
using WiFiExplorer;
using WiFiExplorer.Converters;
using WiFiExplorer.Managers;
using WiFiExplorer.Providers;
using NaturalSort.Extension;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using WiFiExplorer.Helpers;
using WiFiExplorer.Preferences;
using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;


namespace WiFiExplorer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {

        #region Fields
        private ScanSession ScanSession;

        private IScanEngine ScanEngine;

        private ManagedNativeWifi.NativeWifiPlayer NativeWifiPlayer;
        private string _lastKnownGoodLinksBssid;
        private bool _lastKnownGoodIsMultiLinkConnection;
        /// <summary>
        /// Starts as an empty array rather than null, so code reading the last links before any
        /// assignment gets zero items instead of a null reference.
        /// </summary>
        private IReadOnlyList<ConnectionLink> _lastKnownGoodLinks = Array.Empty<ConnectionLink>();

        /// <summary>
        /// The order matters: Properties.Settings.Default.SelectedViewIndex is an index into this
        /// list, which the constructor fills with four buttons, so 0 is NetworkDetailsToggleButton
        /// and 3 is AdvancedDetailsToggleButton.
        /// </summary>
        private readonly List<ToggleButton> TabbedViewButtons = new List<ToggleButton>();

        private string QuickFilter = string.Empty;
        private string CustomFilter = string.Empty;
        private string Filter = string.Empty;

        private int ClickedColumnIndex;

        private PreferencesWindow SettingsWindow;
        private Window AboutWindow;

        private ProgressBox ProgressBox;

        private ScanMode CurrentScanMode;

        private readonly string[] AllowedFileTypes = new[] { ".pcap", ".pcapng", ".csv" };

        /// <summary>
        /// ProfileColumn_PropertyChanged ignores every column change while this flag is true, so
        /// changes made while a profile is being applied are not pushed back to the grid or saved.
        /// </summary>
        private bool applyingProfile;
        /// <summary>
        /// Set by PopulateProfileColumns inside try/finally while it rebuilds a profile's column
        /// list from the grid, so that rebuild never triggers ApplyProfileColumnsToGrid or a save.
        /// </summary>
        private bool isLoadingProfileColumns;
        private bool isSavingGridState;

        /// <summary>
        /// The binding has no Path, so each cell is bound to the row's item itself, passed through
        /// DoNothingConverter. The header is empty.
        /// </summary>
        private readonly GridViewDataColumn PlaceholderColumn = new GridViewDataColumn()
        {
            Header = "",
            DataMemberBinding = new Binding() { Converter = new DoNothingConverter() },
        };

        #endregion // Fields

        #region Properties

        /// <summary>
        /// CLR wrappers over dependency properties. Keep them as plain GetValue/SetValue calls,
        /// because WPF bindings and styles set the dependency property directly and bypass any
        /// extra logic placed here.
        /// </summary>
        public bool IsInScanMode
        {
            get { return (bool)GetValue(IsInScanModeProperty); }
            set { SetValue(IsInScanModeProperty, value); }
        }

        public bool IsScanning
        {
            get { return (bool)GetValue(IsScanningProperty); }
            set { SetValue(IsScanningProperty, value); }
        }

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        /// <summary>
        /// Its View is the grid's ItemsSource. Filtering runs through ViewSource_Filter, and live
        /// sorting and filtering re-evaluate rows when a network's properties change.
        /// </summary>
        public CollectionViewSource ViewSource { get; set; }

        /// <summary>
        /// One collection is shared by the grid (through ViewSource) and by both SpectrumPlot and
        /// SpectrumPlot6GHz, so adding or removing a network updates all three.
        /// </summary>
        public ObservableNotifiableCollection<Network> Networks { get; set; }

        #endregion // Properties

        #region Constructors

        public MainWindow()
        {
            // Must run first, because every named element used below (NetworksGridView, menu
            // items, toggle buttons, plots) is created by it.
            InitializeComponent();

            //
            // Set the title of the window
            //
            this.Title = "WiFi Explorer Pro";

            //
            // Wire some event handlers for our main window
            //
            this.Closing += MainWindow_Closing;
            this.Loaded += MainWindow_Loaded;
            this.SizeChanged += MainWindow_SizeChanged;
            this.PreviewKeyDown += MainWindow_PreviewKeyDown;

            // 
            // Indicate we are not in scan mode on startup
            //
            this.IsInScanMode = false;

            //
            // Add new buttons to the collection if needed, needs to be kept
            // in sync with tabs
            //
            this.TabbedViewButtons.Add(NetworkDetailsToggleButton);
            // Add these in the same order as the tabs, because a saved SelectedViewIndex of 2
            // selects the third button added here.
            this.TabbedViewButtons.Add(SpectrumToggleButton);
            this.TabbedViewButtons.Add(Spectrum6GHzToggleButton);
            this.TabbedViewButtons.Add(AdvancedDetailsToggleButton);

            //
            // Initialize the quick and custom filters
            //
            this.QuickFilter = string.Empty;
            this.CustomFilter = string.Empty;

            //
            // Initialize the main window collection of Networks
            //
            this.Networks = new ObservableNotifiableCollection<Network>();

            //
            // Initialize the collection view source with our networks and turn on live sorting and filtering
            //
            this.ViewSource = new CollectionViewSource()
            {
                Source = this.Networks,
                IsLiveSortingRequested = true,
                IsLiveFilteringRequested = true,
            };

            //
            // Connect the event used for filtering
            //
            this.ViewSource.Filter += ViewSource_Filter;

            //
            // Show the collection view in the grid
            //
            this.NetworksGridView.ItemsSource = this.ViewSource.View;

            //
            // Remove the keyboard focus visual from the grid
            //
            this.NetworksGridView.FocusVisualStyle = null;
            
            //
            // Override the keyboard commands on the grid to allow for our own shortcuts
            //
            this.NetworksGridView.KeyboardCommandProvider = new CustomKeyboardCommandProvider(this.NetworksGridView);
            // These handlers are attached after ItemsSource is set and the custom keyboard command
            // provider is installed.
            this.NetworksGridView.SelectionChanged += NetworksGridView_SelectionChanged;
            this.NetworksGridView.PreviewKeyDown += NetworksGridView_PreviewKeyDown;
            
            //
            // Call the networks grid view DataLoaded handler once the grid loads it's data
            //
            this.NetworksGridView.DataLoaded += NetworksGridView_DataLoaded;

            //
            // Track when the user moves, freezes, unfreezes or resizes columns
            //
            this.NetworksGridView.FrozenColumnsChanged += NetworksGridView_FrozenColumnsChanged;
            this.NetworksGridView.ColumnDisplayIndexChanged += NetworksGridView_ColumnDisplayIndexChanged;
            this.NetworksGridView.ColumnWidthChanged += NetworksGridView_ColumnWidthChanged;

            //
            // Call the networks grid view RowLoaded handler once the grid loads a row of data
            //
            this.NetworksGridView.RowLoaded += NetworksGridView_RowLoaded;
            this.NetworksGridView.PreparingCellForEdit += NetworksGridView_PreparingCellForEdit;
            this.NetworksGridView.CellEditEnded += NetworksGridView_CellEditEnded;

            //
            // Set the grid lines and font size of the networks grid view based on the values
            // stored in the preferences
            //
            this.NetworksGridView.GridLinesVisibility = GridLinesVisibilityToTelerikGridLinesVisibilityConverter.Convert(Properties.Settings.Default.GridLinesVisibility);
            // The font size from settings also drives RowHeight on the next statement as FontSize
            // + 12, so a font size of 14 gives rows 26 units high.
            this.NetworksGridView.FontSize = Properties.Settings.Default.FontSize;
            
            //
            // Set the row height based on the font size
            //
            this.NetworksGridView.RowHeight = this.NetworksGridView.FontSize + 12.0;

            // InitializeProfiles reads NetworksGridView.Columns when it captures factory columns,
            // so it has to run after InitializeComponent. It runs before the combo box is filled
            // so the selected profile is already applied.
            InitializeProfiles();
            InitializeProfilesComboBox();

            ProfileManager.SharedManager.CollectionChanged += Profiles_CollectionChanged;
            // This handler is separate from ProfileManager_PropertyChanged, which
            // InitializeProfiles also subscribes. It only moves the combo box selection when the
            // selected profile name changes.
            ProfileManager.SharedManager.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName == nameof(ProfileManager.SelectedProfileName))
                {
                    SelectActiveProfileInComboBox();
                }
            };

            //
            // Hide certain elements prior to them being needed
            //
            this.ScanStatusBar.Visibility = Visibility.Hidden;
            this.HelpMenuItem.Visibility = Visibility.Hidden;
            this.ReleaseNotesSeparator.Visibility = Visibility.Hidden;
            this.ReleaseNotesMenuItem.Visibility = Visibility.Hidden;
            this.DeactivateSeparator.Visibility = Visibility.Hidden;
            this.DeactivateMenuItem.Visibility = Visibility.Hidden;

            //
            // Set the menu header to include a leading underscore to indicate
            // the alternate shortcut key will launch the help
            //
            this.HelpMenuItem.Header = $"{Constants.AppName} _Help";

            //
            // Set the menu header to include a leading underscore to indicate
            // the alternate shortcut key will launch the release notes website
            //
            this.ReleaseNotesMenuItem.Header = $"{Constants.AppName} _Release Notes";

            //
            // Set the menu header to include a leading underscore to indicate
            // the alternate shortcut key will launch the about box
            //
            this.AboutMenuItem.Header = "_About WiFi Explorer Pro";

            //
            // Set the spectrum object's ItemsSource to our Networks collection
            //
            this.SpectrumPlot.ItemsSource = this.Networks;
            // Both plots share a single selection handler, which receives the raising plot as its
            // sender.
            this.SpectrumPlot.SelectionChanged += SpectrumPlot_SelectionChanged;
            this.SpectrumPlot6GHz.ItemsSource = this.Networks;
            this.SpectrumPlot6GHz.SelectionChanged += SpectrumPlot_SelectionChanged;

            //
            // Update the build label with beta time information, if needed
            //
            this.BuildLabel.Text = string.Empty;

            // For a beta copy with 1 day left the label reads "Beta Copy - 1 Day Remaining". With
            // 5 days left it reads "Beta Copy - 5 Days Remaining".
            if (App.IsBetaOrReleaseCandidate())
            {
                var daysRemaining = App.BetaOrReleaseCandidateDaysRemaining();

                this.BuildLabel.Text = $"{"Beta Copy"} - {daysRemaining} {((daysRemaining == 1) ? "Day" : "Days")} Remaining";
            }

            this.FooterLabel.Text = string.Empty;

            //
            // Set the initial value of the selected button tab from preferences
            //
            var selectedViewIndex = Properties.Settings.Default.SelectedViewIndex;

            // A saved index outside 0 to 3, such as -1 or 7, resets the setting to 0 but leaves
            // every button's IsChecked as the XAML set it.
            if (selectedViewIndex >= 0 && selectedViewIndex < this.TabbedViewButtons.Count)
            {
                var selectedViewButton = this.TabbedViewButtons[selectedViewIndex];

                //
                // Update the radio button style buttons so only the selected one is checked
                //
                foreach (var button in this.TabbedViewButtons)
                {
                    // Only one button ends up checked, so the toggle buttons behave like radio
                    // buttons.
                    button.IsChecked = (button == selectedViewButton);
                }
            }
            else
            {
                //
                // Reset the selected tab index to the first tab if
                // we ended up with an invalid index
                //
                Properties.Settings.Default.SelectedViewIndex = 0;
            }

            //
            // Initially hide the scanning controls
            //
            this.ScanModeComboBox.Visibility = Visibility.Collapsed;
            this.ScanModeComboBoxPlaceholder.Visibility = Visibility.Collapsed;

            //
            // Hook into changes on the sensor manager's collection
            //
            SensorManager.SharedManager.CollectionCleared += OnSensorsCollectionCleared;
            SensorManager.SharedManager.CollectionChanged += OnSensorsCollectionChanged;
            SensorManager.SharedManager.ItemPropertyChanged += OnSensorPropertyChanged;

            //
            // Hide the UI items for custom filters here
            //
            this.CustomFiltersSeparator.Visibility = Visibility.Hidden;
            // The overflow button gets its own empty ContextMenu here, while it stays hidden.
            this.CustomFiltersOverflowButton.Visibility = Visibility.Hidden;
            this.CustomFiltersOverflowButton.ContextMenu = new ContextMenu();

            // Hook annotation changes
            AnnotationManager.SharedManager.CollectionChanged += OnAnnotationsCollectionChanged;
            AnnotationManager.SharedManager.CollectionCleared += OnAnnotationsCollectionCleared;
            AnnotationManager.SharedManager.ItemPropertyChanged += OnAnnotationPropertyChanged;

            //
            // Hook into changes on the filter manager's filters collection to update the UI
            //
            FilterManager.SharedManager.CollectionChanged += OnFiltersCollectionChanged;
            FilterManager.SharedManager.CollectionCleared += OnFiltersCollectionCleared;
            FilterManager.SharedManager.ItemPropertyChanged += OnFilterPropertyChanged;

            //
            // Observe relevant notifications
            //
            NotificationCenter.DefaultCenter.AddObserver(Constants.CreateColumnNotificationName, HandleCreateColumnNotification);
            // Columns can be created and filters applied through NotificationCenter messages
            // posted under these Constants names.
            NotificationCenter.DefaultCenter.AddObserver(Constants.ApplyFilterNotificationName, HandleApplyFilterNotification);
            
            // The field is readonly, so the only place it can be assigned is here in the
            // constructor.
            this.Dot11NetFieldHelper = new Dot11NetFieldHelper();
        }
        #endregion // Constructors

        #region Window Overrides

        /// <summary>
        /// Runs once the window's handle exists but before it is shown. It restores the saved
        /// geometry from settings, applying each value on its own only if it passes validation, so
        /// a corrupt width does not block a valid position. AdjustStartupLocation is called last so
        /// it sees the restored values.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            var settings = Properties.Settings.Default;

            // A saved width of 0, NaN or infinity is skipped, and the XAML default stays.
            if (IsValidDimension(settings.Width))
            {
                this.Width = settings.Width;
            }

            if (IsValidDimension(settings.Height))
            {
                this.Height = settings.Height;
            }

            // Coordinates may be negative, for example a window on a monitor left of the primary
            // one, so only NaN and infinity are rejected.
            if (IsValidCoordinate(settings.Left))
            {
                this.Left = settings.Left;
            }

            if (IsValidCoordinate(settings.Top))
            {
                this.Top = settings.Top;
            }

            // The setting is stored as a number. Only defined WindowState values are applied: 2
            // becomes Maximized, while 5 is ignored.
            if (Enum.IsDefined(typeof(WindowState), settings.WindowState))
            {
                this.WindowState = (WindowState)settings.WindowState;
            }

            Extensions.WindowExtension.AdjustStartupLocation(this);
        }

        /// <summary>
        /// Accepts only finite values strictly greater than zero.
        /// </summary>
        private static bool IsValidDimension(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value) && value > 0;
        }

        /// <summary>
        /// Accepts any finite value, including zero and negative ones.
        /// </summary>
        private static bool IsValidCoordinate(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }


        #endregion

        #region Title Bar

        /// <summary>
        /// Handles dragging and double-click maximize for the custom title bar. The return after
        /// toggling keeps DragMove from running on the second click.
        /// </summary>
        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //
            // Double-clicking the title bar toggles between maximized and normal
            //
            if (e.ClickCount == 2)
            {
                this.WindowState = (this.WindowState == WindowState.Maximized) ? WindowState.Normal : WindowState.Maximized;
                return;
            }

            this.DragMove();
        }

        /// <summary>
        /// A single click opens the system menu under the icon. A double-click closes the window
        /// and returns before the menu is shown.
        /// </summary>
        private void TitleIcon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //
            // Double-clicking the icon closes the window
            //
            if (e.ClickCount == 2)
            {
                this.Close();
                return;
            }

            // The menu is positioned relative to the clicked element, so any sender that is not a
            // FrameworkElement is ignored.
            if (!(sender is FrameworkElement element))
            {
                return;
            }

            //
            // Show the system menu just below the icon
            //
            var menuLocation = element.PointToScreen(new Point(0, element.ActualHeight));
            var source = PresentationSource.FromVisual(this);

            if (source?.CompositionTarget != null)
            {
                menuLocation = source.CompositionTarget.TransformFromDevice.Transform(menuLocation);
            }

            SystemCommands.ShowSystemMenu(this, menuLocation);
        }

        #endregion // Title Bar

        /// <summary>
        /// Recomputes each network's Vendor from its BSSID. The lookup uses
        /// VendorDatabase.SharedDatabase, not the database argument.
        /// </summary>
        private void VendorDatabase_Updated(VendorDatabase database)
        {
            foreach (var network in this.Networks)
            {
                 network.Vendor = VendorDatabase.SharedDatabase.VendorForBSSID(network.Bssid);
            }
        }

        #region Grid Column Management

        /// <summary>
        /// Prepares profiles at startup. It captures factory columns from the grid only if none
        /// exist yet, attaches handlers to each profile and its columns, fills any profile that has
        /// no columns from the factory set, saves once if any profile was filled, and then applies
        /// the selected profile.
        /// </summary>
        private void InitializeProfiles()
        {
            ProfileManager.SharedManager.PropertyChanged += ProfileManager_PropertyChanged;

            if (ProfileManager.SharedManager.FactoryColumns.Count == 0)
            {
                CaptureFactoryColumns();
            }

            bool needsSave = false;

            foreach (var profile in ProfileManager.SharedManager)
            {
                // Removing the handler before adding it ensures a profile never ends up with two
                // subscriptions, even if this runs again for the same object.
                profile.PropertyChanged -= Profile_PropertyChanged;
                profile.PropertyChanged += Profile_PropertyChanged;

                // An empty profile is filled from the factory columns, which already attaches
                // column handlers. Only a profile that already has columns needs handlers attached
                // in the else branch.
                if (profile.Columns.Count == 0)
                {
                    PopulateProfileFromFactoryColumns(profile);
                    needsSave = true;
                }
                else
                {
                    foreach (var column in profile.Columns)
                    {
                        column.PropertyChanged -= ProfileColumn_PropertyChanged;
                        column.PropertyChanged += ProfileColumn_PropertyChanged;
                    }
                }
            }

            // Saves at most once, however many profiles were filled.
            if (needsSave)
            {
                ProfileManager.SharedManager.Save();
            }

            ApplySelectedProfile();
        }

        /// <summary>
        /// Attaches the rename handler to added profiles, detaches it from removed ones, and
        /// rebuilds the combo box for any change.
        /// </summary>
        private void Profiles_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (ColumnProfile profile in e.NewItems)
                {
                    profile.PropertyChanged -= Profile_PropertyChanged;
                    profile.PropertyChanged += Profile_PropertyChanged;
                }
            }

            if (e.OldItems != null)
            {
                foreach (ColumnProfile profile in e.OldItems)
                {
                    profile.PropertyChanged -= Profile_PropertyChanged;
                }
            }

            InitializeProfilesComboBox();
        }

        /// <summary>
        /// Rebuilds the factory list from the grid's current columns. Columns without a UniqueName
        /// and the Color column are skipped. The header text becomes the Name, with UniqueName as
        /// the fallback when there is no header. Width is not captured.
        /// </summary>
        private void CaptureFactoryColumns()
        {
            ProfileManager.SharedManager.FactoryColumns.Clear();

            foreach (var gridColumn in NetworksGridView.Columns)
            {
                if (string.IsNullOrWhiteSpace(gridColumn.UniqueName) || string.Equals(gridColumn.UniqueName, nameof(Network.Color), StringComparison.Ordinal))
                {
                    continue;
                }

                ProfileManager.SharedManager.FactoryColumns.Add(new ProfileColumn
                {
                    Identifier = gridColumn.UniqueName,
                    Name = gridColumn.Header?.ToString() ?? gridColumn.UniqueName,
                    IsVisible = gridColumn.IsVisible,
                    IsPinned = gridColumn.IsFrozen,
                    DisplayIndex = gridColumn.DisplayIndex,
                });
            }
        }

        /// <summary>
        /// Lookup order: the profile's column entry, then the factory column, then the current
        /// header text, then UniqueName. An entry whose Name is empty or whitespace counts as
        /// missing.
        /// </summary>
        private string ResolveOriginalColumnName(ColumnProfile profile, GridViewColumn gridColumn)
        {
            // Prefer an explicitly authored column (profile/factory default) before
            // falling back to whatever the Telerik header currently says.
            var profileColumn = profile.Columns.FirstOrDefault(c => c.Identifier == gridColumn.UniqueName);
            if (profileColumn != null && !string.IsNullOrWhiteSpace(profileColumn.Name))
            {
                return profileColumn.Name;
            }

            var factoryColumn = ProfileManager.SharedManager.FactoryColumns.FirstOrDefault(c => c.Identifier == gridColumn.UniqueName);
            if (factoryColumn != null && !string.IsNullOrWhiteSpace(factoryColumn.Name))
            {
                return factoryColumn.Name;
            }

            return gridColumn.Header?.ToString() ?? gridColumn.UniqueName;
        }

        /// <summary>
        /// Replaces the profile's columns with copies of the factory columns. Handlers are detached
        /// from the old entries first. Each copy is a new ProfileColumn, so later edits to the
        /// profile never change the factory entries. Width is not copied.
        /// </summary>
        private void PopulateProfileFromFactoryColumns(ColumnProfile profile)
        {
            foreach (var existingColumn in profile.Columns)
            {
                existingColumn.PropertyChanged -= ProfileColumn_PropertyChanged;
            }

            profile.Columns.Clear();

            foreach (var factoryColumn in ProfileManager.SharedManager.FactoryColumns)
            {
                var clone = new ProfileColumn
                {
                    DisplayName = factoryColumn.DisplayName,
                    Identifier = factoryColumn.Identifier,
                    Name = factoryColumn.Name,
                    IsVisible = factoryColumn.IsVisible,
                    IsPinned = factoryColumn.IsPinned,
                    DisplayIndex = factoryColumn.DisplayIndex,
                };

                clone.PropertyChanged += ProfileColumn_PropertyChanged;
                profile.Columns.Add(clone);
            }
        }

        /// <summary>
        /// Rebuilds the profile's column list from the grid's current state, including ActualWidth.
        /// Names are kept from the old entries where they exist. Column handlers are attached only
        /// after the flag is cleared and the list is complete.
        /// </summary>
        private void PopulateProfileColumns(ColumnProfile profile)
        {
            isLoadingProfileColumns = true;
            try
            {
                // ToDictionary throws if two entries share an Identifier. Matching uses ordinal,
                // case-sensitive comparison.
                var existingColumns = profile.Columns.ToDictionary(c => c.Identifier, StringComparer.Ordinal);

                foreach (var column in profile.Columns)
                {
                    column.PropertyChanged -= ProfileColumn_PropertyChanged;
                }

                profile.Columns.Clear();

                // Columns are taken in DisplayIndex order, so the profile list matches the
                // columns' on-screen order.
                foreach (var column in NetworksGridView.Columns.Cast<GridViewColumn>().OrderBy(c => c.DisplayIndex))
                {
                    if (string.IsNullOrWhiteSpace(column.UniqueName) || string.Equals(column.UniqueName, nameof(Network.Color), StringComparison.Ordinal))
                    {
                        continue;
                    }

                    string name;
                    // An existing entry keeps its Name even if the user has since changed the
                    // header. A new column takes its name from the factory list, then the header,
                    // then UniqueName.
                    if (existingColumns.TryGetValue(column.UniqueName, out var existingColumn))
                    {
                        name = existingColumn.Name;
                    }
                    else
                    {
                        var factoryColumn = ProfileManager.SharedManager.FactoryColumns.FirstOrDefault(c => c.Identifier == column.UniqueName);
                        name = factoryColumn?.Name ?? column.Header?.ToString() ?? column.UniqueName;
                    }

                    // Only capture an explicit DisplayName when the header differs from the
                    // default long name.
                    string? displayName = column.Header as string ?? name;
                    // With the header "Ch" and the name "Channel", DisplayName becomes "Ch". A
                    // header equal to the name, or a header that is not a string, gives a null
                    // DisplayName.
                    var profileColumn = new ProfileColumn
                    {
                        Identifier = column.UniqueName,
                        Name = name,
                        DisplayName = displayName == name ? null : displayName,
                        IsVisible = column.IsVisible,
                        IsPinned = column.IsFrozen,
                        DisplayIndex = column.DisplayIndex,
                        Width = column.ActualWidth,
                    };

                    profile.Columns.Add(profileColumn);
                }
            }
            finally
            {
                // In finally, so an exception during the rebuild cannot leave later column edits
                // permanently ignored.
                isLoadingProfileColumns = false;
            }

            foreach (var column in profile.Columns)
            {
                column.PropertyChanged += ProfileColumn_PropertyChanged;
            }
        }

        /// <summary>
        /// Reacts only to changes in IsVisible, IsPinned, DisplayIndex or DisplayName, and only for
        /// columns of the selected profile. For example, clearing IsVisible on a column of the
        /// selected profile hides the grid column and saves all profiles. The same change in
        /// another profile, or a Width or Name change, does nothing.
        /// </summary>
        private void ProfileColumn_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (applyingProfile || isLoadingProfileColumns)
            {
                return;
            }

            if (e.PropertyName != nameof(ProfileColumn.IsVisible) && e.PropertyName != nameof(ProfileColumn.IsPinned) && e.PropertyName != nameof(ProfileColumn.DisplayIndex) && e.PropertyName != nameof(ProfileColumn.DisplayName))
            {
                return;
            }

            var profile = ProfileManager.SharedManager.SelectedProfile;
            if (profile == null)
            {
                return;
            }

            if (!(sender is ProfileColumn profileColumn))
            {
                return;
            }

            if (!profile.Columns.Contains(profileColumn))
            {
                return;
            }

            ApplyProfileColumnsToGrid(profile);
            ProfileManager.SharedManager.Save();
        }

        /// <summary>
        /// A rename rebuilds the profile combo box so it shows the new name.
        /// </summary>
        private void Profile_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ColumnProfile.Name))
            {
                InitializeProfilesComboBox();
            }
        }

        // Field identifier of the multi-link element's MLD MAC address.
        private const string MultiLinkMldMacAddressFieldId = "dot11.ext.multi_link.common_info.mld_mac_address";

        /// <summary>
        /// Assigned once in the constructor.
        /// </summary>
        private readonly Dot11NetFieldHelper Dot11NetFieldHelper;

        #endregion // Grid Column Management
    }
}
