/*
 * Draws RSSI readings over time as a filled line chart, with a minute-tick time axis and a hover
 * marker. A point's horizontal position is its age relative to ReferenceDateTime: the right edge
 * is that time and TimeInterval spans the plot width, so older points sit further left and those
 * past the left edge are not drawn. Two DrawingVisuals, one for the axis and one for the signal,
 * are built in CreateVisualChildren and redrawn together in RedrawVisuals. While the control is
 * visible, mouse handlers set Marker to the SeenTime of the point under the cursor and redraw. A
 * change to the signal-bound or Units settings triggers Refresh, and the vertical scale depends on
 * Units.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace WiFiExplorer
{
    /// <summary>
    /// An immutable reading: signal value in dBm and the time it was seen.
    /// </summary>
    public class SignalDataPoint
    {
        public readonly int Rssi = 0;
        public readonly DateTime SeenTime;

        public SignalDataPoint(int rssi, DateTime seenTime)
        {
            this.Rssi = rssi;
            this.SeenTime = seenTime;
        }
    }

    public class SignalStrengthPlot : Plot
    {
        /// <summary>
        /// Only decides whether the axis shows the "Now" label at the right edge.
        /// </summary>
        public bool IsLive = false;
        /// <summary>
        /// Time mapped to the plot's right edge; axis and marker labels convert it, like SeenTime,
        /// with ToLocalTime.
        /// </summary>
        public DateTime ReferenceDateTime = DateTime.UtcNow;
        /// <summary>
        /// Expected oldest first: drawing walks it in reverse and stops at the first point left of
        /// the plot, and hover treats First() as the leftmost point.
        /// </summary>
        public List<SignalDataPoint> DataPoints = new List<SignalDataPoint>();
        /// <summary>
        /// With a 600 px plot, 300 s gives 2 px per second, so a point 60 s older than
        /// ReferenceDateTime sits 120 px left of the right edge.
        /// </summary>
        public TimeSpan TimeInterval = TimeSpan.FromSeconds(300);
        public Color ForegroundColor = Colors.White;

        /// <summary>
        /// SeenTime of the hovered point, matched by equality when drawing; null means no marker.
        /// </summary>
        private DateTime? Marker = null;
        private readonly DrawingVisual XAxisDrawingVisual = new DrawingVisual();
        private readonly DrawingVisual SignalDrawingVisual = new DrawingVisual();

        public SignalStrengthPlot() : base()
        {
            Loaded += SignalStrengthPlot_Loaded;
            Unloaded += SignalStrengthPlot_Unloaded;
            // Mouse handlers are attached only while visible, so hidden plots do no hit testing.
            this.IsVisibleChanged += SignalStrengthPlot_IsVisibleChanged;
        }

        private void SignalStrengthPlot_Loaded(object sender, RoutedEventArgs e)
        {
            // Paired with the removal on Unloaded so the static settings object does not keep a
            // handler on an unloaded plot.
            Properties.Settings.Default.PropertyChanged += Default_PropertyChanged;
        }

        private void SignalStrengthPlot_Unloaded(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.PropertyChanged -= Default_PropertyChanged;
        }

        private void SignalStrengthPlot_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                this.MouseLeave += SignalStrengthPlot_MouseLeave;
                this.PreviewMouseMove += SignalStrengthPlot_PreviewMouseMove;
            }
            else
            {
                this.MouseLeave -= SignalStrengthPlot_MouseLeave;
                this.PreviewMouseMove -= SignalStrengthPlot_PreviewMouseMove;
            }
        }

        private async void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PerfectSignalStrength" || e.PropertyName == "WorstSignalStrength" || e.PropertyName == "Units")
            {
                await System.Threading.Tasks.Task.Run(() =>
                {
                    this.Refresh();
                });
            }
        }

        private void SignalStrengthPlot_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Marker = null;
            this.RedrawVisuals();
        }

        private void SignalStrengthPlot_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            var point = e.GetPosition(this);
            DateTime? markerBuffer = null;
            var plotRect = this.RectForPlot();
            double pixelsPerSecond = plotRect.Width / this.TimeInterval.TotalSeconds;

            // Leaving the plot area clears the marker, redrawing only if one was shown.
            if (!plotRect.Contains(point))
            {
                if (this.Marker != null)
                {
                    this.Marker = null;
                    this.RedrawVisuals();
                }
                return;
            }

            foreach (var dataPoint in this.DataPoints)
            {
                // Absolute age in seconds, so a point later than ReferenceDateTime also maps left
                // of the right edge.
                double tS = Math.Abs((dataPoint.SeenTime - ReferenceDateTime).TotalSeconds);
                var x = plotRect.Right - (tS * pixelsPerSecond);

                // A cursor more than 20 px left of the oldest point clears the marker and stops
                // the search.
                if (dataPoint == this.DataPoints.First() && point.X < x - 20)
                {
                    this.Marker = null;
                    this.RedrawVisuals();
                    return;
                }

                // Hit window is ±10 px: a point at x = 400 matches cursors from 390 to 410, and
                // the first match in list order wins. With no match, the previous marker stays.
                if (point.X >= x - 10 && point.X <= x + 10)
                {
                    markerBuffer = dataPoint.SeenTime;
                    // Redraws only when the hovered point changes.
                    if (markerBuffer != this.Marker)
                    {
                        this.Marker = markerBuffer;
                        this.RedrawVisuals();
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Margins are 45 px left, 25 top, 45 right and 35 bottom, clamped at zero size: a 500×300
        /// control gives Rect(45, 25, 410, 240).
        /// </summary>
        protected override Rect RectForPlot()
        {
            double width = Math.Max(0, this.ActualWidth - 90);
            double height = Math.Max(0, this.ActualHeight - 60);
            return new Rect(45, 25, width, height);
        }

        /// <summary>
        /// Draws both visuals as RedrawVisuals does, then registers them as children; it adds them,
        /// so repeated calls would add them again.
        /// </summary>
        protected override void CreateVisualChildren()
        {
            var drawingRect = this.RectForPlot();
            this.RedrawXAxis(this.XAxisDrawingVisual, drawingRect);
            this.RedrawSignalDrawingVisual(this.SignalDrawingVisual, drawingRect);

            visualChildren.Add(this.XAxisDrawingVisual);
            visualChildren.Add(this.SignalDrawingVisual);
        }

        protected override void RedrawVisuals()
        {
            var drawingRect = this.RectForPlot();

            this.RedrawXAxis(this.XAxisDrawingVisual, drawingRect);
            this.RedrawSignalDrawingVisual(this.SignalDrawingVisual, drawingRect);
        }

        /// <summary>
        /// Builds one closed figure newest to oldest: start at the bottom-right, rise unstroked to
        /// the newest point's height at the right edge, then stroke leftward through each point.
        /// The figure is then closed along the bottom so the translucent fill covers the area under
        /// the line.
        /// </summary>
        private void RedrawSignalDrawingVisual(DrawingVisual dv, Rect rect)
        {
            int units = Properties.Settings.Default.Units;
            SignalDataPoint markerDataPoint = null;
            double pixelsPerSecond = rect.Width / this.TimeInterval.TotalSeconds;
            double height;
            DrawingContext dc = dv.RenderOpen();

            Brush fillBrush = new SolidColorBrush(this.ForegroundColor);
            var pathFigure = new PathFigure();
            double x, y;

            // Drawing the data
            foreach (var dataPoint in this.DataPoints.AsEnumerable().Reverse())
            {
                double tS = Math.Abs((dataPoint.SeenTime - ReferenceDateTime).TotalSeconds);
                x = rect.Right - (tS * pixelsPerSecond);

                // Because points run oldest first, once one is left of the plot every remaining
                // point is older and further left.
                if (x < rect.Left)
                {
                    break;
                }

                // Both scales use the height below MarginTop. In percentage mode, a value of 50 %
                // over 200 px of usable height gives 100 px; otherwise the normalized positive dBm
                // is subtracted from 100 and divided by 90.
                if (units == Constants.UnitsPercentage)
                {
                    height = (rect.Height - this.MarginTop) * (Units.DbmToPercentage(dataPoint.Rssi) / 100d);
                } else
                {
                    height = (rect.Height - this.MarginTop) * ((100 - Units.Normalize(dataPoint.Rssi * -1)) / 90d);
                }
                y = rect.Bottom - height;

                // Runs only for the newest point: it anchors the figure and marks the right edge
                // with a 4×4 square at that point's height.
                if (!pathFigure.Segments.Any())
                {
                    pathFigure.StartPoint = rect.BottomRight;
                    pathFigure.Segments.Add(new LineSegment(new Point(rect.Right, y), isStroked: false));
                    dc.DrawRectangle(fillBrush, null, new Rect(rect.Right - 2, y - 2, 4, 4));
                }

                pathFigure.Segments.Add(new LineSegment(new Point(x, y), isStroked: true));

                // Kept so the marker is drawn after the geometry and sits on top of it.
                if (Marker == dataPoint.SeenTime)
                {
                    markerDataPoint = dataPoint;
                }
            }

            // The last segment is the oldest drawn point; dropping from it to the bottom and back
            // to the bottom-right closes the fill without stroking the base.
            if (pathFigure.Segments.Count > 0)
            {
                var frstSeg = (LineSegment)pathFigure.Segments.ElementAt(pathFigure.Segments.Count - 1);
                pathFigure.Segments.Add(new LineSegment(new Point(frstSeg.Point.X, rect.Bottom), isStroked: false));
                pathFigure.Segments.Add(new LineSegment(rect.BottomRight, isStroked: false));
                pathFigure.IsClosed = true;
            }

            // With no drawable points, the figure has no segments and nothing visible is drawn.
            var pathGeometry = new PathGeometry();
            pathGeometry.Figures.Add(pathFigure);

            var brush = new SolidColorBrush(ForegroundColor) { Opacity = 0.15 };
            var pen = new Pen(new SolidColorBrush(ForegroundColor), 2) { EndLineCap = PenLineCap.Flat };

            dc.DrawGeometry(brush, pen, pathGeometry);

            if (markerDataPoint != null)
            {
                DrawMarker(dc, markerDataPoint, rect);
            }

            // Closing the context commits this drawing as the visual's content, replacing the
            // previous one.
            dc.Close();
        }

        /// <summary>
        /// Recomputes the point's x and y exactly as RedrawSignalDrawingVisual does. It then draws
        /// a vertical guide a little above the plot, a dot, the local time above the plot and the
        /// value in a rounded box.
        /// </summary>
        private void DrawMarker(DrawingContext dc, SignalDataPoint dataPoint, Rect rect)
        {
            int units = Properties.Settings.Default.Units;
            double pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;
            double fontSize = 12;
            FormattedText text;
            double x, y;
            Brush fillBrush = new SolidColorBrush(this.ForegroundColor);
            var pen = new Pen(this.Border, 1.5);
            double pixelsPerSecond = rect.Width / this.TimeInterval.TotalSeconds;
            double tS = Math.Abs((dataPoint.SeenTime - ReferenceDateTime).TotalSeconds);
            x = rect.Right - (tS * pixelsPerSecond);
            if (units == Constants.UnitsPercentage)
            {
                y = rect.Bottom - ((rect.Height - this.MarginTop) * (Units.DbmToPercentage(dataPoint.Rssi) / 100d));
            }
            else
            {
                y = rect.Bottom - ((rect.Height - this.MarginTop) * ((100 - Units.Normalize(dataPoint.Rssi * -1)) / 90d));
            }

            // Vertical Line
            dc.DrawLine(pen, new Point(x, rect.Bottom), new Point(x, rect.Top - 5));

            // Dot
            dc.DrawEllipse(fillBrush, null, new Point(x, y), 4, 4);

            // Hour label
            text = new FormattedText(
                dataPoint.SeenTime.ToLocalTime().ToString("HH:mm:ss"),
                System.Globalization.CultureInfo.InvariantCulture,
                FlowDirection.LeftToRight,
                new Typeface("Helvetica"),
                fontSize,
                this.Foreground,
                pixelsPerDip
            );
            text.SetFontWeight(FontWeights.Medium);
            dc.DrawText(text, new Point(x - (text.Width / 2), rect.Top - text.Height - 3));

            // Signal label
            string textString;
            if (units == Constants.UnitsPercentage)
            {
                textString = $"{Units.DbmToPercentage(dataPoint.Rssi)}%";
            }
            else
            {
                textString = $"{dataPoint.Rssi} dBm";
            }
            // The no-data value overrides both unit formats.
            if (dataPoint.Rssi == Constants.NoRssiData)
            {
                textString = "No Data";
            }
            text = new FormattedText(
                textString,
                System.Globalization.CultureInfo.InvariantCulture,
                FlowDirection.LeftToRight,
                new Typeface("Helvetica"),
                fontSize,
                this.Foreground,
                pixelsPerDip
            );
            text.SetFontWeight(FontWeights.Medium);

            Point rectPoint;
            Point p;
            // Near the top, the box goes below the dot: with a text height of 16 the threshold is
            // 40 px, so a point 30 px below the top is labelled underneath.
            if (y - rect.Top < (text.Height * 2.5))
            {
                rectPoint = new Point(x - (text.Width / 2) - 5, y + text.Height - 5);
                p = new Point(x - (text.Width / 2), y + text.Height);
            }
            else
            {
                rectPoint = new Point(x - (text.Width / 2) - 5, y - (text.Height + 20));
                p = new Point(x - (text.Width / 2), y - (text.Height + 15));
            }

            // The box adds 5 px of padding on each side horizontally and 8 px in height in total,
            // filled with Background and outlined with Border.
            dc.DrawRoundedRectangle(
                this.Background,
                pen,
                new Rect(rectPoint, new Size(text.Width + 10, text.Height + 8)),
                3,
                3
            );
            dc.DrawText(text, p);
        }

        /// <summary>
        /// Draws an optional "Now" label under the right edge, then minute ticks moving left from
        /// the right edge.
        /// </summary>
        private void RedrawXAxis(DrawingVisual dv, Rect rect)
        {
            double pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;
            double fontSize = 12;
            double y = rect.Bottom + 10;
            double x = rect.Right;
            FormattedText text;
            DrawingContext dc = dv.RenderOpen();

            // Drawing the now label
            var textString = "";
            if (this.IsLive)
            {
                textString = "Now";
            }
            else
            {
                textString = String.Empty;
            }
            
            text = new FormattedText(
                textString,
                System.Globalization.CultureInfo.InvariantCulture,
                FlowDirection.LeftToRight,
                new Typeface("Helvetica"),
                fontSize,
                this.Foreground,
                pixelsPerDip
            );
            text.SetFontWeight(FontWeights.Medium);
            dc.DrawText(text, new Point(x - (text.Width / 2), y));

            // Drawing the Time Axis
            double minutes = this.TimeInterval.TotalSeconds / 60;
            double pixelsPerSecond = rect.Width / this.TimeInterval.TotalSeconds;
            var markerPen = new Pen(Brushes.White, 0.5);
            // Offsetting by the reference's seconds puts ticks on whole minutes: at 12:34:20 and 2
            // px/s, the first tick is 40 px left of the right edge, labelled 12:34, and the next
            // is at 160 px, labelled 12:33.
            x = rect.Right - (this.ReferenceDateTime.Second * pixelsPerSecond);

            // TimeInterval in minutes: 300 s gives ticks for i = 0..5.
            for (int i = 0; i <= minutes; i++)
            {
                // Ticks closer than 20 seconds' worth of pixels to the right edge (40 px at 2
                // px/s) draw neither line nor label, but x still advances.
                if (x < rect.Right - (20 * pixelsPerSecond))
                {
                    dc.DrawLine(markerPen, new Point(x, rect.Bottom), new Point(x, rect.Bottom + 4));
                    DateTime tickTime = this.ReferenceDateTime.AddMinutes(i * -1).ToLocalTime();
                    text = new FormattedText(
                        tickTime.ToString("HH:mm"),
                        System.Globalization.CultureInfo.InvariantCulture,
                        FlowDirection.LeftToRight,
                        new Typeface("Helvetica"),
                        fontSize,
                        this.Foreground,
                        pixelsPerDip
                    );
                    text.SetFontWeight(FontWeights.Medium);
                    dc.DrawText(text, new Point(x - (text.Width / 2), y));
                }
                x -= pixelsPerSecond * 60;
                // Stops once a tick would fall left of the plot, even if more minutes remain.
                if (x < rect.Left)
                {
                    break;
                }
            }
            
            dc.Close();
        }
    }
}
