/*
 * A value converter that ignores the target type, parameter and culture in both directions, so a
 * binding sees no conversion or type check.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WiFiExplorer.Converters
{
    /// <summary>
    /// Passes the bound value through unchanged both ways.
    /// </summary>
    public class DoNothingConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        /// <summary>
        /// A null value goes back to the source as null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
