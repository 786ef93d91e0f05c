// Stand-in for Telerik UI for WPF, written for this project: DragDropManager, on WPF's own drag
// and drop. The drag, drop and enter/leave handlers ride on the WPF events of the same names;
// DragInitialize is raised when a drag starts on an element that AllowDrag lets be dragged.

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using Telerik.Windows.DragDrop.Behaviors;

namespace Telerik.Windows.DragDrop
{
    public static class DragDropManager
    {
        /// <summary>
        /// Lets a drag start on the element: pressing the left button on it and moving the
        /// pointer raises DragInitialize.
        /// </summary>
        public static readonly DependencyProperty AllowDragProperty = DependencyProperty.RegisterAttached(
            "AllowDrag", typeof(bool), typeof(DragDropManager), new PropertyMetadata(false, DragStarter.OnAllowDragChanged));

        internal static readonly RoutedEvent DragInitializeEvent = EventManager.RegisterRoutedEvent(
            "DragInitialize", RoutingStrategy.Bubble, typeof(EventHandler<DragInitializeEventArgs>), typeof(DragDropManager));

        /// <summary>
        /// For each element, the WPF handlers made for the handlers added to it.
        /// </summary>
        private static readonly ConditionalWeakTable<DependencyObject, List<(RoutedEvent RoutedEvent, Delegate Handler, System.Windows.DragEventHandler Wrapper)>> Wrappers = new();

        public static bool GetAllowDrag(DependencyObject element)
        {
            return (bool)element.GetValue(AllowDragProperty);
        }

        public static void SetAllowDrag(DependencyObject element, bool value)
        {
            element.SetValue(AllowDragProperty, value);
        }

        public static void AddDragInitializeHandler(DependencyObject element, EventHandler<DragInitializeEventArgs> handler)
        {
            ((UIElement)element).AddHandler(DragInitializeEvent, handler);
        }

        public static void RemoveDragInitializeHandler(DependencyObject element, EventHandler<DragInitializeEventArgs> handler)
        {
            ((UIElement)element).RemoveHandler(DragInitializeEvent, handler);
        }

        public static void AddDragOverHandler(DependencyObject element, EventHandler<DragEventArgs> handler, bool handledEventsToo = false)
        {
            AddHandler(element, System.Windows.DragDrop.DragOverEvent, handler, handledEventsToo);
        }

        public static void RemoveDragOverHandler(DependencyObject element, EventHandler<DragEventArgs> handler)
        {
            RemoveHandler(element, System.Windows.DragDrop.DragOverEvent, handler);
        }

        public static void AddDropHandler(DependencyObject element, EventHandler<DragEventArgs> handler)
        {
            AddHandler(element, System.Windows.DragDrop.DropEvent, handler, false);
        }

        public static void RemoveDropHandler(DependencyObject element, EventHandler<DragEventArgs> handler)
        {
            RemoveHandler(element, System.Windows.DragDrop.DropEvent, handler);
        }

        public static void AddPreviewDropHandler(DependencyObject element, EventHandler<DragEventArgs> handler)
        {
            AddHandler(element, System.Windows.DragDrop.PreviewDropEvent, handler, false);
        }

        public static void AddDragEnterHandler(DependencyObject element, EventHandler<DragEventArgs> handler)
        {
            AddHandler(element, System.Windows.DragDrop.DragEnterEvent, handler, false);
        }

        public static void AddDragLeaveHandler(DependencyObject element, EventHandler<DragEventArgs> handler)
        {
            AddHandler(element, System.Windows.DragDrop.DragLeaveEvent, handler, false);
        }

        private static void AddHandler(DependencyObject element, RoutedEvent routedEvent, EventHandler<DragEventArgs> handler, bool handledEventsToo)
        {
            System.Windows.DragEventHandler wrapper = (sender, e) => handler(sender, new DragEventArgs(e));
            Wrappers.GetOrCreateValue(element).Add((routedEvent, handler, wrapper));
            ((UIElement)element).AddHandler(routedEvent, wrapper, handledEventsToo);
        }

        private static void RemoveHandler(DependencyObject element, RoutedEvent routedEvent, EventHandler<DragEventArgs> handler)
        {
            if (Wrappers.TryGetValue(element, out var wrappers))
            {
                int index = wrappers.FindIndex(w => w.RoutedEvent == routedEvent && w.Handler.Equals(handler));
                if (index >= 0)
                {
                    ((UIElement)element).RemoveHandler(routedEvent, wrappers[index].Wrapper);
                    wrappers.RemoveAt(index);
                }
            }
        }
    }

    /// <summary>
    /// Data of the drag over, drop, enter and leave handlers; reads and writes the WPF event's.
    /// </summary>
    public class DragEventArgs
    {
        private readonly System.Windows.DragEventArgs args;

        internal DragEventArgs(System.Windows.DragEventArgs args)
        {
            this.args = args;
        }

        /// <summary>
        /// The dragged data (the payload DragInitialize gave).
        /// </summary>
        public object Data
        {
            get { return this.args.Data; }
        }

        public DragDropEffects Effects
        {
            get { return this.args.Effects; }
            set { this.args.Effects = value; }
        }

        public bool Handled
        {
            get { return this.args.Handled; }
            set { this.args.Handled = value; }
        }

        public object Source
        {
            get { return this.args.Source; }
        }

        public Point GetPosition(IInputElement relativeTo)
        {
            return this.args.GetPosition(relativeTo);
        }
    }

    /// <summary>
    /// Data of DragInitialize: a handler that gives Data (and AllowedEffects other than None)
    /// starts the drag. OriginalSource is the element pressed on.
    /// </summary>
    public class DragInitializeEventArgs : RoutedEventArgs
    {
        internal DragInitializeEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }

        public object? Data { get; set; }

        public DragDropEffects AllowedEffects { get; set; } = DragDropEffects.All;

        /// <summary>
        /// Shown by the pointer while dragging.
        /// </summary>
        public object? DragVisual { get; set; }

        /// <summary>
        /// Where the pointer is on the drag visual.
        /// </summary>
        public Point DragVisualOffset { get; set; }

        /// <summary>
        /// Where the left button was pressed, on the element pressed on.
        /// </summary>
        public Point RelativeStartPoint { get; internal set; }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            ((EventHandler<DragInitializeEventArgs>)genericHandler)(genericTarget, this);
        }
    }

    /// <summary>
    /// Dragged data under named formats.
    /// </summary>
    public interface IDragPayload
    {
        void SetData(string format, object data);
    }

    public static class DragDropPayloadManager
    {
        /// <summary>
        /// An empty payload; the converter is not used.
        /// </summary>
        public static IDragPayload GeneratePayload(object? dataConverter)
        {
            return new DragPayload();
        }

        /// <summary>
        /// The data of format in data (the dragged data a handler gets, or a payload), or null.
        /// </summary>
        public static object? GetDataFromObject(object data, string format)
        {
            IDataObject? dataObject = data is DragPayload payload ? payload.DataObject : data as IDataObject;
            return dataObject != null && dataObject.GetDataPresent(format) ? dataObject.GetData(format) : null;
        }
    }

    /// <summary>
    /// A payload: a WPF data object, which is what is dragged.
    /// </summary>
    internal sealed class DragPayload : IDragPayload
    {
        internal DataObject DataObject { get; } = new DataObject();

        public void SetData(string format, object data)
        {
            this.DataObject.SetData(format, data);
        }
    }
}
