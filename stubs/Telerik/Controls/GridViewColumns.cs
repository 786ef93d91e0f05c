// Stand-in for Telerik UI for WPF, written for this project: the grid columns, their collection
// and GridViewLength. Each column owns a DataGridColumn that the grid's DataGrid shows; its cells
// are GridViewCells holding what CreateCellElement / CreateCellEditElement return.

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Telerik.Windows.Controls.GridView;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// A column of a RadGridView or RadTreeListView.
    /// </summary>
    public abstract class GridViewColumn
    {
        private static readonly DataTemplate HeaderCellTemplate = CreateHeaderCellTemplate();

        private string? uniqueName;

        internal GridViewColumn()
        {
            this.DataGridColumn = new GridViewColumnAdapter(this);
            this.DataGridColumn.Width = DataGridLength.Auto;
            this.DataGridColumn.HeaderTemplate = HeaderCellTemplate;
        }

        /// <summary>
        /// The name the code finds the column by. Unless set, the DataMemberBinding's path.
        /// </summary>
        public string UniqueName
        {
            get { return this.uniqueName ?? this.DefaultUniqueName ?? string.Empty; }
            set { this.uniqueName = value; }
        }

        public object? Header
        {
            get { return this.DataGridColumn.Header; }
            set { this.DataGridColumn.Header = value; }
        }

        public bool IsVisible
        {
            get { return this.DataGridColumn.Visibility == Visibility.Visible; }
            set { this.DataGridColumn.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// True when the column is within the grid's LeftFrozenColumnCount.
        /// </summary>
        public bool IsFrozen
        {
            get { return this.DataGridColumn.IsFrozen; }
        }

        /// <summary>
        /// The position on screen; -1 until the column is in a grid, unless set before.
        /// </summary>
        public int DisplayIndex
        {
            get { return this.DataGridColumn.DisplayIndex; }
            set { this.DataGridColumn.DisplayIndex = value; }
        }

        public GridViewLength Width
        {
            get { return GridViewLength.FromDataGridLength(this.DataGridColumn.Width); }
            set { this.DataGridColumn.Width = value.ToDataGridLength(); }
        }

        public double ActualWidth
        {
            get { return this.DataGridColumn.ActualWidth; }
        }

        public double MinWidth
        {
            get { return this.DataGridColumn.MinWidth; }
            set { this.DataGridColumn.MinWidth = value; }
        }

        internal GridViewColumnAdapter DataGridColumn { get; }

        /// <summary>
        /// The grid the column is in, or null.
        /// </summary>
        internal RadGridView? Grid { get; set; }

        internal virtual string? DefaultUniqueName
        {
            get { return null; }
        }

        internal abstract FrameworkElement BuildCellElement(GridViewCell cell, object dataItem, bool isEditing);

        /// <summary>
        /// Headers show their content in a GridViewHeaderCell.
        /// </summary>
        private static DataTemplate CreateHeaderCellTemplate()
        {
            var factory = new FrameworkElementFactory(typeof(GridViewHeaderCell));
            factory.SetBinding(ContentControl.ContentProperty, new Binding());
            var template = new DataTemplate { VisualTree = factory };
            template.Seal();
            return template;
        }
    }

    /// <summary>
    /// A column that shows and edits the value DataMemberBinding takes from each row's item.
    /// </summary>
    public abstract class GridViewBoundColumnBase : GridViewColumn
    {
        private Binding dataMemberBinding = null!;

        protected GridViewBoundColumnBase()
        {
        }

        public Binding DataMemberBinding
        {
            get { return this.dataMemberBinding; }
            set
            {
                this.dataMemberBinding = value;
                string? path = value?.Path?.Path;
                this.DataGridColumn.SortMemberPath = path;
                this.DataGridColumn.CanUserSort = !string.IsNullOrEmpty(path);
            }
        }

        internal override string? DefaultUniqueName
        {
            get { return this.dataMemberBinding?.Path?.Path; }
        }

        /// <summary>
        /// The value DataMemberBinding (with its converter) gives for item.
        /// </summary>
        public object? GetValueForItem(object? item)
        {
            return this.dataMemberBinding == null || item == null ? null : BindingHelper.Evaluate(this.dataMemberBinding, item);
        }

        /// <summary>
        /// The element a cell shows: the value as text.
        /// </summary>
        public virtual FrameworkElement CreateCellElement(GridViewCell cell, object dataItem)
        {
            var textBlock = new TextBlock { Margin = new Thickness(5, 0, 5, 0), VerticalAlignment = VerticalAlignment.Center };
            if (this.dataMemberBinding != null)
            {
                textBlock.SetBinding(TextBlock.TextProperty, BindingHelper.Copy(this.dataMemberBinding, BindingMode.OneWay, UpdateSourceTrigger.Default));
            }

            return textBlock;
        }

        /// <summary>
        /// The element a cell shows while edited: a text box whose text goes to the item when the
        /// edit is committed.
        /// </summary>
        public virtual FrameworkElement CreateCellEditElement(GridViewCell cell, object dataItem)
        {
            var textBox = new TextBox();
            if (this.dataMemberBinding != null)
            {
                cell.EditBinding = textBox.SetBinding(TextBox.TextProperty, BindingHelper.Copy(this.dataMemberBinding, BindingMode.TwoWay, UpdateSourceTrigger.Explicit));
            }

            return textBox;
        }

        internal override FrameworkElement BuildCellElement(GridViewCell cell, object dataItem, bool isEditing)
        {
            return isEditing ? this.CreateCellEditElement(cell, dataItem) : this.CreateCellElement(cell, dataItem);
        }
    }

    /// <summary>
    /// A text column; CellTemplate, when set, replaces its text, and CellEditTemplate its text box
    /// while editing.
    /// </summary>
    public class GridViewDataColumn : GridViewBoundColumnBase
    {
        public TextTrimming TextTrimming { get; set; }

        public DataTemplate? CellTemplate { get; set; }

        public bool IsReadOnly
        {
            get { return this.DataGridColumn.IsReadOnly; }
            set { this.DataGridColumn.IsReadOnly = value; }
        }

        public DataTemplate? CellEditTemplate { get; set; }

        public override FrameworkElement CreateCellElement(GridViewCell cell, object dataItem)
        {
            if (this.CellTemplate != null)
            {
                return new ContentPresenter { Content = dataItem, ContentTemplate = this.CellTemplate };
            }

            FrameworkElement element = base.CreateCellElement(cell, dataItem);
            if (element is TextBlock textBlock)
            {
                textBlock.TextTrimming = this.TextTrimming;
            }

            return element;
        }

        public override FrameworkElement CreateCellEditElement(GridViewCell cell, object dataItem)
        {
            if (this.CellEditTemplate != null)
            {
                return new ContentPresenter { Content = dataItem, ContentTemplate = this.CellEditTemplate };
            }

            return base.CreateCellEditElement(cell, dataItem);
        }
    }

    /// <summary>
    /// A column of check boxes bound to a bool.
    /// </summary>
    public class GridViewCheckBoxColumn : GridViewBoundColumnBase
    {
        public override FrameworkElement CreateCellElement(GridViewCell cell, object dataItem)
        {
            // Only shows the value: a click on the cell starts an edit instead of ticking it.
            var checkBox = new CheckBox
            {
                IsHitTestVisible = false,
                Focusable = false,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            };
            if (this.DataMemberBinding != null)
            {
                checkBox.SetBinding(CheckBox.IsCheckedProperty, BindingHelper.Copy(this.DataMemberBinding, BindingMode.OneWay, UpdateSourceTrigger.Default));
            }

            return checkBox;
        }

        public override FrameworkElement CreateCellEditElement(GridViewCell cell, object dataItem)
        {
            var checkBox = new CheckBox { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            if (this.DataMemberBinding != null)
            {
                cell.EditBinding = checkBox.SetBinding(CheckBox.IsCheckedProperty, BindingHelper.Copy(this.DataMemberBinding, BindingMode.TwoWay, UpdateSourceTrigger.Explicit));
            }

            return checkBox;
        }
    }

    /// <summary>
    /// The columns of a grid, kept in step with its DataGrid's columns.
    /// </summary>
    public class GridViewColumnCollection : Collection<GridViewColumn>
    {
        private readonly RadGridView owner;

        internal GridViewColumnCollection(RadGridView owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// The column with this UniqueName, or null.
        /// </summary>
        public GridViewColumn? this[string uniqueName]
        {
            get { return this.FirstOrDefault(c => c.UniqueName == uniqueName); }
        }

        protected override void InsertItem(int index, GridViewColumn item)
        {
            base.InsertItem(index, item);
            item.Grid = this.owner;

            // A position past the end (such as one stored in a profile) puts the column last.
            if (item.DataGridColumn.DisplayIndex > this.owner.Grid.Columns.Count)
            {
                item.DataGridColumn.ClearValue(DataGridColumn.DisplayIndexProperty);
            }

            this.owner.Grid.Columns.Insert(index, item.DataGridColumn);

            // The DataGrid numbers its columns (DisplayIndex, and IsFrozen from it) at its first
            // measure, or once it is asked for a column by position: asking here numbers them in
            // their order in Columns as soon as they are added.
            this.owner.Grid.ColumnFromDisplayIndex(0);
        }

        protected override void RemoveItem(int index)
        {
            GridViewColumn item = this[index];
            base.RemoveItem(index);
            this.owner.Grid.Columns.Remove(item.DataGridColumn);
            item.Grid = null;
        }

        protected override void SetItem(int index, GridViewColumn item)
        {
            this.RemoveItem(index);
            this.InsertItem(index, item);
        }

        protected override void ClearItems()
        {
            foreach (GridViewColumn item in this)
            {
                item.Grid = null;
            }

            base.ClearItems();
            this.owner.Grid.Columns.Clear();
        }
    }

    /// <summary>
    /// The width of a column: Auto (fits the content), a number of pixels, or a share ("*",
    /// "2*") of the room left.
    /// </summary>
    [TypeConverter(typeof(GridViewLengthConverter))]
    public readonly struct GridViewLength
    {
        private readonly double value;
        private readonly DataGridLengthUnitType unitType;

        private GridViewLength(double value, DataGridLengthUnitType unitType)
        {
            this.value = value;
            this.unitType = unitType;
        }

        public static GridViewLength Auto
        {
            get { return new GridViewLength(1, DataGridLengthUnitType.Auto); }
        }

        public static implicit operator GridViewLength(double value)
        {
            return new GridViewLength(value, DataGridLengthUnitType.Pixel);
        }

        public override string ToString()
        {
            return this.unitType switch
            {
                DataGridLengthUnitType.Pixel => this.value.ToString(CultureInfo.InvariantCulture),
                DataGridLengthUnitType.Star => this.value == 1 ? "*" : this.value.ToString(CultureInfo.InvariantCulture) + "*",
                _ => "Auto",
            };
        }

        internal static GridViewLength Parse(string text)
        {
            text = text.Trim();
            if (string.Equals(text, "Auto", StringComparison.OrdinalIgnoreCase))
            {
                return Auto;
            }

            if (text.EndsWith('*'))
            {
                string share = text.Substring(0, text.Length - 1);
                return new GridViewLength(share.Length == 0 ? 1 : double.Parse(share, CultureInfo.InvariantCulture), DataGridLengthUnitType.Star);
            }

            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        internal static GridViewLength FromDataGridLength(DataGridLength length)
        {
            return length.UnitType switch
            {
                DataGridLengthUnitType.Pixel => new GridViewLength(length.Value, DataGridLengthUnitType.Pixel),
                DataGridLengthUnitType.Star => new GridViewLength(length.Value, DataGridLengthUnitType.Star),
                _ => Auto,
            };
        }

        internal DataGridLength ToDataGridLength()
        {
            return this.unitType switch
            {
                DataGridLengthUnitType.Pixel => new DataGridLength(this.value),
                DataGridLengthUnitType.Star => new DataGridLength(this.value, DataGridLengthUnitType.Star),
                _ => DataGridLength.Auto,
            };
        }
    }

    /// <summary>
    /// Reads GridViewLength from XAML ("Auto", "*", "2*", "120") and writes it back as text.
    /// </summary>
    public class GridViewLengthConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType)
        {
            return sourceType == typeof(string) || sourceType == typeof(double) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext? context, Type? destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value)
        {
            return value switch
            {
                string text => GridViewLength.Parse(text),
                double number => (GridViewLength)number,
                _ => base.ConvertFrom(context, culture, value),
            };
        }

        public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is GridViewLength length)
            {
                return length.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// The DataGridColumn behind a GridViewColumn: its cells are GridViewCells, and it tells the
    /// grid when an edit is committed or the width changes.
    /// </summary>
    internal sealed class GridViewColumnAdapter : DataGridColumn
    {
        internal GridViewColumnAdapter(GridViewColumn owner)
        {
            this.Owner = owner;
        }

        internal GridViewColumn Owner { get; }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            return this.CreateCell(dataItem, false);
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            return this.CreateCell(dataItem, true);
        }

        protected override object? PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            // Once the editor is on screen the keyboard goes to it.
            editingElement.Dispatcher.BeginInvoke(DispatcherPriority.Input, () =>
            {
                UIElement? editor = editingElement.ChildrenOfType<UIElement>().FirstOrDefault(e => e.Focusable && e.IsEnabled && e.IsVisible);
                if (editor != null && editor.Focus() && editor is TextBox textBox)
                {
                    textBox.SelectAll();
                }
            });

            return ((GridViewCell)editingElement).OldData;
        }

        protected override bool CommitCellEdit(FrameworkElement editingElement)
        {
            var cell = (GridViewCell)editingElement;
            if (cell.EditBinding != null)
            {
                cell.EditBinding.UpdateSource();
                if (cell.EditBinding.HasError)
                {
                    return false;
                }
            }

            this.Owner.Grid?.RaiseCellEditEnded(cell, (this.Owner as GridViewBoundColumnBase)?.GetValueForItem(cell.DataContext));
            return true;
        }

        protected override void CancelCellEdit(FrameworkElement editingElement, object uneditedValue)
        {
            ((GridViewCell)editingElement).EditBinding?.UpdateTarget();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // The DataGrid also rewrites Width while it lays out (only its display value then
            // changes); only a new value or unit is a change of width.
            if (e.Property == WidthProperty && e.OldValue is DataGridLength oldWidth && e.NewValue is DataGridLength newWidth &&
                (oldWidth.Value != newWidth.Value || oldWidth.UnitType != newWidth.UnitType))
            {
                this.Owner.Grid?.RaiseColumnWidthChanged();
            }
        }

        private GridViewCell CreateCell(object dataItem, bool isEditing)
        {
            var cell = new GridViewCell(this.Owner);
            FrameworkElement content = this.Owner.BuildCellElement(cell, dataItem, isEditing);
            if (!isEditing && this.Owner.Grid is RadTreeListView treeListView)
            {
                content = treeListView.DecorateHierarchyCell(this.Owner, content, dataItem);
            }

            if (isEditing)
            {
                // The item stays the cell's DataContext after the edit, when the cell has left
                // the grid.
                cell.DataContext = dataItem;
                cell.OldData = (this.Owner as GridViewBoundColumnBase)?.GetValueForItem(dataItem);
            }

            cell.Content = content;
            return cell;
        }
    }

    /// <summary>
    /// Copies and evaluates the bindings of the columns.
    /// </summary>
    internal static class BindingHelper
    {
        private static readonly DependencyProperty ValueProperty = DependencyProperty.RegisterAttached(
            "Value", typeof(object), typeof(BindingHelper));

        /// <summary>
        /// A copy of binding with another mode and trigger; a binding without a path (the item
        /// itself) stays one way.
        /// </summary>
        internal static Binding Copy(Binding binding, BindingMode mode, UpdateSourceTrigger trigger)
        {
            return new Binding
            {
                Path = binding.Path,
                Converter = binding.Converter,
                ConverterParameter = binding.ConverterParameter,
                ConverterCulture = binding.ConverterCulture,
                StringFormat = binding.StringFormat,
                Mode = string.IsNullOrEmpty(binding.Path?.Path) ? BindingMode.OneWay : mode,
                UpdateSourceTrigger = trigger,
            };
        }

        /// <summary>
        /// The value binding gives for item.
        /// </summary>
        internal static object? Evaluate(Binding binding, object item)
        {
            Binding copy = Copy(binding, BindingMode.OneTime, UpdateSourceTrigger.Default);
            copy.Source = item;

            var probe = new DependencyObject();
            BindingOperations.SetBinding(probe, ValueProperty, copy);
            object? value = probe.GetValue(ValueProperty);
            BindingOperations.ClearBinding(probe, ValueProperty);
            return value == DependencyProperty.UnsetValue ? null : value;
        }
    }
}
