using System.Windows.Controls;

namespace WiFiExplorer.Controls
{
    /// <summary>
    /// The "-" button beside a list's "+" button that removes the selected entries; the page
    /// handles its Click and sets IsEnabled.
    /// </summary>
    public class RemoveActionButton : Button
    {
        public RemoveActionButton()
        {
            Content = "-";
            MinWidth = 24;
        }
    }
}
