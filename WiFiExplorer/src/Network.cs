/*
 * Models one scanned Wi-Fi network as a bindable object whose setters raise PropertyChanged only
 * on real changes, and also announce derived properties such as WideChannel, IsHidden and
 * Generation. The constructor and every scan update go through SetParameters. It copies the scan
 * values, looks up the vendor and network type, runs ParseInformationElements over the raw element
 * bytes, and finally rebuilds the snapshot that dot11.net filter terms read. Parsed elements and
 * their field index are built lazily and dropped whenever IeData changes. MatchesFilterExpression
 * tokenizes a filter, evaluates it with an operator stack and a result stack, and hands bare terms
 * to MatchesFilter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using WiFiExplorer.Extensions;


namespace WiFiExplorer
{
    /// <summary>
    /// One instance per BSSID. Bssid, Color and CarrierBssid are fixed at construction. All other
    /// state is refreshed in place by SetParameters on each scan update, so bound views keep the
    /// same object and only see change events for values that actually moved.
    /// </summary>
    public class Network : INotifyPropertyChanged
    {
        private bool _isConnected;
        private bool _isStale;
        private string _ssid;
        private bool _isFiltered;
        private bool _isHighlighted;
        /// <summary>
        /// Cached result of GetDeviceId, where null means not yet built. The Vendor setter resets
        /// it, so the next call recomputes it with the new vendor's nickname.
        /// </summary>
        private string _deviceId;
        private string _vendor;
        private string _deviceName;
        private NetworkType _networkType;
        /// <summary>
        /// Raw information-element bytes, laid out as type byte, length byte, payload. The lazy
        /// caches below are all derived from this array.
        /// </summary>
        private byte[]? _ieData;
        private int _frequency;
        private double _beaconInterval;
        private ulong _timestamp;
        private int _channel;
        private ChannelWidth _channelWidth;
        private SecondaryChannelOffset _secondaryChannelOffset;
        /// <summary>
        /// Center segment channel numbers from VHT, HE or EHT operation elements. A value of 0
        /// means none was parsed, and GetChannelCenter then falls back to computing the center from
        /// the primary channel.
        /// </summary>
        private int _channelCenterFrequencySegment0;
        private int _channelCenterFrequencySegment1;
        private Band _band;
        /// <summary>
        /// Country letters from the Country element, upper-cased, or null after a parse that found
        /// no such element.
        /// </summary>
        private string _countryCode;
        private PhyMode _phyMode;
        private AmendmentType _amendmentType;
        private CipherType _cipherType;
        /// <summary>
        /// Starts empty rather than null, because the filter and the snapshot compare Annotations
        /// against string.Empty to decide whether there is anything to search.
        /// </summary>
        private string _annotations = string.Empty;
        /// <summary>
        /// Holds the Constants.NoRssiData marker until the first SetParameters copies the scan's
        /// RSSI.
        /// </summary>
        private int _rssi = Constants.NoRssiData;
        /// <summary>
        /// -1 means no airtime could be computed. ComputeBeaconAirtime returns -1 when no positive
        /// minimum rate is known and 0 for a nontransmitted BSSID.
        /// </summary>
        private double _beaconAirtime = -1;
        /// <summary>
        /// Unknown lets ParseInformationElements derive the mode from RSN and WPA findings. That
        /// derivation only replaces a mode that is Unknown or Wep.
        /// </summary>
        private SecurityMode _securityMode = SecurityMode.Unknown;
        /// <summary>
        /// Stays Unknown unless a Mobility Domain element with a 3-byte body is parsed.
        /// </summary>
        private FastTransitionMode _fastTransitionMode = FastTransitionMode.Unknown;
        /// <summary>
        /// Empty arrays rather than null, so the setters' SequenceEqual and the Min/Max properties'
        /// FirstOrDefault and LastOrDefault work before any rates exist; on an empty array those
        /// properties yield 0.
        /// </summary>
        private double[] _basicRates = Array.Empty<double>();
        private double[] _rates = Array.Empty<double>();
        /// <summary>
        /// -1 means no station count was supplied by the scan, a BSS Load element or the other
        /// element that carries a count. The snapshot leaves dot11.net.stations out in that case.
        /// </summary>
        private int _stations = -1;
        /// <summary>
        /// -1 marks missing utilization. HasChannelUtilization tests for &gt;= 0, and a BSS Load
        /// element yields values from 0 to 100.
        /// </summary>
        private int _channelUtilization = -1;
        /// <summary>
        /// One stream until the HT, VHT or HE capability parsing in pass three finds more.
        /// </summary>
        private int _streams = 1;
        /// <summary>
        /// -1 until the first parse counts elements. The snapshot includes ie_count and
        /// ie_total_length only when the value is 0 or more.
        /// </summary>
        private int _ieCount = -1;
        private int _ieTotalLength = -1;
        /// <summary>
        /// Initialised to the construction time in UTC. SetParameters then overwrites it with the
        /// scan's own Seen value.
        /// </summary>
        private DateTime _lastSeen = DateTime.UtcNow;
        /// <summary>
        /// Lazy caches derived from IeData. Each stays null until first read, and all three are
        /// cleared together when IeData changes, so they always describe the same byte array.
        /// </summary>
        private List<InfoElement>? _infoElements;
        private List<InfoElementField>? _infoFields;
        private InfoElementFieldIndex? _fields;
        private double _beaconRate;
        private BeaconMode _beaconMode;

        /// <summary>
        /// Filter snapshot keyed by dot11.net.* names. MatchesFilterExpression only reads it;
        /// BuildNetworkFieldValueIndex builds a complete new dictionary and swaps it in.
        /// </summary>
        private Dictionary<string, string> _networkFields = new Dictionary<string, string>();

        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int memcmp(byte[] b1, byte[] b2, long count);
        #region Properties

        /// <summary>
        /// Display color drawn once per instance by ColorFactory in the constructor; scan updates
        /// leave it unchanged.
        /// </summary>
        public System.Windows.Media.Color Color { get; }
        /// <summary>
        /// Upper-cased in the constructor, so GetDeviceId slices and quoted-BSSID filters see a
        /// single casing.
        /// </summary>
        public string Bssid { get; }
        /// <summary>
        /// BSSID of the carrying network when the scan supplies one. When it is non-empty,
        /// SetParameters uses it instead of Bssid for the vendor lookup.
        /// </summary>
        public string? CarrierBssid { get; }

        public bool IsConnected
        {
            get => _isConnected;
            set
            {
               
                // Every setter in this class has this shape: the field is written and
                // PropertyChanged raised only when the value differs. Repeated scan updates with
                // unchanged data therefore raise no events.
                if (_isConnected != value)
                {
                    _isConnected = value;
                    NotifyPropertyChanged(nameof(IsConnected));
                }
            }
        }

        public bool IsStale
        {
            get => _isStale;
            set
            {
                if (_isStale != value)
                {
                    _isStale = value;
                    NotifyPropertyChanged(nameof(IsStale));
                }
            }
        }

        public string Ssid
        {
            get => _ssid;
            set
            {
                if (_ssid != value)
                {
                    _ssid = value;
                    NotifyPropertyChanged(nameof(Ssid));
                    // IsHidden is derived from Ssid and has no field of its own, so its change is
                    // announced from here.
                    NotifyPropertyChanged(nameof(IsHidden));
                }
            }
        }

        public bool IsFiltered
        {
            get => _isFiltered;
            set
            {
                if (_isFiltered != value)
                {
                    _isFiltered = value;
                    NotifyPropertyChanged(nameof(IsFiltered));
                }
            }
        }

        public bool IsHighlighted
        {
            get => _isHighlighted;
            set
            {
                if (_isHighlighted != value)
                {
                    _isHighlighted = value;
                    NotifyPropertyChanged(nameof(IsHighlighted));
                }
            }
        }

        /// <summary>
        /// Builds the label once and caches it in _deviceId. When the vendor database has a
        /// nickname for Vendor, the label is the nickname followed by part of the BSSID; otherwise
        /// it is the BSSID itself. Clearing happens only in the Vendor setter, so a nickname added
        /// to the database later is not picked up for an unchanged vendor.
        /// </summary>
        public string GetDeviceId()
        {
            if (_deviceId == null)
            {
                // Use the BSSID as the identifier, or generate a device-specific ID
                var bssid = Bssid;

                // Check if we have a nickname for this vendor
                var deviceNickname = VendorDatabase.SharedDatabase.NicknameForVendor(Vendor);

                // If we have a nickname, apply it
                if (deviceNickname is not null)
                {
                    // Example: for BSSID AA:BB:CC:DD:EE:FF, bssid[8..] is ":DD:EE:FF", so nickname
                    // X gives "X:DD:EE:FF". The joined text is also used as a format string with
                    // the nickname as argument 0, so a {0} inside the nickname becomes the
                    // nickname again. The slice requires Bssid to be at least 8 characters long.
                    _deviceId = string.Format(deviceNickname + bssid[8..], deviceNickname);
                }
                else
                {
                    _deviceId = bssid;
                }

            }
            return _deviceId;
        }

        public string? Vendor
        {
            get => _vendor;
            set
            {
                if (_vendor != value)
                {
                    _vendor = value;
                    // Clearing the cached device ID makes GetDeviceId apply the new vendor's
                    // nickname on its next call.
                    _deviceId = null;
                    NotifyPropertyChanged(nameof(Vendor));
                    // VendorIcon and VendorUri are looked up from Vendor on each read, so their
                    // bindings must be told to refresh here.
                    NotifyPropertyChanged(nameof(VendorIcon));
                    NotifyPropertyChanged(nameof(VendorUri));
                }
            }
        }

        public string DeviceName
        {
            get => _deviceName;
            set
            {
                if (_deviceName != value)
                {
                    _deviceName = value;
                    NotifyPropertyChanged(nameof(DeviceName));
                }
            }
        }

        public string? Annotations
        {
            get => _annotations;
            set
            {
                if (_annotations != value)
                {
                    _annotations = value;
                    NotifyPropertyChanged(nameof(Annotations));
                    // Rebuilding the snapshot here lets a dot11.net.annotations filter see the new
                    // text at once, instead of after the next scan update.
                    BuildNetworkFieldValueIndex();
                }
            }
        }

        public NetworkType Type
        {
            get => _networkType;
            set
            {
                if (_networkType != value)
                {
                    _networkType = value;
                    NotifyPropertyChanged(nameof(Type));
                }
            }
        }

        public byte[]? IeData
        {
            get => _ieData;
            set
            {
                // A null on either side counts as a change. Assigning null, or assigning into a
                // null field, therefore always clears the caches and notifies. Two non-null arrays
                // are compared by content, so a new array holding the same bytes changes nothing.
                if (_ieData == null ||
                    value == null ||
                    !_ieData.SequenceEqual(value))
                {
                    _ieData = value;
                    // Dropping the parsed elements, their fields and the field index together
                    // forces InfoElements, InfoElementFields and Fields to be rebuilt from the new
                    // bytes on their next read.
                    _infoElements = null;
                    _infoFields = null;
                    _fields = null;
                    NotifyPropertyChanged(nameof(IeData));
                    // Fields has no setter and is rebuilt lazily, so bindings are told to read it
                    // again.
                    NotifyPropertyChanged(nameof(Fields));
                }
            }
        }

        public int Rssi
        {
            get => _rssi;
            set
            {
                if (_rssi != value)
                {
                    _rssi = value;
                    NotifyPropertyChanged(nameof(Rssi));
                }
            }
        }

        public int Frequency
        {
            get => _frequency;
            set
            {
                if (_frequency != value)
                {
                    _frequency = value;
                    NotifyPropertyChanged(nameof(Frequency));
                }
            }
        }

        public double BeaconInterval
        {
            get => _beaconInterval;
            set
            {
                if (_beaconInterval != value)
                {
                    _beaconInterval = value;
                    NotifyPropertyChanged(nameof(BeaconInterval));
                }
            }
        }

        public double BeaconAirtime
        {
            get => _beaconAirtime;
            set
            {
                if (_beaconAirtime != value)
                {
                    _beaconAirtime = value;
                    NotifyPropertyChanged(nameof(BeaconAirtime));
                }
            }
        }

        public ulong Timestamp
        {
            get => _timestamp;
            set
            {
                if (_timestamp != value)
                {
                    _timestamp = value;
                    NotifyPropertyChanged(nameof(Timestamp));
                }
            }
        }

        public int Channel
        {
            get => _channel;
            set
            {
                if (_channel != value)
                {
                    _channel = value;
                    NotifyPropertyChanged(nameof(Channel));
                    // WideChannel is computed from Channel, ChannelWidth, SecondaryChannelOffset
                    // and both center segments, so each of those setters announces it.
                    NotifyPropertyChanged(nameof(WideChannel));
                }
            }
        }

        public ChannelWidth ChannelWidth
        {
            get => _channelWidth;
            set
            {
                if (_channelWidth != value)
                {
                    _channelWidth = value;
                    NotifyPropertyChanged(nameof(ChannelWidth));
                    NotifyPropertyChanged(nameof(WideChannel));
                }
            }
        }

        /// <summary>
        /// Computed by GetChannelCenter on every read; nothing is cached.
        /// </summary>
        public int WideChannel => GetChannelCenter();

        public SecondaryChannelOffset SecondaryChannelOffset
        {
            get => _secondaryChannelOffset;
            set
            {
                if (_secondaryChannelOffset != value)
                {
                    _secondaryChannelOffset = value;
                    NotifyPropertyChanged(nameof(SecondaryChannelOffset));
                    NotifyPropertyChanged(nameof(WideChannel));
                }
            }
        }

        public int ChannelCenterFrequencySegment0
        {
            get => _channelCenterFrequencySegment0;
            set
            {
                if (_channelCenterFrequencySegment0 != value)
                {
                    _channelCenterFrequencySegment0 = value;
                    NotifyPropertyChanged(nameof(ChannelCenterFrequencySegment0));
                    NotifyPropertyChanged(nameof(WideChannel));
                }
            }
        }

        public int ChannelCenterFrequencySegment1
        {
            get => _channelCenterFrequencySegment1;
            set
            {
                if (_channelCenterFrequencySegment1 != value)
                {
                    _channelCenterFrequencySegment1 = value;
                    NotifyPropertyChanged(nameof(ChannelCenterFrequencySegment1));
                    NotifyPropertyChanged(nameof(WideChannel));
                }
            }
        }

        public Band Band
        {
            get => _band;
            set
            {
                if (_band != value)
                {
                    _band = value;
                    NotifyPropertyChanged(nameof(Band));
                }
            }
        }

        public string CountryCode
        {
            get => _countryCode;
            set
            {
                if (_countryCode != value)
                {
                    _countryCode = value;
                    NotifyPropertyChanged(nameof(CountryCode));
                }
            }
        }

        public PhyMode PhyMode
        {
            get => _phyMode;
            set
            {
                if (_phyMode != value)
                {
                    _phyMode = value;
                    NotifyPropertyChanged(nameof(PhyMode));
                    // Generation is computed from the PhyMode flags, so it changes whenever
                    // PhyMode does.
                    NotifyPropertyChanged(nameof(Generation));
                }
            }
        }

        public AmendmentType AmendmentType
        {
            get => _amendmentType;
            set
            {
                if (_amendmentType != value)
                {
                    _amendmentType = value;
                    NotifyPropertyChanged(nameof(AmendmentType));
                }
            }
        }

        public SecurityMode SecurityMode
        {
            get => _securityMode;
            set
            {
                if (_securityMode != value)
                {
                    _securityMode = value;
                    NotifyPropertyChanged(nameof(SecurityMode));
                    // IsSecure and IsOpen both depend only on SecurityMode.
                    NotifyPropertyChanged(nameof(IsSecure));
                    NotifyPropertyChanged(nameof(IsOpen));
                }
            }
        }

        public CipherType CipherType
        {
            get => _cipherType;
            set
            {
                if (_cipherType != value)
                {
                    _cipherType = value;
                    NotifyPropertyChanged(nameof(CipherType));
                }
            }
        }

        public FastTransitionMode FastTransitionMode
        {
            get => _fastTransitionMode;
            set
            {
                if (_fastTransitionMode != value)
                {
                    _fastTransitionMode = value;
                    NotifyPropertyChanged(nameof(FastTransitionMode));
                }
            }
        }

        public double[] BasicRates
        {
            get => _basicRates;
            set
            {
                // The new value must not be null, because SequenceEqual rejects a null sequence.
                // MinBasicRate and MaxBasicRate are read from the ends of this array, which is why
                // they are announced with it.
                if (!_basicRates.SequenceEqual(value))
                {
                    _basicRates = value;
                    NotifyPropertyChanged(nameof(BasicRates));
                    NotifyPropertyChanged(nameof(MinBasicRate));
                    NotifyPropertyChanged(nameof(MaxBasicRate));
                }
            }
        }

        /// <summary>
        /// Joins the values with ", " using the current culture's number format. For example, {1,
        /// 2, 5.5} gives "1, 2, 5.5" where the decimal separator is a point.
        /// </summary>
        public string BasicRatesList => string.Join(", ", BasicRates);

        public double[] Rates
        {
            get => _rates;
            set
            {
                // Same rule as BasicRates: the input must be non-null and is compared by content,
                // and MinRate and MaxRate come from the array ends.
                if (!_rates.SequenceEqual(value))
                {
                    _rates = value;
                    NotifyPropertyChanged(nameof(Rates));
                    NotifyPropertyChanged(nameof(MinRate));
                    NotifyPropertyChanged(nameof(MaxRate));
                }
            }
        }

        public int Stations
        {
            get => _stations;
            set
            {
                if (_stations != value)
                {
                    _stations = value;
                    NotifyPropertyChanged(nameof(Stations));
                }
            }
        }

        public int ChannelUtilization
        {
            get => _channelUtilization;
            set
            {
                if (_channelUtilization != value)
                {
                    _channelUtilization = value;
                    NotifyPropertyChanged(nameof(ChannelUtilization));
                }
            }
        }

        public int Streams
        {
            get => _streams;
            set
            {
                if (_streams != value)
                {
                    _streams = value;
                    NotifyPropertyChanged(nameof(Streams));
                }
            }
        }

        public int IeCount
        {
            get => _ieCount;
            set
            {
                if (_ieCount != value)
                {
                    _ieCount = value;
                    NotifyPropertyChanged(nameof(IeCount));
                }
            }
        }

        public int IeTotalLength
        {
            get => _ieTotalLength;
            set
            {
                if (_ieTotalLength != value)
                {
                    _ieTotalLength = value;
                    NotifyPropertyChanged(nameof(IeTotalLength));
                }
            }
        }

        public DateTime LastSeen
        {
            get => _lastSeen;
            set
            {
                if (_lastSeen != value)
                {
                    _lastSeen = value;
                    NotifyPropertyChanged(nameof(LastSeen));
                }
            }
        }

        /// <summary>
        /// Parsed on first read and cached until IeData changes. BuildInformationElementList
        /// returns an empty list when IeData is null, so after a read this value is never null.
        /// </summary>
        public List<InfoElement>? InfoElements
        {
            get
            {
                if (_infoElements == null)
                {
                    _infoElements = BuildInformationElementList();
                }

                return _infoElements;
            }
        }

        public List<InfoElementField>? InfoElementFields
        {
            get
            {
                // InfoElements is read through its property, so this also triggers element parsing
                // when the cache is empty.
                if (_infoFields == null &&
                    InfoElements != null)
                {
                    // One top-level field per element, in the order the elements appear in IeData.
                    _infoFields = InfoElements.Select(x => x.Field).ToList();
                }

                return _infoFields;
            }
        }

        /// <summary>
        /// Index of every identified field across all elements. It is built on first read from
        /// InfoElementFields and cleared with the other caches when IeData changes.
        /// </summary>
        public InfoElementFieldIndex Fields
        {
            get
            {
                if (_fields == null)
                {
                    _fields = BuildInfoElementFieldIndex();
                }

                return _fields;
            }
        }

        public double BeaconRate
        {
            get => _beaconRate;
            set
            {
                if (_beaconRate != value)
                {
                    _beaconRate = value;
                    NotifyPropertyChanged(nameof(BeaconRate));
                }
            }
        }

        public BeaconMode BeaconMode
        {
            get => _beaconMode;
            set
            {
                if (_beaconMode != value)
                {
                    _beaconMode = value;
                    NotifyPropertyChanged(nameof(BeaconMode));
                }
            }
        }

        #endregion
   
        /// <summary>
        /// Fixed identity is set before SetParameters, because SetParameters reads Bssid and
        /// CarrierBssid for the vendor lookup and ParseInformationElements starts from DeviceName.
        /// </summary>
        public Network(ScanNetwork network, string deviceName = null)
        {
            Bssid = network.Bssid.ToUpperInvariant();
            // Each instance draws its own color, so two Network objects for the same BSSID may be
            // drawn differently.
            Color = ColorFactory.SharedFactory.RandomColor();
            CarrierBssid = network.CarrierBssid;
            // A null name is allowed here. SetParameters replaces it whenever the scan carries a
            // non-empty name.
            DeviceName = deviceName;

            SetParameters(network);
        }

        /// <summary>
        /// Copies a scan result into this object and re-derives everything from its element bytes.
        /// Order matters: IeData must be set before the vendor lookup that reads it, and the
        /// snapshot is rebuilt last so it reflects parsed values. Later calls overwrite most
        /// values, but the SSID, device name and rates keep their earlier values when the new scan
        /// and its elements supply none.
        /// </summary>
        public void SetParameters(ScanNetwork network)
        {
            // Scales by 1.024, so a scan interval of 100 becomes 102.4. The factor matches the
            // 802.11 time unit of 1024 microseconds.
            BeaconInterval = network.BeaconInterval * 1.024f;
            Timestamp = network.Timestamp;
            Frequency = network.Frequency;
            Channel = network.Channel;
            Rssi = network.Rssi;
            Band = network.Band;
            SecurityMode = network.SecurityMode;
            // Setting IeData clears the parsed-element caches when the bytes changed. It has to
            // happen before VendorSpecificOUIs below, which reads the IeData property rather than
            // the scan.
            IeData = network.IeData;
            // network.IeData must not be null here, since its Length is read directly.
            IeTotalLength = network.IeData.Length;
            BeaconRate = network.Rate;
            // BeaconMode feeds ComputeBeaconAirtime at the end of the parse, where a
            // nontransmitted BSSID gets an airtime of 0.
            BeaconMode = network.Transmitted ? BeaconMode.Transmitted : BeaconMode.Nontransmitted;
            BasicRates = network.BasicRates;
            LastSeen = network.Seen;

            // A non-empty carrier BSSID takes precedence over the network's own BSSID for the
            // vendor lookup.
            var bssid = !string.IsNullOrEmpty(CarrierBssid)
                ? CarrierBssid
                : Bssid;

            // The OUIs of the vendor-specific elements are passed along with the BSSID.
            // ParseInformationElements may later replace this result with a vendor whose element
            // OUI the database knows.
            Vendor = VendorDatabase.SharedDatabase.VendorForBSSID(bssid, VendorSpecificOUIs());
            DeviceName = !string.IsNullOrEmpty(network.DeviceName)
                ? network.DeviceName
                : DeviceName;

            // A capability value of 65535 leaves Type as it was; any other value re-derives it
            // from the ESS and IBSS bits.
            if (network.CapabilityInformation != 65535)
            {
                // ESS clear with IBSS set is ad hoc, and both clear is mesh. ESS set is
                // infrastructure whatever the IBSS bit says.
                if ((network.CapabilityInformation & IeFields.CapabilityEssMask) == 0 && (network.CapabilityInformation & IeFields.CapabilityIbssMask) != 0)
                {
                    Type = NetworkType.AdHoc;
                }
                else if ((network.CapabilityInformation & IeFields.CapabilityEssMask) == 0 && (network.CapabilityInformation & IeFields.CapabilityIbssMask) == 0)
                {
                    Type = NetworkType.Mesh;
                }
                else
                {
                    Type = NetworkType.Infrastructure;
                }
            }

            // Seeds Rates with {0, MaxRate} so MaxRate has a value when no rate elements are
            // parsed; parsed rates replace it. In that case MinRate is 0, so ComputeBeaconAirtime
            // returns -1.
            if (network.MaxRate > 0)
            {
                Rates = new[] { 0.0, network.MaxRate };
            }

            // Uses the scan's bytes together with the properties just set, such as Band,
            // SecurityMode and DeviceName, which several branches of the parse read.
            ParseInformationElements(network);

            // Rebuilt last so the dot11.net.* filter terms see the values parsed above.
            BuildNetworkFieldValueIndex();
        }

        /// <summary>
        /// Converted from dBm by Units.DbmToPercentage on each read. RSSI filter terms ending in %
        /// use this value.
        /// </summary>
        public int RssiAsPercentage => Units.DbmToPercentage(Rssi);

        /// <summary>
        /// Unknown security counts as open, since IsSecure excludes both Open and Unknown.
        /// </summary>
        public bool IsOpen => !IsSecure;

        public bool IsSecure
        {
            get
            {
                // EnhancedOpen counts as secure here, while IsSecurityOpen only matches Open.
                return SecurityMode != SecurityMode.Open && SecurityMode != SecurityMode.Unknown;
            }
        }

        public bool IsHidden
        {
            // Both a null SSID and an empty one count as hidden.
            get => Ssid == null || Ssid.Length == 0;
        }

        /// <summary>
        /// Transition modes that still include WPA count as well, so a Wpa2PersonalTransition
        /// network matches both the WPA and WPA2 filter terms.
        /// </summary>
        public bool IsSecurityWPA
        {
            get
            {
                switch (SecurityMode)
                {
                    case SecurityMode.WpaPersonal:
                    case SecurityMode.WpaEnterprise:
                    case SecurityMode.Wpa2PersonalTransition:
                    case SecurityMode.Wpa2EnterpriseTransition:
                        return true;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// The WPA3 transition and compatibility modes and Wpa2PersonalSae count here too.
        /// Wpa3Personal, Wpa3Enterprise and Wpa3Enterprise192Bit do not.
        /// </summary>
        public bool IsSecurityWPA2
        {
            get
            {
                switch (SecurityMode)
                {
                    case SecurityMode.Wpa2Personal:
                    case SecurityMode.Wpa2PersonalTransition:
                    case SecurityMode.Wpa2Enterprise:
                    case SecurityMode.Wpa2EnterpriseTransition:
                    case SecurityMode.Wpa2PersonalSae:
                    case SecurityMode.Wpa3PersonalTransition:
                    case SecurityMode.Wpa3PersonalCompatibility:
                    case SecurityMode.Wpa3EnterpriseTransition:
                        return true;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Every mode with WPA3 in its name counts, including the transition and compatibility
        /// modes.
        /// </summary>
        public bool IsSecurityWPA3
        {
            get
            {
                switch (SecurityMode)
                {
                    case SecurityMode.Wpa3Personal:
                    case SecurityMode.Wpa3PersonalTransition:
                    case SecurityMode.Wpa3PersonalCompatibility:
                    case SecurityMode.Wpa3Enterprise:
                    case SecurityMode.Wpa3EnterpriseTransition:
                    case SecurityMode.Wpa3Enterprise192Bit:
                        return true;

                    default:
                        return false;
                }
            }
        }

        public bool IsSecurityWEP
        {
            get
            {
                switch (SecurityMode)
                {
                    case SecurityMode.Wep:
                    case SecurityMode.DynamicWep:
                        return true;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Modes matched by the PSK filter term. Wpa3PersonalTransition is included; Wpa3Personal,
        /// Wpa3PersonalCompatibility and Wpa2PersonalSae are not.
        /// </summary>
        public bool IsSecurityPSK
        {
            get
            {
                switch (SecurityMode)
                {
                    case SecurityMode.WpaPersonal:
                    case SecurityMode.Wpa2Personal:
                    case SecurityMode.Wpa2PersonalTransition:
                    case SecurityMode.Wpa3PersonalTransition:
                        return true;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Modes matched by the SAE filter term. Wpa3PersonalTransition appears in both this list
        /// and the PSK list.
        /// </summary>
        public bool IsSecuritySAE
        {
            get
            {
                switch (SecurityMode)
                {
                    case SecurityMode.Wpa2PersonalSae:
                    case SecurityMode.Wpa3Personal:
                    case SecurityMode.Wpa3PersonalTransition:
                    case SecurityMode.Wpa3PersonalCompatibility:
                        return true;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Every enterprise mode from WPA through WPA3 192-bit counts; DynamicWep does not.
        /// </summary>
        public bool IsSecurity8021X
        {
            get
            {
                switch (SecurityMode)
                {
                    case SecurityMode.WpaEnterprise:
                    case SecurityMode.Wpa2Enterprise:
                    case SecurityMode.Wpa2EnterpriseTransition:
                    case SecurityMode.Wpa3Enterprise:
                    case SecurityMode.Wpa3EnterpriseTransition:
                    case SecurityMode.Wpa3Enterprise192Bit:
                        return true;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Exact match only, unlike IsOpen, which is also true for Unknown.
        /// </summary>
        public bool IsSecurityOpen
        {
            get
            {
                return SecurityMode == SecurityMode.Open;
            }
        }

        /// <summary>
        /// Only EnhancedOpen, which IsSecure treats as secure.
        /// </summary>
        public bool IsSecurityOWE
        {
            get
            {
                return SecurityMode == SecurityMode.EnhancedOpen;
            }
        }

        /// <summary>
        /// False for the initial -1, and true once BSS Load or the scan gives any value, including
        /// 0.
        /// </summary>
        public bool HasChannelUtilization
        {
            get => ChannelUtilization >= 0;
        }

        /// <summary>
        /// When the array came from a parse it is sorted ascending, so the first element is the
        /// lowest. An empty array yields 0.
        /// </summary>
        public double MinBasicRate
        {
            get => BasicRates.FirstOrDefault();
        }

        /// <summary>
        /// The last element is the highest for a sorted array; an empty array yields 0.
        /// </summary>
        public double MaxBasicRate
        {
            get => BasicRates.LastOrDefault();
        }

        /// <summary>
        /// When SetParameters seeded {0, MaxRate} and no rates were parsed, this is 0.
        /// </summary>
        public double MinRate
        {
            get => Rates.FirstOrDefault();
        }

        public double MaxRate
        {
            get => Rates.LastOrDefault();
        }

        /// <summary>
        /// Null when no vendor is known. Otherwise the icon is looked up on each read, which is why
        /// the Vendor setter announces this property.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage? VendorIcon
        {
            get
            {
                if (Vendor == null)
                {
                    return null;
                }

                return VendorDatabase.SharedDatabase.IconForVendor(Vendor);
            }
        }

        public Uri? VendorUri
        {
            get
            {
                if (Vendor == null)
                {
                    return null;
                }

                return VendorDatabase.SharedDatabase.UriForVendor(Vendor);
            }
        }

        public bool Is2GHz()
        {
            return Band == Band.Band2GHz;
        }

        public bool Is5GHz()
        {
            return Band == Band.Band5GHz;
        }

        public bool Is6GHz()
        {
            return Band == Band.Band6GHz;
        }

        /// <summary>
        /// Picks the newest standard present in the PhyMode flags: be gives 7, ax 6, ac 5, n 4, and
        /// anything else -1. Example: a|n|ac gives 5, because ac is tested before n.
        /// </summary>
        public int Generation
        {
            get
            {
                int generation = -1;

                if (PhyMode.HasFlag(PhyMode.Ieee80211be))
                {
                    generation = 7;
                }
                else if (PhyMode.HasFlag(PhyMode.Ieee80211ax))
                {
                    generation = 6;
                }
                else if (PhyMode.HasFlag(PhyMode.Ieee80211ac))
                {
                    generation = 5;
                }
                else if (PhyMode.HasFlag(PhyMode.Ieee80211n))
                {
                    generation = 4;
                }

                return generation;
            }
        }

        /// <summary>
        /// Returns the center channel number of the whole operating block. It falls back to the
        /// primary channel when the width, band or channel is not covered. Examples: 5 GHz channel
        /// 44 at 80 MHz gives 42, and channel 36 at 40 MHz with the secondary above gives 38.
        /// </summary>
        public int GetChannelCenter()
        {
            int channel = Channel;

            if (ChannelWidth == ChannelWidth.ChannelWidth40MHz)
            {
                if (Is2GHz() || Is5GHz())
                {
                    if (SecondaryChannelOffset == SecondaryChannelOffset.Above)
                    {
                        // Secondary above puts the center two channel numbers up, e.g. 36 becomes
                        // 38 and 2.4 GHz channel 1 becomes 3.
                        return channel + 2;
                    }
                    else if (SecondaryChannelOffset == SecondaryChannelOffset.Below)
                    {
                        // Secondary below puts the center two numbers down, e.g. primary 40 with
                        // its secondary at 36 gives 38.
                        return channel - 2;
                    }
                    else
                    {
                        // Without an offset, the pairing is inferred from the primary channel
                        // alone.
                        if (Is2GHz())
                        {
                            // 2.4 GHz channels 1 to 6 are assumed to bond upward and 7 to 12
                            // downward. Channels 13 and 14 fall through and return the primary
                            // channel.
                            if (channel >= 1 && channel <= 6)
                            {
                                return channel + 2;
                            }
                            else if (channel >= 7 && channel <= 12)
                            {
                                return channel - 2;
                            }
                        }
                        else if (Is5GHz())
                        {
                            // Fixed 5 GHz 40 MHz pairs: either primary of a pair maps to the
                            // channel number between them, e.g. 157 or 161 gives 159. Primaries
                            // outside the table fall through and return the channel unchanged.
                            switch (channel)
                            {
                                case 36:
                                case 40:
                                    return 38;

                                case 44:
                                case 48:
                                    return 46;

                                case 52:
                                case 56:
                                    return 54;

                                case 60:
                                case 64:
                                    return 62;

                                case 100:
                                case 104:
                                    return 102;

                                case 108:
                                case 112:
                                    return 110;

                                case 116:
                                case 120:
                                    return 118;

                                case 124:
                                case 128:
                                    return 126;

                                case 132:
                                case 136:
                                    return 134;

                                case 140:
                                case 144:
                                    return 142;

                                case 149:
                                case 153:
                                    return 151;

                                case 157:
                                case 161:
                                    return 159;

                                case 165:
                                case 169:
                                    return 167;

                                case 173:
                                case 177:
                                    return 175;
                            }
                        }
                    }
                }
                else if (Is6GHz())
                {
                    // A center segment parsed from an HE or EHT operation element wins. A value of
                    // 0 means none was parsed, and the center is then computed from the primary.
                    if (ChannelCenterFrequencySegment0 != 0)
                    {
                        return ChannelCenterFrequencySegment0;
                    }

                    // 6 GHz 40 MHz centers are 3, 11, 19 and so on. Integer division first rounds
                    // down to a multiple of 8, so channel 37 gives 3 + 32 = 35.
                    return 3 + (channel / 8 * 8);
                }
            }
            else if (ChannelWidth == ChannelWidth.ChannelWidth80MHz)
            {
                if (Is5GHz())
                {
                    // Fixed 5 GHz 80 MHz blocks of four channels, e.g. 52 through 64 share center
                    // 58.
                    if (channel >= 36 && channel <= 48)
                    {
                        return 42;
                    }
                    else if (channel >= 52 && channel <= 64)
                    {
                        return 58;
                    }
                    else if (channel >= 100 && channel <= 112)
                    {
                        return 106;
                    }
                    else if (channel >= 116 && channel <= 128)
                    {
                        return 122;
                    }
                    else if (channel >= 132 && channel <= 144)
                    {
                        return 138;
                    }
                    else if (channel >= 149 && channel <= 161)
                    {
                        return 155;
                    }
                    else if (channel >= 165 && channel <= 177)
                    {
                        return 171;
                    }
                }
                else if (Is6GHz())
                {
                    if (ChannelCenterFrequencySegment0 != 0)
                    {
                        return ChannelCenterFrequencySegment0;
                    }

                    // 6 GHz 80 MHz centers are 7, 23, 39 and so on: channel 37 gives 7 + 2 × 16 =
                    // 39.
                    return 7 + (channel / 16 * 16);
                }
            }
            else if (ChannelWidth == ChannelWidth.ChannelWidth160MHz)
            {
                if (Is5GHz())
                {
                    // Fixed 5 GHz 160 MHz blocks. Primaries 132 to 144 lie in no block here and
                    // fall through.
                    if (channel >= 36 && channel <= 64)
                    {
                        return 50;
                    }
                    else if (channel >= 100 && channel <= 128)
                    {
                        return 114;
                    }
                    else if (channel >= 149 && channel <= 177)
                    {
                        return 163;
                    }
                }
                else if (Is6GHz())
                {
                    // For 160 MHz and wider, the second center segment holds the block center, so
                    // it is read instead of segment 0.
                    if (ChannelCenterFrequencySegment1 != 0)
                    {
                        return ChannelCenterFrequencySegment1;
                    }

                    // Channel 37 gives 15 + 1 × 32 = 47, the center of the block from 33 to 61.
                    return 15 + (channel / 32 * 32);
                }
            }
            else if (ChannelWidth == ChannelWidth.ChannelWidth320MHz)
            {
                if (Is6GHz())
                {
                    if (ChannelCenterFrequencySegment1 != 0)
                    {
                        return ChannelCenterFrequencySegment1;
                    }

                    // Channel 37 gives 31 + 0 × 64 = 31; channel 69 gives 31 + 64 = 95.
                    return 31 + (channel / 64 * 64);
                }
            }

            // Reached for 20 MHz, 80+80 MHz, unknown widths, channels outside the tables and band
            // and width combinations not handled above.
            return channel;
        }

        /// <summary>
        /// Lists the 20 MHz channel numbers the network's block covers, stepping by 4 from the
        /// lowest to the highest. Narrow or unhandled cases return only the primary channel.
        /// Examples: 40 MHz above from 36 gives [36, 40], and 5 GHz 80 MHz on 44 gives [36, 40, 44,
        /// 48].
        /// </summary>
        public List<int> GetChannelList()
        {
            var channelList = new List<int>();
            int primaryChannel = Channel;

            // lower and upper start at the primary, so every width or band not matched below
            // leaves a one-element list.
            int lower = primaryChannel;
            int upper = primaryChannel;

            if (ChannelWidth == ChannelWidth.ChannelWidth40MHz)
            {
                // 40MHz:
                // - The “secondary” channel will be a number 4 higher or lower than the primary.
                // - The 40MHz block will occupy primary + secondary.
                if (Is2GHz() || Is5GHz())
                {
                    if (SecondaryChannelOffset == SecondaryChannelOffset.Above)
                    {
                        // Above => [primaryChannel, primaryChannel+4]
                        lower = primaryChannel;
                        // For 40 MHz only 2.4 and 5 GHz are handled, and only with a known offset;
                        // with no offset the list is just the primary.
                        upper = primaryChannel + 4;
                    }
                    else if (SecondaryChannelOffset == SecondaryChannelOffset.Below)
                    {
                        // Below => [primaryChannel-4, primaryChannel]
                        lower = primaryChannel - 4;
                        upper = primaryChannel;
                    }
                }
            }
            else if (ChannelWidth == ChannelWidth.ChannelWidth80MHz)
            {
                if (Is5GHz())
                {
                    if (primaryChannel >= 36 && primaryChannel <= 48)
                    {
                        // Same blocks as the 80 MHz table in GetChannelCenter. A primary outside
                        // them yields just that channel.
                        lower = 36;
                        upper = 48;
                    }
                    else if (primaryChannel >= 52 && primaryChannel <= 64)
                    {
                        lower = 52;
                        upper = 64;
                    }
                    else if (primaryChannel >= 100 && primaryChannel <= 112)
                    {
                        lower = 100;
                        upper = 112;
                    }
                    else if (primaryChannel >= 116 && primaryChannel <= 128)
                    {
                        lower = 116;
                        upper = 128;
                    }
                    else if (primaryChannel >= 132 && primaryChannel <= 144)
                    {
                        lower = 132;
                        upper = 144;
                    }
                    else if (primaryChannel >= 149 && primaryChannel <= 161)
                    {
                        lower = 149;
                        upper = 161;
                    }
                    else if (primaryChannel >= 165 && primaryChannel <= 177)
                    {
                        lower = 165;
                        upper = 177;
                    }
                }
                else if (Is6GHz())
                {
                    // For an 80MHz block, center ± 6 covers four 20 MHz channels.
                    lower = ChannelCenterFrequencySegment0 - 6;
                    // This uses ChannelCenterFrequencySegment0 directly, without the computed
                    // fallback that GetChannelCenter has. With center 39 the list is 33, 37, 41
                    // and 45.
                    upper = ChannelCenterFrequencySegment0 + 6;
                }
            }
            else if (ChannelWidth == ChannelWidth.ChannelWidth160MHz)
            {
                if (Is5GHz())
                {
                    // standard 5GHz blocks: center 50 => [36..64], center 114 => [100..128], center 163 => [149..177]
                    if (primaryChannel >= 36 && primaryChannel <= 64)
                    {
                        lower = 36; upper = 64;
                    }
                    else if (primaryChannel >= 100 && primaryChannel <= 128)
                    {
                        lower = 100; upper = 128;
                    }
                    else if (primaryChannel >= 149 && primaryChannel <= 177)
                    {
                        // 149 through 177 gives eight channels: 149, 153 and so on up to 177.
                        lower = 149; upper = 177;
                    }
                }
                else if (Is6GHz())
                {
                    // 160 MHz => center ± 14
                    lower = ChannelCenterFrequencySegment1 - 14;
                    // Center 47 gives 33 to 61, which is eight channels.
                    upper = ChannelCenterFrequencySegment1 + 14;
                }
            }
            else if (ChannelWidth == ChannelWidth.ChannelWidth320MHz)
            {
                // Typically only 6GHz
                if (Is6GHz())
                {
                    // Center 31 gives 1 to 61, which is sixteen channels.
                    lower = ChannelCenterFrequencySegment1 - 30;
                    upper = ChannelCenterFrequencySegment1 + 30;
                }
            }

            // Step through from lower -> upper in 4s
            for (int ch = lower; ch <= upper; ch += 4)
            {
                // Channel numbers step by 4 per 20 MHz, so the loop adds one entry per 20 MHz
                // subchannel, with both ends included.
                channelList.Add(ch);
            }

            return channelList;
        }

        /// <summary>
        /// Evaluates a filter of terms joined by AND, OR, NOT and parentheses. Operators have no
        /// precedence: they are applied in reverse order of appearance when a closing parenthesis
        /// or the end is reached, so the rightmost pairs group first. An empty filter matches
        /// everything, while unbalanced parentheses or a result count other than one make the
        /// result false.
        /// </summary>
        public bool MatchesFilterExpression(string filter)
        {
            // Trim whitespace from the input filter
            filter = filter.Trim();

            // A filter that is empty or only whitespace accepts every network.
            if (filter.Length == 0) { return true; }

            // Stack to hold operators and parentheses
            Stack<string> operatorStack = new Stack<string>();
            // Stack to hold intermediate results
            Stack<bool> resultStack = new Stack<bool>();

            // Comparison operators. A field token followed by one of these and a value is
            // evaluated as a single comparison; ~~ and !~ test containment.
            HashSet<string> operatorTokens = new HashSet<string>() { "==", "!=", "~~", "!~", ">", ">=", "<", "<=" };

            // Operators must be separated by whitespace. "dot11.net.channel==36" stays a single
            // token, is tested as the presence of that whole name, and so is false.
            List<string> tokens = Tokenize(filter);

            // Only balanced parentheses are evaluated; otherwise control falls through to return
            // false.
            if (CheckTokens(tokens) == true)
            {
                // Process tokens
                for (int i = 0; i < tokens.Count; i++)
                {
                    string token = tokens[i];

                    if (token == "(")
                    {
                        // An open parenthesis marks how far the matching close will unwind the
                        // operator stack.
                        operatorStack.Push(token);
                    }
                    else if (token == ")")
                    {
                        while (operatorStack.Count > 0 && operatorStack.Peek() != "(")
                        {
                            // Applies every operator pushed since the matching open parenthesis,
                            // most recent first, so the group collapses to a single result.
                            EvaluateStack(resultStack, operatorStack.Pop());
                        }

                        // CheckTokens has already proved that a matching '(' is on the stack.
                        operatorStack.Pop(); // Pop the '('
                    }
                    else if (token == Constants.FilterOperatorOr || token == Constants.FilterOperatorAnd || token == Constants.FilterOperatorNot)
                    {
                        // Logical operators are pushed with no precedence. Example: "a AND b OR c"
                        // pushes AND then OR, and OR is popped first, giving a AND (b OR c).
                        // Likewise "NOT a AND b" evaluates as NOT (a AND b).
                        operatorStack.Push(token);
                    }
                    else if (token.StartsWith("dot11.net"))
                    {
                        bool? comparisonResult = null;

                        // When a comparison operator and a value follow, the field is compared;
                        // otherwise the field's presence is the result. Example:
                        // "dot11.net.channel == 36" compares, while "dot11.net.vendor AND 5GHz"
                        // is true for a 5 GHz network whose vendor is known. A field the
                        // network lacks fails any comparison.
                        if (i + 2 < tokens.Count && operatorTokens.Contains(tokens[i + 1]))
                        {
                            string operation = tokens[i + 1];
                            // Surrounding quotes are stripped, so a quoted value containing
                            // spaces, kept whole by Tokenize, compares as plain text.
                            string value = tokens[i + 2].Trim('\"');

                            if (operatorTokens.Contains(operation))
                            {
                                // Skips the operator and value so the loop resumes after the
                                // comparison.
                                i += 2;
                                comparisonResult = false;

                                if (_networkFields is not null && _networkFields.TryGetValue(token, out var networkFieldValue))
                                {
                                    // Both sides pass through RemoveTrailingUnits before
                                    // CompareValue. CompareValue compares numerically when both
                                    // sides parse as numbers and as case-insensitive text
                                    // otherwise.
                                    comparisonResult = CompareValue(networkFieldValue.RemoveTrailingUnits(), value.RemoveTrailingUnits(), operation);
                                }
                            }
                        }
                        else
                        {
                            comparisonResult = _networkFields?.ContainsKey(token) ?? false;
                        }

                        if (comparisonResult.HasValue)
                        {
                            resultStack.Push(comparisonResult.Value);
                        }
                    }
                    else if (token.StartsWith("dot11."))
                    {
                        bool? comparisonResult = null;

                        if (i + 2 < tokens.Count && operatorTokens.Contains(tokens[i + 1]))
                        {
                            string operation = tokens[i + 1];
                            string value = tokens[i + 2].Trim('\"');

                            if (operatorTokens.Contains(operation))
                            {
                                i += 2;

                                // Reading Fields builds the element field index on first use. The
                                // first dot11.* term tested against a network therefore also
                                // parses its elements.
                                string? fieldValue = Fields[token].ToString();
                                comparisonResult = CompareValue(fieldValue.RemoveTrailingUnits(), value.RemoveTrailingUnits(), operation);
                            }
                        }
                        else
                        {
                            // Without a comparison, the term is true when any parsed element
                            // defines that field.
                            comparisonResult = Fields.HasField(token);
                        }

                        if (comparisonResult.HasValue)
                        {
                            resultStack.Push(comparisonResult.Value);
                        }
                    }
                    else
                    {
                        // Any other token is a bare search term. MatchesFilter returns whether
                        // this network satisfies it.
                        resultStack.Push(MatchesFilter(token));
                    }
                }

                // Evaluate remaining operators on the stack
                while (operatorStack.Count > 0)
                {
                    // Applies the operators left outside parentheses, last pushed first.
                    EvaluateStack(resultStack, operatorStack.Pop());
                }

                // Exactly one result must remain. Example: "wpa2 5GHz" leaves two results with no
                // operator between them, so it matches nothing. A lone AND operator leaves none.
                if (operatorStack.Count == 0 && resultStack.Count == 1)
                {
                    return resultStack.Pop();
                }
            }
            return false;
        }

        /// <summary>
        /// Tests one bare term. Each stage recognises one kind of term. Once a stage recognises it
        /// (match) or the network satisfies it (matches), later stages are skipped. So "5GHz" on a
        /// 2.4 GHz network stops at the band stage with false and is never tried as SSID text.
        /// </summary>
        private bool MatchesFilter(string filter)
        {
            if (filter.Length == 0) { return true; }

            bool matches = false;
            bool match = false;

            // Quoted terms turn the BSSID, SSID, device name, annotation and vendor stages into
            // exact case-insensitive comparisons, and they skip the RSSI stage.
            bool wrappedInQuotes = filter.StartsWith("\"") && filter.EndsWith("\"");

            // Keyword-based
            if (!match && !matches)
            {
                // These three keywords are compared case-sensitively and must be lower-case.
                if (filter == "open")
                {
                    if (IsOpen)
                    {
                        matches = true;
                    }

                    match = true;
                }
                else if (filter == "secure")
                {
                    if (IsSecure)
                    {
                        matches = true;
                    }

                    match = true;
                }
                else if (filter == "hidden")
                {
                    if (IsHidden)
                    {
                        matches = true;
                    }

                    match = true;
                }
            }

            // Compare: RSSI
            if (!match && !matches && !wrappedInQuotes)
            {
                bool percentMode = false;

                // Terms starting with a comparison compare RSSI in dBm, or the percentage when
                // they end in %. Example: ">=50%" tests RssiAsPercentage >= 50, and "<-70" tests
                // Rssi < -70.
                if (filter.StartsWith(">=") || filter.StartsWith("<=") || filter.StartsWith("<") || filter.StartsWith(">"))
                {
                    // Every comparison-prefixed term is claimed by this stage. An unparsable one
                    // such as ">abc" therefore matches nothing and is not tried as text.
                    if (filter.Length > 1)
                    {
                        if (filter.EndsWith("%"))
                        {
                            percentMode = true;
                            filter = filter.TrimEnd('%');
                        }

                        // The unit is chosen before parsing, so both units share the comparisons
                        // below.
                        int currentValue = percentMode ? RssiAsPercentage : Rssi;

                        if (filter.StartsWith(">="))
                        {
                            // Replace removes the operator, and the remaining text is trimmed and
                            // must parse as an int. A failed parse leaves matches false.
                            if (int.TryParse(filter.Replace(">=", "").Trim(), out int intValue))
                            {
                                matches = currentValue >= intValue;
                            }
                        }
                        else if (filter.StartsWith("<="))
                        {
                            if (int.TryParse(filter.Replace("<=", "").Trim(), out int intValue))
                            {
                                matches = currentValue <= intValue;
                            }
                        }
                        else if (filter.StartsWith(">"))
                        {
                            if (int.TryParse(filter.Replace(">", "").Trim(), out int intValue))
                            {
                                matches = currentValue > intValue;
                            }
                        }
                        else if (filter.StartsWith("<"))
                        {
                            if (int.TryParse(filter.Replace("<", "").Trim(), out int intValue))
                            {
                                matches = currentValue < intValue;
                            }
                        }
                    }

                    match = true;
                }
            }

            // Keyword-based
            if (!match && !matches)
            {
                // Spaces, quotes and dots are removed and the term upper-cased, so "wpa 2" in
                // quotes becomes WPA2 and 802.1X becomes 8021X.
                switch (filter.Replace(" ", "").Replace("\"", "").Replace(".", "").ToUpper())
                {
                    case "WPA":
                        matches = IsSecurityWPA; match = true;
                        break;

                    case "WPA2":
                        matches = IsSecurityWPA2; match = true;
                        break;

                    case "WPA3":
                        matches = IsSecurityWPA3; match = true;
                        break;

                    case "WEP":
                        matches = IsSecurityWEP;
                        match = true;
                        break;

                    case "PSK":
                        matches = IsSecurityPSK; match = true;
                        break;

                    case "SAE":
                        matches = IsSecuritySAE; match = true;
                        break;

                    case "8021X":
                        matches = IsSecurity8021X; match = true;
                        break;

                    case "OWE":
                        matches = IsSecurityOWE; match = true;
                        break;
                }
            }

            if (!match && !matches)
            {
                // Dots, "80211" and "11" are removed and the rest lower-cased, so 802.11ax, 11ax
                // and ax all become ax before the mode names are compared.
                string modeToken = filter.Replace(".", "").Replace("80211", "").Replace("11", "").ToLower();

                foreach (PhyMode mode in Enum.GetValues(typeof(PhyMode)))
                {
                    if (mode == PhyMode.Unknown)
                    {
                        continue;
                    }

                    // A term naming any known PHY mode is claimed even when this network lacks
                    // that mode, so it is not tried as SSID text.
                    if (PhyModeExtension.ToPhyModeName(mode).Equals(modeToken))
                    {
                        match = true;
                    }

                    // PhyMode is a flags value, so a network running several modes matches the
                    // name of each one.
                    if (PhyMode.HasFlag(mode) && PhyModeExtension.ToPhyModeName(mode).Equals(modeToken))
                    {
                        matches = true;
                        break;
                    }
                }
            }

            if (!match && !matches)
            {
                string trimmed = filter.Replace("-", "").ToLower();

                // Dashes are removed, so wifi6, wi-fi6 and Wi-Fi6 all ask for Generation 6. A
                // space or a second digit makes the pattern fail, and the term moves on.
                if (Regex.IsMatch(trimmed, @"^wifi[0-9]$"))
                {
                    if (Generation == Convert.ToInt32(trimmed.Replace("wifi", "")))
                    {
                        matches = true;
                    }

                    match = true;
                }
            }

            if (!match & !matches)
            {
                // Same normalisation as the PHY stage. The rest is appended to "Ieee80211" and
                // parsed as an AmendmentType name, so 802.11r tests the flag set by a Mobility
                // Domain element.
                string modeToken = filter.Replace(".", "").Replace("80211", "").Replace("11", "").ToLower();

                if (Enum.TryParse("Ieee80211" + modeToken, out AmendmentType token))
                {
                    if (AmendmentType.HasFlag(token))
                    {
                        matches = true;
                    }

                    match = true;
                }
            }

            // Compare: BSSID
            if (!match && !matches)
            {
                // A quoted term equal to the BSSID matches. An unequal quoted term is not claimed
                // and continues to the SSID and other text stages.
                if (wrappedInQuotes)
                {
                    var macAddress = filter.Trim('\"');

                    if (Bssid.Equals(macAddress, StringComparison.OrdinalIgnoreCase))
                    {
                        matches = true;
                    }
                }
                else if (Regex.IsMatch(filter, @"^(?:(?:[0-9A-Fa-f]{1,2}:)+[0-9A-Fa-f]{0,2}|:[0-9A-Fa-f]{1,2}(?::[0-9A-Fa-f]{1,2})*)$"))
                {
                    // Unquoted terms made of colon-joined hex groups, such as aa:bb or :0f, are
                    // substring matches on the BSSID and are claimed whether or not they match.
                    if (Bssid.Contains(filter, StringComparison.OrdinalIgnoreCase))
                    {
                        matches = true;
                    }

                    match = true;
                }
            }

            // Keyword: 2GHz, 5GHz, 6GHz

            if (!match && !matches)
            {
                // Spaces, dots and quotes are removed, so 2.4GHz and a quoted "2.4 GHz" both
                // become 24GHz.
                var bandQuery = filter.Replace(" ", "").Replace(".", "").Replace("\"", "");

                if (bandQuery.Equals("2GHz", StringComparison.OrdinalIgnoreCase) || bandQuery.Equals("24GHz", StringComparison.OrdinalIgnoreCase))
                {
                    if (Is2GHz())
                    {
                        matches = true;
                    }

                    match = true;
                }
                else if (bandQuery.Equals("5GHz", StringComparison.OrdinalIgnoreCase))
                {
                    if (Is5GHz())
                    {
                        matches = true;
                    }

                    match = true;
                }
                else if (bandQuery.Equals("6GHz", StringComparison.OrdinalIgnoreCase))
                {
                    if (Is6GHz())
                    {
                        matches = true;
                    }

                    match = true;
                }
            }

            if (!match && !matches)
            {
                // Quotes and spaces are removed, so a quoted "80 MHz" is recognised as well as
                // 80MHz. Only the listed single widths are recognised.
                var channelWidthText = filter.Trim('"').Replace(" ", "");

                if (channelWidthText.Equals("20MHz", StringComparison.OrdinalIgnoreCase))
                {
                    if (ChannelWidth == ChannelWidth.ChannelWidth20MHz)
                    {
                        matches = true;
                    }

                    match = true;
                }
                else if (channelWidthText.Equals("40MHz", StringComparison.OrdinalIgnoreCase))
                {
                    if (ChannelWidth == ChannelWidth.ChannelWidth40MHz)
                    {
                        matches = true;
                    }

                    match = true;
                }
                else if (channelWidthText.Equals("80MHz", StringComparison.OrdinalIgnoreCase))
                {
                    if (ChannelWidth == ChannelWidth.ChannelWidth80MHz)
                    {
                        matches = true;
                    }

                    match = true;
                }
                else if (channelWidthText.Equals("160MHz", StringComparison.OrdinalIgnoreCase))
                {
                    if (ChannelWidth == ChannelWidth.ChannelWidth160MHz)
                    {
                        matches = true;
                    }

                    match = true;
                }
                else if (channelWidthText.Equals("320MHz", StringComparison.OrdinalIgnoreCase))
                {
                    if (ChannelWidth == ChannelWidth.ChannelWidth320MHz)
                    {
                        matches = true;
                    }

                    match = true;
                }
            }

            // Compare: Channel
            if (!match && !matches)
            {
                // A number is a channel term when it lies in any listed range. Because the 6 GHz
                // range covers 1 to 233, every integer from 1 to 233 qualifies. Numbers outside
                // it, such as 0 or 500, continue to the text stages.
                if (int.TryParse(filter.Trim('"'), out int number))
                {
                    // 1..14 => 2.4GHz
                    // 36..64 => 5 GHz  (multiples of 4)
                    // 100..140 => 5 GHz (multiples of 4)
                    // 149..165 => 5 GHz (odd numbers only)
                    // 169..177 => 5 GHz (odd numbers only)
                    // 1..233 => 6 GHz
                    bool valid_2ghz = (number >= 1 && number <= 14);
                    bool valid_5ghz_36_64 = (number % 4 == 0) && (number >= 36 && number <= 64);
                    bool valid_5ghz_100_140 = (number % 4 == 0) && (number >= 100 && number <= 140);
                    bool valid_5ghz_149_165 = (number % 2 == 1) && (number >= 149 && number <= 165);
                    bool valid_5ghz_169_177 = (number % 2 == 1) && (number >= 169 && number <= 177);
                    bool valid_6ghz = (number >= 1 && number <= 233);

                    // Check if the parsed number is in the above range
                    if (valid_2ghz
                        || valid_5ghz_36_64
                        || valid_5ghz_100_140
                        || valid_5ghz_149_165
                        || valid_5ghz_169_177
                        || valid_6ghz)
                    {
                        // We'll consider it a channel-based filter
                        if (Channel == number)
                        {
                            // Only an exact primary-channel match counts, so a 40 MHz network
                            // whose primary is 36 does not match 40.
                            matches = true;
                        }

                        match = true;
                    }
                }
            }

            if (!match && !matches)
            {
                // SSID
                if (Ssid != null)
                {
                    // Quoted terms must equal the SSID, ignoring case; unquoted terms match any
                    // substring. Hidden networks with a null SSID skip this stage.
                    if (wrappedInQuotes)
                    {
                        if (filter.Trim('"').Equals(Ssid, StringComparison.OrdinalIgnoreCase))
                        {
                            matches = true;
                        }
                    }
                    else if (Ssid.Contains(filter, StringComparison.OrdinalIgnoreCase))
                    {
                        matches = true;
                    }
                }
            }

            if (!match && !matches)
            {
                // DeviceName
                if (DeviceName != null)
                {
                    if (wrappedInQuotes)
                    {
                        if (filter.Trim('"').Equals(DeviceName, StringComparison.OrdinalIgnoreCase))
                        {
                            matches = true;
                        }
                    }
                    else if (DeviceName.Contains(filter, StringComparison.OrdinalIgnoreCase))
                    {
                        matches = true;
                    }
                }
            }

            if (!match && !matches)
            {
                // Annotations
                if (Annotations != string.Empty)
                {
                    if (wrappedInQuotes)
                    {
                        if (filter.Trim('"').Equals(Annotations, StringComparison.OrdinalIgnoreCase))
                        {
                            matches = true;
                        }
                    }
                    else if (Annotations.Contains(filter, StringComparison.OrdinalIgnoreCase))
                    {
                        matches = true;
                    }
                }
            }

            // Vendor
            if (!match && !matches)
            {
                // The vendor is searched with the same quoted-exact and unquoted-substring rule as
                // the SSID.
                if (Vendor != null)
                {
                    if (wrappedInQuotes)
                    {
                        var vendor = filter.Trim('"');

                        if (Vendor.Equals(vendor, StringComparison.OrdinalIgnoreCase))
                        {
                            matches = true;
                        }
                    }
                    else if (Vendor.Contains(filter, StringComparison.OrdinalIgnoreCase))
                    {
                        matches = true;
                    }
                }
            }

            // Country code
            if (!match && !matches)
            {
                if (CountryCode != null)
                {
                    // Quotes are stripped, and the whole term must equal the code ignoring case,
                    // e.g. de matches DE.
                    var countryCode = filter.Trim('"');

                    if (CountryCode.Equals(countryCode, StringComparison.OrdinalIgnoreCase))
                    {
                        matches = true;
                    }
                }
            }

            // A term that no stage recognised and no text field contains ends here as false.
            return matches;
        }

        /// <summary>
        /// Splits a filter on whitespace and parentheses. A double quote starts a token that runs
        /// to the next quote, keeping both quotes and any spaces or parentheses inside it; an
        /// unclosed quote runs to the end. Example: "My Net" AND (5GHz) gives five tokens: the
        /// quoted name, AND, (, 5GHz and ).
        /// </summary>
        private static List<string> Tokenize(string expression)
        {
            List<string> tokens = new List<string>();
            StringReader reader = new StringReader(expression);
            StringBuilder sb = null;

            while (true)
            {
                int read = reader.Read();

                if (read == -1)
                {
                    break;
                }

                char c = (char)read;

                // Parentheses end the current word and become tokens of their own, so (5GHz) needs
                // no spaces.
                if (c == '(' || c == ')')
                {
                    // Handle parentheses
                    if (sb != null)
                    {
                        tokens.Add(sb.ToString());
                        sb = null;
                    }

                    tokens.Add(c.ToString());
                }
                else if (char.IsWhiteSpace(c) || c.Equals('\n'))
                {
                    // Whitespace
                    if (sb != null)
                    {
                        tokens.Add(sb.ToString());
                        sb = null;
                    }
                }
                else
                {
                    // A quote also ends any word in progress, so ab"c d" yields ab and "c d".
                    if (c.Equals('\"'))
                    {
                        if (sb != null)
                        {
                            tokens.Add(sb.ToString());
                        }

                        sb = new StringBuilder();
                        sb.Append(c);

                        while (true)
                        {
                            read = reader.Read();

                            if (read == -1)
                            {
                                break;
                            }

                            c = (char)read;

                            if (c.Equals('\"'))
                            {
                                sb.Append(c);
                                tokens.Add(sb.ToString());
                                sb = null;
                                break;
                            }

                            sb.Append(c);
                        }
                    }
                    else
                    {
                        if (sb == null)
                        {
                            sb = new StringBuilder();
                        }

                        sb.Append(c);
                    }
                }
            }

            // Flushes a trailing word, or the text of an unclosed quote.
            if (sb != null)
            {
                tokens.Add(sb.ToString());
            }

            return tokens;
        }

        /// <summary>
        /// Checks only that parentheses balance. A close with no open, as in a)(, or an open left
        /// over, as in (a, makes the result false. Operators and terms are not checked here.
        /// </summary>
        private static bool CheckTokens(List<string> tokens)
        {
            Stack<string> parenthesis = new Stack<string>();
            bool valid = true;

            for (int i = 0; i < tokens.Count & valid; i++)
            {
                string token = tokens[i];

                if (token == "(")
                {
                    parenthesis.Push(token);
                }
                else if (token == ")")
                {
                    if (parenthesis.Count() == 0)
                    {
                        valid = false;
                    }
                    else
                    {
                        parenthesis.Pop();
                    }
                }
            }

            if (valid && parenthesis.Count == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies one logical operator to the result stack. NOT replaces the top value with its
        /// negation; OR and AND pop two values and push one. With fewer values than needed the
        /// operator pushes nothing, and a single value it popped is dropped.
        /// </summary>
        private static void EvaluateStack(Stack<bool> stack, string op)
        {
            if (op == Constants.FilterOperatorNot)
            {
                if (stack.TryPop(out bool right))
                {
                    stack.Push(!right);
                }
            }
            else if (stack.TryPop(out bool right) && stack.TryPop(out bool left))
            {
                if (op == Constants.FilterOperatorOr)
                {
                    stack.Push(right || left);
                }
                else if (op == Constants.FilterOperatorAnd)
                {
                    stack.Push(right && left);
                }
            }
        }

        /// <summary>
        /// Compares two strings. When both parse as doubles in the current culture, the ordering
        /// operators compare numbers, so 36 equals 36.0. Otherwise, and for ~~ and !~ in every
        /// case, == and != test case-insensitive equality and ~~ and !~ case-insensitive
        /// containment. Ordering operators on text return false.
        /// </summary>
        private static bool CompareValue(string value, string other, string op)
        {
            if (double.TryParse(value, out double valueNum)
                && double.TryParse(other, out double otherNum))
            {
                switch (op)
                {
                    case "==":
                        return valueNum == otherNum;

                    case "!=":
                        return valueNum != otherNum;

                    case "<":
                        return valueNum < otherNum;

                    case ">":
                        return valueNum > otherNum;

                    case "<=":
                        return valueNum <= otherNum;

                    case ">=":
                        return valueNum >= otherNum;
                }
            }
            switch (op)
            {
                case "==":
                    return value.Equals(other, StringComparison.OrdinalIgnoreCase);

                case "!=":
                    return !value.Equals(other, StringComparison.OrdinalIgnoreCase);

                case "~~":
                    return value.Contains(other, StringComparison.OrdinalIgnoreCase);

                case "!~":
                    return !value.Contains(other, StringComparison.OrdinalIgnoreCase);
            }

            return false;
        }

        /// <summary>
        /// Walks the element bytes in four passes, gathering results in locals and assigning
        /// properties only at the end. Pass one finds the SSID, country, load, amendments, PHY
        /// generations and vendor. Pass two reads channel width, center segments, security suites
        /// and device names. Pass three turns capability maps into rates and streams, which needs
        /// the width from pass two. Pass four reads supported rates and the WPS name. An exception
        /// stops the parse, but the values gathered so far are still applied.
        /// </summary>
        void ParseInformationElements(ScanNetwork network)
        {
            AmendmentType amendmentType = AmendmentType.Unknown;
            List<double> basicRateCodeList = new List<double>();
            List<double> rateCodeList = new List<double>();
            // Seeded from the scan; a BSS Load element overrides both values.
            int stations = network.Stations;
            int channelUtilization = network.ChannelUtilization;
            int currentIeCount = 0;
            int ssidCount = 0;
            int spatialStreams = 1;
            byte[] ieData = network.IeData;

            string ssid = network.Ssid;
            // Starts from the current name, so elements that carry none keep it. Later passes
            // overwrite it, and the WPS pass only fills it while it is still null.
            string deviceName = DeviceName;
            // Stays null unless a vendor-specific element's OUI is known to the vendor database;
            // only then is Vendor overwritten.
            string? vendor = null;
            string? countryCode = null;
            // The scan's width is the starting point. HT, VHT, HE and EHT operation elements can
            // replace it, and Unknown is resolved after pass two.
            ChannelWidth channelWidth = network.ChannelWidth;
            SecondaryChannelOffset channelOffset = SecondaryChannelOffset.None;
            int channelCenterFrequency = 0;
            int channelCenterFrequency2 = 0;

            PhyMode phyMode = PhyMode.Unknown;

            var fastTransition = FastTransitionMode.Unknown;
            // Seeded from the scan's mode. The RSN and WPA findings below only replace it when it
            // is Unknown or Wep.
            var securityMode = SecurityMode;
            var cipherType = CipherType.None;
            // Evidence flags collected from the RSN and vendor elements and combined into one
            // SecurityMode after all passes.
            var wpa = false;
            var wpa2 = false;
            var wpa3 = false;
            var enterprise = false;
            var sae = false;
            var owe = false;
            var wpa3Enterprise192Bit = false;
            var wpa3FastTransition = false;
            var wpa3Compatibility = false;
            // Short guard interval support per width. It is read in pass two and chooses the
            // short-GI rate tables in pass three.
            var sgi20 = false;
            var sgi40 = false;
            var sgi80 = false;
            var sgi160 = false;

            try
            {
                // Each element has its ID at i, its length at i + 1 and its payload from i + 2, so
                // the next element starts at i + size + 2. A length that runs past the end makes a
                // later read throw, and the catch below absorbs that.
                for (int i = 0; i < ieData.Length;)
                {
                    int size;
                    IeTypes type;
                    IeExtTypes extendedType;

                    size = ieData[i + 1] & 0xff;
                    type = (IeTypes)(ieData[i] & 0xff);

                    switch (type)
                    {
                        case IeTypes.Ssid:
                            {
                                // Only the first SSID element is used, and a zero-length one keeps
                                // the scan's SSID.
                                if (ssidCount == 0)
                                {
                                    if (size > 0)
                                    {
                                        ssid = ieData.Decode(i + 2, size).ReplaceNonPrintableCharacters();
                                    }
                                }

                                ssidCount++;
                                break;
                            }

                        case IeTypes.Country:
                            {
                                amendmentType |= AmendmentType.Ieee80211d;
                                // Reads the first two payload bytes as the country letters,
                                // upper-cased.
                                countryCode = System.Text.Encoding.ASCII.GetString(ieData, i + 2, 2).ToUpper();
                                break;
                            }

                        case IeTypes.BssLoad:
                            {
                                amendmentType |= AmendmentType.Ieee80211e;

                                // Only 4- or 5-byte bodies are read. The station count is a
                                // little-endian 16-bit value in payload bytes 0 and 1, and byte 2
                                // is utilization out of 255. Example: 128 gives 128 × 100 / 255 =
                                // 50 with integer division.
                                if (size == 4 || size == 5)
                                {
                                    stations = ((ieData[i + 3] & 0xFF) << 8) | (ieData[i + 2] & 0xFF);
                                    channelUtilization = (ieData[i + 4] & 0xFF);
                                    channelUtilization = channelUtilization * 100 / 255;
                                }

                                break;
                            }

                        case IeTypes.MobilityDomain:
                            {
                                // The amendment flag is set for any Mobility Domain element, but
                                // the FT mode is read only from a 3-byte body.
                                amendmentType |= AmendmentType.Ieee80211r;

                                if (size != 3)
                                {
                                    break;
                                }

                                // Payload byte 2 holds the FT capability and policy bits, and the
                                // over-DS bit chooses between the two modes.
                                if ((ieData[i + 4] & IeFields.MdFtOverDsMask) == 0)
                                {
                                    fastTransition = FastTransitionMode.OverTheAir;
                                }
                                else
                                {
                                    fastTransition = FastTransitionMode.OverTheDs;
                                }

                                break;
                            }

                        case IeTypes.PowerConstraint:
                        case IeTypes.TpcReport:
                        case IeTypes.ChannelSwitchAnnouncement:
                        case IeTypes.Quiet:
                            {
                                amendmentType |= AmendmentType.Ieee80211h;
                                break;
                            }

                        case IeTypes.ExtendedCapabilities:
                            {
                                // BSS transition support is bit 3 of payload byte 2, which shorter
                                // bodies cannot hold.
                                if (size < 3)
                                {
                                    break;
                                }

                                int flagByte = ieData[i + 4] & 0xFF;
                                const int bssTransitionFlag = (1 << 3);

                                if ((flagByte & bssTransitionFlag) == 0)
                                {
                                    break;
                                }

                                amendmentType |= AmendmentType.Ieee80211v;
                                break;
                            }

                        case IeTypes.RmEnabledCapabilities:
                            {
                                amendmentType |= AmendmentType.Ieee80211k;
                                break;
                            }

                        case IeTypes.TimeAdvertisement:
                            {
                                amendmentType |= AmendmentType.Ieee80211p;
                                break;
                            }

                        case IeTypes.MeshConfiguration:
                        case IeTypes.MeshId:
                            {
                                amendmentType |= AmendmentType.Ieee80211s;
                                break;
                            }

                        case IeTypes.HtOperation:
                            {
                                phyMode |= PhyMode.Ieee80211n;

                                // Payload byte 1 of HT Operation holds both the secondary channel
                                // offset and the channel width bit.
                                channelOffset = (SecondaryChannelOffset)(ieData[i + 3] & IeFields.HtOperSecondaryChannelOffsetMask);

                                int channelWidthFlag = ieData[i + 3] & IeFields.HtOperChannelWidthMask;

                                // 40 MHz needs both the width bit and a secondary offset. The
                                // offset alone is still kept for the fallback applied after pass
                                // two.
                                if (channelWidthFlag != 0
                                    && channelOffset != SecondaryChannelOffset.None)
                                {
                                    channelWidth = ChannelWidth.ChannelWidth40MHz;
                                }

                                break;
                            }

                        case IeTypes.VhtCapabilities:
                        case IeTypes.VhtOperation:
                            {
                                // VHT elements count as 802.11ac only on 5 GHz; on other bands
                                // they are skipped here.
                                if (!Is5GHz())
                                {
                                    break;
                                }

                                phyMode |= PhyMode.Ieee80211ac;
                                break;
                            }

                        case IeTypes.ElementIdExtension:
                            {
                                // The first payload byte is the extension ID, which selects HE or
                                // EHT.
                                extendedType = (IeExtTypes)ieData[i + 2];

                                switch (extendedType)
                                {
                                    case IeExtTypes.HeOperation:
                                    case IeExtTypes.HeCapabilities:
                                        {
                                            phyMode |= PhyMode.Ieee80211ax;
                                            break;
                                        }

                                    case IeExtTypes.EhtOperation:
                                    case IeExtTypes.EhtCapabilities:
                                        {
                                            phyMode |= PhyMode.Ieee80211be;
                                            break;
                                        }
                                }

                                break;
                            }

                        case IeTypes.VendorSpecific:
                            {
                                // The three OUI bytes form an upper-case hex key such as 0A:1B:2C.
                                // A later known OUI replaces an earlier one.
                                string key = $"{ieData[i + 2]:X2}:{ieData[i + 3]:X2}:{ieData[i + 4]:X2}";
                                var vendorName = VendorDatabase.SharedDatabase.VendorForOUI(key);

                                if (vendorName != null)
                                {
                                    vendor = vendorName;
                                }

                                break;
                            }
                    }

                    // Every element is counted, including ones no case handles.
                    currentIeCount++;
                    i += (size + 2);
                }

                // Pass two. Because it runs after pass one, VHT, HE and EHT operation elements
                // here can override the 40 MHz width set from HT Operation.
                for (int i = 0; i < ieData.Length;)
                {
                    int size;
                    IeTypes type;
                    IeExtTypes extendedType;

                    size = ieData[i + 1] & 0xff;
                    type = (IeTypes)(ieData[i] & 0xff);

                    switch (type)
                    {
                        case IeTypes.HtCapabilities:
                            {
                                // Both short guard interval bits are read from the first byte of
                                // the HT capability info.
                                sgi40 = (ieData[i + 2] & IeFields.HtCapShort40Mask) != 0;
                                sgi20 = (ieData[i + 2] & IeFields.HtCapShort20Mask) != 0;
                                break;
                            }

                        case IeTypes.VhtCapabilities:
                            {
                                // Both bits are read from the first byte of the VHT capability
                                // info.
                                sgi160 = (ieData[i + 2] & IeFields.VhtCapShortGiFor160Mask) != 0;
                                sgi80 = (ieData[i + 2] & IeFields.VhtCapShortGiFor80Mask) != 0;
                                break;
                            }

                        case IeTypes.VhtOperation:
                            {
                                // VHT Operation: payload byte 0 is the channel width field, and
                                // bytes 1 and 2 are the two center segments.
                                int channelWidthField = ieData[i + 2] & 0xFF;
                                int ch0 = ieData[i + 3] & 0xFF;
                                int ch1 = ieData[i + 4] & 0xFF;

                                switch (channelWidthField)
                                {
                                    // Width field 1 with segment 1 set: a distance of 8 means
                                    // segment 1 is a 160 MHz center, e.g. 42 and 50, and more than
                                    // 16 means two separate 80 MHz blocks, e.g. 42 and 155. Other
                                    // distances leave the width as it was. Segment 1 of 0 means
                                    // plain 80 MHz.
                                    case 1:
                                        if (ch1 > 0)
                                        {
                                            if (Math.Abs(ch1 - ch0) == 8)
                                            {
                                                channelWidth = ChannelWidth.ChannelWidth160MHz;
                                            }
                                            else if (Math.Abs(ch1 - ch0) > 16)
                                            {
                                                channelWidth = ChannelWidth.ChannelWidth80Plus80MHz;
                                            }
                                        }
                                        else
                                        {
                                            channelWidth = ChannelWidth.ChannelWidth80MHz;
                                        }
                                        break;

                                    case 2:
                                        // Field values 2 and 3 are the older encodings of 160 and
                                        // 80+80 MHz.
                                        channelWidth = ChannelWidth.ChannelWidth160MHz;
                                        break;

                                    case 3:
                                        if (ch1 > 0
                                            && Math.Abs(ch1 - ch0) > 16)
                                        {
                                            channelWidth = ChannelWidth.ChannelWidth80Plus80MHz;
                                        }

                                        break;
                                }

                                // Segments are stored for every VHT Operation element, even with
                                // width field 0. A later HE or EHT element can replace them.
                                channelCenterFrequency = ch0;
                                channelCenterFrequency2 = ch1;

                                break;
                            }

                        // RSN element layout: version, group cipher, pairwise count and suites,
                        // AKM count and suites, then capabilities. A body under 8 bytes cannot
                        // hold the counts, so only the 802.11i flag is kept.
                        case IeTypes.Rsne:
                            {
                                amendmentType |= AmendmentType.Ieee80211i;

                                if (size < 8)
                                {
                                    break;
                                }

                                // Only the low byte of the 16-bit pairwise count is read. Each
                                // suite is an OUI plus a type byte.
                                int pairwiseCiphers = ieData[i + Constants.RsnCipherCountOffset] & 0xff;
                                int pairwiseSuiteOffset = i + Constants.RsnCipherCountOffset + 2;

                                for (int pairwiseIndex = 0; pairwiseIndex < pairwiseCiphers; pairwiseIndex++)
                                {
                                    if (ByteArrayUtils.Compare(ieData, Constants.RsnWep40, pairwiseSuiteOffset))
                                    {
                                        cipherType |= CipherType.Wep40;
                                    }
                                    else if (ByteArrayUtils.Compare(ieData, Constants.RsnTkip, pairwiseSuiteOffset))
                                    {
                                        cipherType |= CipherType.Tkip;
                                    }
                                    else if (ByteArrayUtils.Compare(ieData, Constants.RsnCcmp, pairwiseSuiteOffset))
                                    {
                                        cipherType |= CipherType.Ccmp;
                                    }
                                    else if (ByteArrayUtils.Compare(ieData, Constants.RsnWep104, pairwiseSuiteOffset))
                                    {
                                        cipherType |= CipherType.Wep104;
                                    }
                                    else if (ByteArrayUtils.Compare(ieData, Constants.RsnGcmp, pairwiseSuiteOffset))
                                    {
                                        cipherType |= CipherType.Gcmp;
                                    }
                                    else if (ByteArrayUtils.Compare(ieData, Constants.RsnGcmp256, pairwiseSuiteOffset))
                                    {
                                        cipherType |= CipherType.Gcmp256;
                                    }
                                    else if (ByteArrayUtils.Compare(ieData, Constants.RsnCcmp256, pairwiseSuiteOffset))
                                    {
                                        cipherType |= CipherType.Ccmp256;
                                    }

                                    // A TKIP pairwise suite in the RSN element also marks WPA,
                                    // which leads to a transition mode when WPA2 is found too.
                                    if (ByteArrayUtils.Compare(ieData, Constants.RsnTkip, pairwiseSuiteOffset))
                                    {
                                        wpa = true;
                                    }

                                    pairwiseSuiteOffset += Constants.RsnCipherTypeSize; // 4 == oui.Length
                                }

                                AuthKeyManagementFlags akmFlags = 0;
                                // The AKM count follows the last pairwise suite. Again only its
                                // low byte is read, and its suites start 2 bytes later.
                                int akmCount = ieData[pairwiseSuiteOffset];
                                int akmOffset = pairwiseSuiteOffset + 2;
                                bool foundFtAkm = false;

                                for (int j = 0; j < akmCount; j++)
                                {
                                    if (ByteArrayUtils.Compare(ieData, Constants.RsnAkmPsk, akmOffset))
                                    {
                                        akmFlags |= AuthKeyManagementFlags.Psk;
                                    }

                                    if (ByteArrayUtils.Compare(ieData, Constants.RsnAkmPskSha256, akmOffset))
                                    {
                                        akmFlags |= AuthKeyManagementFlags.PskSha256;
                                    }

                                    if (ByteArrayUtils.Compare(ieData, Constants.RsnAkmFtPsk, akmOffset))
                                    {
                                        akmFlags |= AuthKeyManagementFlags.FtOverPsk;
                                    }

                                    if (ByteArrayUtils.Compare(ieData, Constants.RsnAkmFtPskSha384, akmOffset))
                                    {
                                        akmFlags |= AuthKeyManagementFlags.FtOverPskSha384;
                                    }

                                    if (ByteArrayUtils.Compare(ieData, Constants.RsnAkmPskSha384, akmOffset))
                                    {
                                        akmFlags |= AuthKeyManagementFlags.PskSha384;
                                    }

                                    if (ByteArrayUtils.Compare(ieData, Constants.RsnAkmSae, akmOffset))
                                    {
                                        akmFlags |= AuthKeyManagementFlags.Sae;
                                    }

                                    if (ByteArrayUtils.Compare(ieData, Constants.RsnAkmFtSae, akmOffset))
                                    {
                                        akmFlags |= AuthKeyManagementFlags.FtOverSae;
                                    }

                                    if (ByteArrayUtils.Compare(ieData, Constants.RsnAkmSaeGroupDepHash, akmOffset))
                                    {
                                        akmFlags |= AuthKeyManagementFlags.SaeGroupHash;
                                    }

                                    if (ByteArrayUtils.Compare(ieData, Constants.RsnAkmFtSaeGroupDepHash, akmOffset))
                                    {
                                        akmFlags |= AuthKeyManagementFlags.FtOverSaeGroupHash;
                                    }

                                    if (ByteArrayUtils.Compare(ieData, Constants.RsnAkmWpa, akmOffset))
                                    {
                                        akmFlags |= AuthKeyManagementFlags.Ieee8021x;
                                    }

                                    if (ByteArrayUtils.Compare(ieData, Constants.RsnAkmFt8021X, akmOffset))
                                    {
                                        akmFlags |= AuthKeyManagementFlags.FtOver8021x;
                                    }

                                    if (ByteArrayUtils.Compare(ieData, Constants.RsnAkmWpaSha256, akmOffset))
                                    {
                                        akmFlags |= AuthKeyManagementFlags.Ieee8021xSha256;
                                    }

                                    if (ByteArrayUtils.Compare(ieData, Constants.RsnAkmWpaSha384SuiteB, akmOffset)
                                        || ByteArrayUtils.Compare(ieData, Constants.RsnAkmFtIeee8021XSha384, akmOffset))
                                    {
                                        akmFlags |= AuthKeyManagementFlags.Ieee8021xSha384;
                                    }

                                    if (ByteArrayUtils.Compare(ieData, Constants.RsnAkmOwe, akmOffset))
                                    {
                                        akmFlags |= AuthKeyManagementFlags.Owe;
                                    }

                                    if (ByteArrayUtils.Compare(ieData, Constants.RsnAkmFt8021X, akmOffset)
                                        || ByteArrayUtils.Compare(ieData, Constants.RsnAkmFtPsk, akmOffset)
                                        || ByteArrayUtils.Compare(ieData, Constants.RsnAkmFtSae, akmOffset)
                                        || ByteArrayUtils.Compare(ieData, Constants.RsnAkmFtIeee8021XSha384, akmOffset)
                                        || ByteArrayUtils.Compare(ieData, Constants.RsnAkmFtPskSha384, akmOffset)
                                        || ByteArrayUtils.Compare(ieData, Constants.RsnAkmFtSaeGroupDepHash, akmOffset))
                                    {
                                        // Any FT AKM suite marks FT as offered.
                                        foundFtAkm = true;
                                    }

                                    akmOffset += Constants.RsnAkmTypeSize; // 4 == oui.Length
                                }

                                // Set when none of the AKMs is an FT suite. Together with a
                                // mobility domain, this triggers the FastTransitionMode adjustment
                                // at the end.
                                if (!foundFtAkm)
                                {
                                    wpa3FastTransition = true;
                                }

                                // RSN capabilities are the little-endian 16 bits right after the
                                // AKM list. MFPC and MFPR decide the WPA2 and WPA3 outcomes below.
                                int rsnCapabilityFlags = ((ieData[akmOffset + 1] & 0xFF) << 8) | (ieData[akmOffset] & 0xFF);
                                bool hasMgmtFrameProtCapable = (rsnCapabilityFlags & IeFields.RsneMfpcMask) == IeFields.RsneMfpcMask;
                                bool hasMgmtFrameProtRequired = (rsnCapabilityFlags & IeFields.RsneMfprMask) == IeFields.RsneMfprMask;

                                // Any PSK AKM marks WPA2.
                                if (akmFlags.HasFlag(AuthKeyManagementFlags.Psk)
                                    || akmFlags.HasFlag(AuthKeyManagementFlags.PskSha256)
                                    || akmFlags.HasFlag(AuthKeyManagementFlags.FtOverPsk))
                                {
                                    wpa2 = true;
                                }

                                // SAE counts as WPA3 on 6 GHz only when management frame
                                // protection is required. On other bands MFPC is enough, and
                                // without it SAE counts as WPA2. Example: PSK plus SAE with MFPC
                                // on 5 GHz sets both flags and later gives Wpa3PersonalTransition.
                                if (akmFlags.HasFlag(AuthKeyManagementFlags.Sae)
                                    || akmFlags.HasFlag(AuthKeyManagementFlags.FtOverSae)                                    
                                    || akmFlags.HasFlag(AuthKeyManagementFlags.SaeGroupHash)
                                    || akmFlags.HasFlag(AuthKeyManagementFlags.FtOverSaeGroupHash))
                                {
                                    sae = true;

                                    if (Is6GHz())
                                    {
                                        if (hasMgmtFrameProtRequired)
                                        {
                                            wpa3 = true;
                                        }
                                    }
                                    else
                                    {
                                        if (hasMgmtFrameProtCapable)
                                        {
                                            wpa3 = true;
                                        }
                                        else
                                        {
                                            wpa2 = true;
                                        }
                                    }
                                }

                                // 802.1X AKMs off 6 GHz: MFPC with MFPR gives WPA3, and MFPC alone
                                // gives both WPA3 and WPA2, which later becomes
                                // Wpa3EnterpriseTransition. Without MFPC the result is WPA2.
                                if (akmFlags.HasFlag(AuthKeyManagementFlags.Ieee8021x)
                                    || akmFlags.HasFlag(AuthKeyManagementFlags.FtOver8021x)
                                    || akmFlags.HasFlag(AuthKeyManagementFlags.Ieee8021xSha256))
                                {
                                    enterprise = true;

                                    if (Is6GHz())
                                    {
                                        if (hasMgmtFrameProtRequired)
                                        {
                                            wpa3 = true;
                                        }
                                    }
                                    else
                                    {
                                        if (hasMgmtFrameProtCapable)
                                        {
                                            if (hasMgmtFrameProtRequired)
                                            {
                                                wpa3 = true;
                                            }
                                            else
                                            {
                                                wpa3 = true;
                                                wpa2 = true;
                                            }
                                        }
                                        else
                                        {
                                            wpa2 = true;
                                        }
                                    }
                                }

                                // SHA-384 suites mark 192-bit enterprise; WPA3 is set only when
                                // both MFPC and MFPR are on.
                                if (akmFlags.HasFlag(AuthKeyManagementFlags.Ieee8021xSha384))
                                {
                                    enterprise = true;
                                    wpa3Enterprise192Bit = true;

                                    if (hasMgmtFrameProtCapable && hasMgmtFrameProtRequired)
                                    {
                                        wpa3 = true;
                                    }
                                }

                                // OWE takes priority over every other finding when the mode is
                                // chosen.
                                if (akmFlags.HasFlag(AuthKeyManagementFlags.Owe))
                                {
                                    owe = true;
                                }

                                // 802.11w is flagged when either protection bit is set.
                                if (!hasMgmtFrameProtCapable && !hasMgmtFrameProtRequired)
                                {
                                    break;
                                }

                                amendmentType |= AmendmentType.Ieee80211w;
                                break;
                            }

                        // When the body is at least 26 bytes, a 15-byte name is read from payload
                        // offset 10. A station count is read from payload offset 26, but only when
                        // neither the scan nor BSS Load supplied one.
                        case IeTypes.CiscoCcx1Ckip:
                            {
                                if (size >= 26)
                                {
                                    deviceName = System.Text.Encoding.UTF8.GetString(ieData, i + 12, 15);
                                }

                                if (stations >= 0)
                                {
                                    break;
                                }

                                stations = ieData[i + 12 + 15 + 1];

                                break;
                            }

                        case IeTypes.VendorSpecific:
                            {
                                // ouiOffset is the position of the OUI, the first payload byte,
                                // for every vendor branch below. Each branch ends in break, so
                                // only the first OUI that matches is examined. The size < 5 guard
                                // covers the OUI and the type byte read by most branches.
                                int ouiOffset = i + Constants.VendorIdOffset;

                                if (size < 5)
                                {
                                    break;
                                }

                                // The byte after the OUI selects the subtype: 28 is ignored, 16
                                // sets the 802.11u flag and 41 is examined below.
                                if (ByteArrayUtils.Compare(ieData, Constants.WiFiAllianceVendorId, ouiOffset))
                                {
                                    byte vendorType = ieData[i + 2 + 3];

                                    switch (vendorType)
                                    {
                                        case 28:
                                            break;

                                        case 16:
                                            {
                                                amendmentType |= AmendmentType.Ieee80211u;
                                                break;
                                            }

                                        case 41:
                                            {
                                                // This type carries an RSN-style body after the type
                                                // byte. Every read is checked against nextIeOffset,
                                                // the end of this element, so a short element or a
                                                // wrong count ends the branch instead of throwing.
                                                // Example: a pairwise count of 1 puts the AKM count
                                                // at pairwiseCountOffset + 2 + 4.
                                                int offset = i;
                                                int nextIeOffset = i + size + 2;
                                                int scanOffset = offset + 2 + 3 + 1; // skip past element ID, length, OUI, and vendor type

                                                // The version (2 bytes), group cipher (4 bytes) and
                                                // pairwise count (2 bytes) must all fit within the
                                                // element.
                                                if (scanOffset + 8 > nextIeOffset)
                                                {
                                                    break;
                                                }

                                                int pairwiseCountOffset = scanOffset + 6; // skip past version and group cipher
                                                if (pairwiseCountOffset + 2 > nextIeOffset)
                                                {
                                                    break;
                                                }

                                                int pairwiseCount = ieData[pairwiseCountOffset] & 0xFF;
                                                int akmScanOffset = pairwiseCountOffset + 2; // skip past count
                                                // Each pairwise suite takes 4 bytes.
                                                akmScanOffset += pairwiseCount * 4;

                                                if (akmScanOffset + 2 > nextIeOffset)
                                                {
                                                    break;
                                                }

                                                AuthKeyManagementFlags akmFlags = 0;
                                                int akmCount = ieData[akmScanOffset] & 0xFF;
                                                int akmOffset = akmScanOffset + 2; // skip past count

                                                for (int j = 0; j < akmCount; j++)
                                                {
                                                    if (akmOffset + 4 > nextIeOffset)
                                                    {
                                                        // We can't trust the count
                                                        break;
                                                    }

                                                    if (ByteArrayUtils.Compare(ieData, Constants.RsnAkmSae, akmOffset))
                                                    {
                                                        akmFlags |= AuthKeyManagementFlags.Sae;
                                                    }

                                                    akmOffset += 4; // skip to next element
                                                }

                                                // The capability field must fit before MFPR can be
                                                // read.
                                                if (akmOffset + 2 > nextIeOffset)
                                                {
                                                    break;
                                                }

                                                int saeCapFlags = ((ieData[akmOffset + 1] & 0xFF) << 8) | (ieData[akmOffset] & 0xFF);
                                                bool hasMgmtFrameProtRequired = (saeCapFlags & IeFields.RsneMfprMask) == IeFields.RsneMfprMask;

                                                // Only SAE with protection required marks
                                                // compatibility. That turns a result of WPA2
                                                // personal alone into Wpa3PersonalCompatibility.
                                                if (!akmFlags.HasFlag(AuthKeyManagementFlags.Sae)
                                                    || !hasMgmtFrameProtRequired)
                                                {
                                                    break;
                                                }

                                                wpa3Compatibility = true;
                                                break;
                                            }
                                    }

                                    break;
                                }

                                // Subtype 1 is the WPA element, and its presence alone marks WPA.
                                // Ciphers come from a count at Constants.WpaCipherCountOffset,
                                // followed by suites of WpaCipherTypeSize bytes each.
                                if (ByteArrayUtils.Compare(ieData, Constants.MicrosoftVendorId, ouiOffset))
                                {
                                    byte vendorType = ieData[i + 2 + 3];

                                    switch (vendorType)
                                    {
                                        // WPA v1:
                                        case 1:
                                            {
                                                wpa = true;
                                                int cipherCount = ieData[i + Constants.WpaCipherCountOffset] & 0xFF;
                                                int cipherIndex = i + Constants.WpaCipherCountOffset + 2; // skip past count

                                                for (int j = 0; j < cipherCount; j++)
                                                {
                                                    if (ByteArrayUtils.Compare(ieData, Constants.WpaWep40, cipherIndex))
                                                    {
                                                        cipherType |= CipherType.Wep40;
                                                    }
                                                    else if (ByteArrayUtils.Compare(ieData, Constants.WpaTkip, cipherIndex))
                                                    {
                                                        cipherType |= CipherType.Tkip;
                                                    }
                                                    else if (ByteArrayUtils.Compare(ieData, Constants.WpaCcmp, cipherIndex))
                                                    {
                                                        cipherType |= CipherType.Ccmp;
                                                    }
                                                    else if (ByteArrayUtils.Compare(ieData, Constants.WpaWep104, cipherIndex))
                                                    {
                                                        cipherType |= CipherType.Wep104;
                                                    }

                                                    cipherIndex += Constants.WpaCipherTypeSize; // skip past current cipher
                                                }

                                                // The AKM count follows the cipher list. Any of the
                                                // three 802.1X-style suites marks enterprise.
                                                int akmCount = ieData[cipherIndex];
                                                int akmOffset = cipherIndex + 2; // skip past count
                                                bool foundFtAkm = false;

                                                for (int j = 0; j < akmCount; j++)
                                                {
                                                    if (ByteArrayUtils.Compare(ieData, Constants.WpaAkm8021X, akmOffset))
                                                    {
                                                        enterprise = true;
                                                    }
                                                    else if (ByteArrayUtils.Compare(ieData, Constants.WpaAkmFt8021X, akmOffset))
                                                    {
                                                        enterprise = true;
                                                    }
                                                    else if (ByteArrayUtils.Compare(ieData, Constants.WpaAkmWpaSha256, akmOffset))
                                                    {
                                                        enterprise = true;
                                                    }

                                                    if (ByteArrayUtils.Compare(ieData, Constants.WpaAkmFt8021X, akmOffset)
                                                        || ByteArrayUtils.Compare(ieData, Constants.WpaAkmFtPsk, akmOffset)
                                                        || ByteArrayUtils.Compare(ieData, Constants.WpaAkmFtSae, akmOffset)
                                                        || ByteArrayUtils.Compare(ieData, Constants.WpaAkmFtIeee8021XSha384, akmOffset))
                                                    {
                                                        foundFtAkm = true;
                                                    }

                                                    akmOffset += Constants.WpaAkmTypeSize; // skip to next element
                                                }

                                                // Same FT rule as the RSN element: the absence of an
                                                // FT AKM sets wpa3FastTransition.
                                                if (foundFtAkm)
                                                {
                                                    break;
                                                }

                                                wpa3FastTransition = true;
                                                break;
                                            }
                                        case 2:
                                            {
                                                // Subtype 2 sets the 802.11e flag, as a BSS Load
                                                // element does in pass one.
                                                amendmentType |= AmendmentType.Ieee80211e;
                                                break;
                                            }
                                    }

                                    break;
                                }

                                // Name branch: the byte after the OUI must be 1, and the rest of
                                // the body is the name. With size 12 the name is 12 - 3 - 1 = 8
                                // bytes, starting at i + 6.
                                if (ByteArrayUtils.Compare(ieData, Constants.AlcatelVendorId, ouiOffset))
                                {
                                    int subType = ieData[i + 2 + 3];

                                    if (subType != 1)
                                    {
                                        break;
                                    }

                                    int nameSize = size - 3 - 1;

                                    if (nameSize <= 0)
                                    {
                                        break;
                                    }

                                    deviceName = System.Text.Encoding.UTF8.GetString(ieData, i + 2 + 3 + 1, nameSize);

                                    break;
                                }

                                if (ByteArrayUtils.Compare(ieData, Constants.AltaVendorId, ouiOffset))
                                {
                                    byte vendorType = ieData[i + 2 + 3];

                                    if (vendorType != 1)
                                    {
                                        break;
                                    }

                                    int elementEnd = i + size + 2;

                                    int scanOffset = i + 2 + 3 + 1;

                                    // Skips a length-prefixed field, then 1 + 6 more bytes, and
                                    // then reads a length-prefixed name. Both the skip and the
                                    // name are checked against elementEnd, the end of the element.
                                    int nameLength = ieData[scanOffset];
                                    // Example: a first length of 5 moves scanOffset from i + 6 to
                                    // i + 19, where the name length byte is read.
                                    scanOffset += 1 + nameLength + 1 + 6;

                                    if (scanOffset + 1 > elementEnd)
                                    {
                                        break;
                                    }

                                    int nameSize = ieData[scanOffset];
                                    scanOffset++;

                                    if (scanOffset + nameSize > elementEnd)
                                    {
                                        break;
                                    }

                                    deviceName = System.Text.Encoding.UTF8.GetString(ieData, scanOffset, nameSize);

                                    break;
                                }

                                if (ByteArrayUtils.Compare(ieData, Constants.AristaVendorId, ouiOffset))
                                {
                                    // Requires a first byte of 0 followed by a little-endian
                                    // 16-bit value of 6. The name follows these 3 bytes, so it is
                                    // size - 6 bytes long.
                                    if (ieData[i + 2 + 3 + 0] != 0 ||
                                    ((ieData[i + 2 + 3 + 2] << 8 | ieData[i + 2 + 3 + 1]) != 6))
                                    {
                                        break;
                                    }

                                    int nameSize = size - 3 - 3;

                                    if (nameSize <= 0)
                                    {
                                        break;
                                    }

                                    deviceName = System.Text.Encoding.UTF8.GetString(ieData, i + 2 + 3 + 3, nameSize);

                                    break;
                                }

                                if (ByteArrayUtils.Compare(ieData, Constants.ArubaVendorId, ouiOffset))
                                {
                                    byte otherSubType = ieData[i + 2 + 3];
                                    byte subType = ieData[i + 2 + 3 + 1];

                                    // The three header bytes after the OUI must be 1, 3 and 0. The
                                    // name after them is size - 6 bytes long.
                                    if (otherSubType != 1
                                        || subType != 3
                                        || ieData[i + 2 + 3 + 2] != 0)
                                    {
                                        break;
                                    }

                                    int nameSize = size - 3 - 3;

                                    if (nameSize <= 0)
                                    {
                                        break;
                                    }

                                    deviceName = System.Text.Encoding.UTF8.GetString(ieData, i + 2 + 3 + 3, nameSize);

                                    break;
                                }

                                if (ByteArrayUtils.Compare(ieData, Constants.BeldenVendorId, ouiOffset))
                                {
                                    int subType = ieData[i + 2 + 3];

                                    // Subtype 1, with a name of size - 4 bytes starting at i + 6.
                                    if (subType != 1)
                                    {
                                        break;
                                    }

                                    int nameSize = size - 3 - 1;

                                    if (nameSize <= 0)
                                    {
                                        break;
                                    }

                                    deviceName = System.Text.Encoding.UTF8.GetString(ieData, i + 2 + 3 + 1, nameSize);

                                    break;
                                }

                                if (ByteArrayUtils.Compare(ieData, Constants.CiscoVendorId, ouiOffset))
                                {
                                    byte subType = ieData[i + 2 + 3];

                                    // Subtype 47 marks the name here; the name is size - 4 bytes
                                    // long.
                                    if (subType != 47)
                                    {
                                        break;
                                    }

                                    int nameSize = size - 3 - 1;

                                    if (nameSize <= 0)
                                    {
                                        break;
                                    }

                                    deviceName = System.Text.Encoding.UTF8.GetString(ieData, i + 2 + 3 + 1, nameSize);

                                    break;
                                }

                                if (ByteArrayUtils.Compare(ieData, Constants.ExtremeVendorId, ouiOffset))
                                {
                                    byte subType = ieData[i + 2 + 3];

                                    // Subtype 33 with a 4-byte header, so the name is size - 7
                                    // bytes starting at i + 9.
                                    if (subType != 33)
                                    {
                                        break;
                                    }

                                    int nameSize = size - 3 - 4;

                                    if (nameSize <= 0)
                                    {
                                        break;
                                    }

                                    deviceName = System.Text.Encoding.UTF8.GetString(ieData, i + 2 + 3 + 4, nameSize);

                                    break;
                                }

                                if (ByteArrayUtils.Compare(ieData, Constants.FortinetVendorId, ouiOffset))
                                {
                                    byte subType = ieData[i + 2 + 3];

                                    // Subtype 10 starts a list of id, length, value properties at
                                    // i + 7. The value of property 1 is the name, and a later
                                    // property 1 overwrites an earlier one.
                                    if (subType != 10)
                                    {
                                        break;
                                    }

                                    int offset = 2;

                                    // offset counts from the subtype byte at i + 5, and the loop
                                    // runs while offset < size. Example: bytes 1, 4 and then four
                                    // name bytes give a 4-byte name.
                                    while (offset < size)
                                    {
                                        byte propId = ieData[i + 2 + 3 + offset];
                                        offset++;
                                        byte propSize = ieData[i + 2 + 3 + offset];
                                        offset++;

                                        if (propId == 1)
                                        {
                                            deviceName = System.Text.Encoding.UTF8.GetString(ieData, i + 2 + 3 + offset, propSize);
                                        }

                                        offset += propSize;
                                    }

                                    break;
                                }

                                if (ByteArrayUtils.Compare(ieData, Constants.HuaweiVendorId, ouiOffset))
                                {
                                    // Requires a first byte of 1 followed by a little-endian value
                                    // of 1. The name is size - 6 bytes starting at i + 8.
                                    if (ieData[i + 2 + 3 + 0] != 1 ||
                                          ((ieData[i + 2 + 3 + 2] << 8 | ieData[i + 2 + 3 + 1]) != 1))
                                    {
                                        break;
                                    }

                                    int nameSize = size - 3 - 3;

                                    if (nameSize <= 0)
                                    {
                                        break;
                                    }

                                    deviceName = System.Text.Encoding.UTF8.GetString(ieData, i + 2 + 3 + 3, nameSize);

                                    break;
                                }

                                if (ByteArrayUtils.Compare(ieData, Constants.MeterVendorId, ouiOffset))
                                {
                                    int subType = ieData[i + 2 + 3];

                                    // Subtype 0, with a name of size - 4 bytes starting at i + 6.
                                    if (subType != 0)
                                    {
                                        break;
                                    }

                                    int nameSize = size - 3 - 1;

                                    if (nameSize <= 0)
                                    {
                                        break;
                                    }

                                    deviceName = System.Text.Encoding.UTF8.GetString(ieData, i + 2 + 3 + 1, nameSize);

                                    break;
                                }

                                if (ByteArrayUtils.Compare(ieData, Constants.MikrotikVendorId, ouiOffset))
                                {
                                    // Properties start at i + 6, one byte after the OUI. Property
                                    // 1 holds 10 bytes before the name, so a property length of 18
                                    // yields an 8-byte name.
                                    int offset = 1;

                                    while (offset < size)
                                    {
                                        byte propId = ieData[i + 2 + 3 + offset];
                                        offset++;
                                        byte propSize = ieData[i + 2 + 3 + offset];
                                        offset++;

                                        if (propId == 1)
                                        {
                                            int nameOffset = 10;
                                            int nameSize = propSize - nameOffset;

                                            if (nameSize > 0)
                                            {
                                                deviceName = System.Text.Encoding.UTF8.GetString(ieData, i + 2 + 3 + offset + nameOffset, nameSize);
                                            }
                                        }

                                        offset += propSize;
                                    }

                                    break;
                                }

                                if (ByteArrayUtils.Compare(ieData, Constants.MistVendorId, ouiOffset))
                                {
                                    int subType = ieData[i + 2 + 3];

                                    // Subtype 1, with a name of size - 4 bytes starting at i + 6.
                                    if (subType != 1)
                                    {
                                        break;
                                    }

                                    int nameSize = size - 3 - 1;

                                    if (nameSize <= 0)
                                    {
                                        break;
                                    }

                                    deviceName = System.Text.Encoding.UTF8.GetString(ieData, i + 2 + 3 + 1, nameSize);

                                    break;
                                }

                                if (ByteArrayUtils.Compare(ieData, Constants.NokiaVendorId, ouiOffset))
                                {
                                    byte subType = ieData[i + 2 + 3];

                                    // Subtype 4 with a 2-byte header, so the name is size - 5
                                    // bytes starting at i + 7.
                                    if (subType != 4)
                                    {
                                        break;
                                    }

                                    int nameSize = size - 3 - 2;

                                    if (nameSize <= 0)
                                    {
                                        break;
                                    }

                                    deviceName = System.Text.Encoding.UTF8.GetString(ieData, i + 2 + 3 + 2, nameSize);

                                    break;
                                }

                                if (ByteArrayUtils.Compare(ieData, Constants.RuckusVendorId, ouiOffset))
                                {
                                    byte subType = ieData[i + 2 + 3];

                                    // Subtype 3, with a name of size - 4 bytes starting at i + 6.
                                    if (subType != 3)
                                    {
                                        break;
                                    }

                                    int nameSize = size - 3 - 1;

                                    if (nameSize <= 0)
                                    {
                                        break;
                                    }

                                    deviceName = System.Text.Encoding.UTF8.GetString(ieData, i + 2 + 3 + 1, nameSize);

                                    break;
                                }

                                if (ByteArrayUtils.Compare(ieData, Constants.TelecomVendorId, ouiOffset))
                                {
                                    byte subType = ieData[i + 2 + 3];

                                    // Subtype 2, with a name of size - 4 bytes starting at i + 6.
                                    if (subType != 2)
                                    {
                                        break;
                                    }

                                    int nameSize = size - 3 - 1;

                                    if (nameSize <= 0)
                                    {
                                        break;
                                    }

                                    deviceName = System.Text.Encoding.UTF8.GetString(ieData, i + 2 + 3 + 1, nameSize);

                                    break;
                                }

                                if (ByteArrayUtils.Compare(ieData, Constants.UbiquitiVendorId, ouiOffset))
                                {
                                    byte subType = ieData[i + 2 + 3];

                                    // Subtype 1, with a name of size - 4 bytes starting at i + 6.
                                    if (subType != 1)
                                    {
                                        break;
                                    }

                                    int nameSize = size - 3 - 1;

                                    if (nameSize <= 0)
                                    {
                                        break;
                                    }

                                    deviceName = System.Text.Encoding.UTF8.GetString(ieData, i + 2 + 3 + 1, nameSize);

                                    break;
                                }

                                if (ByteArrayUtils.Compare(ieData, Constants.ZebraVendorId, ouiOffset))
                                {
                                    // The bytes after the OUI must be 1 and then 3. The name
                                    // starts 9 bytes after the OUI, at i + 14, and is size - 12
                                    // bytes long.
                                    if (ieData[i + 2 + 3] != 1)
                                    {
                                        break;
                                    }

                                    if (ieData[i + 2 + 3 + 1] != 3)
                                    {
                                        break;
                                    }

                                    int nameSize = size - 3 - 9;

                                    if (nameSize <= 0)
                                    {
                                        break;
                                    }

                                    deviceName = System.Text.Encoding.UTF8.GetString(ieData, i + 2 + 3 + 9, nameSize);

                                    break;
                                }

                                // An OUI that no branch knows leaves everything unchanged.
                                break;
                            }

                        // HE and EHT operation also set the width and centers. Whichever operation
                        // element comes later in the byte order overrides earlier values,
                        // including those from VHT Operation.
                        case IeTypes.ElementIdExtension:
                            {
                                extendedType = (IeExtTypes)(ieData[i + 2] & 0xff);

                                switch (extendedType)
                                {
                                    case IeExtTypes.HeOperation:
                                        {
                                            // HE Operation Parameters are the three bytes after
                                            // the extension ID, read little-endian.
                                            int heOpParams = (ieData[i + 5] & 0xff) << 16 |
                                                             ((ieData[i + 4] & 0xff) << 8) |
                                                             (ieData[i + 3] & 0xff);

                                            bool vhtPresent = ((heOpParams & IeFields.HeOperVhtOperationInfoPresentMask) != 0);   // Bit 14
                                            bool coHostingBssPresent = ((heOpParams & IeFields.HeOperCoHostedBssMask) != 0);   // Bit 15
                                            bool sixGhzInfoPresent = ((heOpParams & IeFields.HeOper6GhzOperationInfoPresentMask) != 0);   // Bit 17

                                            // The reads below add 1 to offset, so with neither
                                            // optional part present the 6 GHz control byte is read
                                            // at i + 10. Example: with VHT info present and no
                                            // co-hosted indicator, it is read at i + 13.
                                            int offset = 9;

                                            if (vhtPresent)
                                            {
                                                offset += 3;   // VhtOperationInformation
                                            }

                                            if (coHostingBssPresent)
                                            {
                                                offset++;   // MaxCoHostedBSSIDIndicator;
                                            }

                                            // Without 6 GHz operation info, HE Operation leaves
                                            // the width and centers as they were.
                                            if (!sixGhzInfoPresent)
                                            {
                                                break;
                                            }

                                            // The 6 GHz info is a control byte holding the width
                                            // field, followed by the two center segments.
                                            int channelWidthField = ieData[i + offset + 0 + 1] & IeFields.HeOper6GhzChannelWidthMask;

                                            int ch0 = ieData[i + offset + 1 + 1] & 0xff;

                                            int ch1 = ieData[i + offset + 2 + 1] & 0xff;

                                            switch (channelWidthField)
                                            {
                                                case 0:
                                                    channelWidth = ChannelWidth.ChannelWidth20MHz;
                                                    break;

                                                case 1:
                                                    channelWidth = ChannelWidth.ChannelWidth40MHz;
                                                    break;

                                                case 2:
                                                    channelWidth = ChannelWidth.ChannelWidth80MHz;
                                                    break;

                                                // Value 3 is 160 MHz, or 80+80 when segment 1 is
                                                // more than 16 channels from segment 0.
                                                case 3:
                                                    {
                                                        channelWidth = ChannelWidth.ChannelWidth160MHz;

                                                        if (ch1 > 0)
                                                        {
                                                            if (Math.Abs(ch1 - ch0) > 16)
                                                            {
                                                                channelWidth = ChannelWidth.ChannelWidth80Plus80MHz;
                                                            }
                                                        }

                                                        break;
                                                    }
                                            }

                                            channelCenterFrequency = ch0;
                                            channelCenterFrequency2 = ch1;
                                            break;
                                        }

                                    case IeExtTypes.EhtOperation:
                                        {
                                            // Operation info follows only when its present bit is
                                            // set in the first parameter byte. Without it, EHT
                                            // leaves the width and centers unchanged.
                                            bool infoPresent = (ieData[i + 3] & IeFields.EhtOperInfoPresentMask) != 0;
                                            int offset = 8;

                                            if (infoPresent)
                                            {
                                                // Byte 8
                                                byte channelWidthField = (byte)(ieData[i + offset] & 0x7);

                                                // Byte 9
                                                int ch0 = ieData[i + offset + 1] & 0xff;

                                                // Byte 10
                                                int ch1 = ieData[i + offset + 2] & 0xff;

                                                switch (channelWidthField)
                                                {
                                                    case 0:
                                                        channelWidth = ChannelWidth.ChannelWidth20MHz;
                                                        break;

                                                    case 1:
                                                        channelWidth = ChannelWidth.ChannelWidth40MHz;
                                                        break;

                                                    case 2:
                                                        channelWidth = ChannelWidth.ChannelWidth80MHz;
                                                        break;

                                                    case 3:
                                                        channelWidth = ChannelWidth.ChannelWidth160MHz;
                                                        break;

                                                    // Width field 4 is the only way to reach 320 MHz.
                                                    case 4:
                                                        channelWidth = ChannelWidth.ChannelWidth320MHz;
                                                        break;
                                                }

                                                channelCenterFrequency = ch0;
                                                channelCenterFrequency2 = ch1;
                                            }

                                            break;
                                        }
                                }

                                break;
                            }
                    }

                    i += (size + 2);
                }

                // If the width is still unknown after both passes, a secondary offset from HT
                // Operation means 40 MHz; otherwise it is 20 MHz.
                if (channelWidth == ChannelWidth.Unknown)
                {
                    if (channelOffset != SecondaryChannelOffset.None)
                    {
                        channelWidth = ChannelWidth.ChannelWidth40MHz;
                    }
                    else
                    {
                        channelWidth = ChannelWidth.ChannelWidth20MHz;
                    }
                }

                // A 20 MHz result clears any offset, so GetChannelCenter and GetChannelList treat
                // the network as a single channel.
                if (channelWidth == ChannelWidth.ChannelWidth20MHz)
                {
                    channelOffset = SecondaryChannelOffset.None;
                }

                // Pass three turns capability maps into rates and stream counts. It runs only
                // after the width is final, because every rate table is chosen by width.
                for (int i = 0; i < ieData.Length;)
                {
                    int size;
                    IeTypes type;
                    IeExtTypes extendedType;

                    size = ieData[i + 1] & 0xff;
                    type = (IeTypes)(ieData[i] & 0xff);

                    switch (type)
                    {
                        case IeTypes.HtCapabilities:
                            {
                                int mcsBitmapByte = 0;
                                int mcs = 0;
                                int highestMcs = 0;
                                double rate = 0;
                                double sgiRate = 0;

                                // The HT MCS bitmap starts at payload byte 3, i + 5, after the
                                // 2-byte capability info and the A-MPDU byte. Only 32 bits of its
                                // 10 bytes are read. Here mcs is the MCS index 0..31, which
                                // indexes the HT tables, so each table needs 32 entries. Both the
                                // short-GI rate and the normal rate are added.
                                for (int j = 0; j < 10 && mcs < 32; j++)
                                {
                                    mcsBitmapByte = ieData[i + Constants.HtMcsOffset + j] & 0xff;

                                    for (int k = 0; k < 8 && mcs < 32; mcs++, k++)
                                    {
                                        if (((mcsBitmapByte >> k) & 0x01) != 1)
                                        {
                                            continue;
                                        }
                                        
                                        // Only 40 MHz uses the 40 MHz HT tables; every other
                                        // width, 80 and 160 MHz included, uses the 20 MHz tables.
                                        if (channelWidth == ChannelWidth.ChannelWidth40MHz)
                                        {
                                            if (sgi40)
                                            {
                                                sgiRate = Constants.HtRates40MhzShortGi[mcs];
                                            }

                                            rate = Constants.HtRates40Mhz[mcs];
                                        }
                                        else
                                        {
                                            if (sgi20)
                                            {
                                                sgiRate = Constants.HtRates20MhzShortGi[mcs];
                                            }

                                            rate = Constants.HtRates20Mhz[mcs];
                                        }

                                        highestMcs = mcs;

                                        if (sgiRate > 0)
                                        {
                                            rateCodeList.Add(sgiRate);
                                        }

                                        if (rate > 0)
                                        {
                                            rateCodeList.Add(rate);
                                        }
                                    }
                                }

                                // HT MCS indexes come in groups of 8 per stream, so the highest
                                // set index gives the count: 15 gives 2, 23 gives 3 and 31 gives
                                // 4.
                                if (highestMcs > 23)
                                {
                                    spatialStreams = 4;
                                }
                                else if (highestMcs > 15)
                                {
                                    spatialStreams = 3;
                                }
                                else if (highestMcs > 7)
                                {
                                    spatialStreams = 2;
                                }
                                else
                                {
                                    spatialStreams = 1;
                                }

                                break;
                            }

                        case IeTypes.VhtCapabilities:
                            {
                                int mcsMapField = 0;
                                int mcsMap = 0;
                                double rate = 0;
                                double sgiRate = 0;
                                int streams = 0;
                                int highest = 0;

                                // Only the low byte of the Rx MCS map is read. It covers the first
                                // four streams in 2-bit fields.
                                mcsMap = ieData[i + Constants.VhtMcsOffset] & 0xff;

                                for (int j = 0; j < 4; j++)
                                {
                                    highest = 0;
                                    // Field 0 allows MCS 0-7, 1 allows 0-8, 2 allows 0-9, and 3
                                    // marks the stream as unsupported. Example: a byte of 0xFA
                                    // gives field 2 for streams 1 and 2 and field 3 for streams 3
                                    // and 4, so 2 streams with MCS 0-9 each.
                                    mcsMapField = (mcsMap >> (j * 2)) & 0x03;

                                    switch (mcsMapField)
                                    {
                                        default:
                                            break;

                                        case 0x00:
                                            highest = 7;
                                            break;

                                        case 0x01:
                                            highest = 8;
                                            break;

                                        case 0x02:
                                            highest = 9;
                                            break;

                                        case 0x03:
                                            // No support for this stream
                                            break;
                                    }

                                    if (highest > 0)
                                    {
                                        // streams counts the supported fields, and j + 1 is the
                                        // stream count that each rate is scaled by.
                                        streams++;

                                        for (int k = 0; k <= highest; k++)
                                        {
                                            rate = 0;

                                            if (channelWidth == ChannelWidth.ChannelWidth20MHz)
                                            {
                                                // At 20 MHz, MCS 9 is left out for three streams.
                                                if (k == 9)
                                                {
                                                    if (j == 2 || j == 5)
                                                    {
                                                        continue;
                                                    }
                                                }

                                                if (sgi20)
                                                {
                                                    sgiRate = Constants.VhtRates20MhzShortGi[k] * (j + 1);
                                                }

                                                // Per-stream table values are multiplied by the
                                                // stream count, e.g. stream count 2 doubles each
                                                // table value.
                                                rate = Constants.VhtRates20Mhz[k] * (j + 1);
                                            }
                                            else if (channelWidth == ChannelWidth.ChannelWidth40MHz)
                                            {
                                                if (sgi40)
                                                {
                                                    sgiRate = Constants.VhtRates40MhzShortGi[k] * (j + 1);
                                                }

                                                rate = Constants.VhtRates40Mhz[k] * (j + 1);
                                            }
                                            else if (channelWidth == ChannelWidth.ChannelWidth80MHz)
                                            {
                                                // At 80 MHz, MCS 6 is left out for three streams.
                                                if (k == 6)
                                                {
                                                    if (j == 2)
                                                    {
                                                        continue;
                                                    }
                                                }

                                                if (sgi80)
                                                {
                                                    sgiRate = Constants.VhtRates80MhzShortGi[k] * (j + 1);
                                                }

                                                rate = Constants.VhtRates80Mhz[k] * (j + 1);
                                            }
                                            else if (channelWidth == ChannelWidth.ChannelWidth160MHz)
                                            {
                                                // At 160 MHz, MCS 9 is left out for three streams.
                                                if (k == 9)
                                                {
                                                    if (j == 2)
                                                    {
                                                        continue;
                                                    }
                                                }

                                                if (sgi160)
                                                {
                                                    sgiRate = Constants.VhtRates160MhzShortGi[k] * (j + 1);
                                                }

                                                rate = Constants.VhtRates160Mhz[k] * (j + 1);
                                            }

                                            if (sgiRate > 0)
                                            {
                                                rateCodeList.Add(sgiRate);
                                            }

                                            if (rate > 0)
                                            {
                                                rateCodeList.Add(rate);
                                            }
                                        }
                                    }
                                }

                                // The VHT stream count replaces the HT count when at least one
                                // stream is supported.
                                if (streams > 0)
                                {
                                    spatialStreams = streams;
                                }

                                break;
                            }

                        case IeTypes.ElementIdExtension:
                            {
                                extendedType = (IeExtTypes)(ieData[i + 2] & 0xff);

                                // offset points past the extension ID, so the Constants offsets
                                // used below are relative to the capability body.
                                int offset = i + 3;

                                int mcsIndex = Constants.HeMcsOffset;
                                int nss = 0;
                                int streams = 0;
                                double rate;

                                switch (extendedType)
                                {
                                    case IeExtTypes.HeCapabilities:
                                        {
                                            int mcsBwMask = 0;
                                            int maxMcs = 0;
                                            int mcsMapField = 0;

                                            int channelWidthSet = ieData[offset + Constants.HeCwsOffset] & 0xff;

                                            // The channel width set bits say which optional MCS
                                            // maps follow the pair for widths up to 80 MHz.
                                            bool has160MhzMcsMap = (channelWidthSet & IeFields.HeCapPhyCws160In5GhzMask) == IeFields.HeCapPhyCws160In5GhzMask;
                                            bool has80Plus80MhzMcsMap = (channelWidthSet & IeFields.HeCapPhyCws160And80Plus80In5GhzMask) == IeFields.HeCapPhyCws160And80Plus80In5GhzMask;

                                            // Little-endian Rx map for widths up to 80 MHz: eight
                                            // 2-bit fields, one per stream, where 0 allows MCS
                                            // 0-7, 1 allows 0-9, 2 allows 0-11 and 3 marks the
                                            // stream as unsupported. After the increment, mcsIndex
                                            // points at the Tx map.
                                            mcsBwMask = ieData[offset + mcsIndex + 1] << 8 | ieData[offset + mcsIndex];
                                            mcsIndex += 2;

                                            // Only widths up to 80 MHz add rates from this map. Up
                                            // to MCS 11 is read, so each HE table needs 12
                                            // entries.
                                            if (channelWidth == ChannelWidth.ChannelWidth20MHz ||
                                               channelWidth == ChannelWidth.ChannelWidth40MHz ||
                                               channelWidth == ChannelWidth.ChannelWidth80MHz)
                                            {
                                                for (int j = 0; j < 8; j++)
                                                {
                                                    maxMcs = 0;

                                                    mcsMapField = (mcsBwMask >> (2 * j)) & 3;
                                                    switch (mcsMapField)
                                                    {
                                                        case 0x00:
                                                            maxMcs = 7;
                                                            break;

                                                        case 0x01:
                                                            maxMcs = 9;
                                                            break;

                                                        case 0x02:
                                                            maxMcs = 11;
                                                            break;

                                                        case 0x03:
                                                            // No support for this stream
                                                            break;
                                                    }

                                                    if (maxMcs > 0)
                                                    {
                                                        streams++;

                                                        for (int k = 0; k <= maxMcs; k++)
                                                        {
                                                            rate = 0;
                                                            
                                                            if (channelWidth == ChannelWidth.ChannelWidth20MHz)
                                                            {
                                                                rate = Constants.HeRates20Mhz[k] * (j + 1);
                                                            }
                                                            else if (channelWidth == ChannelWidth.ChannelWidth40MHz)
                                                            {
                                                                rate = Constants.HeRates40Mhz[k] * (j + 1);
                                                            }
                                                            else if (channelWidth == ChannelWidth.ChannelWidth80MHz)
                                                            {
                                                                rate = Constants.HeRates80Mhz[k] * (j + 1);
                                                            }

                                                            if (rate > 0)
                                                            {
                                                                rateCodeList.Add(rate);
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // The stream count from this map replaces the earlier
                                            // count; the wider maps below can only raise it.
                                            if (streams > 0)
                                            {
                                                spatialStreams = streams;
                                            }

                                            if (has160MhzMcsMap)
                                            {
                                                streams = 0;

                                                // Steps over the Tx map to the 160 MHz Rx map. Rates
                                                // are added only when the width is 160 MHz, but
                                                // streams are counted for any width.
                                                mcsIndex += 2;
                                                mcsBwMask = ieData[offset + mcsIndex + 1] << 8 | ieData[offset + mcsIndex];
                                                mcsIndex += 2;

                                                for (int j = 0; j < 8; j++)
                                                {
                                                    maxMcs = 0;

                                                    mcsMapField = (mcsBwMask >> (2 * j)) & 3;
                                                    switch (mcsMapField)
                                                    {
                                                        case 0x00:
                                                            maxMcs = 7;
                                                            break;

                                                        case 0x01:
                                                            maxMcs = 9;
                                                            break;

                                                        case 0x02:
                                                            maxMcs = 11;
                                                            break;

                                                        case 0x03:
                                                            // No support for this stream
                                                            break;
                                                    }

                                                    if (maxMcs > 0)
                                                    {
                                                        streams++;

                                                        for (int k = 0; k <= maxMcs; k++)
                                                        {
                                                            if (channelWidth == ChannelWidth.ChannelWidth160MHz)
                                                            {
                                                                rate = Constants.HeRates160Mhz[k] * (j + 1);
                                                                rateCodeList.Add(rate);
                                                            }
                                                        }
                                                    }
                                                }

                                                if (streams > 0)
                                                {
                                                    spatialStreams = Math.Max(spatialStreams, streams);
                                                }
                                            }

                                            if (!has80Plus80MhzMcsMap)
                                            {
                                                break;
                                            }

                                            // The 80+80 Rx map follows the 160 MHz Tx map, and its
                                            // rates are added only at 80+80 width.
                                            streams = 0;

                                            mcsIndex += 2;
                                            mcsBwMask = ieData[offset + mcsIndex + 1] << 8 | ieData[offset + mcsIndex];
                                            mcsIndex += 2;

                                            for (int j = 0; j < 8; j++)
                                            {
                                                maxMcs = 0;

                                                mcsMapField = (mcsBwMask >> (2 * j)) & 3;
                                                switch (mcsMapField)
                                                {
                                                    case 0x00:
                                                        maxMcs = 7;
                                                        break;

                                                    case 0x01:
                                                        maxMcs = 9;
                                                        break;

                                                    case 0x02:
                                                        maxMcs = 11;
                                                        break;

                                                    case 0x03:
                                                        // No support for this stream
                                                        break;
                                                }

                                                if (maxMcs > 0)
                                                {
                                                    streams++;

                                                    for (int k = 0; k <= maxMcs; k++)
                                                    {
                                                        if (channelWidth == ChannelWidth.ChannelWidth80Plus80MHz)
                                                        {
                                                            rate = Constants.HeRates160Mhz[k] * (j + 1);
                                                            rateCodeList.Add(rate);
                                                        }
                                                    }
                                                }
                                            }

                                            if (streams > 0)
                                            {
                                                spatialStreams = Math.Max(spatialStreams, streams);
                                            }

                                            break;
                                        }

                                    case IeExtTypes.EhtCapabilities:
                                        {
                                            // EhtMcsOffset (11) skips the 2-byte EHT MAC capabilities
                                            // and the 9-byte PHY capabilities. Each 3-byte MCS/NSS
                                            // set gives stream counts in low nibbles: byte 0 for
                                            // MCS 0-9, byte 1 for 10-11, byte 2 for 12-13. The 160
                                            // MHz set sits 3 bytes later and the 320 MHz set 6
                                            // bytes later. The tables need 14 entries, and this
                                            // element does not change spatialStreams. Example:
                                            // 0x020202 adds 2×10 + 2×2 + 2×2 = 28 rates.
                                            int mcsLen = 3;
                                            double[] r;
                                            uint mcsSets;
                                            uint maxNss;

                                            if (channelWidth == ChannelWidth.ChannelWidth20MHz ||
                                               channelWidth == ChannelWidth.ChannelWidth40MHz ||
                                               channelWidth == ChannelWidth.ChannelWidth80MHz)
                                            {
                                                mcsSets = ((uint)ieData[offset + Constants.EhtMcsOffset + 2] << 16 |
                                                           (uint)ieData[offset + Constants.EhtMcsOffset + 1] << 8 |
                                                                 ieData[offset + Constants.EhtMcsOffset]) & 0x00ffffff;

                                                if (channelWidth == ChannelWidth.ChannelWidth80MHz)
                                                {
                                                    r = Constants.HeRates80Mhz;
                                                }
                                                else if (channelWidth == ChannelWidth.ChannelWidth40MHz)
                                                {
                                                    r = Constants.HeRates40Mhz;
                                                }
                                                else
                                                {
                                                    r = Constants.HeRates20Mhz;
                                                }

                                                maxNss = mcsSets & 0xf;

                                                for (nss = 1; nss <= maxNss; nss++)
                                                {
                                                    for (int j = 0; j <= 9; j++)
                                                    {
                                                        rate = r[j] * nss;
                                                        rateCodeList.Add(rate);
                                                    }
                                                }

                                                maxNss = mcsSets >> 8 & 0xf;

                                                for (nss = 1; nss <= maxNss; nss++)
                                                {
                                                    for (int j = 10; j <= 11; j++)
                                                    {
                                                        rate = r[j] * nss;
                                                        rateCodeList.Add(rate);
                                                    }
                                                }

                                                maxNss = mcsSets >> 16 & 0xf;

                                                for (nss = 1; nss <= maxNss; nss++)
                                                {
                                                    for (int j = 12; j <= 13; j++)
                                                    {
                                                        rate = r[j] * nss;
                                                        rateCodeList.Add(rate);
                                                    }
                                                }
                                            }
                                            else if (channelWidth == ChannelWidth.ChannelWidth160MHz)
                                            {
                                                mcsSets = ((uint)ieData[offset + Constants.EhtMcsOffset + mcsLen + 2] << 16 |
                                                           (uint)ieData[offset + Constants.EhtMcsOffset + mcsLen + 1] << 8 |
                                                                 ieData[offset + Constants.EhtMcsOffset + mcsLen]) & 0x00ffffff;

                                                r = Constants.HeRates160Mhz;

                                                maxNss = mcsSets & 0xf;

                                                for (nss = 1; nss <= maxNss; nss++)
                                                {
                                                    for (int j = 0; j <= 9; j++)
                                                    {
                                                        rate = r[j] * nss;
                                                        rateCodeList.Add(rate);
                                                    }
                                                }

                                                maxNss = mcsSets >> 8 & 0xf;

                                                for (nss = 1; nss <= maxNss; nss++)
                                                {
                                                    for (int j = 10; j <= 11; j++)
                                                    {
                                                        rate = r[j] * nss;
                                                        rateCodeList.Add(rate);
                                                    }
                                                }

                                                maxNss = mcsSets >> 16 & 0xf;

                                                for (nss = 1; nss <= maxNss; nss++)
                                                {
                                                    for (int j = 12; j <= 13; j++)
                                                    {
                                                        rate = r[j] * nss;
                                                        rateCodeList.Add(rate);
                                                    }
                                                }
                                            }
                                            else if (channelWidth == ChannelWidth.ChannelWidth320MHz)
                                            {
                                                mcsSets = ((uint)ieData[offset + Constants.EhtMcsOffset + 6 + 2] << 16 |
                                                           (uint)ieData[offset + Constants.EhtMcsOffset + 6 + 1] << 8 |
                                                                 ieData[offset + Constants.EhtMcsOffset + 6]) & 0x00ffffff;

                                                r = Constants.HeRates320Mhz;

                                                maxNss = mcsSets & 0xf;

                                                for (nss = 1; nss <= maxNss; nss++)
                                                {
                                                    for (int j = 0; j <= 9; j++)
                                                    {
                                                        rate = r[j] * nss;
                                                        rateCodeList.Add(rate);
                                                    }
                                                }

                                                maxNss = mcsSets >> 8 & 0xf;

                                                for (nss = 1; nss <= maxNss; nss++)
                                                {
                                                    for (int j = 10; j <= 11; j++)
                                                    {
                                                        rate = r[j] * nss;
                                                        rateCodeList.Add(rate);
                                                    }
                                                }

                                                maxNss = mcsSets >> 16 & 0xf;

                                                for (nss = 1; nss <= maxNss; nss++)
                                                {
                                                    for (int j = 12; j <= 13; j++)
                                                    {
                                                        rate = r[j] * nss;
                                                        rateCodeList.Add(rate);
                                                    }
                                                }
                                            }

                                            break;
                                        }
                                }

                                break;
                            }
                    }

                    i += (size + 2);
                }

                // Pass four reads the supported rate lists and the WPS device name.
                for (int i = 0; i < ieData.Length;)
                {
                    int size;
                    IeTypes type;

                    size = ieData[i + 1] & 0xff;
                    type = (IeTypes)(ieData[i] & 0xff);

                    switch (type)
                    {
                        case IeTypes.SuppRates:
                        case IeTypes.ExtendedSuppRates:
                            {
                                for (int j = 0; j < size; j++)
                                {
                                    // Each rate byte holds the rate in 500 kbps units in its low 7
                                    // bits, with the high bit marking a basic rate. Example: 0x82
                                    // is a basic 1 Mbps rate and 0x0C a non-basic 6 Mbps rate.
                                    int rateVal = ieData[i + j + 2] & 0x7f;
                                    bool isBasic = (ieData[i + j + 2] & 0x80) != 0;

                                    // Skip BSS membership selectors
                                    if (!(rateVal >= 122 && isBasic))
                                    {
                                        // Basic rates go into both lists, so Rates always holds
                                        // the full set.
                                        double rate = rateVal / 2.0;

                                        if (isBasic)
                                        {
                                            basicRateCodeList.Add(rate);
                                        }

                                        rateCodeList.Add(rate);
                                    }
                                }

                                break;
                            }

                        case IeTypes.VendorSpecific:
                            {
                                int ouiOffset = i + Constants.VendorIdOffset;

                                if (size >= 5)
                                {
                                    // Subtype 4 under this OUI is read as WPS attributes, whose
                                    // 16-bit type and length are big-endian.
                                    if (ByteArrayUtils.Compare(ieData, Constants.MicrosoftVendorId, ouiOffset) &&
                                        (ieData[i + 2 + 3] & 0xff) == 4)
                                    {
                                        int subsOffset = i + 2 + 3 + 1;
                                        // Attributes are walked while the computed remaining
                                        // length stays positive. Each attribute costs 4 header
                                        // bytes plus its length.
                                        int subsLen = size - 5 - 1 - 2;

                                        while (subsLen > 0)
                                        {
                                            int subType = ieData[subsOffset] << 8 | ieData[subsOffset + 1];
                                            int subLength = ieData[subsOffset + 2] << 8 | ieData[subsOffset + 3];
                                            subsOffset += 4;
                                            subsLen -= 4;

                                            // The WPS name is used only when no other source
                                            // supplied one. At most 32 bytes are decoded, and the
                                            // text is trimmed.
                                            if (subType == IeFields.WpsTypeDeviceName && deviceName == null)
                                            {
                                                deviceName = System.Text.Encoding.UTF8.GetString(ieData, subsOffset, Math.Min(subLength, 32)).Trim();
                                            }

                                            subsLen -= subLength;
                                            subsOffset += subLength;
                                        }
                                    }
                                }

                                break;
                            }
                    }

                    i += (size + 2);
                }
            }
            catch (Exception e)
            {
                // The exception is traced and swallowed. Parsing stops at the failing pass, and
                // the assignments below still apply whatever was gathered before it.
                System.Diagnostics.Trace.Write(e);
            }

            // Counted in pass one only, so it covers every element read before any failure.
            IeCount = currentIeCount;

            // Width and centers are stored before PhyMode and rates, and their setters announce
            // WideChannel.
            ChannelWidth = channelWidth;
            SecondaryChannelOffset = channelOffset;
            ChannelCenterFrequencySegment0 = channelCenterFrequency;
            ChannelCenterFrequencySegment1 = channelCenterFrequency2;

            // Legacy PHY flags come from the final rate list. On 5 GHz any OFDM rate gives
            // 802.11a; on 2.4 GHz DSSS rates give 802.11b and OFDM rates give 802.11g, so a mixed
            // network gets both.
            if (Is5GHz())
            {
                if (rateCodeList.Contains(6) ||
                    rateCodeList.Contains(-6) ||
                    rateCodeList.Contains(12) ||
                    rateCodeList.Contains(-12) ||
                    rateCodeList.Contains(24) ||
                    rateCodeList.Contains(-24) ||
                    rateCodeList.Contains(36) ||
                    rateCodeList.Contains(-36) ||
                    rateCodeList.Contains(48) ||
                    rateCodeList.Contains(-48) ||
                    rateCodeList.Contains(54) ||
                    rateCodeList.Contains(-54))
                {
                    phyMode |= PhyMode.Ieee80211a;
                }
            }
            else if (Is2GHz())
            {
                if (rateCodeList.Contains(1) ||
                    rateCodeList.Contains(-1) ||
                    rateCodeList.Contains(2) ||
                    rateCodeList.Contains(-2) ||
                    rateCodeList.Contains(5) ||
                    rateCodeList.Contains(-5) ||
                    rateCodeList.Contains(11) ||
                    rateCodeList.Contains(-11))
                {
                    phyMode |= PhyMode.Ieee80211b;
                }

                if (rateCodeList.Contains(6) ||
                    rateCodeList.Contains(-6) ||
                    rateCodeList.Contains(12) ||
                    rateCodeList.Contains(-12) ||
                    rateCodeList.Contains(24) ||
                    rateCodeList.Contains(-24) ||
                    rateCodeList.Contains(36) ||
                    rateCodeList.Contains(-36) ||
                    rateCodeList.Contains(48) ||
                    rateCodeList.Contains(-48) ||
                    rateCodeList.Contains(54) ||
                    rateCodeList.Contains(-54))
                {
                    phyMode |= PhyMode.Ieee80211g;
                }
            }

            // When neither the scan nor an SSID element gave a name, the current SSID is kept.
            if (ssid != null)
            {
                Ssid = ssid;
            }

            // Only a vendor found from a known element OUI replaces the lookup made in
            // SetParameters.
            if (vendor != null)
            {
                Vendor = vendor;
            }

            DeviceName = deviceName;
            CountryCode = countryCode;
            PhyMode = phyMode;
            AmendmentType = amendmentType;

            // Security is derived from the collected flags only when the scan gave Unknown or Wep.
            // The checks run from the strongest combination to the weakest: OWE, WPA3 with WPA2,
            // WPA2 with WPA, WPA3, WPA2, then WPA. Example: TKIP and CCMP pairwise with a PSK AKM
            // sets wpa and wpa2, giving Wpa2PersonalTransition.
            if ((securityMode == SecurityMode.Unknown) || (securityMode == SecurityMode.Wep))
            {
                if (owe)
                {
                    securityMode = SecurityMode.EnhancedOpen;
                }
                else if (wpa3 && wpa2)
                {
                    if (enterprise)
                    {
                        securityMode = SecurityMode.Wpa3EnterpriseTransition;
                    }
                    else
                    {
                        securityMode = SecurityMode.Wpa3PersonalTransition;
                    }
                }
                else if (wpa2
                         && wpa)
                {
                    if (enterprise)
                    {
                        securityMode = SecurityMode.Wpa2EnterpriseTransition;
                    }
                    else
                    {
                        securityMode = SecurityMode.Wpa2PersonalTransition;
                    }
                }
                else if (wpa3)
                {
                    if (enterprise)
                    {
                        if (wpa3Enterprise192Bit)
                        {
                            securityMode = SecurityMode.Wpa3Enterprise192Bit;
                        }
                        else
                        {
                            securityMode = SecurityMode.Wpa3Enterprise;
                        }
                    }
                    else
                    {
                        securityMode = SecurityMode.Wpa3Personal;
                    }
                }
                else if (wpa2)
                {
                    if (enterprise)
                    {
                        securityMode = SecurityMode.Wpa2Enterprise;
                    }
                    else
                    {
                        // This is reached only when WPA2 personal was found without WPA3 or WPA.
                        // The compatibility flag from the vendor SAE element then takes precedence
                        // over plain SAE.
                        if (wpa3Compatibility)
                        {
                            securityMode = SecurityMode.Wpa3PersonalCompatibility;
                        }
                        else
                        {
                            if (sae)
                            {
                                securityMode = SecurityMode.Wpa2PersonalSae;
                            }
                            else
                            {
                                securityMode = SecurityMode.Wpa2Personal;
                            }
                        }
                    }
                }
                else if (wpa)
                {
                    if (enterprise)
                    {
                        securityMode = SecurityMode.WpaEnterprise;
                    }
                    else
                    {
                        securityMode = SecurityMode.WpaPersonal;
                    }
                }
            }

            // Elements present but no security found means Open. With no element bytes at all, the
            // mode stays Unknown.
            if ((ieData.Length != 0) && (securityMode == SecurityMode.Unknown))
            {
                securityMode = SecurityMode.Open;
            }

            // A WEP mode from the scan that was not replaced above stays WEP: privacy without RSN or
            // WPA elements is WEP, which IsSecurityWEP and the "wep" filter term look for.

            SecurityMode = securityMode;
            // Every pairwise cipher seen in RSN or WPA elements is combined into these flags.
            CipherType = cipherType;

            // Adding 2 moves the value two places along FastTransitionMode, from a mobility domain
            // without an FT AKM to its adaptive mode. Reordering that enum changes which mode this
            // yields. Without a mobility domain the mode stays Unknown.
            FastTransitionMode = wpa3FastTransition && fastTransition != FastTransitionMode.Unknown
                ? fastTransition + 2
                : fastTransition;

            // Sorted so that MinBasicRate, MaxBasicRate, MinRate and MaxRate can take the first
            // and last elements. Duplicate rates are kept. Without rate elements (a CSV row), the
            // rates that SetParameters took from the scan stay.
            basicRateCodeList.Sort();
            BasicRates = basicRateCodeList.Count > 0 ? basicRateCodeList.ToArray() : BasicRates;

            rateCodeList.Sort();
            Rates = rateCodeList.Count > 0 ? rateCodeList.ToArray() : Rates;

            Streams = spatialStreams;
            Stations = stations;
            ChannelUtilization = channelUtilization;
            // Computed last because it reads Rates, BasicRates, IeTotalLength and BeaconMode, all
            // of which are set above.
            BeaconAirtime = ComputeBeaconAirtime();
        }

        /// <summary>
        /// Collects the OUIs of vendor-specific elements as upper-case hex keys in the format pass
        /// one builds. The walk stops at the first element whose length runs past the end, and
        /// elements shorter than 3 bytes are skipped. A duplicate OUI appears once.
        /// </summary>
        private HashSet<string> VendorSpecificOUIs()
        {
            HashSet<string> ouis = new();

            if (IeData is null || IeData.Length == 0)
            {
                return ouis;
            }

            var ies = IeData;
            int len = ies.Length;
            int i = 0;

            // i + 1 < len makes sure both header bytes exist before they are read.
            while (i + 1 < len)
            {
                int id = ies[i] & 0xFF;
                int l = ies[i + 1] & 0xFF;

                if (i + 2 + l > len)
                {
                    break;
                }

                if (id == (int)IeTypes.VendorSpecific && l >= 3)
                {
                    string oui = $"{ies[i + 2]:X2}:{ies[i + 3]:X2}:{ies[i + 4]:X2}";
                    ouis.Add(oui);
                }
                i += (l + 2);
            }

            return ouis;
        }

        /// <summary>
        /// Estimates one beacon's time on air in milliseconds, using the lowest basic rate, or the
        /// lowest rate when no basic rate is known. Returns -1 without a positive minimum rate and
        /// 0 for a nontransmitted BSSID.
        /// </summary>
        private double ComputeBeaconAirtime()
        {
            if (MinRate <= 0)
            {
                return -1;
            }

            if (BeaconMode == BeaconMode.Nontransmitted)
            {
                return 0;
            }

            var nonHTRate = MinBasicRate > 0
                ? MinBasicRate
                : MinRate;

            // 36 bytes cover the 24-byte MAC header and the 12 bytes of fixed beacon fields, and 4
            // bytes the frame check sequence. Example: 200 element bytes make 240 bytes, or 1920
            // bits.
            var frameLength = 36
                             + IeTotalLength
                             + 4;

            double bpsPerSymbol = 1;
            double microSecPerSymbol = 1;
            int fullTime = 0;
            int shortTime = 0;
            int shortPre = 0;
            int plcpTail = 0;

            bool shortPreamble = false;

            // Handle 802.11b rates 1, 2, 5.5 or 11 Mbps:
            if (nonHTRate == 1.0 || nonHTRate == 2.0 || nonHTRate == 5.5 || nonHTRate == 11.0)
            {
                // 1 Mbps uses the long DSSS preamble, while 2, 5.5 and 11 Mbps are assumed to use
                // the short one.
                if (nonHTRate != 1.0)
                {
                    shortPreamble = true;
                }

                // Preamble and header time in microseconds: 144 + 48 for the long form, 72 + 24
                // for the short form.
                fullTime = shortPreamble ? 72 : 144;
                shortTime = shortPreamble ? 24 : 48;

                if (nonHTRate == 1.0)
                {
                    bpsPerSymbol = 1.0;
                    microSecPerSymbol = 1.0;
                }
                else if (nonHTRate == 2.0)
                {
                    bpsPerSymbol = 2.0;
                    microSecPerSymbol = 1.0;
                }
                else if (nonHTRate == 5.5)
                {
                    bpsPerSymbol = 4.0;
                    microSecPerSymbol = 0.727272;
                }
                else if (nonHTRate == 11.0)
                {
                    bpsPerSymbol = 8.0;
                    microSecPerSymbol = 0.727272;
                }
            }
            else
            {
                // Assume 802.11g or 802.11a.
                fullTime = 0x10;
                // OFDM timing: a 16 µs preamble plus a 4 µs signal field, 16 service bits and 6
                // tail bits, with rate × 4 data bits per 4 µs symbol.
                shortTime = 4;
                bpsPerSymbol = nonHTRate * 4.0;
                microSecPerSymbol = 4.0;
                shortPre = 16;
                plcpTail = 6;
            }

            // Example at 6 Mbps with 1920 frame bits: (16 + 1920 + 6) / 24 = 80.9, rounded up to
            // 81 symbols, × 4 = 324 µs, plus 20 = 344 µs, returned as 0.344. At 1 Mbps the same
            // frame takes 1920 + 192 = 2112 µs.
            return (fullTime + shortTime + (Math.Ceiling((shortPre + (frameLength * 8.0) + plcpTail) / bpsPerSymbol) * microSecPerSymbol)) / 1000; // ms
        }

        /// <summary>
        /// Splits IeData into InfoElement objects, joining fragment elements onto the element
        /// before them. A length that runs past the end stops the walk, and whatever was already
        /// pending is still emitted.
        /// </summary>
        private List<InfoElement>? BuildInformationElementList()
        {
            int offset = 0;
            List<InfoElement> infoElementList = new List<InfoElement>();

            if (IeData is null)
            {
                return infoElementList;
            }

            int? pendingType = null;
            List<byte> pendingPayload = new List<byte>();

            // Emits the pending element, reusing a cached InfoElement for the same type and
            // payload when one exists; the result is cached again either way.
            void FlushPending()
            {
                if (pendingType == null)
                {
                    return;
                }

                var payloadBytes = pendingPayload.ToArray();
                // The cache key is the element type plus the payload bytes. A newly built
                // InfoElement also receives the band and BSSID.
                var infoElement = InfoElementCache.Instance.GetCachedInfoElement((byte)pendingType, payloadBytes)
                                ?? new InfoElement(pendingType.Value, payloadBytes, Band, Bssid);
                infoElementList.Add(infoElement);

                InfoElementCache.Instance.CacheInfoElement(infoElement, (byte)pendingType, payloadBytes);

                pendingType = null;
                pendingPayload.Clear();
            }

            // Both header bytes must exist before they are read.
            while (offset + 2 <= IeData.Length)
            {
                int ie = IeData[offset++] & 0xFF;
                int len = IeData[offset++] & 0xFF;

                if (offset + len > IeData.Length)
                {
                    break;
                }

                // Fragment element: continues the pending element
                if (ie == 242)
                {
                    // ID 242 continues the pending element by appending its payload, so a 255-byte
                    // element followed by a 10-byte fragment becomes one 265-byte payload. A
                    // fragment with nothing pending is dropped.
                    if (pendingType != null)
                    {
                        pendingPayload.AddRange(new ArraySegment<byte>(IeData, offset, len));
                    }
                }
                else
                {
                    // Any other ID closes the pending element before starting its own.
                    FlushPending();
                    // now start a new element
                    pendingType = ie;
                    pendingPayload.AddRange(new ArraySegment<byte>(IeData, offset, len));
                }

                offset += len;
            }
            // End of bytes: flush anything still buffered
            FlushPending();

            return infoElementList;
        }

        /// <summary>
        /// Builds one flat index over the field trees of all elements. When two fields share an
        /// identifier, the one visited later wins.
        /// </summary>
        private InfoElementFieldIndex BuildInfoElementFieldIndex()
        {
            InfoElementFieldIndex fieldIndex = new InfoElementFieldIndex();

            if (InfoElementFields is not null)
            {
                foreach (var field in InfoElementFields)
                {
                    BuildInfoElementFieldIndex(field, fieldIndex);
                }
            }

            return fieldIndex;
        }

        /// <summary>
        /// Visits subfields before the field itself, so a parent with the same identifier as a
        /// child overwrites the child's entry. Fields without an identifier are not indexed, but
        /// their subfields are.
        /// </summary>
        private void BuildInfoElementFieldIndex(InfoElementField field, InfoElementFieldIndex fieldIndex)
        {
            foreach (var subfield in field.Subfields)
            {
                BuildInfoElementFieldIndex(subfield, fieldIndex);
            }

            if (field.Identifier != null)
            {
                string fieldValue;
                if (!string.IsNullOrEmpty(field.Field))
                {
                    fieldValue = field.Field;
                }
                else
                {
                    // Null or empty field text is stored as an empty value, so the identifier is
                    // still indexed.
                    fieldValue = string.Empty;
                }

                fieldIndex[field.Identifier] = new InfoElementFieldValue(fieldValue);

                if (field.Options != InfoElementFieldOption.None)
                {
                    // Options are recorded only when they are not None.
                    fieldIndex.SetOptions(field.Identifier, field.Options);
                }
            }
        }

        /// <summary>
        /// Snapshot used by the dot11.net.* filter terms. It is rebuilt at the end of SetParameters
        /// and when Annotations change; other later changes reach the filter only after the next
        /// scan update.
        /// </summary>
        private void BuildNetworkFieldValueIndex()
        {
            var fields = new Dictionary<string, string>();

            
            // Each converter may return null; that field is then left out of the snapshot, and
            // dot11.net tests for it fail.
            var amendmentText = new AmendmentTypeToStringConverter().Convert(AmendmentType, typeof(string), string.Empty, System.Globalization.CultureInfo.InvariantCulture) as string;
            if (amendmentText != null)
            {
                fields["dot11.net.amendments"] = amendmentText;
            }

            // Empty annotations are left out, so a presence test on dot11.net.annotations means
            // there is real text.
            if (Annotations != string.Empty)
            {
                fields["dot11.net.annotations"] = Annotations;
            }

            // Band is stored as its enum name, so a filter compares it as case-insensitive text.
            fields["dot11.net.band"] = Band.ToString();
            fields["dot11.net.basic_rates"] = string.Join(", ", BasicRates);
            // Formatted with the current culture; -1 means no airtime was computed.
            fields["dot11.net.beacon_airtime"] = BeaconAirtime.ToString();
            fields["dot11.net.beacon_mode"] = BeaconMode.ToString();

            var beaconRateText = new WiFiExplorer.Converters.RateToStringConverter().Convert(BeaconRate, typeof(string), string.Empty, System.Globalization.CultureInfo.InvariantCulture) as string;
            if (beaconRateText != null)
            {
                fields["dot11.net.beacon_rate"] = beaconRateText;
            }

            var beaconIntervalText = new WiFiExplorer.Converters.NonZeroDoubleToStringConverter().Convert(BeaconInterval, typeof(string), string.Empty, System.Globalization.CultureInfo.InvariantCulture) as string;
            if (beaconIntervalText != null)
            {
                fields["dot11.net.beacon_interval"] = beaconIntervalText;
            }

            fields["dot11.net.bssid"] = Bssid;
            fields["dot11.net.center_freq"] = Frequency.ToString();
            fields["dot11.net.channel"] = Channel.ToString();
            // -1 is stored when there is no utilization, unlike stations, which are left out in
            // that case.
            fields["dot11.net.channel_util"] = ChannelUtilization.ToString();

            var channelWidthText = new ChannelWidthToStringConverter().Convert(ChannelWidth, typeof(string), string.Empty, System.Globalization.CultureInfo.InvariantCulture) as string;
            if (channelWidthText != null)
            {
                fields["dot11.net.channel_width"] = channelWidthText;
            }

            if (!string.IsNullOrEmpty(CountryCode))
            {
                fields["dot11.net.country_code"] = CountryCode;
            }

            // Device name
            if (!String.IsNullOrEmpty(DeviceName))
            {
                fields["dot11.net.ap_name"] = DeviceName;
            }

            // Left out when Generation is -1.
            if (Generation >= 0)
            {
                fields["dot11.net.generation"] = Generation.ToString();
            }

            if (IeCount >= 0)
            {
                fields["dot11.net.ie_count"] = IeCount.ToString();
            }

            if (IeTotalLength >= 0)
            {
                fields["dot11.net.ie_total_length"] = IeTotalLength.ToString();
            }

            var maxBasicRateText = new WiFiExplorer.Converters.RateToStringConverter().Convert(MaxBasicRate, typeof(string), string.Empty, System.Globalization.CultureInfo.InvariantCulture) as string;
            if (maxBasicRateText != null)
            {
                fields["dot11.net.max_basic_rate"] = maxBasicRateText;
            }

            var maxRateText = new WiFiExplorer.Converters.RateToStringConverter().Convert(MaxRate, typeof(string), string.Empty, System.Globalization.CultureInfo.InvariantCulture) as string;
            if (maxRateText != null)
            {
                fields["dot11.net.max_rate"] = maxRateText;
            }

            var minBasicRateText = new WiFiExplorer.Converters.RateToStringConverter().Convert(MinBasicRate, typeof(string), string.Empty, System.Globalization.CultureInfo.InvariantCulture) as string;
            if (minBasicRateText != null)
            {
                fields["dot11.net.min_basic_rate"] = minBasicRateText;
            }

            var minRateText = new WiFiExplorer.Converters.RateToStringConverter().Convert(MinRate, typeof(string), string.Empty, System.Globalization.CultureInfo.InvariantCulture) as string;
            if (minRateText != null)
            {
                fields["dot11.net.min_rate"] = minRateText;
            }

            var phyModeText = new PhyModeToStringConverter().Convert(PhyMode, typeof(string), string.Empty, System.Globalization.CultureInfo.InvariantCulture) as string;
            if (phyModeText != null)
            {
                fields["dot11.net.mode"] = phyModeText;
            }

            var securityModeText = new SecurityModeToShortStringConverter().Convert(SecurityMode, typeof(string), string.Empty, System.Globalization.CultureInfo.InvariantCulture) as string;
            if (securityModeText != null)
            {
                fields["dot11.net.security"] = securityModeText;
            }

            // RSSI is stored in dBm as an integer string, so numeric comparisons such as
            // dot11.net.rssi < -70 work.
            fields["dot11.net.rssi"] = Rssi.ToString();

            if (Ssid != null)
            {
                fields["dot11.net.ssid"] = Ssid;
            }

            if (Stations >= 0)
            {
                fields["dot11.net.stations"] = Stations.ToString();
            }

            fields["dot11.net.streams"] = Streams.ToString();
            fields["dot11.net.type"] = Type.ToString();

            if (!string.IsNullOrEmpty(Vendor))
            {
                fields["dot11.net.vendor"] = Vendor;
            }

            // Computed now from the final channel values.
            fields["dot11.net.wide_channel"] = WideChannel.ToString();

            // The new dictionary replaces the old one in a single assignment, so a filter reads
            // either the old snapshot or the complete new one.
            _networkFields = fields;
        }
        #region INotifyPropertyChanged

        /// <summary>
        /// Raised by NotifyPropertyChanged on the thread that changed the property.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public, so other code can announce a property by name. Nothing is raised when no handler
        /// is attached.
        /// </summary>
        public void NotifyPropertyChanged(string propName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
        #endregion
    }
}
