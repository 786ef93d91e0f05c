/*
 * Holds the app's filter list as one lazily created shared collection and saves it to, or loads it
 * from, a JSON file. Load reads the file, rewrites its lowercase keys to the Filter property
 * names, deserializes the list and only then replaces the current items. Save serializes the
 * collection and rewrites the keys back to lowercase. The overloads without a path use
 * filters.json in a WiFiExplorer folder under local app data. Any exception on either path is
 * written to Trace and otherwise ignored.
 */
using Syrivo.Collections;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;

namespace WiFiExplorer
{
    public class FilterManager : ObservableNotifiableCollection<Filter>
    {
        /// <summary>
        /// Private, so SharedManager is the only way to get an instance.
        /// </summary>
        private FilterManager()
        {
        }

        public static FilterManager SharedManager
        {
            get
            {
                // The lock makes concurrent first calls agree on a single instance; later calls
                // still take the lock.
                lock (locker)
                {
                    if (instance == null)
                    {
                        instance = new FilterManager();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Yields lazily, so the items seen are those present when the sequence is iterated, not
        /// when this is called.
        /// </summary>
        public IEnumerable<Filter> EnumerateFilters()
        {
            foreach (var item in Items)
            {
                yield return item;
            }
        }

        public void Load()
        {
            Load(PathForFilters());
        }

        public void Load(string path)
        {
            try
            {
                // Clear runs once the file is read, so a missing or unreadable file keeps the old
                // filters; the catch only traces the error.
                var list = JsonSerializer.Deserialize<List<Filter>>(
                        ConvertFromIntermediateFormat(File.ReadAllText(path))
                );
                Clear();

                // Deserialize returns null for a file containing the JSON literal null; the
                // collection is then left empty.
                if (list != null)
                {
                    foreach (var filter in list)
                    {
                        Add(filter);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        public void Save()
        {
            Save(PathForFilters());
        }

        public void Save(string path)
        {
            try
            {
                // The manager is serialized as a collection, giving a JSON array of its filters.
                var json = ConvertToIntermediateFormat(JsonSerializer.Serialize(this));
                // Overwrites any existing file; a missing folder or an IO error goes to the catch
                // below.
                File.WriteAllText(path, json);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Example result: &lt;LocalApplicationData&gt;\WiFiExplorer\filters.json.
        /// </summary>
        private static string PathForFilters()
        {
            return System.IO.Path.Combine(
                    System.IO.Path.Combine(
                            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                            "WiFiExplorer"
                    ),
                    "filters.json"
            );
        }

        /// <summary>
        /// Maps file keys id, label, filter and show to Id, Label, Value and Show; being plain text
        /// replacement, it also rewrites any quoted string value spelled the same.
        /// </summary>
        private static string ConvertFromIntermediateFormat(string jsonString)
        {
            return jsonString.Replace("\"id\"", "\"Id\"")
                    .Replace("\"label\"", "\"Label\"")
                    .Replace("\"filter\"", "\"Value\"")
                    .Replace("\"show\"", "\"Show\"");
        }

        /// <summary>
        /// Exact inverse of ConvertFromIntermediateFormat, so Value is stored under the key filter.
        /// </summary>
        private static string ConvertToIntermediateFormat(string jsonString)
        {
            return jsonString.Replace("\"Id\"", "\"id\"")
                    .Replace("\"Label\"", "\"label\"")
                    .Replace("\"Value\"", "\"filter\"")
                    .Replace("\"Show\"", "\"show\"");
        }

        /// <summary>
        /// Guards the creation of instance in SharedManager.
        /// </summary>
        private static readonly object locker = new object();

        private static FilterManager instance;
    }
}
