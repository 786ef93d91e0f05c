using System;
using System.Globalization;
using System.Windows.Data;

namespace WiFiExplorer.Converters
{
    /// <summary>
    /// A number with at most two decimals, e.g. "102.4"; null for 0, which stands for not known.
    /// </summary>
    public class NonZeroDoubleToStringConverter : IValueConverter
    {
        public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not double number || number == 0)
            {
                return null;
            }

            return number.ToString("0.##", culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
