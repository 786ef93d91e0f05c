using System.Collections.Generic;

namespace WiFiExplorer.Helpers
{
    /// <summary>
    /// Maps the UniqueName of a networks grid column (a Network property name) to the dot11.net.*
    /// identifier that Network.BuildNetworkFieldValueIndex gives the same value under, so a cell can
    /// be turned into a filter term.
    /// </summary>
    public class Dot11NetFieldHelper
    {
        private static readonly Dictionary<string, string> IdentifiersByUniqueName = new Dictionary<string, string>
        {
            { nameof(Network.Ssid), "dot11.net.ssid" },
            { nameof(Network.Bssid), "dot11.net.bssid" },
            { nameof(Network.Vendor), "dot11.net.vendor" },
            { nameof(Network.DeviceName), "dot11.net.ap_name" },
            { nameof(Network.Annotations), "dot11.net.annotations" },
            { nameof(Network.Rssi), "dot11.net.rssi" },
            { nameof(Network.Channel), "dot11.net.channel" },
            { nameof(Network.WideChannel), "dot11.net.wide_channel" },
            { nameof(Network.Band), "dot11.net.band" },
            { nameof(Network.ChannelWidth), "dot11.net.channel_width" },
            { nameof(Network.Frequency), "dot11.net.center_freq" },
            { nameof(Network.SecurityMode), "dot11.net.security" },
            { nameof(Network.PhyMode), "dot11.net.mode" },
            { nameof(Network.AmendmentType), "dot11.net.amendments" },
            { nameof(Network.Generation), "dot11.net.generation" },
            { nameof(Network.Streams), "dot11.net.streams" },
            { nameof(Network.MaxRate), "dot11.net.max_rate" },
            { nameof(Network.CountryCode), "dot11.net.country_code" },
            { nameof(Network.Stations), "dot11.net.stations" },
            { nameof(Network.ChannelUtilization), "dot11.net.channel_util" },
            { nameof(Network.BeaconInterval), "dot11.net.beacon_interval" },
            { nameof(Network.Type), "dot11.net.type" },
        };

        /// <summary>
        /// False for columns with no dot11.net field, such as the color swatch.
        /// </summary>
        public bool TryGetIdentifierForUniqueName(string uniqueName, out string identifier)
        {
            return IdentifiersByUniqueName.TryGetValue(uniqueName, out identifier!);
        }
    }
}
