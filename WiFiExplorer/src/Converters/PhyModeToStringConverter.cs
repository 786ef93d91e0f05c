/*
 * Joins the names of the PhyMode flags set in the value with "/" in enum order, each named by
 * ToPhyModeName. A non-PhyMode value, or Unknown, gives null.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace WiFiExplorer
{
    /// <summary>
    /// The PHY modes joined by "/", e.g. "a/n/ac/ax"; null when none is known.
    /// </summary>
    public class PhyModeToStringConverter : IValueConverter
    {
        public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not PhyMode modes || modes == PhyMode.Unknown)
            {
                return null;
            }

            var names = Enum.GetValues<PhyMode>()
                .Where(x => x != PhyMode.Unknown && modes.HasFlag(x))
                .Select(x => x.ToPhyModeName());

            return string.Join("/", names);
        }

        /// <summary>
        /// The converter only displays values; a TwoWay binding throws here.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
