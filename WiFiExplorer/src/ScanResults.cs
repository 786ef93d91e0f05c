/*
 * Collects the networks of one scan under a single timestamp. Add treats a BSSID and frequency
 * pair as the key: a repeat replaces the stored record at its existing position, so the newest
 * sighting wins while list order follows first appearance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using PcapngUtils.Common;
using PcapngUtils.Pcapng;

namespace WiFiExplorer
{
    public class ScanResults
    {
        public readonly DateTime Timestamp;
        public readonly List<ScanNetwork> Networks;

        public ScanResults(DateTime timestamp)
        {
            Timestamp = timestamp;
            Networks = new List<ScanNetwork>();
        }

        public void Add(ScanNetwork network)
        {
            var duplicate = Networks.FirstOrDefault(x => x.Bssid == network.Bssid && x.Frequency == network.Frequency);
            if (duplicate != null)
            {
                int index = Networks.IndexOf(duplicate);
                Networks[index] = network;
            }
            else
            {
                Networks.Add(network);
            }
        }
    }
}
