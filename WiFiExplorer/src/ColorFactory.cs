using System;
using System.Windows.Media;

namespace WiFiExplorer
{
    /// <summary>
    /// Gives each network its own colour for the plots.
    /// </summary>
    public class ColorFactory
    {
        private ColorFactory()
        {
        }

        public static ColorFactory SharedFactory { get; } = new ColorFactory();

        /// <summary>
        /// A random hue at fixed saturation and brightness, so every colour stands out on a light
        /// or a dark background alike.
        /// </summary>
        public Color RandomColor()
        {
            double hue = Random.Shared.NextDouble() * 6;
            const double saturation = 0.75;
            const double brightness = 0.9;

            int sector = (int)hue;
            double fraction = hue - sector;
            double p = brightness * (1 - saturation);
            double q = brightness * (1 - saturation * fraction);
            double t = brightness * (1 - saturation * (1 - fraction));

            (double r, double g, double b) = sector switch
            {
                0 => (brightness, t, p),
                1 => (q, brightness, p),
                2 => (p, brightness, t),
                3 => (p, q, brightness),
                4 => (t, p, brightness),
                _ => (brightness, p, q)
            };

            return Color.FromRgb((byte)(r * 255), (byte)(g * 255), (byte)(b * 255));
        }
    }
}
