// Stand-in for Telerik UI for WPF, written for this project: RadTreeListView.
// The tree is shown flattened in the grid's DataGrid: each root of ItemsSource, and under each
// expanded item its children (taken through the child table's ItemsSource binding), filtered by
// FilterDescriptors and sorted by SortDescriptors.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.TreeListView;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// A grid whose rows are the nodes of a tree, each shown under its parent while the parent is
    /// expanded.
    /// </summary>
    public class RadTreeListView : RadGridView
    {
        internal static readonly ComponentResourceKey ExpanderStyleKey = new ComponentResourceKey(typeof(RadGridView), "ExpanderStyle");

        private const double IndentPerLevel = 16;

        /// <summary>
        /// The rows on screen, in order.
        /// </summary>
        private readonly ObservableCollection<object> rows = new ObservableCollection<object>();

        /// <summary>
        /// The depth of each row on screen (0 for a root).
        /// </summary>
        private readonly Dictionary<object, int> levels = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);

        private readonly HashSet<object> expandedItems = new HashSet<object>(ReferenceEqualityComparer.Instance);

        private INotifyCollectionChanged? observedItemsSource;
        private int hierarchyColumnIndex;

        public RadTreeListView()
        {
            this.ChildTableDefinitions = new ObservableCollection<TreeListViewTableDefinition>();
            this.ChildTableDefinitions.CollectionChanged += (sender, e) => this.Rebuild();
            this.FilterDescriptors = new FilterDescriptorCollection();
            this.FilterDescriptors.Changed += (sender, e) => this.Rebuild();
            this.SortDescriptors = new SortDescriptorCollection();
            this.SortDescriptors.Changed += this.SortDescriptors_Changed;

            this.Grid.ItemsSource = this.rows;
            this.Grid.Sorting += this.Grid_Sorting;
        }

        /// <summary>
        /// Raised when a header click is about to sort by its column.
        /// </summary>
        public event EventHandler<GridViewSortingEventArgs>? Sorting;

        /// <summary>
        /// Raised when an item on screen is expanded or collapsed.
        /// </summary>
        public event EventHandler<RowEventArgs>? RowIsExpandedChanged;

        /// <summary>
        /// The child table: its ItemsSource binding gives the children of an item.
        /// </summary>
        public ObservableCollection<TreeListViewTableDefinition> ChildTableDefinitions { get; }

        public FilterDescriptorCollection FilterDescriptors { get; }

        public SortDescriptorCollection SortDescriptors { get; }

        public bool? IsSynchronizedWithCurrentItem
        {
            get { return this.Grid.IsSynchronizedWithCurrentItem; }
            set { this.Grid.IsSynchronizedWithCurrentItem = value; }
        }

        public bool CanUserReorderColumns
        {
            get { return this.Grid.CanUserReorderColumns; }
            set { this.Grid.CanUserReorderColumns = value; }
        }

        /// <summary>
        /// Which visible column (counted in display order) shows the indent and the expander.
        /// </summary>
        public int HierarchyColumnIndex
        {
            get { return this.hierarchyColumnIndex; }
            set
            {
                if (value != this.hierarchyColumnIndex)
                {
                    this.hierarchyColumnIndex = value;
                    this.Rebuild();
                }
            }
        }

        public void ExpandHierarchyItem(object item)
        {
            if (!this.expandedItems.Add(item))
            {
                return;
            }

            int index = this.IndexOfRow(item);
            if (index >= 0)
            {
                int level = this.levels[item];
                index++;
                foreach (object child in this.Arrange(this.ChildrenOf(item)))
                {
                    index = this.InsertRows(child, level + 1, index);
                }
            }

            this.OnIsExpandedChanged(item, true);
        }

        public void CollapseHierarchyItem(object item)
        {
            if (!this.expandedItems.Remove(item))
            {
                return;
            }

            int index = this.IndexOfRow(item);
            if (index >= 0)
            {
                int level = this.levels[item];
                while (index + 1 < this.rows.Count && this.levels[this.rows[index + 1]] > level)
                {
                    this.levels.Remove(this.rows[index + 1]);
                    this.rows.RemoveAt(index + 1);
                }
            }

            this.OnIsExpandedChanged(item, false);
        }

        /// <summary>
        /// Scrolls the row at index of Items into view, then calls back with it.
        /// </summary>
        public void ScrollIndexIntoViewAsync(int index, Action<FrameworkElement>? scrollFinishedCallback)
        {
            if (index >= 0 && index < this.Items.Count)
            {
                this.ScrollIntoViewAsync(this.Items[index], scrollFinishedCallback ?? (row => { }));
            }
        }

        internal override void OnItemsSourceChanged(IEnumerable? newValue)
        {
            if (this.observedItemsSource != null)
            {
                this.observedItemsSource.CollectionChanged -= this.ItemsSource_CollectionChanged;
            }

            this.observedItemsSource = newValue as INotifyCollectionChanged;
            if (this.observedItemsSource != null)
            {
                this.observedItemsSource.CollectionChanged += this.ItemsSource_CollectionChanged;
            }

            this.expandedItems.Clear();
            this.Rebuild();
        }

        internal override void OnRowLoaded(DataGridRow row)
        {
            if (row is TreeListViewRow treeListViewRow)
            {
                treeListViewRow.IsExpanded = this.expandedItems.Contains(row.Item);
            }

            base.OnRowLoaded(row);
        }

        /// <summary>
        /// In the hierarchy column, puts the cell's element behind its indent and an expander.
        /// </summary>
        internal FrameworkElement DecorateHierarchyCell(GridViewColumn column, FrameworkElement content, object dataItem)
        {
            GridViewColumn? hierarchyColumn = this.Columns
                .Where(c => c.IsVisible)
                .OrderBy(c => c.DisplayIndex)
                .ElementAtOrDefault(this.hierarchyColumnIndex);
            if (hierarchyColumn != column)
            {
                return content;
            }

            var expander = new ToggleButton
            {
                Visibility = this.ChildrenOf(dataItem).Cast<object>().Any() ? Visibility.Visible : Visibility.Hidden,
                VerticalAlignment = VerticalAlignment.Center,
            };
            expander.SetResourceReference(StyleProperty, ExpanderStyleKey);
            expander.SetBinding(ToggleButton.IsCheckedProperty, new Binding
            {
                Path = new PropertyPath(TreeListViewRow.IsExpandedProperty),
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(TreeListViewRow), 1),
                Mode = BindingMode.OneWay,
            });
            expander.Click += (sender, e) =>
            {
                if (this.expandedItems.Contains(dataItem))
                {
                    this.CollapseHierarchyItem(dataItem);
                }
                else
                {
                    this.ExpandHierarchyItem(dataItem);
                }
            };

            this.levels.TryGetValue(dataItem, out int level);
            var panel = new DockPanel { Margin = new Thickness(level * IndentPerLevel, 0, 0, 0) };
            DockPanel.SetDock(expander, Dock.Left);
            panel.Children.Add(expander);
            panel.Children.Add(content);
            return panel;
        }

        /// <summary>
        /// Shows the rows again from the roots, keeping the selection when its item stays.
        /// </summary>
        private void Rebuild()
        {
            object? selectedItem = this.SelectedItem;

            this.rows.Clear();
            this.levels.Clear();
            if (this.ItemsSource != null)
            {
                int index = 0;
                foreach (object item in this.Arrange(this.ItemsSource))
                {
                    index = this.InsertRows(item, 0, index);
                }
            }

            if (selectedItem != null && this.levels.ContainsKey(selectedItem))
            {
                this.SelectedItem = selectedItem;
            }
        }

        /// <summary>
        /// Inserts item at index, and below it its shown descendants; returns the index after
        /// them.
        /// </summary>
        private int InsertRows(object item, int level, int index)
        {
            this.rows.Insert(index++, item);
            this.levels[item] = level;
            if (this.expandedItems.Contains(item))
            {
                foreach (object child in this.Arrange(this.ChildrenOf(item)))
                {
                    index = this.InsertRows(child, level + 1, index);
                }
            }

            return index;
        }

        private IEnumerable ChildrenOf(object item)
        {
            Binding? binding = this.ChildTableDefinitions.FirstOrDefault()?.ItemsSource;
            return binding == null ? Array.Empty<object>() : BindingHelper.Evaluate(binding, item) as IEnumerable ?? Array.Empty<object>();
        }

        /// <summary>
        /// The items that pass the filters, in the order the sort descriptors give.
        /// </summary>
        private IEnumerable<object> Arrange(IEnumerable items)
        {
            IEnumerable<object> passing = items.Cast<object>().Where(this.PassesFilters);
            IOrderedEnumerable<object>? ordered = null;
            foreach (ColumnSortDescriptor descriptor in this.SortDescriptors)
            {
                if (descriptor.Column is not GridViewBoundColumnBase column)
                {
                    continue;
                }

                Func<object, object?> key = column.GetValueForItem;
                bool ascending = descriptor.SortDirection == ListSortDirection.Ascending;
                if (ordered == null)
                {
                    ordered = ascending ? passing.OrderBy(key, Comparer<object?>.Default) : passing.OrderByDescending(key, Comparer<object?>.Default);
                }
                else
                {
                    ordered = ascending ? ordered.ThenBy(key, Comparer<object?>.Default) : ordered.ThenByDescending(key, Comparer<object?>.Default);
                }
            }

            return ordered ?? passing;
        }

        /// <summary>
        /// An item passes when it matches every filter, or when one of its children passes (so
        /// the way down to a match stays on screen).
        /// </summary>
        private bool PassesFilters(object item)
        {
            return this.FilterDescriptors.Count == 0 ||
                this.FilterDescriptors.All(d => d.Matches(item)) ||
                this.ChildrenOf(item).Cast<object>().Any(this.PassesFilters);
        }

        private int IndexOfRow(object item)
        {
            if (!this.levels.ContainsKey(item))
            {
                return -1;
            }

            for (int i = 0; i < this.rows.Count; i++)
            {
                if (ReferenceEquals(this.rows[i], item))
                {
                    return i;
                }
            }

            return -1;
        }

        private void OnIsExpandedChanged(object item, bool isExpanded)
        {
            if (this.GetRowForItem(item) is TreeListViewRow row)
            {
                row.IsExpanded = isExpanded;
                this.RowIsExpandedChanged?.Invoke(this, new RowEventArgs(row));
            }
        }

        private void ItemsSource_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                this.expandedItems.Clear();
            }

            this.Rebuild();
        }

        /// <summary>
        /// A header click moves its column through ascending, descending and unsorted, as
        /// Sorting's handlers allow.
        /// </summary>
        private void Grid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            e.Handled = true;
            if (e.Column is not GridViewColumnAdapter adapter)
            {
                return;
            }

            GridViewColumn column = adapter.Owner;
            ColumnSortDescriptor? current = this.SortDescriptors.FirstOrDefault(d => d.Column == column);
            SortingState state = current == null ? SortingState.None : current.SortDirection == ListSortDirection.Ascending ? SortingState.Ascending : SortingState.Descending;
            var args = new GridViewSortingEventArgs(state switch
            {
                SortingState.None => SortingState.Ascending,
                SortingState.Ascending => SortingState.Descending,
                _ => SortingState.None,
            });
            this.Sorting?.Invoke(this, args);

            this.SortDescriptors.SuspendNotifications();
            this.SortDescriptors.Clear();
            if (args.NewSortingState != SortingState.None)
            {
                this.SortDescriptors.Add(new ColumnSortDescriptor
                {
                    Column = column,
                    SortDirection = args.NewSortingState == SortingState.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending,
                });
            }

            this.SortDescriptors.ResumeNotifications();
        }

        private void SortDescriptors_Changed(object? sender, EventArgs e)
        {
            // The header arrows follow the descriptors.
            foreach (GridViewColumn column in this.Columns)
            {
                ColumnSortDescriptor? descriptor = this.SortDescriptors.FirstOrDefault(d => d.Column == column);
                column.DataGridColumn.SortDirection = descriptor?.SortDirection;
            }

            this.Rebuild();
        }
    }

    /// <summary>
    /// The child table of a RadTreeListView.
    /// </summary>
    public class TreeListViewTableDefinition
    {
        /// <summary>
        /// Gives the children of an item, e.g. {Binding Subfields}.
        /// </summary>
        public Binding? ItemsSource { get; set; }
    }
}
