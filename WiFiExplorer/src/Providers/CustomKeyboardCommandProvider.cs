using Telerik.Windows.Controls;

namespace WiFiExplorer.Providers
{
    /// <summary>
    /// The keyboard command provider the program's grids are given in place of the default one.
    /// </summary>
    public class CustomKeyboardCommandProvider : DefaultKeyboardCommandProvider
    {
        public CustomKeyboardCommandProvider(RadGridView gridView) : base(gridView)
        {
        }
    }
}
