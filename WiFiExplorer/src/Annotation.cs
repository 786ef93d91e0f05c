/*
 * Stores a text value for a BSSID pattern and raises PropertyChanged for either property only when
 * the new string differs. Matches treats the pattern as a wildcard, so 00:11:* matches
 * 00:11:22:33:44:55.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace WiFiExplorer
{
    public class Annotation : INotifyPropertyChanged
    {
        private string bssid;
        private string value;

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        public string Bssid
        {
            get { return this.bssid; }
            set
            {
                if (value != this.bssid)
                {
                    this.bssid = value;
                    this.OnPropertyChanged(nameof(this.Bssid));
                }
            }
        }

        public string Value
        {
            get { return this.value; }
            set
            {
                if (value != this.value)
                {
                    this.value = value;
                    this.OnPropertyChanged(nameof(this.Value));
                }
            }
        }

        /// <summary>
        /// Fields are set directly, so building an instance raises no PropertyChanged.
        /// </summary>
        public Annotation(String bssid, String value)
        {
            this.bssid = bssid;
            this.value = value;
        }

        public Boolean Matches(String bssid)
        {
            // Escaping keeps other regex characters literal, and then the escaped ? and * become .
            // and .*; the anchors force a whole-string, case-sensitive match.
            var expr = "^" + Regex.Escape(this.bssid).Replace(@"\?", ".").Replace(@"\*", ".*") + "$";
            return Regex.IsMatch(bssid, expr);
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            // The local copy keeps the null check and the call on the same delegate, even if a
            // subscriber detaches in between.
            var handler = this.PropertyChanged;
            handler?.Invoke(this, args);
        }

        private void OnPropertyChanged(string propertyName)
        {
            this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
    }
}
