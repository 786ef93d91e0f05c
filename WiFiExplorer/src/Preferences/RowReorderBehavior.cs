/*
 * Adds drag-to-reorder to a RadGridView through an attached IsEnabled property and the Telerik
 * DragDropManager. When enabled, the grid's RowLoaded event makes each loaded row draggable and
 * gives it drag-start and drag-over handlers, and a drop handler is added to the grid itself. Drag
 * start puts the row's ProfileColumn into the payload. Drag over records the target insertion slot
 * in dropIndex. Drop moves the column to that slot in the grid's ObservableCollection, renumbers
 * DisplayIndex and saves the profiles.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.DragDrop;
using Telerik.Windows.DragDrop.Behaviors;
using WiFiExplorer.Managers;
using DragEventArgs = Telerik.Windows.DragDrop.DragEventArgs;

namespace WiFiExplorer.Preferences;

/// <summary>
/// Attached drag-to-reorder for <see cref="ProfileColumn"/> rows in the profile column grid.
/// </summary>
public sealed class RowReorderBehavior
{
    /// <summary>
    /// One behavior per grid is created on the first IsEnabled change and kept as long as the
    /// grid lives, so disabling detaches the same handlers that enabling attached.
    /// </summary>
    private static readonly ConditionalWeakTable<RadGridView, RowReorderBehavior> Instances = new();

    public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached(
        "IsEnabled",
        typeof(bool),
        typeof(RowReorderBehavior),
        new PropertyMetadata(false, OnIsEnabledChanged));

    private RadGridView associatedObject;

    /// <summary>
    /// Insertion slot from the most recent drag over a row, counted before the dragged item is
    /// removed. A value of -1 means no slot is set, and a drop then does nothing.
    /// </summary>
    private int dropIndex = -1;

    public static bool GetIsEnabled(DependencyObject obj)
    {
        return (bool)obj.GetValue(IsEnabledProperty);
    }

    public static void SetIsEnabled(DependencyObject obj, bool value)
    {
        obj.SetValue(IsEnabledProperty, value);
    }

    private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not RadGridView gridView)
        {
            return;
        }

        if (!Instances.TryGetValue(gridView, out RowReorderBehavior behavior))
        {
            behavior = new RowReorderBehavior
            {
                associatedObject = gridView
            };
            Instances.Add(gridView, behavior);
        }

        if ((bool)e.NewValue)
        {
            behavior.Initialize();
        }
        else
        {
            behavior.Cleanup();
        }
    }

    private void Initialize()
    {
        // Removing before adding keeps a handler from being attached twice if IsEnabled is set to
        // true again.
        associatedObject.RowLoaded -= AssociatedObject_RowLoaded;
        associatedObject.RowLoaded += AssociatedObject_RowLoaded;

        DragDropManager.RemoveDropHandler(associatedObject, OnDrop);
        DragDropManager.AddDropHandler(associatedObject, OnDrop);
    }

    private void Cleanup()
    {
        associatedObject.RowLoaded -= AssociatedObject_RowLoaded;
        DragDropManager.RemoveDropHandler(associatedObject, OnDrop);
    }

    private void AssociatedObject_RowLoaded(object sender, RowLoadedEventArgs e)
    {
        if (e.Row is not GridViewRow row)
        {
            return;
        }

        DragDropManager.SetAllowDrag(row, true);
        // If the same row loads again, removing first keeps exactly one handler of each kind on
        // it.
        DragDropManager.RemoveDragInitializeHandler(row, OnDragInitialize);
        DragDropManager.RemoveDragOverHandler(row, OnRowDragOver);
        DragDropManager.AddDragInitializeHandler(row, OnDragInitialize);
        DragDropManager.AddDragOverHandler(row, OnRowDragOver);
    }

    private void OnDragInitialize(object sender, DragInitializeEventArgs e)
    {
        if (sender is not GridViewRow row || row.DataContext is not ProfileColumn column)
        {
            return;
        }

        IDragPayload payload = DragDropPayloadManager.GeneratePayload(null);
        // The column travels under the key DraggedItem, and both OnRowDragOver and OnDrop read it
        // back under that key.
        payload.SetData("DraggedItem", column);
        e.Data = payload;
        e.AllowedEffects = DragDropEffects.Move;
    }

    private void OnRowDragOver(object sender, DragEventArgs e)
    {
        if (sender is not GridViewRow row || row.DataContext is not ProfileColumn targetColumn)
        {
            return;
        }

        if (associatedObject.ItemsSource is not IList itemsSource)
        {
            return;
        }

        ProfileColumn draggedColumn = DragDropPayloadManager.GetDataFromObject(e.Data, "DraggedItem") as ProfileColumn;
        // Hovering over the dragged row itself, or a payload without a column, shows no-drop and
        // keeps the slot from the previous row.
        if (draggedColumn == null || draggedColumn == targetColumn)
        {
            e.Effects = DragDropEffects.None;
            e.Handled = true;
            return;
        }

        int targetIndex = itemsSource.IndexOf(targetColumn);
        Point position = e.GetPosition(row);
        // A pointer in the lower half of the row means insert after it. With the target at index
        // 2, the upper half gives slot 2 and the lower half gives slot 3.
        if (position.Y >= row.ActualHeight / 2)
        {
            targetIndex++;
        }

        dropIndex = targetIndex;
        e.Effects = DragDropEffects.Move;
        e.Handled = true;
    }

    private void OnDrop(object sender, DragEventArgs e)
    {
        if (associatedObject.ItemsSource is not ObservableCollection<ProfileColumn> columns)
        {
            return;
        }

        ProfileColumn draggedColumn = DragDropPayloadManager.GetDataFromObject(e.Data, "DraggedItem") as ProfileColumn;
        if (draggedColumn == null || dropIndex < 0)
        {
            return;
        }

        int oldIndex = columns.IndexOf(draggedColumn);
        int newIndex = dropIndex;
        // Removing the dragged item shifts later slots down by one. For five items, moving index 1
        // to slot 4 gives newIndex 3, so the item lands just before the one that was at index 4.
        if (newIndex > oldIndex)
        {
            newIndex--;
        }

        if (newIndex < 0)
        {
            newIndex = 0;
        }

        if (newIndex >= columns.Count)
        {
            newIndex = columns.Count - 1;
        }

        // A column not found in this collection, or one dropped where it already is, changes
        // nothing and leaves dropIndex set.
        if (oldIndex < 0 || oldIndex == newIndex)
        {
            return;
        }

        columns.Move(oldIndex, newIndex);

        // Keep DisplayIndex consistent for any serializers that read it.
        for (int index = 0; index < columns.Count; index++)
        {
            columns[index].DisplayIndex = index;
        }

        // Cleared so that a later drop without a fresh drag over cannot reuse a stale slot.
        dropIndex = -1;

        ProfileManager.SharedManager.Save();
        // The selected profile is reapplied only when this grid is editing that same profile, so
        // the live view picks up the new order.
        if (associatedObject.DataContext is ColumnProfile profile && ProfileManager.SharedManager.SelectedProfile == profile)
        {
            ProfileManager.SharedManager.ReapplySelectedProfile();
        }

        e.Handled = true;
    }
}
