// Stand-in for FontAwesome5 (ImageAwesome), written for this project: draws a spinner icon in
// the inherited foreground colour and turns it while Spin is true.

using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace FontAwesome5
{
    /// <summary>
    /// Draws a spinner icon sized to fit the element, in the inherited foreground colour, and spins
    /// it once a second through a RotateTransform animation while Spin is true. This stub has only
    /// two icons and draws them as shapes: eight fading dots for Solid_Spinner, and a gapped ring
    /// for any other value. FontAwesome5 instead offers its whole icon set and draws each icon from
    /// its font.
    /// </summary>
    public enum EFontAwesomeIcon
    {
        Solid_Spinner,
        Solid_CircleNotch,
    }

    /// <summary>
    /// An icon drawn to fit the element's size.
    /// </summary>
    public class ImageAwesome : FrameworkElement
    {
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
            nameof(Icon), typeof(EFontAwesomeIcon), typeof(ImageAwesome),
            new FrameworkPropertyMetadata(EFontAwesomeIcon.Solid_Spinner, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty SpinProperty = DependencyProperty.Register(
            nameof(Spin), typeof(bool), typeof(ImageAwesome),
            new PropertyMetadata(false, (d, e) => ((ImageAwesome)d).UpdateSpin()));

        private readonly RotateTransform rotation = new RotateTransform();

        static ImageAwesome()
        {
            TextElement.ForegroundProperty.OverrideMetadata(typeof(ImageAwesome), new FrameworkPropertyMetadata(
                SystemColors.ControlTextBrush, FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsRender));
        }

        public ImageAwesome()
        {
            this.RenderTransform = this.rotation;
            this.RenderTransformOrigin = new Point(0.5, 0.5);
        }

        public EFontAwesomeIcon Icon
        {
            get { return (EFontAwesomeIcon)this.GetValue(IconProperty); }
            set { this.SetValue(IconProperty, value); }
        }

        /// <summary>
        /// True to turn the icon round, once a second.
        /// </summary>
        public bool Spin
        {
            get { return (bool)this.GetValue(SpinProperty); }
            set { this.SetValue(SpinProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            double radius = Math.Min(this.ActualWidth, this.ActualHeight) / 2;
            if (radius <= 0)
            {
                return;
            }

            var brush = (Brush)this.GetValue(TextElement.ForegroundProperty);
            var center = new Point(this.ActualWidth / 2, this.ActualHeight / 2);

            if (this.Icon == EFontAwesomeIcon.Solid_Spinner)
            {
                // Eight dots round a circle, fading clockwise.
                double dotRadius = radius * 0.2;
                for (int i = 0; i < 8; i++)
                {
                    drawingContext.PushOpacity(1 - (i * 0.1));
                    drawingContext.DrawEllipse(brush, null, PointOnCircle(center, radius - dotRadius, i * 45), dotRadius, dotRadius);
                    drawingContext.Pop();
                }
            }
            else
            {
                // A thick ring with a gap at the top.
                double thickness = radius * 0.25;
                double ringRadius = radius - (thickness / 2);
                var ring = new StreamGeometry();
                using (StreamGeometryContext context = ring.Open())
                {
                    context.BeginFigure(PointOnCircle(center, ringRadius, 30), false, false);
                    context.ArcTo(PointOnCircle(center, ringRadius, 330), new Size(ringRadius, ringRadius), 0, true, SweepDirection.Clockwise, true, false);
                }

                var pen = new Pen(brush, thickness) { StartLineCap = PenLineCap.Round, EndLineCap = PenLineCap.Round };
                drawingContext.DrawGeometry(null, pen, ring);
            }
        }

        /// <summary>
        /// The point at angle degrees clockwise from the top of a circle.
        /// </summary>
        private static Point PointOnCircle(Point center, double radius, double angle)
        {
            double radians = angle * Math.PI / 180;
            return new Point(center.X + (radius * Math.Sin(radians)), center.Y - (radius * Math.Cos(radians)));
        }

        private void UpdateSpin()
        {
            if (this.Spin)
            {
                var turn = new DoubleAnimation(0, 360, TimeSpan.FromSeconds(1)) { RepeatBehavior = RepeatBehavior.Forever };
                this.rotation.BeginAnimation(RotateTransform.AngleProperty, turn);
            }
            else
            {
                this.rotation.BeginAnimation(RotateTransform.AngleProperty, null);
            }
        }
    }
}
