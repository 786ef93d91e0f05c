/*
 * Keeps one process-wide collection of sensors and stores it as JSON in the local application data
 * folder. Load clears the collection, reads the file, renames the file's lowercase keys to the
 * property names, deserializes a list and adds each sensor. Save serializes the collection and
 * renames the keys back before writing. Both catch every exception and only write it to Trace, so
 * callers get no failure signal.
 */
using Syrivo.Collections;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using static System.Environment;

namespace Syrivo.Sensor
{
    public class SensorManager : ObservableNotifiableCollection<Sensor>
    {
        private static readonly object locker = new();
        private static SensorManager? instance;

        private SensorManager() { }

        public static SensorManager SharedManager
        {
            get
            {
                // The lock makes sure only one instance is ever created, even when several threads
                // read SharedManager at the same time.
                lock (locker)
                {
                    instance ??= new SensorManager();

                    return instance;
                }
            }
        }

        /// <summary>
        /// Yields from Items lazily, so sensors are read as the caller enumerates.
        /// </summary>
        public IEnumerable<Sensor> EnumerateSensors()
        {
            foreach (var item in Items)
            {
                yield return item;
            }
        }

        public void Load()
        {
            Load(PathForSensors());
        }

        public void Load(string path)
        {
            try
            {
                // Clearing happens before the read, so a missing or malformed file leaves the
                // collection empty instead of keeping the earlier sensors.
                Clear();
                var contents = File.ReadAllText(path);
                var sensors = JsonSerializer.Deserialize<List<Sensor>>(ConvertFromIntermediateFormat(contents));
                // A JSON document of just null deserializes to null, which leaves the collection
                // empty.
                if (sensors != null)
                {
                    foreach (var item in sensors)
                    {
                        Add(item);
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
            Save(PathForSensors());
        }

        public void Save(string path)
        {
            try
            {
                // Keys are renamed only after serializing, for example "Hostname":"h" becomes
                // "address":"h".
                var serialized  = JsonSerializer.Serialize(this);
                var json = ConvertToIntermediateFormat(serialized);
                File.WriteAllText(path, json);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        private static string PathForSensors()
        {
            return Path.Combine(Path.Combine(GetFolderPath(SpecialFolder.LocalApplicationData), "WiFiExplorer"), "sensors.json");
        }

        /// <summary>
        /// Each mapping must stay the exact inverse of the one in ConvertToIntermediateFormat, or a
        /// saved file will not load back the same.
        /// </summary>
        private static string ConvertFromIntermediateFormat(string jsonString)
        {
            /* Convert from cross platform intermediate format to internal format */

            return jsonString.Replace("\"id\"", "\"Id\"").
                              Replace("\"name\"", "\"Name\"").
                              Replace("\"address\"", "\"Hostname\"").
                              Replace("\"port\"", "\"Port\"").
                              Replace("\"interface\"", "\"WlanInterface\"").
                              Replace("\"mode\"", "\"Mode\"");
        }

        private static string ConvertToIntermediateFormat(string jsonString)
        {
            /* Convert from internal to a cross platform intermediate format */
            return jsonString.Replace("\"Id\"", "\"id\"").
                              Replace("\"Name\"", "\"name\"").
                              Replace("\"Hostname\"", "\"address\"").
                              Replace("\"Port\"", "\"port\"").
                              Replace("\"WlanInterface\"", "\"interface\"").
                              Replace("\"Mode\"", "\"mode\"");
        }
    }
}
