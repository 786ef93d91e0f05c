using System;
using System.Windows;

namespace WiFiExplorer.Extensions
{
    public static partial class WindowExtension
    {
        /// <summary>
        /// Brings a window that lies partly off the screens (e.g. at a position saved on a monitor
        /// that is no longer attached) back to the centre of the primary work area, shrunk to fit
        /// it. A window still without a position is left to its WindowStartupLocation.
        /// </summary>
        public static void AdjustStartupLocation(this Window window)
        {
            if (double.IsNaN(window.Left) || double.IsNaN(window.Top))
            {
                return;
            }

            double width = double.IsNaN(window.Width) ? window.ActualWidth : window.Width;
            double height = double.IsNaN(window.Height) ? window.ActualHeight : window.Height;
            Rect screens = new Rect(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop, SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);
            if (screens.Contains(new Rect(window.Left, window.Top, width, height)))
            {
                return;
            }

            Rect workArea = SystemParameters.WorkArea;
            if (width > workArea.Width)
            {
                window.Width = width = workArea.Width;
            }

            if (height > workArea.Height)
            {
                window.Height = height = workArea.Height;
            }

            window.Left = workArea.Left + (workArea.Width - width) / 2;
            window.Top = workArea.Top + (workArea.Height - height) / 2;
        }
    }
}
