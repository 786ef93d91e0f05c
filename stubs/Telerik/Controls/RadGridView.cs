// Stand-in for Telerik UI for WPF, written for this project: RadGridView.
// It hosts a plain WPF DataGrid: each GridViewColumn adds a DataGridColumn to it, and the
// DataGrid's own selection, editing, sorting, resizing and reordering raise the Telerik events.

using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.GridView.GridView;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// A grid that shows its ItemsSource in rows, with one cell per column in Columns.
    /// </summary>
    public class RadGridView : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            nameof(ItemsSource), typeof(IEnumerable), typeof(RadGridView),
            new PropertyMetadata(null, (d, e) => ((RadGridView)d).OnItemsSourceChanged((IEnumerable?)e.NewValue)));

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            nameof(SelectedItem), typeof(object), typeof(RadGridView),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        internal static readonly ComponentResourceKey DataGridTemplateKey = new ComponentResourceKey(typeof(RadGridView), "DataGridTemplate");

        internal readonly GridViewDataGrid Grid;

        private GridLinesVisibility gridLinesVisibility;
        private Visibility rowIndicatorVisibility = Visibility.Visible;
        private bool dataLoadedPending;
        private object? insertedItem;

        public RadGridView()
        {
            this.Grid = new GridViewDataGrid(this);
            this.Columns = new GridViewColumnCollection(this);

            this.AddVisualChild(this.Grid);
            this.AddLogicalChild(this.Grid);

            // The grid itself hands the keyboard focus to its DataGrid (OnGotKeyboardFocus), so it
            // is no tab stop of its own.
            this.IsTabStop = false;
            this.GridLinesVisibility = GridLinesVisibility.Both;

            this.Grid.SetBinding(Selector.SelectedItemProperty, new Binding(nameof(this.SelectedItem)) { Source = this, Mode = BindingMode.TwoWay });

            this.Grid.SelectionChanged += this.Grid_SelectionChanged;
            this.Grid.ColumnDisplayIndexChanged += (sender, e) => this.ColumnDisplayIndexChanged?.Invoke(this, new GridViewColumnEventArgs());
            this.Grid.LoadingRow += (sender, e) => this.OnRowLoaded(e.Row);
            this.Grid.BeginningEdit += this.Grid_BeginningEdit;
            this.Grid.PreparingCellForEdit += this.Grid_PreparingCellForEdit;
            this.Grid.RowEditEnding += this.Grid_RowEditEnding;
            ((INotifyCollectionChanged)this.Grid.Items).CollectionChanged += (sender, e) => this.ScheduleDataLoaded();
        }

        #region Events

        public event EventHandler<SelectionChangeEventArgs>? SelectionChanged;

        /// <summary>
        /// Raised once the rows shown have changed: new ItemsSource, items added or removed,
        /// filtering or sorting. Several changes in a row give one DataLoaded.
        /// </summary>
        public event EventHandler? DataLoaded;

        public event EventHandler<FrozenColumnsChangedEventArgs>? FrozenColumnsChanged;

        public event EventHandler<GridViewColumnEventArgs>? ColumnDisplayIndexChanged;

        public event EventHandler<ColumnWidthChangedEventArgs>? ColumnWidthChanged;

        /// <summary>
        /// Raised for each data row (GridViewRow) as it is prepared and once for the header row
        /// (GridViewHeaderRow) when it loads.
        /// </summary>
        public event EventHandler<RowLoadedEventArgs>? RowLoaded;

        public event EventHandler<GridViewPreparingCellForEditEventArgs>? PreparingCellForEdit;

        /// <summary>
        /// Raised after a cell edit has been committed to the item and the cell has left the edit.
        /// </summary>
        public event EventHandler<GridViewCellEditEndedEventArgs>? CellEditEnded;

        public event EventHandler<GridViewAddingNewEventArgs>? AddingNewDataItem;

        /// <summary>
        /// Raised after a row edit has been committed.
        /// </summary>
        public event EventHandler<GridViewRowEditEndedEventArgs>? RowEditEnded;

        public event EventHandler<GridViewBeginningEditRoutedEventArgs>? BeginningEdit;

        #endregion

        #region Properties

        public IEnumerable? ItemsSource
        {
            get { return (IEnumerable?)this.GetValue(ItemsSourceProperty); }
            set { this.SetValue(ItemsSourceProperty, value); }
        }

        public object? SelectedItem
        {
            get { return this.GetValue(SelectedItemProperty); }
            set { this.SetValue(SelectedItemProperty, value); }
        }

        public IList SelectedItems
        {
            get { return this.Grid.SelectedItems; }
        }

        /// <summary>
        /// The rows shown, in their order on screen.
        /// </summary>
        public ItemCollection Items
        {
            get { return this.Grid.Items; }
        }

        public GridViewColumnCollection Columns { get; }

        public int LeftFrozenColumnCount
        {
            get { return this.Grid.FrozenColumnCount; }
            set
            {
                int count = Math.Max(0, value);
                if (count != this.Grid.FrozenColumnCount)
                {
                    this.Grid.FrozenColumnCount = count;
                    this.FrozenColumnsChanged?.Invoke(this, new FrozenColumnsChangedEventArgs());
                }
            }
        }

        public GridLinesVisibility GridLinesVisibility
        {
            get { return this.gridLinesVisibility; }
            set
            {
                this.gridLinesVisibility = value;
                this.Grid.GridLinesVisibility = value switch
                {
                    GridLinesVisibility.Horizontal => DataGridGridLinesVisibility.Horizontal,
                    GridLinesVisibility.Vertical => DataGridGridLinesVisibility.Vertical,
                    GridLinesVisibility.Both => DataGridGridLinesVisibility.All,
                    _ => DataGridGridLinesVisibility.None,
                };
            }
        }

        public double RowHeight
        {
            get { return this.Grid.RowHeight; }
            set { this.Grid.RowHeight = value; }
        }

        /// <summary>
        /// Held for the program's provider; the keys themselves are handled by the DataGrid.
        /// </summary>
        public DefaultKeyboardCommandProvider? KeyboardCommandProvider { get; set; }

        /// <summary>
        /// True while the keyboard focus is anywhere inside the grid.
        /// </summary>
        public new bool IsFocused
        {
            get { return this.IsKeyboardFocusWithin; }
        }

        /// <summary>
        /// The cell that has the grid's current-cell mark, or null when it is not on screen.
        /// </summary>
        public GridViewCell? CurrentCell
        {
            get
            {
                DataGridCellInfo cellInfo = this.Grid.CurrentCell;
                if (cellInfo.Column == null || cellInfo.Item == null)
                {
                    return null;
                }

                return cellInfo.Column.GetCellContent(cellInfo.Item) as GridViewCell;
            }
        }

        public bool AutoGenerateColumns
        {
            get { return this.Grid.AutoGenerateColumns; }
            set { this.Grid.AutoGenerateColumns = value; }
        }

        /// <summary>
        /// This grid has no group panel; the setting is kept as given.
        /// </summary>
        public bool ShowGroupPanel { get; set; } = true;

        /// <summary>
        /// Shows or hides the row headers at the left of the rows.
        /// </summary>
        public Visibility RowIndicatorVisibility
        {
            get { return this.rowIndicatorVisibility; }
            set
            {
                this.rowIndicatorVisibility = value;
                this.Grid.HeadersVisibility = value == Visibility.Visible ? DataGridHeadersVisibility.All : DataGridHeadersVisibility.Column;
            }
        }

        /// <summary>
        /// The user never freezes columns here (only LeftFrozenColumnCount does); the setting is
        /// kept as given.
        /// </summary>
        public bool CanUserFreezeColumns { get; set; } = true;

        public SelectionMode SelectionMode
        {
            get { return this.Grid.SelectionMode == DataGridSelectionMode.Single ? SelectionMode.Single : SelectionMode.Extended; }
            set { this.Grid.SelectionMode = value == SelectionMode.Single ? DataGridSelectionMode.Single : DataGridSelectionMode.Extended; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Moves the column shown at sourceIndex to destinationIndex; the columns between shift
        /// by one.
        /// </summary>
        public void ReorderColumns(int sourceIndex, int destinationIndex)
        {
            DataGridColumn? column = this.Grid.Columns.FirstOrDefault(c => c.DisplayIndex == sourceIndex);
            if (column != null && this.Grid.Columns.Count > 0)
            {
                column.DisplayIndex = Math.Clamp(destinationIndex, 0, this.Grid.Columns.Count - 1);
            }
        }

        /// <summary>
        /// The row that shows item, or null when the item has no row on screen.
        /// </summary>
        public GridViewRow? GetRowForItem(object? item)
        {
            return item == null ? null : this.Grid.ItemContainerGenerator.ContainerFromItem(item) as GridViewRow;
        }

        public void ScrollIntoView(object? item)
        {
            if (item != null)
            {
                this.Grid.ScrollIntoView(item);
            }
        }

        public void ScrollIntoViewAsync(object? item, Action<FrameworkElement> scrollFinishedCallback)
        {
            this.ScrollIntoViewAsync(item, null, scrollFinishedCallback);
        }

        /// <summary>
        /// Scrolls item's row (and the column, when given) into view, and once the layout has
        /// caught up calls back with the row. There is no call back when the item has no row.
        /// </summary>
        public void ScrollIntoViewAsync(object? item, GridViewColumn? column, Action<FrameworkElement> scrollFinishedCallback)
        {
            if (item != null)
            {
                this.Grid.ScrollIntoView(item, column?.DataGridColumn);
            }

            this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, () =>
            {
                GridViewRow? row = this.GetRowForItem(item);
                if (row != null)
                {
                    scrollFinishedCallback(row);
                }
            });
        }

        /// <summary>
        /// Starts editing the current cell.
        /// </summary>
        public bool BeginEdit()
        {
            return this.Grid.BeginEdit();
        }

        /// <summary>
        /// Asks AddingNewDataItem for a new item, adds it to the ItemsSource list and starts
        /// editing it. Cancelling that first edit takes the item out again.
        /// </summary>
        public void BeginInsert()
        {
            var args = new GridViewAddingNewEventArgs();
            this.AddingNewDataItem?.Invoke(this, args);

            if (args.NewObject == null || this.ItemsSource is not IList list)
            {
                return;
            }

            list.Add(args.NewObject);
            this.insertedItem = args.NewObject;
            this.SelectedItem = args.NewObject;
            this.Grid.ScrollIntoView(args.NewObject);
            this.Grid.UpdateLayout();

            DataGridColumn? firstEditable = this.Grid.Columns
                .Where(c => c.Visibility == Visibility.Visible && !c.IsReadOnly)
                .OrderBy(c => c.DisplayIndex)
                .FirstOrDefault();
            if (firstEditable != null)
            {
                this.Grid.CurrentCell = new DataGridCellInfo(args.NewObject, firstEditable);
                this.Grid.Focus();
                this.Grid.BeginEdit();
            }
        }

        /// <summary>
        /// Commits the cell and row being edited.
        /// </summary>
        public bool CommitEdit()
        {
            return this.Grid.CommitEdit(DataGridEditingUnit.Row, true);
        }

        /// <summary>
        /// Cancels the cell and row being edited.
        /// </summary>
        public bool CancelEdit()
        {
            return this.Grid.CancelEdit(DataGridEditingUnit.Row);
        }

        #endregion

        #region Internals

        internal virtual void OnItemsSourceChanged(IEnumerable? newValue)
        {
            this.Grid.ItemsSource = newValue;
        }

        internal virtual void OnRowLoaded(DataGridRow row)
        {
            this.RaiseRowLoaded(row);
        }

        internal void RaiseRowLoaded(FrameworkElement row)
        {
            this.RowLoaded?.Invoke(this, new RowLoadedEventArgs(row));
        }

        internal void RaiseColumnWidthChanged()
        {
            this.ColumnWidthChanged?.Invoke(this, new ColumnWidthChangedEventArgs());
        }

        /// <summary>
        /// Raises CellEditEnded once the DataGrid has left the edit.
        /// </summary>
        internal void RaiseCellEditEnded(GridViewCell cell, object? newData)
        {
            var args = new GridViewCellEditEndedEventArgs(cell, newData, cell.OldData);
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, () => this.CellEditEnded?.Invoke(this, args));
        }

        private void ScheduleDataLoaded()
        {
            if (!this.dataLoadedPending)
            {
                this.dataLoadedPending = true;
                this.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, () =>
                {
                    this.dataLoadedPending = false;
                    this.DataLoaded?.Invoke(this, EventArgs.Empty);
                });
            }
        }

        private void Grid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selector.SelectionChanged bubbles: combo boxes inside cells raise it too.
            if (e.OriginalSource == this.Grid)
            {
                this.SelectionChanged?.Invoke(this, new SelectionChangeEventArgs());
            }
        }

        private void Grid_BeginningEdit(object? sender, DataGridBeginningEditEventArgs e)
        {
            var args = new GridViewBeginningEditRoutedEventArgs(e.Row as GridViewRow, e.Column.GetCellContent(e.Row) as GridViewCell);
            this.BeginningEdit?.Invoke(this, args);
            e.Cancel = args.Cancel;
        }

        private void Grid_PreparingCellForEdit(object? sender, DataGridPreparingCellForEditEventArgs e)
        {
            if (e.EditingElement is GridViewCell cell && cell.Content is FrameworkElement editor)
            {
                this.PreparingCellForEdit?.Invoke(this, new GridViewPreparingCellForEditEventArgs(editor));
            }
        }

        private void Grid_RowEditEnding(object? sender, DataGridRowEditEndingEventArgs e)
        {
            object item = e.Row.Item;
            bool inserted = this.insertedItem != null && ReferenceEquals(item, this.insertedItem);
            if (inserted)
            {
                this.insertedItem = null;
            }

            // RowEditEnding comes before the DataGrid ends the edit; the list and the event wait
            // until it has.
            if (e.EditAction == DataGridEditAction.Commit)
            {
                var args = new GridViewRowEditEndedEventArgs(inserted ? GridViewEditOperationType.Insert : GridViewEditOperationType.Edit, item);
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, () => this.RowEditEnded?.Invoke(this, args));
            }
            else if (inserted && this.ItemsSource is IList list)
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, () => list.Remove(item));
            }
        }

        #endregion

        #region Layout

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return this.Grid;
        }

        protected override IEnumerator LogicalChildren
        {
            get { return new object[] { this.Grid }.GetEnumerator(); }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            this.Grid.Measure(constraint);
            return this.Grid.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            this.Grid.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);

            // Focus() on the grid lands in the current cell, or in the DataGrid, which handles
            // the keys.
            if (e.NewFocus == this)
            {
                DataGridCellInfo cellInfo = this.Grid.CurrentCell;
                DataGridCell? cell = cellInfo.IsValid ? cellInfo.Column.GetCellContent(cellInfo.Item)?.ParentOfType<DataGridCell>() : null;
                if (cell == null || !cell.Focus())
                {
                    this.Grid.Focus();
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// The DataGrid inside a RadGridView: its rows are GridViewRows (TreeListViewRows in a
    /// RadTreeListView) and its template holds a GridViewScrollViewer and a GridViewHeaderRow.
    /// </summary>
    internal sealed class GridViewDataGrid : DataGrid
    {
        internal GridViewDataGrid(RadGridView owner)
        {
            this.Owner = owner;
            this.SetResourceReference(TemplateProperty, RadGridView.DataGridTemplateKey);

            this.CanUserAddRows = false;
            this.CanUserDeleteRows = false;
            this.CanUserResizeRows = false;
            this.SelectionMode = DataGridSelectionMode.Single;

            // A cell's element is built once for its row's item (a tree cell's indent and
            // expander too), so rows are not recycled for other items.
            VirtualizingPanel.SetVirtualizationMode(this, VirtualizationMode.Standard);

            // The header cells fill their headers, so a right click anywhere on a header finds
            // its GridViewHeaderCell.
            var headerStyle = new Style(typeof(DataGridColumnHeader));
            headerStyle.Setters.Add(new Setter(HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
            headerStyle.Setters.Add(new Setter(VerticalContentAlignmentProperty, VerticalAlignment.Stretch));
            this.ColumnHeaderStyle = headerStyle;
        }

        internal RadGridView Owner { get; }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return this.Owner is RadTreeListView ? new TreeListView.TreeListViewRow() : new GridViewRow();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is GridViewRow;
        }

        /// <summary>
        /// The DataGrid's own copy (of cells that have no clipboard content) is never offered:
        /// ApplicationCommands.Copy goes on to the bindings above the grid, such as the window's.
        /// </summary>
        protected override void OnCanExecuteCopy(CanExecuteRoutedEventArgs args)
        {
        }
    }
}
