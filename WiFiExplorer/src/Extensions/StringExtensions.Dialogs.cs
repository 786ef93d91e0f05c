using System.Globalization;
using System.Windows;
using System.Windows.Media;
using WiFiExplorer.Properties;

namespace WiFiExplorer.Extensions
{
    public static partial class StringExtensions
    {
        /// <summary>
        /// Width of the text in device-independent pixels, in the system message font at the
        /// grids' font size (Settings FontSize), plus pad.
        /// </summary>
        public static double MeasureString(this string text, double pad = 0)
        {
            FormattedText formattedText = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(SystemFonts.MessageFontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal), Settings.Default.FontSize, Brushes.Black, 1.0);
            return formattedText.WidthIncludingTrailingWhitespace + pad;
        }

        /// <summary>
        /// A CSV field: a value holding a comma, a quote or a line break is quoted, with its quotes
        /// doubled; any other value is returned as it is.
        /// </summary>
        public static string EscapeCsv(this string value)
        {
            if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
            {
                return value;
            }

            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }
    }
}
