using System;
using System.Globalization;
using System.Windows.Data;

namespace WiFiExplorer.Converters
{
    /// <summary>
    /// A rate in Mbps with at most one decimal, e.g. "54 Mbps" or "866.7 Mbps"; null for 0, which
    /// stands for no rate.
    /// </summary>
    public class RateToStringConverter : IValueConverter
    {
        public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not double rate || rate == 0)
            {
                return null;
            }

            return rate.ToString("0.#", culture) + " Mbps";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
