using System.Text.RegularExpressions;

namespace WiFiExplorer.Extensions
{
    public static partial class StringExtensions
    {
        /// <summary>
        /// Drops the unit after a number, so "80 MHz", "80MHz" and "80" compare alike in a filter:
        /// "54 Mbps" gives "54", "-70 dBm" gives "-70" and "80+80 MHz" gives "80+80". Text that is
        /// not a number followed by one of the units the fields show is returned as it is, so
        /// "802.11ac" or "3Com" keep their letters.
        /// </summary>
        public static string RemoveTrailingUnits(this string value)
        {
            var match = Regex.Match(value, @"^\s*([-+]?\d+(?:[.,]\d+)?(?:\+\d+)?)\s*(?:[kMG]Hz|[kMG]bps|[kMG]b/s|dBm|dB|%|ms|µs|us|TU|TBTT)\s*$", RegexOptions.IgnoreCase);

            return match.Success ? match.Groups[1].Value : value;
        }
    }
}
