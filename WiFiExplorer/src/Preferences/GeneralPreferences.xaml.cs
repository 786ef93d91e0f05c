/*
 * Shows the current theme in a combo box whose item order follows the AppTheme values, and applies
 * a theme when the user picks a different entry.
 */
using System.Windows.Controls;
using WiFiExplorer.Themes;

namespace WiFiExplorer.Preferences
{
    public partial class GeneralPreferences : UserControl
    {
        private bool _isInitialized;

        public GeneralPreferences()
        {
            this.InitializeComponent();
            ThemeComboBox.SelectedIndex = (int)ThemeManager.CurrentTheme;
            // Set only after the first selection, so the SelectionChanged raised by that
            // assignment is ignored.
            _isInitialized = true;
        }

        private void ThemeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!_isInitialized || ThemeComboBox.SelectedIndex < 0)
            {
                return;
            }

            AppTheme selectedTheme = (AppTheme)ThemeComboBox.SelectedIndex;
            if (selectedTheme == ThemeManager.CurrentTheme)
            {
                return;
            }

            ThemeManager.ApplyTheme(selectedTheme, true);
        }
    }
}
