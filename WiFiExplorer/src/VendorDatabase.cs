using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using CsvHelper;
using WiFiExplorer.Properties;

namespace WiFiExplorer
{
    /// <summary>
    /// Vendor names by the OUI of a MAC address, read from the IEEE registry's list in its CSV
    /// form (columns Registry, Assignment, Organization Name, Organization Address). The program
    /// ships an excerpt beside it, Content\oui.csv: the registry's rows of the OUIs Constants
    /// names. The registry's full list is downloaded from the address in the settings and kept
    /// in LocalApplicationData\WiFiExplorer\oui.csv, which is used instead once it is there.
    /// </summary>
    public class VendorDatabase
    {
        public delegate void UpdatedEventDelegate(VendorDatabase database);

        /// <summary>
        /// Raised by UpdateAsync once the new list is stored and in use, on the caller's thread.
        /// </summary>
        public event UpdatedEventDelegate? Updated;

        private static readonly object locker = new();
        private static VendorDatabase? instance;
        private static readonly HttpClient httpClient = new();

        /// <summary>
        /// The vendors the program knows by a short name and a web site. A vendor is matched by
        /// the start of its organization name in the registry, ignoring case, so that every
        /// assignment of a company is covered: "Cisco" matches "Cisco Systems, Inc" and "Cisco
        /// Meraki". The registry names Arista's OUI in Constants after Mojo Networks, and
        /// Mikrotik's after Routerboard.com.
        /// </summary>
        private static readonly (string Prefix, string Nickname, string Uri)[] KnownVendors =
        {
            ("Alcatel-Lucent", "Alcatel", "https://www.al-enterprise.com/"),
            ("Alta Networks", "Alta", "https://www.alta.inc/"),
            ("Arista Network", "Arista", "https://www.arista.com/"),
            ("Mojo Networks", "Arista", "https://www.arista.com/"),
            ("Aruba", "Aruba", "https://www.arubanetworks.com/"),
            ("Belden", "Belden", "https://www.belden.com/"),
            ("Cisco", "Cisco", "https://www.cisco.com/"),
            ("eero", "eero", "https://eero.com/"),
            ("Extreme Networks", "Extreme", "https://www.extremenetworks.com/"),
            ("Fortinet", "Fortinet", "https://www.fortinet.com/"),
            ("Huawei", "Huawei", "https://www.huawei.com/"),
            ("Meter, Inc", "Meter", "https://www.meter.com/"),
            ("Microsoft", "Microsoft", "https://www.microsoft.com/"),
            ("Routerboard.com", "MikroTik", "https://mikrotik.com/"),
            ("Mist Systems", "Mist", "https://www.mist.com/"),
            ("NETGEAR", "Netgear", "https://www.netgear.com/"),
            ("Nokia", "Nokia", "https://www.nokia.com/"),
            ("Ruckus", "Ruckus", "https://www.ruckusnetworks.com/"),
            ("Ubiquiti", "Ubiquiti", "https://www.ui.com/"),
            ("Wi-Fi Alliance", "Wi-Fi Alliance", "https://www.wi-fi.org/"),
            ("Zebra Technologies", "Zebra", "https://www.zebra.com/"),
        };

        /// <summary>
        /// The vendor element OUIs that tell the maker of a device: the vendor IDs of Constants
        /// but Microsoft's and the Wi-Fi Alliance's, whose WPA, WMM, WPS and P2P elements devices
        /// of every maker send.
        /// </summary>
        private static readonly HashSet<string> DeviceVendorOUIs = new[]
        {
            Constants.AlcatelVendorId, Constants.AltaVendorId, Constants.AristaVendorId, Constants.ArubaVendorId,
            Constants.BeldenVendorId, Constants.CiscoVendorId, Constants.EeroVendorId, Constants.ExtremeVendorId,
            Constants.FortinetVendorId, Constants.HuaweiVendorId, Constants.MeruVendorId, Constants.MeterVendorId,
            Constants.MikrotikVendorId, Constants.MistVendorId, Constants.NetgearVendorId, Constants.NokiaVendorId,
            Constants.RuckusVendorId, Constants.SundrayVendorId, Constants.TelecomVendorId, Constants.UbiquitiVendorId,
            Constants.WlanPiVendorId, Constants.ZebraVendorId,
        }.Select(Convert.ToHexString).ToHashSet();

        /// <summary>
        /// Organization names by assignment (six upper-case hex digits), loaded at first use.
        /// </summary>
        private Dictionary<string, string>? vendors;

        private VendorDatabase() { }

        public static VendorDatabase SharedDatabase
        {
            get
            {
                lock (locker)
                {
                    instance ??= new VendorDatabase();

                    return instance;
                }
            }
        }

        #region Lookups

        /// <summary>
        /// The vendor of the OUI of an address: a BSSID, or the three octets of a vendor element.
        /// A locally administered address (bit 1 of the first octet set: a virtual or randomized
        /// BSSID) is assigned by no registry. Such an address, and one the list does not hold, is
        /// named after the first of the vendor element OUIs that tells the device's maker (see
        /// VendorForOUI). Null when neither names a vendor.
        /// </summary>
        public string? VendorForBSSID(string mac, HashSet<string>? ouis = null)
        {
            var oui = OUIForAddress(mac);

            if (oui != null && (Convert.ToByte(oui[..2], 16) & 0x02) == 0 && Vendors.TryGetValue(oui, out var vendor))
            {
                return vendor;
            }

            return ouis?.Select(VendorForOUI).FirstOrDefault(v => v != null);
        }

        /// <summary>
        /// The vendor of a vendor element's OUI, only when the OUI tells the maker of the device
        /// (DeviceVendorOUIs) and the list holds it; null otherwise. A network takes the vendor
        /// this names in place of the one of its BSSID.
        /// </summary>
        public string? VendorForOUI(string oui)
        {
            var key = OUIForAddress(oui);

            if (key == null || !DeviceVendorOUIs.Contains(key))
            {
                return null;
            }

            return Vendors.TryGetValue(key, out var vendor) ? vendor : null;
        }

        /// <summary>
        /// The short name of a known vendor, e.g. "Cisco" for "Cisco Systems, Inc"; null for
        /// other vendors and for none.
        /// </summary>
        public string? NicknameForVendor(string? vendor)
        {
            return KnownVendorFor(vendor)?.Nickname;
        }

        /// <summary>
        /// The web site of a known vendor; null for other vendors.
        /// </summary>
        public Uri? UriForVendor(string vendor)
        {
            var known = KnownVendorFor(vendor);

            return known != null ? new Uri(known.Value.Uri) : null;
        }

        /// <summary>
        /// The program ships no vendor art, so there is no icon for any vendor.
        /// </summary>
        public BitmapImage? IconForVendor(string vendor)
        {
            return null;
        }

        #endregion // Lookups

        #region Updates

        /// <summary>
        /// Asks the server of the vendor list (HTTP HEAD) for the date of its list, its
        /// Last-Modified header. A downloaded list keeps that date as its write time, and a newer
        /// date means a newer list. The shipped list is only an excerpt, so while it is in use, and
        /// whenever either date is unknown, the server's list counts as newer.
        /// </summary>
        public async Task<bool> CheckForUpdatesAsync()
        {
            using var response = await SendAsync(HttpMethod.Head);

            var lastModified = response.Content.Headers.LastModified;
            var path = PathForDownloadedList();

            return !File.Exists(path)
                || lastModified == null
                || lastModified.Value.UtcDateTime > File.GetLastWriteTimeUtc(path);
        }

        /// <summary>
        /// Downloads the list, and only once it reads as the registry's list stores it, puts it
        /// in use and raises Updated. A failed request, a list that does not read and a list that
        /// cannot be stored raise VendorDatabaseException and leave the list in use as it was.
        /// </summary>
        public async Task UpdateAsync()
        {
            byte[] contents;
            DateTimeOffset? lastModified;

            using (var response = await SendAsync(HttpMethod.Get))
            {
                contents = await response.Content.ReadAsByteArrayAsync();
                lastModified = response.Content.Headers.LastModified;
            }

            Dictionary<string, string> list;

            try
            {
                // The registry's list has tens of thousands of rows, so it is read away from the
                // caller's thread; the rest resumes on it.
                list = await Task.Run(() => ReadList(new StreamReader(new MemoryStream(contents))));
            }
            catch (CsvHelperException ex)
            {
                throw new VendorDatabaseException("The downloaded file is not a vendor list in the CSV form of the IEEE registry.", ex);
            }

            var path = PathForDownloadedList();

            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path)!);
                File.WriteAllBytes(path, contents);

                if (lastModified != null)
                {
                    File.SetLastWriteTimeUtc(path, lastModified.Value.UtcDateTime);
                }
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                throw new VendorDatabaseException($"The vendor list could not be stored in {path}: {ex.Message}", ex);
            }

            lock (locker)
            {
                vendors = list;
            }

            Updated?.Invoke(this);
        }

        /// <summary>
        /// Sends a request to the address in the settings. The response is returned only for a
        /// success status; any other answer, or none, raises VendorDatabaseException.
        /// </summary>
        private static async Task<HttpResponseMessage> SendAsync(HttpMethod method)
        {
            var address = Settings.Default.VendorDatabaseAddress;
            HttpResponseMessage response;

            try
            {
                response = await httpClient.SendAsync(new HttpRequestMessage(method, address));
            }
            catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException or InvalidOperationException or UriFormatException)
            {
                throw new VendorDatabaseException($"The vendor list at {address} could not be reached: {ex.Message}", ex);
            }

            if (!response.IsSuccessStatusCode)
            {
                response.Dispose();
                throw new VendorDatabaseException($"The server of the vendor list at {address} answered {(int)response.StatusCode} ({response.ReasonPhrase}).");
            }

            return response;
        }

        #endregion // Updates

        #region Private Methods

        private Dictionary<string, string> Vendors
        {
            get
            {
                lock (locker)
                {
                    if (vendors == null)
                    {
                        var path = File.Exists(PathForDownloadedList()) ? PathForDownloadedList() : PathForShippedList();

                        using var reader = File.OpenText(path);
                        vendors = ReadList(reader);
                    }

                    return vendors;
                }
            }
        }

        /// <summary>
        /// Reads a list in the registry's CSV form by its column names. A file without the
        /// Assignment and Organization Name columns (e.g. a web page) throws before its first row.
        /// Organization names are trimmed: some in the registry start with a space.
        /// </summary>
        private static Dictionary<string, string> ReadList(TextReader reader)
        {
            var list = new Dictionary<string, string>();
            var config = new CsvHelper.Configuration.CsvConfiguration(CultureInfo.InvariantCulture);

            using (var csv = new CsvReader(reader, config, false))
            {
                csv.Read();
                csv.ReadHeader();

                int assignment = csv.GetFieldIndex("Assignment");
                int organizationName = csv.GetFieldIndex("Organization Name");

                while (csv.Read())
                {
                    list[csv.GetField(assignment)!] = csv.GetField(organizationName)!.Trim();
                }
            }

            return list;
        }

        private static (string Prefix, string Nickname, string Uri)? KnownVendorFor(string? vendor)
        {
            if (vendor == null)
            {
                return null;
            }

            foreach (var known in KnownVendors)
            {
                if (vendor.StartsWith(known.Prefix, StringComparison.OrdinalIgnoreCase))
                {
                    return known;
                }
            }

            return null;
        }

        /// <summary>
        /// The first three octets of an address as six upper-case hex digits, the form of the
        /// registry's Assignment column: "00:40:96:12:34:56", "00-40-96" and "004096" all give
        /// "004096". Null when the text holds fewer than six hex digits.
        /// </summary>
        private static string? OUIForAddress(string address)
        {
            var digits = new StringBuilder(6);

            foreach (var c in address)
            {
                if (Uri.IsHexDigit(c))
                {
                    digits.Append(char.ToUpperInvariant(c));

                    if (digits.Length == 6)
                    {
                        return digits.ToString();
                    }
                }
            }

            return null;
        }

        private static string PathForDownloadedList()
        {
            return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WiFiExplorer"), "oui.csv");
        }

        private static string PathForShippedList()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content", "oui.csv");
        }

        #endregion // Private Methods
    }
}
