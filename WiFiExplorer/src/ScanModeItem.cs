using System;
using System.ComponentModel;

namespace WiFiExplorer
{
    /// <summary>
    /// An entry of the scan mode list: a header, a wireless interface, a sensor, or an action such
    /// as Manage Sensors. Header is the text shown and may change while the entry is listed (a
    /// renamed sensor); Id ties an interface or sensor entry to what it scans.
    /// </summary>
    public class ScanModeItem : INotifyPropertyChanged
    {
        private string header;

        public ScanModeItem(string header)
        {
            this.header = header;
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        public string Header
        {
            get { return this.header; }
            set
            {
                if (this.header != value)
                {
                    this.header = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Header)));
                }
            }
        }

        public Guid Id { get; protected set; }

        /// <summary>
        /// Names an entry that is an action rather than a scan source, e.g. "ManageSensors".
        /// </summary>
        public string? UniqueName { get; set; }

        /// <summary>
        /// False for header entries; ScanMode.xaml disables their rows so they cannot be chosen.
        /// </summary>
        public bool IsSelectable { get; protected set; } = true;
    }
}
