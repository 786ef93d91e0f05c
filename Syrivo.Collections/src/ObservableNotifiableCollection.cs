/*
 * Extends ObservableCollection so the collection also relays each held item's PropertyChanged as
 * its own ItemPropertyChanged, and raises CollectionCleared after a Clear. Each path that puts an
 * item in (InsertItem, SetItem) hooks the item before the base call, and each path that takes one
 * out (SetItem, RemoveItem, ClearItems) unhooks it. ObservableResettableCollection instead swaps
 * all contents through the inner list and raises one Reset rather than one event per item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Syrivo.Collections
{
    public class ItemPropertyChangedEventArgs(object? item, string? propertyName) : EventArgs
    {
        public object? Item { get; } = item;
        public string? PropertyName { get; } = propertyName;
    }

    /// <summary>
    /// An ObservableCollection that follows the PropertyChanged of its items while they are in it.
    /// </summary>
    public class ObservableNotifiableCollection<T> : ObservableCollection<T>
    {
        public event EventHandler<ItemPropertyChangedEventArgs>? ItemPropertyChanged;
        public event EventHandler? CollectionCleared;

        /// <summary>
        /// Each item goes through Add and so through InsertItem, so every one is hooked, but each
        /// raises its own CollectionChanged. An empty sequence raises nothing.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }

        protected override void InsertItem(int index, T item)
        {
            Subscribe(item);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, T item)
        {
            // this[index] is still the old item, since base.SetItem has not replaced it yet.
            // Unhooking before hooking means an item set over itself ends hooked once, not zero
            // times.
            Unsubscribe(this[index]);
            Subscribe(item);
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            Unsubscribe(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            // Items are unhooked before base.ClearItems empties the list, because afterwards they
            // can no longer be reached.
            foreach (var item in this)
            {
                Unsubscribe(item);
            }
            base.ClearItems();
            CollectionCleared?.Invoke(this, EventArgs.Empty);
        }

        private void Subscribe(T item)
        {
            if (item is INotifyPropertyChanged notifying)
            {
                // An item added twice is hooked twice, so it forwards each change twice until both
                // copies are removed.
                notifying.PropertyChanged += OnItemPropertyChanged;
            }
        }

        private void Unsubscribe(T item)
        {
            if (item is INotifyPropertyChanged notifying)
            {
                notifying.PropertyChanged -= OnItemPropertyChanged;
            }
        }

        private void OnItemPropertyChanged(object? sender, PropertyChangedEventArgs args)
        {
            // The collection is the sender; the changed item goes in Item.
            ItemPropertyChanged?.Invoke(this, new ItemPropertyChangedEventArgs(sender, args.PropertyName));
        }
    }

    /// <summary>
    /// An ObservableCollection whose whole contents are replaced at once, with a single Reset.
    /// </summary>
    public class ObservableResettableCollection<T> : ObservableCollection<T>
    {
        public void Reset(IEnumerable<T> items)
        {
            // Working on Items, the inner list, skips InsertItem and ClearItems and their per-item
            // events, so the three notifications below are the only ones raised.
            Items.Clear();
            foreach (var item in items)
            {
                Items.Add(item);
            }
            // "Count" and "Item[]" are the names ObservableCollection itself raises, so bindings
            // to the count or the indexer refresh.
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }
    }
}
