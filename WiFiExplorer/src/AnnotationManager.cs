/*
 * Keeps a single shared list of annotations keyed by BSSID, answers lookups for a given BSSID, and
 * reads and writes the list as a CSV file. Load merges file rows into the current items and Save
 * writes every item back. Both only trace their failures.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CsvHelper;
using System.Globalization;
using System.Linq;
using System.Diagnostics;
using Syrivo.Collections;

namespace WiFiExplorer
{
    public class AnnotationManager : ObservableNotifiableCollection<Annotation>
    {
        /// <summary>
        /// Private Constructor
        /// </summary>
        AnnotationManager()
        {
        }

        static AnnotationManager instance;

        /// <summary>
        /// Creates the instance on first access; locking the static locker makes concurrent first
        /// calls end up with the same instance.
        /// </summary>
        public static AnnotationManager SharedManager
        {
            get
            {
                lock (locker)
                {
                    if (instance == null)
                    {
                        instance = new AnnotationManager();
                    }

                    return instance;
                }
            }
        }

        /// <summary>
        /// Returns the first item whose Bssid equals the argument under ordinal string equality, or
        /// null when none does.
        /// </summary>
        public Annotation GetAnnotation(string bssid)
        {
            foreach (var an in Items)
            {
                if (an.Bssid == bssid)
                {
                    return an;
                }
            }

            return null;
        }

        /// <summary>
        /// An exact BSSID match wins outright and is returned alone; otherwise every item whose
        /// Matches accepts the BSSID is collected.
        /// </summary>
        public List<Annotation> GetAnnotations(string bssid)
        {
            var exactMatch = GetAnnotation(bssid);

            if (exactMatch != null)
            {
                return new List<Annotation> { exactMatch };
            }

            var results = Items.Where(x => x.Matches(bssid)).ToList();

            // If there is more than one, remove the wildcard (default)
            if (results.Count > 1)
            {
                // For example, matches on "*" and one other entry leave just the other entry,
                // while a lone "*" match is kept, so the wildcard only serves as a fallback.
                var defaultItem = results.Find(x => x.Bssid == "*");

                if (defaultItem != null)
                {
                    results.Remove(defaultItem);
                }
            }

            return results;
        }

        /// <summary>
        /// Yields lazily, so Items is read as the caller iterates, not when this method is called.
        /// </summary>
        public IEnumerable<Annotation> EnumerateAnnotations()
        {
            foreach (var an in Items)
            {
                yield return an;
            }
        }

        /// <summary>
        /// Convenience method that loads using the default application filename
        /// </summary>
        public void Load()
        {
            Load(PathForAnnotations());
        }

        static object locker = new object();

        public void Load(string path)
        {
            // Starting from a copy of the current items makes file rows merge onto them instead of
            // replacing them.
            var newItems = Items.ToList();

            try
            {
                using var sr = new StreamReader(path);
                using (var csv = new CsvReader(sr, CultureInfo.InvariantCulture, false))
                {
                    while (csv.Read())
                    {
                        // A row with fewer than two fields leaves a value null and is skipped by
                        // the check below.
                        csv.TryGetField(0, out string bssid);
                        csv.TryGetField(1, out string annotation);

                        if (bssid != null && annotation != null)
                        {
                            var a = new Annotation(bssid, annotation);
                            newItems.Add(a);
                        }
                    }

                    // Keeps one entry per BSSID, the last one added, so a file row overrides an
                    // existing item: an item "aa" with value x plus a row "aa","y" ends as one
                    // "aa" with y.
                    newItems = newItems
                        .GroupBy(x => x.Bssid)
                        .Select(x => x.Last())
                        .ToList();

                    // The collection is replaced only once the whole file is read, so a file that
                    // cannot be read leaves it as it was.
                    Clear();
                    AddRange(newItems);
                }
            }
            catch (Exception ex)
            {
                // Read and parse errors are only traced, and the caller gets no signal.
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Convenience method that saves using the default application filename
        /// </summary>
        public void Save()
        {
            Save(PathForAnnotations());
        }

        public void Save(string path)
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(path))
                using (CsvWriter csv = new CsvWriter(sw, CultureInfo.InvariantCulture, false))
                {
                    foreach (var an in Items)
                    {
                        // Writes one record per item and NextRecord ends each line; opening the
                        // StreamWriter on the path truncates earlier contents.
                        csv.WriteRecord(an);
                        csv.NextRecord();
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Builds the default path: the WiFiExplorer folder under the user's local application data
        /// folder, file annotations.csv.
        /// </summary>
        private static string PathForAnnotations()
        {
            // This is the local application data folder.
            var localAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            var folderPath = Path.Combine(localAppDataPath, "WiFiExplorer");
            return Path.Combine(folderPath, "annotations.csv");
        }
    }
}
