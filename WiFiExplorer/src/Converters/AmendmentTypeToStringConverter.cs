/*
 * Turns an AmendmentType flag set into its amendment letters for display, in enum order. Any value
 * that is not an AmendmentType, or that is Unknown, gives null.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace WiFiExplorer
{
    /// <summary>
    /// The amendments as "802.11" letters, e.g. "d, e, k, r"; null when none is known.
    /// </summary>
    public class AmendmentTypeToStringConverter : IValueConverter
    {
        public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not AmendmentType amendments || amendments == AmendmentType.Unknown)
            {
                return null;
            }

            // Unknown is 0, which HasFlag reports as set in every value, so it is excluded. For
            // example, 83 (1+2+16+64) gives d, e, k and r.
            var letters = Enum.GetValues<AmendmentType>()
                .Where(x => x != AmendmentType.Unknown && amendments.HasFlag(x))
                .Select(x => x.ToString().Replace("Ieee80211", string.Empty));

            return string.Join(", ", letters);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
