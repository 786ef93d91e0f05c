// Stand-in for Telerik UI for WPF, written for this project: EnumDataSource, the members of an
// enum as items for a combo box.

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace Telerik.Windows.Data
{
    public static class EnumDataSource
    {
        /// <summary>
        /// One item per member of enumType, in declaration order.
        /// </summary>
        public static IEnumerable<EnumMemberViewModel> FromType(Type enumType)
        {
            return enumType
                .GetFields(BindingFlags.Public | BindingFlags.Static)
                .Select(field => new EnumMemberViewModel(
                    field.GetValue(null)!,
                    field.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? field.Name))
                .ToList();
        }
    }

    /// <summary>
    /// A member of an enum: its value and the name to show for it.
    /// </summary>
    public class EnumMemberViewModel
    {
        internal EnumMemberViewModel(object value, string displayName)
        {
            this.Value = value;
            this.DisplayName = displayName;
        }

        public object Value { get; }

        public string DisplayName { get; }
    }
}
