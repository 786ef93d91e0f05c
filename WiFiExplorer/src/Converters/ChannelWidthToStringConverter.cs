/*
 * Maps a ChannelWidth value to a fixed label for display. A value of another type, or a member not
 * listed here, gives null, so the cell stays empty.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WiFiExplorer
{
    /// <summary>
    /// The width in MHz, e.g. "80 MHz" or "80+80 MHz"; null when unknown.
    /// </summary>
    public class ChannelWidthToStringConverter : IValueConverter
    {
        public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Each constant pattern checks the boxed value's type as well as its value, so an int
            // holding the same number falls through to null.
            return value switch
            {
                ChannelWidth.ChannelWidth20MHz => "20 MHz",
                ChannelWidth.ChannelWidth40MHz => "40 MHz",
                ChannelWidth.ChannelWidth80MHz => "80 MHz",
                ChannelWidth.ChannelWidth160MHz => "160 MHz",
                ChannelWidth.ChannelWidth80Plus80MHz => "80+80 MHz",
                ChannelWidth.ChannelWidth320MHz => "320 MHz",
                _ => null
            };
        }

        /// <summary>
        /// The converter is one-way; a binding that writes back throws here.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
