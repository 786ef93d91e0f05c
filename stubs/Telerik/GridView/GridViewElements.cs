// Stand-in for Telerik UI for WPF, written for this project: the elements a grid is built of
// (cells, header cells, rows, the header row and the scroll viewer), on top of the WPF DataGrid's.

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace Telerik.Windows.Controls.GridView
{
    /// <summary>
    /// A cell of a grid: holds the element its column made for the row's item.
    /// </summary>
    public class GridViewCell : ContentControl
    {
        internal GridViewCell(GridViewColumn column)
        {
            this.Column = column;
            this.Focusable = false;
            this.IsTabStop = false;
            this.Background = Brushes.Transparent;
            this.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            this.VerticalContentAlignment = VerticalAlignment.Stretch;
        }

        public GridViewColumn Column { get; }

        /// <summary>
        /// The value before the edit, for a cell made for editing.
        /// </summary>
        internal object? OldData { get; set; }

        /// <summary>
        /// The binding of the column's own editor, written to the item when the edit is
        /// committed.
        /// </summary>
        internal BindingExpressionBase? EditBinding { get; set; }

        /// <summary>
        /// Makes this cell the current one and starts editing it.
        /// </summary>
        public bool BeginEdit()
        {
            DataGrid? grid = this.ParentOfType<DataGrid>();
            if (grid == null || this.DataContext == null)
            {
                return false;
            }

            grid.CurrentCell = new DataGridCellInfo(this.DataContext, this.Column.DataGridColumn);
            return grid.BeginEdit();
        }
    }

    /// <summary>
    /// The content of a column header.
    /// </summary>
    public class GridViewHeaderCell : ContentControl
    {
        public GridViewHeaderCell()
        {
            this.Background = Brushes.Transparent;
            this.VerticalContentAlignment = VerticalAlignment.Center;
        }

        /// <summary>
        /// The column whose header this is.
        /// </summary>
        public GridViewColumn? Column
        {
            get { return (this.ParentOfType<DataGridColumnHeader>()?.Column as GridViewColumnAdapter)?.Owner; }
        }
    }

    /// <summary>
    /// A row of a grid.
    /// </summary>
    public class GridViewRow : DataGridRow
    {
        /// <summary>
        /// True when the row's item is the grid's current item.
        /// </summary>
        public bool IsCurrent
        {
            get { return ItemsControl.ItemsControlFromItemContainer(this) is DataGrid grid && ReferenceEquals(grid.CurrentItem, this.Item); }
            set
            {
                if (ItemsControl.ItemsControlFromItemContainer(this) is DataGrid grid)
                {
                    if (value)
                    {
                        grid.CurrentItem = this.Item;
                    }
                    else if (this.IsCurrent)
                    {
                        grid.CurrentItem = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The row of column headers; the grid raises RowLoaded for it once it is loaded.
    /// </summary>
    public class GridViewHeaderRow : DataGridColumnHeadersPresenter
    {
        private bool reported;

        public GridViewHeaderRow()
        {
            this.Loaded += this.GridViewHeaderRow_Loaded;
        }

        private void GridViewHeaderRow_Loaded(object sender, RoutedEventArgs e)
        {
            RadGridView? grid = this.ParentOfType<RadGridView>();
            if (!this.reported && grid != null)
            {
                this.reported = true;
                grid.RaiseRowLoaded(this);
            }
        }
    }

    /// <summary>
    /// The scroll viewer of a grid's rows.
    /// </summary>
    public class GridViewScrollViewer : ScrollViewer
    {
        /// <summary>
        /// True unless vertical scrolling is turned off.
        /// </summary>
        public bool CanVerticallyScroll
        {
            get { return this.VerticalScrollBarVisibility != ScrollBarVisibility.Disabled; }
        }
    }
}

namespace Telerik.Windows.Controls.TreeListView
{
    using Telerik.Windows.Controls.GridView;

    /// <summary>
    /// A row of a RadTreeListView.
    /// </summary>
    public class TreeListViewRow : GridViewRow
    {
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register(
            nameof(IsExpanded), typeof(bool), typeof(TreeListViewRow), new PropertyMetadata(false));

        /// <summary>
        /// True while the row's children are shown below it.
        /// </summary>
        public bool IsExpanded
        {
            get { return (bool)this.GetValue(IsExpandedProperty); }
            internal set { this.SetValue(IsExpandedProperty, value); }
        }
    }
}
