/*
 * Supplies filter suggestions from two sorted lists. One holds identifiers read from two plist
 * files in the Content directory, and the other a fixed set of keywords. A lazily created shared
 * instance fills both lists once, in its constructor. SuggestionsForFilter then picks a list by
 * the filter's prefix and returns its case-insensitive prefix matches. A load failure is traced
 * and leaves the identifier list partly filled.
 */
using System.Collections.Generic;
using System.Linq;

using NaturalSort.Extension;

using WiFiExplorer.Extensions;

namespace WiFiExplorer {

    public class FilterSuggestions {

        /// <summary>
        /// Guards creation of the shared instance so that concurrent first accesses build only one.
        /// </summary>
        private static readonly object locker = new object();

        private readonly List<string> _identifiers = [];
        private readonly List<string> _terms = [];

        private static FilterSuggestions instance;

        /// <summary>
        /// Private, so loading runs exactly once, through SharedInstance.
        /// </summary>
        private FilterSuggestions() {
            this.Load();
        }

        public static FilterSuggestions SharedInstance {
            get {

                lock (locker) {
                    if (instance == null) {
                        instance = new FilterSuggestions();
                    }
                    return instance;
                }
            }
        }

        public List<string> SuggestionsForFilter(string filter) {

            List<string> result = [];

            if (!string.IsNullOrEmpty(filter)) {

                // Plain numbers such as "5" or "2.4" get no suggestions. "802.11" also parses as a
                // double, but the "802." check still lets it through.
                if (filter.StartsWith("802.") || !double.TryParse(filter, out double value)) {

                    // This check is case-sensitive, so "Dot11" searches the terms, while the
                    // matching itself ignores case.
                    if (filter.StartsWith("dot")) {
                        result.AddRange(_identifiers.Where(x => x.StartsWith(filter, System.StringComparison.OrdinalIgnoreCase)).ToList());
                    } else {
                        result.AddRange(_terms.Where(x => x.StartsWith(filter, System.StringComparison.OrdinalIgnoreCase)).ToList());
                    }
                }
            }

            return result;
        }

        private void Load() {

            List<Dictionary<string, string>> dictionaries = [];

            string contentDirectory = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Content");

            try {

                dictionaries.LoadFromFile(System.IO.Path.Combine(contentDirectory, "dot11.net.plist"));

                foreach (var dictionary in dictionaries) {

                    // Keeps only entries whose availability contains "pro". A missing key throws
                    // and skips the rest of this file.
                    if (dictionary["availability"].Contains("pro")) {
                        _identifiers.Add(dictionary["identifier"]);
                    }
                }

            } catch (System.Exception ex) {
                System.Diagnostics.Trace.Write(ex);
            }

            // Emptied before the second file is read into the same list.
            dictionaries.Clear();

            try {

                dictionaries.LoadFromFile(System.IO.Path.Combine(contentDirectory, "dot11.plist"));
                // Every entry of this file is added whatever its availability, and duplicates from
                // the first file stay.
                _identifiers.AddRange(dictionaries.Select(x => x["identifier"]).ToList());

            } catch (System.Exception ex) {
                System.Diagnostics.Trace.Write(ex);
            }

            _identifiers.Sort(NaturalSort.Extension.NaturalSortExtension.WithNaturalSort(System.StringComparison.OrdinalIgnoreCase));

            List<string> terms = new() {
                "open",
                "secure",
                "hidden",
                "wpa",
                "wpa2",
                "wpa3",
                "wep",
                "psk",
                "sae",
                "802.1X",
                "owe",
                "20MHz",
                "40MHz",
                "80MHz",
                "160MHz",
                "2.4GHz",
                "5GHz",
                "6GHz",
                "802.11a",
                "802.11b",
                "802.11g",
                "802.11n",
                "802.11ac",
                "802.11ax",
                "802.11d",
                "802.11e",
                "802.11h",
                "802.11i",
                "802.11k",
                "802.11p",
                "802.11r",
                "802.11s",
                "802.11u",
                "802.11v",
                "802.11w",
                "wifi4",
                "wifi5",
                "wifi6",
                "wifi7",
            };
            // Natural order sorts "20MHz", "40MHz", "80MHz", "160MHz" by value, whereas ordinal
            // order would put "160MHz" first.
            terms.Sort(NaturalSort.Extension.NaturalSortExtension.WithNaturalSort(System.StringComparison.OrdinalIgnoreCase));
            _terms.AddRange(terms);
        }
    }
}
