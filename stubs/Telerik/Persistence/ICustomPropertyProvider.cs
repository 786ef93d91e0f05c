// Stand-in for Telerik UI for WPF, written for this project: the hooks through which a control's
// state is saved and restored by a custom property provider.

using System;

namespace Telerik.Windows.Persistence.Services
{
    /// <summary>
    /// Names the properties of an object to save (GetCustomProperties), gives their values
    /// (ProvideValue) and puts saved values back (RestoreValue).
    /// </summary>
    public interface ICustomPropertyProvider
    {
        CustomPropertyInfo[] GetCustomProperties();

        void InitializeObject(object context);

        object? InitializeValue(CustomPropertyInfo customPropertyInfo, object context);

        object? ProvideValue(CustomPropertyInfo customPropertyInfo, object context);

        void RestoreValue(CustomPropertyInfo customPropertyInfo, object context, object value);
    }

    /// <summary>
    /// A property saved through an ICustomPropertyProvider: its name and the type of its value.
    /// </summary>
    public class CustomPropertyInfo
    {
        public CustomPropertyInfo(string name, Type propertyType)
        {
            this.Name = name;
            this.PropertyType = propertyType;
        }

        public string Name { get; }

        public Type PropertyType { get; }
    }
}
