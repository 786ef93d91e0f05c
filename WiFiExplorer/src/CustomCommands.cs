/*
 * Declares the View menu's routed commands as shared static instances. Each has its menu text and
 * a name equal to its field name, and the window binds its handlers to them. Only the two
 * text-size commands carry key gestures.
 */
using System.Windows.Input;

namespace WiFiExplorer
{
    /// <summary>
    /// The main window's View menu commands, bound to its handlers in MainWindow.xaml.
    /// </summary>
    public static class CustomCommands
    {
        public static readonly RoutedUICommand ViewShowNetworkLabels = new RoutedUICommand("Show Network Labels", nameof(ViewShowNetworkLabels), typeof(CustomCommands));

        public static readonly RoutedUICommand ViewSizeAllColumnsToFit = new RoutedUICommand("Size All Columns to Fit", nameof(ViewSizeAllColumnsToFit), typeof(CustomCommands));

        public static readonly RoutedUICommand ViewShowColumnSeparatorLines = new RoutedUICommand("Show Column Separator Lines", nameof(ViewShowColumnSeparatorLines), typeof(CustomCommands));

        public static readonly RoutedUICommand ViewShowRowSeparatorLines = new RoutedUICommand("Show Row Separator Lines", nameof(ViewShowRowSeparatorLines), typeof(CustomCommands));

        /// <summary>
        /// Key.OemPlus is the main keyboard's plus key, not the numeric pad's Add, so Ctrl with the
        /// pad key does not fire this command. "Ctrl++" is only the text shown beside the menu
        /// item.
        /// </summary>
        public static readonly RoutedUICommand ViewMakeTextBigger = new RoutedUICommand("Make Text Bigger", nameof(ViewMakeTextBigger), typeof(CustomCommands), new InputGestureCollection { new KeyGesture(Key.OemPlus, ModifierKeys.Control, "Ctrl++") });

        /// <summary>
        /// Likewise OemMinus is the main keyboard's minus key, not the numeric pad's Subtract.
        /// </summary>
        public static readonly RoutedUICommand ViewMakeTextSmaller = new RoutedUICommand("Make Text Smaller", nameof(ViewMakeTextSmaller), typeof(CustomCommands), new InputGestureCollection { new KeyGesture(Key.OemMinus, ModifierKeys.Control, "Ctrl+-") });
    }
}
