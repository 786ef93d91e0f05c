using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace WiFiExplorer
{
    /// <summary>
    /// Base of the plots. It renders the background, the frame of the plot area and the signal
    /// scale on its left; a subclass adds its own visuals to visualChildren in
    /// CreateVisualChildren and draws them again in RedrawVisuals.
    /// </summary>
    public class Plot : Control
    {
        protected readonly VisualCollection visualChildren;

        private int refreshPending = 0;

        public Plot()
        {
            this.visualChildren = new VisualCollection(this);
            Loaded += Plot_Loaded;
        }

        /// <summary>
        /// Room kept free at the top of the plot area, above the strongest signal.
        /// </summary>
        public double MarginTop { get; set; } = 10;

        /// <summary>
        /// Brush of the frame, the scale lines and the outlines drawn by the subclasses.
        /// </summary>
        public Brush Border { get; set; } = Brushes.Gray;

        /// <summary>
        /// Redraws the plot on its own thread, so it may be called from any thread. Calls made
        /// before the pending redraw runs share it, so a burst of changes costs one redraw.
        /// </summary>
        public void Refresh()
        {
            if (Interlocked.Exchange(ref this.refreshPending, 1) == 1)
            {
                return;
            }

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.refreshPending = 0;
                // The scale follows the Units setting, so the control's own rendering is
                // refreshed as well.
                this.InvalidateVisual();
                this.RedrawVisuals();
            }), DispatcherPriority.Background);
        }

        protected virtual Rect RectForPlot()
        {
            return new Rect(0, 0, this.ActualWidth, this.ActualHeight);
        }

        protected virtual void CreateVisualChildren()
        {
        }

        protected virtual void RedrawVisuals()
        {
        }

        protected override int VisualChildrenCount
        {
            get { return this.visualChildren.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return this.visualChildren[index];
        }

        private void Plot_Loaded(object sender, RoutedEventArgs e)
        {
            // The visuals are created once; a plot loaded again keeps them and is redrawn.
            if (this.visualChildren.Count == 0)
            {
                this.CreateVisualChildren();
            }
            else
            {
                this.RedrawVisuals();
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            this.RedrawVisuals();
        }

        protected override void OnRender(DrawingContext dc)
        {
            var rect = this.RectForPlot();
            var pen = new Pen(this.Border, 0.5);
            double pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;
            double fontSize = 12;
            double height = rect.Height - this.MarginTop;

            // A transparent background still takes the mouse, so the subclasses get their mouse
            // events over empty parts of the plot.
            dc.DrawRectangle(this.Background ?? Brushes.Transparent, null, new Rect(this.RenderSize));
            dc.DrawRectangle(null, pen, rect);

            // Scale lines at the heights the subclasses give a signal: in percent mode 25% steps,
            // in dBm mode 20 dB steps where -10 dBm reaches the top and -100 dBm the bottom.
            for (int i = 1; i <= 4; i++)
            {
                double y;
                string textString;
                if (Properties.Settings.Default.Units == Constants.UnitsPercentage)
                {
                    y = rect.Bottom - (height * (i * 25 / 100d));
                    textString = $"{i * 25}%";
                }
                else
                {
                    int dbm = -100 + (i * 20);
                    y = rect.Bottom - (height * ((100 - Units.Normalize(dbm * -1)) / 90d));
                    textString = dbm.ToString();
                }

                dc.DrawLine(pen, new Point(rect.Left, y), new Point(rect.Right, y));

                var text = CreateText(textString, fontSize, pixelsPerDip);
                dc.DrawText(text, new Point(rect.Left - text.Width - 5, y - (text.Height / 2)));
            }
        }

        /// <summary>
        /// Text as the plots draw it: Helvetica, in the foreground brush unless another is given.
        /// </summary>
        protected FormattedText CreateText(string text, double fontSize, double pixelsPerDip, Brush? brush = null)
        {
            return new FormattedText(text, System.Globalization.CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                new Typeface("Helvetica"), fontSize, brush ?? this.Foreground, pixelsPerDip);
        }
    }
}
