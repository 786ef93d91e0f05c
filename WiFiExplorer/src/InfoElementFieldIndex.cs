/*
 * Collects values from decoded fields under string identifiers. The indexer's setter appends to
 * that identifier's list rather than replacing it, and the getter joins the list with ", " into a
 * new InfoElementFieldValue. Options are stored apart and applied only when the list is read, so
 * they may be set before or after the values.
 */
using ManagedNativeWifi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.AccessControl;

namespace WiFiExplorer
{
    public class InfoElementFieldIndex
    {
        readonly Dictionary<string, List<InfoElementFieldValue>> _fields = new Dictionary<string, List<InfoElementFieldValue>>();
        readonly Dictionary<string, InfoElementFieldOption> _fieldOptions = new Dictionary<string, InfoElementFieldOption>();

        public InfoElementFieldValue this[string index]
        {
            get
            {
                if (_fields.ContainsKey(index))
                {
                    InfoElementFieldOption options = InfoElementFieldOption.None;

                    if (_fieldOptions.ContainsKey(index))
                    {
                        options |= _fieldOptions[index];
                    }

                    List<InfoElementFieldValue> fields = _fields[index];

                    if (options.HasFlag(InfoElementFieldOption.Sort))
                    {
                        // Sorts the stored list in place, so the sorted order persists for later
                        // reads.
                        fields.Sort((v1, v2) => v1.CompareTo(v2));
                    }

                    if (options.HasFlag(InfoElementFieldOption.Unique))
                    {
                        // Distinct makes a local copy, so the stored list keeps its duplicates.
                        fields = fields.Distinct().ToList();
                    }

                    return new InfoElementFieldValue(string.Join(", ", fields));
                }

                // An unknown identifier yields an empty value without creating an entry.
                return new InfoElementFieldValue(string.Empty);
            }

            set
            {
                if (!_fields.ContainsKey(index))
                {
                    _fields[index] = new List<InfoElementFieldValue>();
                }

                // E.g. assigning a then b to one key reads back as "a, b".
                _fields[index].Add(value);
            }
        }

        public bool HasField(string identifier)
        {
            return _fields.ContainsKey(identifier);
        }

        public void SetOptions(string identifier, InfoElementFieldOption options)
        {
            if (_fieldOptions.ContainsKey(identifier))
            {
                // Options are ORed in, so they only accumulate.
                _fieldOptions[identifier] |= options;
            }
            else
            {
                _fieldOptions[identifier] = options;
            }
        }
    }
}
