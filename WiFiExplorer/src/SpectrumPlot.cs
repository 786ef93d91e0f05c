using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Syrivo.Collections;

namespace WiFiExplorer
{
    public class SpectrumPlot : Plot
    {
        /// <summary>
        /// One band on the channel axis: its channels, the frequencies at its edges and the part
        /// of the plot area it takes.
        /// </summary>
        private class BandSection
        {
            public readonly Band Band;
            public readonly string Title;
            public readonly int[] Channels;
            public readonly double Share;
            public readonly double LowFrequency;
            public readonly double HighFrequency;
            public Rect Rect;

            public BandSection(Band band, string title, int[] channels, double share)
            {
                this.Band = band;
                this.Title = title;
                this.Channels = channels;
                this.Share = share;
                // 15 MHz past the outer channel centres, so the outer 20 MHz channels fit whole.
                this.LowFrequency = Units.ChannelToFrequency(channels.First(), band) - 15;
                this.HighFrequency = Units.ChannelToFrequency(channels.Last(), band) + 15;
            }

            public double XForFrequency(double frequency)
            {
                return this.Rect.Left + ((frequency - this.LowFrequency) * this.Rect.Width / (this.HighFrequency - this.LowFrequency));
            }
        }

        private static readonly int[] Channels2GHz = Enumerable.Range(1, 14).ToArray();
        private static readonly int[] Channels5GHz = Enumerable.Range(0, 8).Select(i => 36 + (i * 4))
            .Concat(Enumerable.Range(0, 12).Select(i => 100 + (i * 4)))
            .Concat(Enumerable.Range(0, 8).Select(i => 149 + (i * 4))).ToArray();
        private static readonly int[] Channels6GHz = Enumerable.Range(0, 59).Select(i => 1 + (i * 4)).ToArray();

        /// <summary>
        /// Shows the 6 GHz band; otherwise the plot shows 2.4 GHz and 5 GHz side by side.
        /// </summary>
        public bool Is6GHz { get; set; } = false;

        /// <summary>
        /// Primary channels of the selected networks, marked on the axis while HighlightedMode is
        /// set.
        /// </summary>
        public List<int> HighlightedChannels { get; } = new List<int>();

        public event EventHandler<Network> SelectionChanged;

        private ObservableNotifiableCollection<Network> _itemsSource;
        private bool _highlightedMode = false;
        private readonly DrawingVisual AxisDrawingVisual = new DrawingVisual();
        private readonly DrawingVisual NetworksDrawingVisual = new DrawingVisual();
        // Each network drawn by the last redraw with the bounds of its shape, for clicks.
        private readonly List<KeyValuePair<Network, Rect>> DrawnNetworks = new List<KeyValuePair<Network, Rect>>();

        public SpectrumPlot() : base()
        {
            MouseLeftButtonUp += SpectrumPlot_MouseLeftButtonUp;
        }

        public ObservableNotifiableCollection<Network> ItemsSource
        {
            get
            {
                return this._itemsSource;
            }
            set
            {
                if (this._itemsSource != null)
                {
                    this._itemsSource.CollectionChanged -= ItemsSource_CollectionChanged;
                    this._itemsSource.ItemPropertyChanged -= ItemsSource_ItemPropertyChanged;
                }

                this._itemsSource = value;

                if (this._itemsSource != null)
                {
                    this._itemsSource.CollectionChanged += ItemsSource_CollectionChanged;
                    this._itemsSource.ItemPropertyChanged += ItemsSource_ItemPropertyChanged;
                }

                this.Refresh();
            }
        }

        /// <summary>
        /// While set, the highlighted networks stand out and the others fade.
        /// </summary>
        public bool HighlightedMode
        {
            get
            {
                return this._highlightedMode;
            }
            set
            {
                this._highlightedMode = value;
                // The redraw is queued, so HighlightedChannels filled right after this is drawn.
                this.Refresh();
            }
        }

        private void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.Refresh();
        }

        private void ItemsSource_ItemPropertyChanged(object sender, ItemPropertyChangedEventArgs e)
        {
            this.Refresh();
        }

        /// <summary>
        /// A click selects the network under the pointer; where shapes overlap, the weakest one
        /// wins, as it lies inside the stronger ones. A click on no network selects none.
        /// </summary>
        private void SpectrumPlot_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var point = e.GetPosition(this);
            Network network = (from x in this.DrawnNetworks
                               where x.Value.Contains(point)
                               orderby x.Value.Top descending
                               select x.Key).FirstOrDefault();

            this.SelectionChanged?.Invoke(this, network);
        }

        protected override Rect RectForPlot()
        {
            // Leaves 45 px on the left for the scale, 25 px above for the labels of the strongest
            // networks and 30 px below for the channels; clamped so a tiny control yields an empty
            // rect.
            double width = Math.Max(0, this.ActualWidth - 60);
            double height = Math.Max(0, this.ActualHeight - 55);
            return new Rect(45, 25, width, height);
        }

        protected override void CreateVisualChildren()
        {
            this.RedrawVisuals();

            visualChildren.Add(this.AxisDrawingVisual);
            visualChildren.Add(this.NetworksDrawingVisual);
        }

        protected override void RedrawVisuals()
        {
            var drawingRect = this.RectForPlot();
            var networks = this.ItemsSource == null ? new List<Network>() : this.ItemsSource.Where(x => !x.IsFiltered).ToList();
            var sections = this.SectionsForPlot(drawingRect, networks);

            this.RedrawAxis(this.AxisDrawingVisual, sections);
            this.RedrawNetworks(this.NetworksDrawingVisual, sections, networks);
        }

        /// <summary>
        /// 2.4 GHz takes a third of the width and 5 GHz the rest. With HideSpectrumGraphsWhenEmpty
        /// a band without networks gives its room to the others, unless all of them are empty.
        /// </summary>
        private List<BandSection> SectionsForPlot(Rect rect, List<Network> networks)
        {
            List<BandSection> sections;
            if (this.Is6GHz)
            {
                sections = new List<BandSection> { new BandSection(Band.Band6GHz, "6 GHz", Channels6GHz, 1) };
            }
            else
            {
                sections = new List<BandSection>
                {
                    new BandSection(Band.Band2GHz, "2.4 GHz", Channels2GHz, 1),
                    new BandSection(Band.Band5GHz, "5 GHz", Channels5GHz, 2)
                };
            }

            if (Properties.Settings.Default.HideSpectrumGraphsWhenEmpty && sections.Any(s => networks.Any(n => n.Band == s.Band)))
            {
                sections.RemoveAll(s => !networks.Any(n => n.Band == s.Band));
            }

            double shares = sections.Sum(s => s.Share);
            double x = rect.Left;
            foreach (var section in sections)
            {
                double width = rect.Width * section.Share / shares;
                section.Rect = new Rect(x, rect.Top, width, rect.Height);
                x += width;
            }

            return sections;
        }

        private void RedrawAxis(DrawingVisual dv, List<BandSection> sections)
        {
            double pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;
            double fontSize = 12;
            FormattedText text;
            var pen = new Pen(this.Border, 0.5);
            var highlightBrush = this.Border.Clone();
            highlightBrush.Opacity = 0.25;
            DrawingContext dc = dv.RenderOpen();

            foreach (var section in sections)
            {
                var rect = section.Rect;

                // Separator between two bands
                if (section != sections.First())
                {
                    dc.DrawLine(new Pen(this.Border, 1), rect.TopLeft, rect.BottomLeft);
                }

                // Band title
                text = CreateText(section.Title, fontSize, pixelsPerDip);
                text.SetFontWeight(FontWeights.Medium);
                dc.DrawText(text, new Point(rect.Left + 5, rect.Top + 3));

                // Channels; a label that would touch the one before it is left out.
                double lastLabelRight = double.MinValue;
                foreach (int channel in section.Channels)
                {
                    double frequency = Units.ChannelToFrequency(channel, section.Band);
                    double x = section.XForFrequency(frequency);
                    bool isHighlighted = this.HighlightedMode && this.HighlightedChannels.Contains(channel);

                    if (isHighlighted)
                    {
                        double left = section.XForFrequency(frequency - 10);
                        double right = section.XForFrequency(frequency + 10);
                        dc.DrawRectangle(highlightBrush, null, new Rect(left, rect.Top, right - left, rect.Height));
                    }

                    dc.DrawLine(pen, new Point(x, rect.Bottom), new Point(x, rect.Bottom + 4));

                    text = CreateText(channel.ToString(), fontSize, pixelsPerDip);
                    text.SetFontWeight(isHighlighted ? FontWeights.Bold : FontWeights.Medium);

                    if (x - (text.Width / 2) > lastLabelRight + 2)
                    {
                        dc.DrawText(text, new Point(x - (text.Width / 2), rect.Bottom + 6));
                        lastLabelRight = x + (text.Width / 2);
                    }
                }
            }

            dc.Close();
        }

        /// <summary>
        /// Draws each network over its whole channel width, centred on the centre of its channel
        /// block, as high as its signal. Highlighted networks are drawn last, so they lie on top.
        /// </summary>
        private void RedrawNetworks(DrawingVisual dv, List<BandSection> sections, List<Network> networks)
        {
            int units = Properties.Settings.Default.Units;
            bool showLabels = Properties.Settings.Default.ShowNetworkLabels;
            double pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;
            double fontSize = 11;
            DrawingContext dc = dv.RenderOpen();

            this.DrawnNetworks.Clear();

            foreach (var network in networks.OrderBy(x => x.IsHighlighted))
            {
                var section = sections.FirstOrDefault(x => x.Band == network.Band);
                if (section == null)
                {
                    continue;
                }

                var rect = section.Rect;
                double frequency = Units.ChannelToFrequency(network.WideChannel, network.Band);
                double halfWidth = WidthForNetwork(network) / 2d;
                double left = section.XForFrequency(frequency - halfWidth);
                double right = section.XForFrequency(frequency + halfWidth);
                double height;

                // The same heights as the signal plot and the scale of Plot
                if (units == Constants.UnitsPercentage)
                {
                    height = (rect.Height - this.MarginTop) * (Units.DbmToPercentage(network.Rssi) / 100d);
                }
                else
                {
                    height = (rect.Height - this.MarginTop) * ((100 - Units.Normalize(network.Rssi * -1)) / 90d);
                }
                double y = rect.Bottom - height;

                // A flat top over the channel with sloped sides, a tenth of the width each.
                double slope = (right - left) / 10;
                var pathFigure = new PathFigure { StartPoint = new Point(left, rect.Bottom), IsClosed = true };
                pathFigure.Segments.Add(new LineSegment(new Point(left + slope, y), isStroked: true));
                pathFigure.Segments.Add(new LineSegment(new Point(right - slope, y), isStroked: true));
                pathFigure.Segments.Add(new LineSegment(new Point(right, rect.Bottom), isStroked: true));
                pathFigure.Segments.Add(new LineSegment(new Point(left, rect.Bottom), isStroked: false));

                var pathGeometry = new PathGeometry();
                pathGeometry.Figures.Add(pathFigure);

                // In highlighted mode the highlighted networks are filled stronger and the others
                // fade.
                bool isFaded = this.HighlightedMode && !network.IsHighlighted;
                double fillOpacity = this.HighlightedMode && network.IsHighlighted ? 0.35 : (isFaded ? 0.05 : 0.15);
                var brush = new SolidColorBrush(network.Color) { Opacity = fillOpacity };
                var strokeBrush = new SolidColorBrush(network.Color) { Opacity = isFaded ? 0.3 : 1 };
                var pen = new Pen(strokeBrush, 2) { LineJoin = PenLineJoin.Round };

                dc.DrawGeometry(brush, pen, pathGeometry);

                if (showLabels)
                {
                    var text = CreateText(LabelForNetwork(network), fontSize, pixelsPerDip, strokeBrush);
                    text.SetFontWeight(FontWeights.Medium);
                    dc.DrawText(text, new Point(((left + right) / 2) - (text.Width / 2), y - text.Height - 2));
                }

                this.DrawnNetworks.Add(new KeyValuePair<Network, Rect>(network, new Rect(new Point(left, y), new Point(right, rect.Bottom))));
            }

            dc.Close();
        }

        /// <summary>
        /// The width in MHz; 80+80 MHz is drawn as the 80 MHz around the primary channel, and an
        /// unknown width as 20 MHz.
        /// </summary>
        private static double WidthForNetwork(Network network)
        {
            switch (network.ChannelWidth)
            {
                case ChannelWidth.ChannelWidth40MHz:
                    return 40;
                case ChannelWidth.ChannelWidth80MHz:
                case ChannelWidth.ChannelWidth80Plus80MHz:
                    return 80;
                case ChannelWidth.ChannelWidth160MHz:
                    return 160;
                case ChannelWidth.ChannelWidth320MHz:
                    return 320;
                default:
                    return 20;
            }
        }

        /// <summary>
        /// The SSID, or the BSSID of a hidden network, followed by the device name and the
        /// annotations when the settings include them and the network has them.
        /// </summary>
        private static string LabelForNetwork(Network network)
        {
            var parts = new List<string> { network.IsHidden ? network.Bssid : network.Ssid };

            if (Properties.Settings.Default.NetworkLabelIncludesDeviceName && !string.IsNullOrEmpty(network.DeviceName))
            {
                parts.Add(network.DeviceName);
            }

            if (Properties.Settings.Default.NetworkLabelIncludesAnnotations && !string.IsNullOrEmpty(network.Annotations))
            {
                parts.Add(network.Annotations);
            }

            return string.Join(" - ", parts);
        }
    }
}
