// Stand-in for Telerik UI for WPF, written for this project: the event data and small types of
// Telerik.Windows.Controls.GridView.

using System;
using System.ComponentModel;
using System.Windows;

namespace Telerik.Windows.Controls.GridView
{
    public enum GridLinesVisibility
    {
        None,
        Horizontal,
        Vertical,
        Both,
    }

    public enum GridViewEditOperationType
    {
        Insert,
        Edit,
    }

    /// <summary>
    /// Data of RadGridView.RowLoaded: a GridViewRow, or the GridViewHeaderRow.
    /// </summary>
    public class RowLoadedEventArgs : EventArgs
    {
        internal RowLoadedEventArgs(FrameworkElement row)
        {
            this.Row = row;
        }

        public FrameworkElement Row { get; }
    }

    /// <summary>
    /// Data of RadTreeListView.RowIsExpandedChanged.
    /// </summary>
    public class RowEventArgs : EventArgs
    {
        internal RowEventArgs(GridViewRow row)
        {
            this.Row = row;
        }

        public GridViewRow Row { get; }
    }

    /// <summary>
    /// Data of RadGridView.CellEditEnded: the cell, and the value before and after the edit.
    /// </summary>
    public class GridViewCellEditEndedEventArgs : EventArgs
    {
        internal GridViewCellEditEndedEventArgs(GridViewCell cell, object? newData, object? oldData)
        {
            this.Cell = cell;
            this.NewData = newData;
            this.OldData = oldData;
        }

        public GridViewCell Cell { get; }

        public object? NewData { get; }

        public object? OldData { get; }
    }

    /// <summary>
    /// Data of RadGridView.PreparingCellForEdit: the editor about to be shown.
    /// </summary>
    public class GridViewPreparingCellForEditEventArgs : EventArgs
    {
        internal GridViewPreparingCellForEditEventArgs(FrameworkElement editingElement)
        {
            this.EditingElement = editingElement;
        }

        public FrameworkElement EditingElement { get; }
    }

    /// <summary>
    /// Data of RadGridView.AddingNewDataItem: the handler gives the item to insert.
    /// </summary>
    public class GridViewAddingNewEventArgs : EventArgs
    {
        public object? NewObject { get; set; }
    }

    /// <summary>
    /// Data of RadGridView.RowEditEnded.
    /// </summary>
    public class GridViewRowEditEndedEventArgs : EventArgs
    {
        internal GridViewRowEditEndedEventArgs(GridViewEditOperationType editOperationType, object editedItem)
        {
            this.EditOperationType = editOperationType;
            this.EditedItem = editedItem;
        }

        public GridViewEditOperationType EditOperationType { get; }

        public object EditedItem { get; }
    }

    /// <summary>
    /// Data of RadTreeListView.Sorting: the state a header click is about to give its column. A
    /// handler may change it.
    /// </summary>
    public class GridViewSortingEventArgs : EventArgs
    {
        internal GridViewSortingEventArgs(SortingState newSortingState)
        {
            this.NewSortingState = newSortingState;
        }

        public SortingState NewSortingState { get; set; }
    }

    /// <summary>
    /// Sorts the rows by the values of a column.
    /// </summary>
    public class ColumnSortDescriptor
    {
        public GridViewColumn? Column { get; set; }

        public ListSortDirection SortDirection { get; set; }
    }
}

namespace Telerik.Windows.Controls.GridView.GridView
{
    /// <summary>
    /// Data of RadGridView.FrozenColumnsChanged.
    /// </summary>
    public class FrozenColumnsChangedEventArgs : EventArgs
    {
    }
}
