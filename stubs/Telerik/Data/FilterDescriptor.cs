// Stand-in for Telerik UI for WPF, written for this project: filter descriptors, and the
// descriptor collections of RadTreeListView.

using System;
using System.Collections.ObjectModel;
using System.Globalization;
using Telerik.Windows.Controls.GridView;

namespace Telerik.Windows.Data
{
    public enum FilterOperator
    {
        Contains,
    }

    /// <summary>
    /// Lets through the items whose property Member, as text, relates to Value by Operator.
    /// </summary>
    public class FilterDescriptor
    {
        public string? Member { get; set; }

        public FilterOperator Operator { get; set; }

        public object? Value { get; set; }

        public bool IsCaseSensitive { get; set; }

        internal bool Matches(object item)
        {
            if (string.IsNullOrEmpty(this.Member))
            {
                return false;
            }

            object? memberValue = item.GetType().GetProperty(this.Member)?.GetValue(item);
            string? text = Convert.ToString(memberValue, CultureInfo.CurrentCulture);
            string? value = Convert.ToString(this.Value, CultureInfo.CurrentCulture);
            if (text == null || value == null)
            {
                return false;
            }

            StringComparison comparison = this.IsCaseSensitive ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
            return this.Operator switch
            {
                FilterOperator.Contains => text.Contains(value, comparison),
                _ => false,
            };
        }
    }

    /// <summary>
    /// The filters or sort order of a RadTreeListView; the view applies them again on each change,
    /// or once on ResumeNotifications after SuspendNotifications.
    /// </summary>
    public class DescriptorCollection<T> : Collection<T>
    {
        private int suspendCount;

        internal event EventHandler? Changed;

        public void SuspendNotifications()
        {
            this.suspendCount++;
        }

        public void ResumeNotifications()
        {
            if (this.suspendCount > 0 && --this.suspendCount == 0)
            {
                this.Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            this.OnChanged();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            this.OnChanged();
        }

        protected override void SetItem(int index, T item)
        {
            base.SetItem(index, item);
            this.OnChanged();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            this.OnChanged();
        }

        private void OnChanged()
        {
            if (this.suspendCount == 0)
            {
                this.Changed?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class FilterDescriptorCollection : DescriptorCollection<FilterDescriptor>
    {
    }

    public class SortDescriptorCollection : DescriptorCollection<ColumnSortDescriptor>
    {
    }
}
