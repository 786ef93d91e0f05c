// Stand-in for Telerik UI for WPF, written for this project: how a drag starts on an element
// that DragDropManager.AllowDrag lets be dragged, and the drag visual that follows the pointer.

using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace Telerik.Windows.DragDrop.Behaviors
{
    /// <summary>
    /// Presses of the left button on an AllowDrag element, followed by a move past the system's
    /// drag distance, raise DragInitialize on the element pressed on; a handler's payload is
    /// then dragged with WPF's DoDragDrop.
    /// </summary>
    internal static class DragStarter
    {
        private static UIElement? dragSource;
        private static DependencyObject? pressedElement;
        private static Point startPoint;

        internal static void OnAllowDragChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not UIElement element)
            {
                return;
            }

            element.PreviewMouseLeftButtonDown -= Element_PreviewMouseLeftButtonDown;
            element.PreviewMouseMove -= Element_PreviewMouseMove;
            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += Element_PreviewMouseLeftButtonDown;
                element.PreviewMouseMove += Element_PreviewMouseMove;
            }
        }

        private static void Element_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The event tunnels, so with AllowDrag elements inside each other the innermost one
            // is the last to set itself as the source.
            dragSource = (UIElement)sender;
            pressedElement = e.OriginalSource as DependencyObject;
            startPoint = e.GetPosition(dragSource);
        }

        private static void Element_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                dragSource = null;
                return;
            }

            if (sender != dragSource || pressedElement == null)
            {
                return;
            }

            Vector moved = e.GetPosition(dragSource) - startPoint;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            UIElement source = dragSource;
            DependencyObject pressed = pressedElement;
            dragSource = null;
            pressedElement = null;
            StartDrag(source, pressed, startPoint);
        }

        private static void StartDrag(UIElement source, DependencyObject pressed, Point sourceStartPoint)
        {
            // The nearest element that can raise events, up from the one pressed on.
            UIElement target = pressed as UIElement ?? pressed.ParentOfType<UIElement>() ?? source;
            var args = new DragInitializeEventArgs(DragDropManager.DragInitializeEvent, target)
            {
                RelativeStartPoint = source.TranslatePoint(sourceStartPoint, target),
            };
            args.DragVisualOffset = args.RelativeStartPoint;
            target.RaiseEvent(args);

            if (args.Data == null || args.AllowedEffects == DragDropEffects.None)
            {
                return;
            }

            Popup? visualPopup = null;
            GiveFeedbackEventHandler? moveVisual = null;
            if (args.DragVisual != null)
            {
                visualPopup = new Popup
                {
                    Child = args.DragVisual as UIElement ?? new ContentControl { Content = args.DragVisual },
                    AllowsTransparency = true,
                    IsHitTestVisible = false,
                    Placement = PlacementMode.Absolute,
                };
                Point offset = args.DragVisualOffset;
                moveVisual = (sender, e) => MoveVisual(source, visualPopup, offset);
                source.GiveFeedback += moveVisual;
                MoveVisual(source, visualPopup, offset);
                visualPopup.IsOpen = true;
            }

            try
            {
                System.Windows.DragDrop.DoDragDrop(source, args.Data is DragPayload payload ? payload.DataObject : args.Data, args.AllowedEffects);
            }
            finally
            {
                if (visualPopup != null)
                {
                    source.GiveFeedback -= moveVisual;
                    visualPopup.IsOpen = false;
                }
            }
        }

        /// <summary>
        /// Puts the drag visual at the pointer, less the offset. The pointer is read from Windows:
        /// WPF does not track it during a drag.
        /// </summary>
        private static void MoveVisual(UIElement source, Popup popup, Point offset)
        {
            if (!GetCursorPos(out NativePoint cursor))
            {
                return;
            }

            Point position = new Point(cursor.X, cursor.Y);
            PresentationSource? presentationSource = PresentationSource.FromVisual(source);
            if (presentationSource?.CompositionTarget != null)
            {
                position = presentationSource.CompositionTarget.TransformFromDevice.Transform(position);
            }

            popup.HorizontalOffset = position.X - offset.X;
            popup.VerticalOffset = position.Y - offset.Y;
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetCursorPos(out NativePoint point);

        [StructLayout(LayoutKind.Sequential)]
        private struct NativePoint
        {
            public int X;
            public int Y;
        }
    }
}
