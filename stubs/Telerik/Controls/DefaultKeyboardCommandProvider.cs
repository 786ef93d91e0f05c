// Stand-in for Telerik UI for WPF, written for this project: DefaultKeyboardCommandProvider.

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// The keyboard handling of a grid, set through RadGridView.KeyboardCommandProvider. Here the
    /// grid's DataGrid handles the keys in its own way.
    /// </summary>
    public class DefaultKeyboardCommandProvider
    {
        public DefaultKeyboardCommandProvider(RadGridView grid)
        {
        }
    }
}
