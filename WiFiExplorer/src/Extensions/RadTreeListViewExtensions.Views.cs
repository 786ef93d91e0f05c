using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.Json;
using System.Text.Json.Serialization;
using Telerik.Windows.Controls;
using WiFiExplorer.Properties;

namespace WiFiExplorer.Extensions
{
    /// <summary>
    /// Keeps the column layout and sort order of the Advanced Details tree in the settings. The
    /// values are the ones TreeListViewCustomPropertyProvider gives and takes back, kept as JSON.
    /// </summary>
    public static partial class RadTreeListViewExtensions
    {
        private static readonly TreeListViewCustomPropertyProvider StateProvider = new TreeListViewCustomPropertyProvider();
        private static readonly JsonSerializerOptions StateSerializerOptions = new JsonSerializerOptions { Converters = { new GridViewLengthJsonConverter() } };

        /// <summary>
        /// Puts back what SaveState kept; with nothing kept, the tree stays as its XAML made it.
        /// </summary>
        public static void LoadState(this RadTreeListView treeListView)
        {
            string state = Settings.Default.AdvancedDetailsState;
            if (string.IsNullOrEmpty(state))
            {
                return;
            }

            var values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(state);
            foreach (var property in StateProvider.GetCustomProperties())
            {
                if (values.TryGetValue(property.Name, out JsonElement value))
                {
                    StateProvider.RestoreValue(property, treeListView, value.Deserialize(property.PropertyType, StateSerializerOptions));
                }
            }
        }

        public static void SaveState(this RadTreeListView treeListView)
        {
            var values = new Dictionary<string, object>();
            foreach (var property in StateProvider.GetCustomProperties())
            {
                values[property.Name] = StateProvider.ProvideValue(property, treeListView);
            }

            Settings.Default.AdvancedDetailsState = JsonSerializer.Serialize(values, StateSerializerOptions);
            // The main window saves the settings before its views hear that it closes, so the
            // state is saved here.
            Settings.Default.Save();
        }

        /// <summary>
        /// Writes a column width as the text its TypeConverter reads back, such as "*", "2*" or
        /// "120".
        /// </summary>
        private class GridViewLengthJsonConverter : JsonConverter<GridViewLength>
        {
            private static readonly TypeConverter Converter = TypeDescriptor.GetConverter(typeof(GridViewLength));

            public override GridViewLength Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                return (GridViewLength)Converter.ConvertFromInvariantString(reader.GetString());
            }

            public override void Write(Utf8JsonWriter writer, GridViewLength value, JsonSerializerOptions options)
            {
                writer.WriteStringValue(Converter.ConvertToInvariantString(value));
            }
        }
    }
}
