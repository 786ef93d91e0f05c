/*
 * Builds a settings window with a navigation list and a content area that shows one page at a
 * time. Each page control is created once in the constructor and stored in a dictionary under a
 * string key, and that key is also the Tag of its navigation item. Selecting an item looks up the
 * key and swaps the matching page into the content area. ShowAt can preselect a page before the
 * window opens, and the window height is refit to each page once layout has run.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using WiFiExplorer.Extensions;

namespace WiFiExplorer.Preferences
{
    public partial class PreferencesWindow : Window
    {
        /// <summary>
        /// Pages stay alive for the life of the window, so edits on one page keep their state when
        /// the user switches away and comes back.
        /// </summary>
        private readonly Dictionary<string, UserControl> pages = new Dictionary<string, UserControl>();

        public PreferencesWindow()
        {
            this.InitializeComponent();

            this.Title = "WiFi Explorer Pro Settings";
            this.Loaded += PreferencesWindow_Loaded;

            pages["GeneralPreferences"] = new GeneralPreferences();
            NavigationList.Items.Add(CreateNavItem("General", "GeneralPreferences"));

            pages["ProfilesPreferences"] = new ProfilesPreferences();
            NavigationList.Items.Add(CreateNavItem("Profiles", "ProfilesPreferences"));

            pages["AnnotationsPreferences"] = new AnnotationsPreferences();
            NavigationList.Items.Add(CreateNavItem("Annotations", "AnnotationsPreferences"));

            pages["FiltersPreferences"] = new FiltersPreferences();
            NavigationList.Items.Add(CreateNavItem("Filters", "FiltersPreferences"));

            pages["SensorsPreferences"] = new SensorsPreferences();
            NavigationList.Items.Add(CreateNavItem("Sensors", "SensorsPreferences"));

            pages["AdvancedPreferences"] = new AdvancedPreferences();
            NavigationList.Items.Add(CreateNavItem("Advanced", "AdvancedPreferences"));

            // The first page is the default one, shown when ShowAt names none.
            NavigationList.SelectedIndex = 0;
        }

        private ListBoxItem CreateNavItem(string title, string key)
        {
            ListBoxItem item = new ListBoxItem();
            item.Content = title;
            item.Tag = key;
            return item;
        }

        private void PreferencesWindow_Loaded(object sender, RoutedEventArgs e)
        {
            WindowExtension.AdjustStartupLocation(this);
        }

        public void ShowAt(string key)
        {
            // Select the nav item whose tag matches the requested key (if any)
            foreach (ListBoxItem item in NavigationList.Items)
            {
                // Every Tag is a string key set by CreateNavItem, so the direct cast holds. A key
                // with no match leaves the current selection unchanged, and the window still
                // opens.
                if ((string)item.Tag == key)
                {
                    NavigationList.SelectedItem = item;
                    break;
                }
            }

            Show();
        }

        private void NavigationList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBoxItem item = NavigationList.SelectedItem as ListBoxItem;
            if (item == null)
            {
                return;
            }

            string key = item.Tag as string;
            if (key == null)
            {
                return;
            }

            UserControl page;
            if (!pages.TryGetValue(key, out page))
            {
                return;
            }

            PreferencesContent.Content = page;

            // Let the window resize itself to the newly-loaded page.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Fitting to the content height and then switching back to Manual sizes the window
                // to the page once, but leaves the user free to resize it afterward.
                this.SizeToContent = SizeToContent.Height;
                this.UpdateLayout();
                this.SizeToContent = SizeToContent.Manual;
            }), System.Windows.Threading.DispatcherPriority.Loaded);
        }
    }
}
