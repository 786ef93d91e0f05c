/*
 * Maps each SecurityMode value to a short display label. A value of another type, or a member not
 * listed, gives null, so nothing is shown.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WiFiExplorer
{
    /// <summary>
    /// A short name of the security mode, e.g. "WPA2/WPA3 Personal"; null when unknown.
    /// </summary>
    public class SecurityModeToShortStringConverter : IValueConverter
    {
        public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Transition modes are named with both generations, older first:
            // Wpa2PersonalTransition shows "WPA/WPA2 Personal" and Wpa3PersonalTransition shows
            // "WPA2/WPA3 Personal". EnhancedOpen appears under its abbreviation, OWE. A new
            // SecurityMode member needs its own case here, or it shows blank.
            return value switch
            {
                SecurityMode.Open => "Open",
                SecurityMode.Wep => "WEP",
                SecurityMode.DynamicWep => "Dynamic WEP",
                SecurityMode.WpaPersonal => "WPA Personal",
                SecurityMode.WpaEnterprise => "WPA Enterprise",
                SecurityMode.Wpa2Personal => "WPA2 Personal",
                SecurityMode.Wpa2PersonalTransition => "WPA/WPA2 Personal",
                SecurityMode.Wpa2Enterprise => "WPA2 Enterprise",
                SecurityMode.Wpa2EnterpriseTransition => "WPA/WPA2 Enterprise",
                SecurityMode.Wpa2PersonalSae => "WPA2 Personal SAE",
                SecurityMode.Wpa3Personal => "WPA3 Personal",
                SecurityMode.Wpa3PersonalTransition => "WPA2/WPA3 Personal",
                SecurityMode.Wpa3PersonalCompatibility => "WPA3 Personal Compatibility",
                SecurityMode.Wpa3Enterprise => "WPA3 Enterprise",
                SecurityMode.Wpa3EnterpriseTransition => "WPA2/WPA3 Enterprise",
                SecurityMode.Wpa3Enterprise192Bit => "WPA3 Enterprise 192-bit",
                SecurityMode.EnhancedOpen => "OWE",
                _ => null
            };
        }

        /// <summary>
        /// The converter is one-way; a binding that writes back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
