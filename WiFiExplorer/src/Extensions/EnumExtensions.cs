using System;
using System.ComponentModel;
using System.Reflection;

namespace WiFiExplorer.Extensions
{
    public static partial class EnumExtensions
    {
        /// <summary>
        /// The [Description] text of the value, or its name when it has none. A value with no
        /// member gives its number.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            return value.TryGetDescription() ?? value.ToString();
        }

        /// <summary>
        /// The [Description] text of the value, or null when the value has no member or the member
        /// has no [Description].
        /// </summary>
        public static string? TryGetDescription(this Enum value)
        {
            FieldInfo? field = value.GetType().GetField(value.ToString());

            return field?.GetCustomAttribute<DescriptionAttribute>()?.Description;
        }
    }
}
