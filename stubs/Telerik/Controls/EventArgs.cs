// Stand-in for Telerik UI for WPF, written for this project: the event data of the controls in
// Telerik.Windows.Controls, and SortingState.

using System;
using System.Windows;
using Telerik.Windows.Controls.GridView;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// Event data whose OriginalSource is the element the event started at.
    /// </summary>
    public class RadRoutedEventArgs : RoutedEventArgs
    {
        public RadRoutedEventArgs()
        {
        }

        public RadRoutedEventArgs(RoutedEvent? routedEvent, object? source)
            : base(routedEvent, source)
        {
        }
    }

    /// <summary>
    /// Data of RadGridView.SelectionChanged.
    /// </summary>
    public class SelectionChangeEventArgs : RadRoutedEventArgs
    {
    }

    /// <summary>
    /// Data of RadGridView.ColumnWidthChanged.
    /// </summary>
    public class ColumnWidthChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Data of RadGridView.ColumnDisplayIndexChanged.
    /// </summary>
    public class GridViewColumnEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Data of RadGridView.BeginningEdit: the row and cell about to be edited. Setting Cancel
    /// keeps the cell from being edited.
    /// </summary>
    public class GridViewBeginningEditRoutedEventArgs : RadRoutedEventArgs
    {
        internal GridViewBeginningEditRoutedEventArgs(GridViewRow? row, GridViewCell? cell)
        {
            this.Row = row;
            this.Cell = cell;
        }

        public GridViewRow? Row { get; }

        public GridViewCell? Cell { get; }

        public bool Cancel { get; set; }
    }

    public enum SortingState
    {
        None,
        Ascending,
        Descending,
    }
}
