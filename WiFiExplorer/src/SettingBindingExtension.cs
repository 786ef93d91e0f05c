/*
 * A Binding whose source is Properties.Settings.Default in two-way mode, so a XAML property given
 * a setting name reads and writes that setting.
 */
using System.Windows.Data;

namespace WiFiExplorer
{
    public class SettingBindingExtension : Binding
    {
        public SettingBindingExtension()
        {
            Initialize();
        }

        public SettingBindingExtension(string path) : base(path)
        {
            Initialize();
        }

        /// <summary>
        /// Called by both constructors, so either form gets the same source and mode.
        /// </summary>
        private void Initialize()
        {
            this.Source = Properties.Settings.Default;
            this.Mode = BindingMode.TwoWay;
        }
    }
}
