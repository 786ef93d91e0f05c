// Stand-in for Telerik UI for WPF, written for this project: RadContextMenu and its items, on
// the WPF ContextMenu and MenuItem.

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// A context menu that knows the element it was opened on and raises ItemClick for a click
    /// on any of its items.
    /// </summary>
    public class RadContextMenu : ContextMenu
    {
        /// <summary>
        /// Attaches a RadContextMenu to an element: it opens where the element is right-clicked.
        /// </summary>
        public static new readonly DependencyProperty ContextMenuProperty = DependencyProperty.RegisterAttached(
            "ContextMenu", typeof(RadContextMenu), typeof(RadContextMenu), new PropertyMetadata(null, OnContextMenuChanged));

        private DependencyObject? clickedElement;

        public RadContextMenu()
        {
            this.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(this.MenuItem_Click));
        }

        /// <summary>
        /// Raised when an item is clicked; OriginalSource is the item.
        /// </summary>
        public event EventHandler<RadRoutedEventArgs>? ItemClick;

        public static RadContextMenu? GetContextMenu(DependencyObject element)
        {
            return (RadContextMenu?)element.GetValue(ContextMenuProperty);
        }

        public static void SetContextMenu(DependencyObject element, RadContextMenu? value)
        {
            element.SetValue(ContextMenuProperty, value);
        }

        /// <summary>
        /// The element under the pointer when the menu opened, or the nearest of its parents,
        /// that is a T; null when there is none.
        /// </summary>
        public T? GetClickedElement<T>() where T : DependencyObject
        {
            return this.clickedElement as T ?? this.clickedElement?.ParentOfType<T>();
        }

        protected override void OnOpened(RoutedEventArgs e)
        {
            this.clickedElement = this.PlacementTarget is UIElement target ? target.InputHitTest(Mouse.GetPosition(target)) as DependencyObject : null;
            base.OnOpened(e);
        }

        private static void OnContextMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FrameworkElement element)
            {
                element.ContextMenu = (RadContextMenu?)e.NewValue;
            }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.ItemClick?.Invoke(this, new RadRoutedEventArgs(e.RoutedEvent, e.OriginalSource));
        }
    }

    public class RadMenuItem : MenuItem
    {
    }

    public class RadMenuSeparatorItem : Separator
    {
    }
}
