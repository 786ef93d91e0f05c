/*
 * Turns captured radiotap frames into ScanNetwork records, one per access point sighting.
 * TryParsePacket accepts only radiotap captures. ParseIeee80211Radiotap reads signal, noise,
 * frequency, rate and FCS flags from the radiotap header. Parse80211 then validates the 802.11
 * beacon or probe response behind that header and keeps its information elements, with
 * GetOperatingFrequency letting channel data in those elements override the radiotap frequency.
 * GetNontransmittedNetworks expands any Multiple BSSID element into extra records whose element
 * lists merge the transmitting network's elements with each profile's own.
 */
using Syrivo.Radiotap;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Hashing;
using System.Linq;
using PcapngUtils.Common;
using static WiFiExplorer.Units;

namespace WiFiExplorer
{
    public class ScanNetwork
    {
        /// <summary>
        /// Capture time of the frame; unlike the get-only properties it is a settable field, and
        /// derived nontransmitted networks copy it from their carrier.
        /// </summary>
        public DateTime Seen;

        public string Bssid { get; }

        public string Ssid { get; }

        public ulong Timestamp { get; }

        public int Rssi { get; }

        public int Noise { get; }

        public int Frequency { get; }

        public int Channel { get; }

        public ChannelWidth ChannelWidth { get; }

        public Band Band { get; }

        public SecurityMode SecurityMode { get; }

        /// <summary>
        /// Mb/s as derived from the radiotap rate field; 0 when the header carries none.
        /// </summary>
        public double Rate { get; }

        public double[] BasicRates { get; }

        public double MaxRate { get; }

        public int Stations { get; }

        public int ChannelUtilization { get; }

        public string DeviceName { get; }

        public int BeaconInterval { get; }

        /// <summary>
        /// Defaults to ushort.MaxValue when not supplied; parsed frames pass their own field, and
        /// derived networks pass the profile's capability value, or 0 if the profile has none.
        /// </summary>
        public ushort CapabilityInformation { get; }

        /// <summary>
        /// Raw elements in ID, length, body form, without the fixed fields or FCS; a null argument
        /// becomes an empty array, so this is never null.
        /// </summary>
        public byte[] IeData { get; }

        /// <summary>
        /// False only for networks derived from a Multiple BSSID profile.
        /// </summary>
        public bool Transmitted { get; }

        /// <summary>
        /// BSSID of the frame a derived network was found in; null for networks parsed directly.
        /// </summary>
        public string? CarrierBssid { get; }

        public ScanNetwork(DateTime seen, string bssid, string ssid, ulong timestamp,
            int rssi, int noise, int frequency, int channel, ChannelWidth channelWidth,
            Band band, SecurityMode securityMode,
            double rate = 0, double[]? basicRates = null, double maxRate = 0,
            int stations = -1, int channelUtilization = -1, string deviceName = "",
            int beaconInterval = 0, ushort capabilityInformation = ushort.MaxValue,
            byte[]? ieData = null,
            bool transmitted = true,
            string? carrierBssid = null)
        {
            Seen = seen;
            Bssid = bssid;
            Ssid = ssid;
            Timestamp = timestamp;
            Rssi = rssi;
            Noise = noise;
            Frequency = frequency;
            Channel = channel;
            ChannelWidth = channelWidth;
            Band = band;
            SecurityMode = securityMode;
            Rate = rate;
            BasicRates = basicRates ?? Array.Empty<double>();
            MaxRate = maxRate;
            Stations = stations;
            ChannelUtilization = channelUtilization;
            DeviceName = deviceName;
            BeaconInterval = beaconInterval;
            CapabilityInformation = capabilityInformation;
            IeData = ieData ?? Array.Empty<byte>();
            Transmitted = transmitted;
            CarrierBssid = carrierBssid;
        }

        /// <summary>
        /// Returns true only for radiotap captures that yield a network. The list then starts with
        /// the network from the frame itself, followed by any nontransmitted networks.
        /// </summary>
        public static bool TryParsePacket(IPacket packet, LinkTypes linkType, out List<ScanNetwork>? scanNetworks)
        {
            scanNetworks = default;
            // Seconds since the Unix epoch plus microseconds at 10 ticks each, e.g. 250 µs adds
            // 2500 ticks; DateTime.UnixEpoch has Utc kind, so the result does too.
            DateTime seen = DateTime.UnixEpoch.AddSeconds(packet.Seconds).AddTicks((long)packet.Microseconds * 10);
            if (linkType == LinkTypes.IEEE802_11_RADIOTAP)
            {
                ScanNetwork? scanNetwork = ParseIeee80211Radiotap(packet.Data, seen);
                if (scanNetwork != null)
                {
                    scanNetworks = new List<ScanNetwork>() { scanNetwork };
                    // A failure while expanding profiles is only traced: the list then holds just
                    // the transmitted network, and the method still returns true.
                    try
                    {
                        scanNetworks.AddRange(scanNetwork.GetNontransmittedNetworks());
                    }
                    catch (Exception exc)
                    {
                        Trace.Write(exc);
                    }
                }
            }
            return scanNetworks != null;
        }

        private static ScanNetwork? ParseIeee80211Radiotap(byte[] packet, DateTime seen)
        {
            int rtapSize = 0;
            int frequency = 0;
            // int.MinValue marks "no reading yet" so Math.Max takes the first valid antenna value;
            // if none arrives, rssi stays 0 and the frame is rejected below.
            var signal = int.MinValue;
            var noise = int.MinValue;
            var rssi = 0;
            var noiseLevel = 0;
            bool hasFcs = false;
            bool fcsAtFail = false;
            double rate = 0;
            // The returned header length is also the offset of the 802.11 frame passed to
            // Parse80211; 0 is treated as failure.
            rtapSize = Syrivo.Radiotap.Radiotap.Parse(packet, out List<(string, object)> fields);
            if (rtapSize == 0)
                return null;
            foreach ((var name, var value) in fields)
            {
                switch (name)
                {
                    case "chan_freq":
                        frequency = (ushort)value;
                        continue;
                    case "flags":
                        var x = (byte)value;
                        // Radiotap flag 0x10 means the frame ends with a 4-byte FCS, and 0x40
                        // means the receiver found that FCS bad.
                        hasFcs = (x & 0x10) != 0;
                        fcsAtFail = (x & 0x40) != 0;
                        continue;
                    case "dbm_antsignal":
                        var v = (sbyte)value;
                        // Readings of 0 dBm or above, or -100 dBm or below, are ignored; among the
                        // rest the strongest antenna wins, e.g. -71 and -64 give -64.
                        if (v >= 0 || v <= -100)
                            continue;
                        signal = Math.Max(v, signal);
                        continue;
                    case "dbm_antnoise":
                        var w = (sbyte)value;
                        if (w >= 0 || w <= -100)
                            continue;
                        noise = Math.Max(w, noise);
                        continue;
                    case "rate":
                        byte hr = (byte)value;
                        // The rate field counts 500 kb/s units, so halving gives Mb/s: 11 gives 5
                        // + 0.5 = 5.5, and 108 gives 54.
                        rate = (hr / 2) + ((hr & 1) == 1 ? .5 : 0);
                        continue;
                }
            }
            if (signal != int.MinValue)
                rssi = signal;
            if (noise != int.MinValue)
                noiseLevel = noise;

            // Frames flagged with a bad FCS, or with no usable signal reading, are dropped.
            if (fcsAtFail || rssi == 0)
                return null;

            // At least 10 bytes must follow the header, because Parse80211 reads frame control,
            // duration and destination before its own length check.
            if (packet.Length - rtapSize < 10)
                return null;

            return Parse80211(packet, rtapSize, frequency, rssi, noiseLevel, rate, hasFcs, seen);
        }

        private static ScanNetwork? Parse80211(byte[] packet, int offset, int frequency,
            int rssi, int noise, double rate, bool hasFcs, DateTime seen)
        {
            int frequency80211 = 0;
            int channel80211 = 0;
            int channel = FrequencyToChannel(frequency);
            // packetLength excludes the trailing FCS, so neither the bounds checks nor the copied
            // element bytes include it.
            int packetLength = hasFcs ? packet.Length - 4 : packet.Length;

            if (hasFcs)
            {
                // CRC-32 runs over the 802.11 bytes from offset up to, but not including, the last
                // four, and is compared via ByteArrayUtils.Compare at the index of those four
                // bytes; a mismatch drops the frame.
                Crc32 fcscalc = new Crc32();
                fcscalc.Append(packet.Skip(offset).Take(packet.Length - offset - 4).ToArray());
                byte[] fcs = fcscalc.GetCurrentHash();
                if (!ByteArrayUtils.Compare(packet, fcs, packet.Length - 4))
                    return null;
            }

            var frameControl = BitConverter.ToUInt16(packet, offset);
            offset += 2;

            var duration = BitConverter.ToUInt16(packet, offset);
            offset += 2;

            var destination = BitConverter.ToString(packet, offset, 6).Replace("-", ":");
            offset += 6;

            // Type is bits 2-3 and subtype bits 4-7 of frame control. Only type 0 (management)
            // with subtype 0x50 (probe response) or 0x80 (beacon) continues; e.g. a beacon whose
            // first byte is 0x80 gives type 0 and subtype 0x80.
            var type = frameControl & 0b0000000000001100;
            var subtype = frameControl & 0b0000000011110000;
            bool isManagement = type == 0b0000 && (subtype == 0b0101_0000 || subtype == 0b1000_0000);
            if (!isManagement)
                return null;

            // The 26 bytes are the fixed fields still to read: source address 6, BSSID 6, sequence
            // control 2, timestamp 8, beacon interval 2 and capability information 2.
            if (offset + 26 > packetLength)
                return null;

            // Skips the source address; the BSSID is the third address field.
            offset += 6;

            var bssid = BitConverter.ToString(packet, offset, 6).Replace("-", ":");
            offset += 6;

            var sequenceControl = BitConverter.ToUInt16(packet, offset);
            offset += 2;

            // Fragment number is the low four bits of sequence control; any frame with a non-zero
            // fragment number is dropped.
            var fragmentNumber = sequenceControl & 0b0000000000001111;
            if (fragmentNumber != 0)
                return null;

            ulong timestamp = BitConverter.ToUInt64(packet, offset);
            offset += 8;

            int beaconInterval = BitConverter.ToUInt16(packet, offset);
            offset += 2;

            ushort capabilityInformation = BitConverter.ToUInt16(packet, offset);
            offset += 2;

            // The privacy capability bit yields only Wep or Open; derived networks copy this value
            // unchanged.
            SecurityMode securityMode = (capabilityInformation & IeFields.CapabilityPrivacyMask) != 0 ? SecurityMode.Wep : SecurityMode.Open;

            // At least one element byte must follow the fixed fields.
            if (offset >= packetLength)
                return null;
                
            byte[] ieData = packet.Skip(offset).Take(packetLength - offset).ToArray();
            frequency80211 = GetOperatingFrequency(ieData);
            if (frequency80211 > 0)
            {
                channel80211 = FrequencyToChannel(frequency80211);
            }
            // If the radiotap header and the elements both name a frequency and they differ, the
            // frame is dropped. Otherwise the element-derived frequency and channel, when present,
            // replace the radiotap ones.
            if (frequency > 0 && frequency80211 > 0 && frequency != frequency80211)
            {
                return null;
            }
            if (channel80211 > 0)
            {
                channel = channel80211;
            }
            if (frequency80211 > 0)
            {
                frequency = frequency80211;
            }
            // A channel of 0 from both sources ends parsing.
            if (channel == 0)
                return null;

            var band = FrequencyToBand(frequency);

            // SSID is left empty, width unknown, basic rates empty, max rate 0, and stations and
            // utilisation -1; the record is marked transmitted with no carrier.
            return new ScanNetwork(seen, bssid, string.Empty, timestamp, rssi, noise, frequency, channel, ChannelWidth.Unknown, band, securityMode,
               rate, null, 0, -1, -1, "", beaconInterval, capabilityInformation, ieData, true);
        }

        /// <summary>
        /// Walks the elements and returns the frequency from the last DSSS Parameter Set, HT
        /// Operation or HE Operation element that yields one, or 0 if none does.
        /// </summary>
        internal static int GetOperatingFrequency(byte[] ieData)
        {
            int frequency = 0;
            int offset = 0;
            // Each step needs both the ID and length bytes; an element whose body would run past
            // the array stops the walk and keeps the frequency found so far.
            while (offset + 1 < ieData.Length)
            {
                var ieType = ieData[offset];
                var ieLength = ieData[offset + 1];
                int elementEnd = offset + 2 + ieLength;
                if (elementEnd > ieData.Length)
                    break;

                switch ((IeTypes)ieType)
                {
                    case IeTypes.DsssParameterSet:
                    case IeTypes.HtOperation:
                        {
                            // In both DSSS Parameter Set and HT Operation, the first body byte is
                            // the channel number, converted with ChannelToFrequency's default
                            // band.
                            if (ieLength >= 1)
                            {
                                frequency = ChannelToFrequency(ieData[offset + 2]);
                            }
                            break;
                        }
                    case IeTypes.ElementIdExtension:
                        {
                            // The HE Operation element needs at least 5 bytes: the extension ID plus
                            // a 32-bit field read as little endian.
                            if (ieLength >= 5 && ieData[offset + 2] == (int)IeeeElementId.HeOperation)
                            {
                                uint heOperationParameters = BitConverter.ToUInt32(ieData, offset + 3);
                                bool vhtOperationInfoPresent = (heOperationParameters & IeFields.HeOperVhtOperationInfoPresentMask) != 0;
                                bool coHostedBss = (heOperationParameters & IeFields.HeOperCoHostedBssMask) != 0;
                                bool sixGhzOperationInfoPresent = (heOperationParameters & IeFields.HeOper6GhzOperationInfoPresentMask) != 0;
                                // lenOpt indexes, from the element start, the first optional
                                // field: 2 header bytes, extension ID, 3 parameter bytes, BSS
                                // colour and 2 basic HE-MCS bytes make 9. VHT Operation
                                // Information adds 3 and the Max Co-Hosted BSSID Indicator adds 1,
                                // so with both present the 6 GHz Operation Information, whose
                                // first byte is the primary channel, starts at 13.
                                int lenOpt = 9;
                                if (vhtOperationInfoPresent)
                                {
                                    lenOpt += 3;
                                }
                                if (coHostedBss)
                                {
                                    ++lenOpt;
                                }
                                // The channel byte is read only if it lies inside this element.
                                if (sixGhzOperationInfoPresent && offset + lenOpt < elementEnd)
                                {
                                    frequency = ChannelToFrequency(ieData[offset + lenOpt], Band.Band6GHz);
                                }
                            }
                            break;
                        }
                }
                offset += ieLength + 2;
            }
            return frequency;
        }

        /// <summary>
        /// Quick gate for the expansion: true as soon as any element carries the Multiple BSSID ID.
        /// </summary>
        private bool HasMultipleBSSID()
        {
            int offset = 0;
            while (offset + 1 < IeData.Length)
            {
                var ieType = IeData[offset++] & 0xFF;
                var ieLength = IeData[offset++] & 0xFF;
                if ((IeTypes)ieType == IeTypes.MultipleBssid)
                {
                    return true;
                }
                offset += ieLength;

            }
            return false;
        }

        /// <summary>
        /// Builds one record per nontransmitted BSSID profile found in Multiple BSSID elements.
        /// Returns an empty list if there are none, or if a profile lacks a Multiple BSSID Index.
        /// </summary>
        public List<ScanNetwork> GetNontransmittedNetworks()
        {
            int offset = 0, ieLength;
            var results = new List<ScanNetwork>();
            List<byte[]>? multipleBssidIe = new List<byte[]>();
            List<List<byte[]>>? nonTransmittedProfiles = new List<List<byte[]>>();
            List<byte[]>? otherIe = new List<byte[]>();
            List<byte[]>? vendorSpecificIe = new List<byte[]>();
            int maxIndexLength = 0;
            if (HasMultipleBSSID())
            {

                // Copies each transmitted element with its 2-byte header. Management MIC is
                // dropped, Multiple BSSID and vendor-specific elements are kept apart, and the
                // rest form the set that profiles may inherit.
                while (offset < IeData.Length)
                {
                    var ieType = IeData[offset++] & 0xFF;
                    ieLength = IeData[offset++] & 0xFF;
                    var ieData = IeData.Skip(offset - 2).Take(ieLength + 2).ToArray();
                    switch ((IeTypes)ieType)
                    {
                        case IeTypes.ManagementMic:
                            break;
                        case IeTypes.MultipleBssid:
                            multipleBssidIe.Add(ieData);
                            break;
                        case IeTypes.VendorSpecific:
                            vendorSpecificIe.Add(ieData);
                            break;
                        default:
                            otherIe.Add(ieData);
                            break;
                    }
                    offset += ieLength;
                }

                foreach (var multipleBssidElement in multipleBssidIe)
                {
                    // Byte 2 of a Multiple BSSID element is the MaxBSSID Indicator n, and
                    // subelements start at byte 3; maxIndexLength keeps the value of the last such
                    // element, and that value is used for every profile.
                    offset = 2;
                    maxIndexLength = multipleBssidElement[offset++] & 0xFF;
                    if (multipleBssidElement.Length > 3)
                    {
                        while (offset < multipleBssidElement.Length)
                        {
                            var ieType = multipleBssidElement[offset++] & 0xFF;
                            ieLength = multipleBssidElement[offset++] & 0xFF;
                            // Only subelement ID 0, the Nontransmitted BSSID Profile, is
                            // collected; others are stepped over.
                            if (ieType == 0)
                            {
                                var subelements = multipleBssidElement.Skip(offset).Take(ieLength).ToArray();
                                int nOffset = 0;
                                while (nOffset < ieLength)
                                {
                                    var subieType = subelements[nOffset++] & 0xFF;
                                    var subieLength = subelements[nOffset++] & 0xFF;
                                    // A Nontransmitted BSSID Capability element starts a new
                                    // profile, and every following element joins the latest one,
                                    // so a profile split across subelements or Multiple BSSID
                                    // elements is rejoined.
                                    if (subieType == (int)IeTypes.NontransmittedBssidCapability)
                                    {
                                        nonTransmittedProfiles.Add(new List<byte[]>());
                                    }
                                    nonTransmittedProfiles.Last().Add(subelements.Skip(nOffset - 2).Take(subieLength + 2).ToArray());
                                    nOffset += subieLength;
                                }
                            }
                            offset += ieLength;
                        }
                    }
                }

                foreach (var nonTransmittedProfile in nonTransmittedProfiles)
                {
                    var ntOtherIe = new List<byte[]>();
                    var ntVendorSpecificIe = new List<byte[]>();
                    var ntIndex = new List<int>();
                    var ntIndexExt = new List<int>();
                    int multibssidIndex = -1;
                    ushort capabilities = 0;
                    foreach (var subelement in nonTransmittedProfile)
                    {
                        offset = 0;
                        var ieType = subelement[offset++] & 0xFF;
                        ieLength = subelement[offset++] & 0xFF;
                        switch ((IeTypes)ieType)
                        {
                            // A Non-Inheritance body is the extension ID, then a count and that
                            // many element IDs, then a count and that many extension IDs; both
                            // lists feed the inheritance filter below.
                            case IeTypes.ElementIdExtension:
                                // The Non-Inheritance element lists element IDs and extension
                                // IDs that the profile wants removed from the inherited set.
                                if ((subelement[offset] & 0xFF) == (int)IeeeElementId.NonInheritance)
                                {
                                    int elementIdExtensionOffset = offset + 1;
                                    var count = subelement[elementIdExtensionOffset] & 0xFF;
                                    elementIdExtensionOffset++;
                                    for (var i = 0; i < count; i++)
                                    {
                                        ntIndex.Add(subelement[elementIdExtensionOffset] & 0xFF);
                                        elementIdExtensionOffset++;
                                    }
                                    var countExt = subelement[elementIdExtensionOffset] & 0xFF;
                                    elementIdExtensionOffset++;
                                    for (var i = 0; i < countExt; i++)
                                    {
                                        ntIndexExt.Add(subelement[elementIdExtensionOffset] & 0xFF);
                                        elementIdExtensionOffset++;
                                    }
                                }
                                else
                                {
                                    ntOtherIe.Add(subelement);
                                }
                                break;
                            case IeTypes.NontransmittedBssidCapability:
                                // The profile's own capability field is used for the new record,
                                // instead of the transmitter's.
                                capabilities = BitConverter.ToUInt16(subelement, offset);
                                break;
                            case IeTypes.MultipleBssidIndex:
                                // The first body byte is the profile's BSSID index; without it the
                                // profile yields no record.
                                multibssidIndex = subelement[offset] & 0xFF;
                                break;
                            case IeTypes.VendorSpecific:
                                ntVendorSpecificIe.Add(subelement);
                                break;
                            default:
                                ntOtherIe.Add(subelement);
                                continue;
                        }
                    }

                    string? newBssid = null;
                    if (multibssidIndex >= 0)
                    {
                        // Only the last address byte changes: its low n bits become (low + index)
                        // mod 2^n. E.g. BSSID ending A3, n = 3 and index 2: low = 0xA3 % 8 = 3,
                        // base = 0xA0, and (3 + 2) % 8 = 5 gives A5; index 6 gives (3 + 6) % 8 =
                        // 1, so A1.
                        var txBssidLastByte = int.Parse(Bssid.Substring(Bssid.Length - 2), NumberStyles.HexNumber);
                        var txBssidLastByteLow = txBssidLastByte % (int)Math.Pow(2, maxIndexLength);
                        var newBssidByte = (txBssidLastByte - txBssidLastByteLow) + ((txBssidLastByteLow + multibssidIndex) % (int)Math.Pow(2, maxIndexLength));
                        newBssid = $"{Bssid.Substring(0, Bssid.Length - 2)}{newBssidByte:X2}";
                    }

                    if (newBssid != null)
                    {
                        List<byte[]> payload = new List<byte[]>();
                        // Starts from the transmitted elements, dropping any the profile lists as
                        // not inherited: extension elements are matched on their extension ID at
                        // byte 2, all others on the element ID.
                        foreach (var txElement in otherIe)
                        {
                            if (txElement[0] == (int)IeTypes.ElementIdExtension && txElement.Length >= 3)
                            {
                                if (!ntIndexExt.Contains(txElement[2]))
                                {
                                    payload.Add(txElement);
                                }
                            }
                            else
                            {
                                if (!ntIndex.Contains(txElement[0]))
                                {
                                    payload.Add(txElement);
                                }
                            }
                        }

                        // Each profile element replaces the first inherited element with the same
                        // ID (and extension ID when both are extension elements), keeping its
                        // position. Unmatched ones are inserted after the last placed element, or
                        // appended if none has been placed yet.
                        var lastPlacedIndex = -1;
                        foreach (var ntElement in ntOtherIe)
                        {
                            var nonTxBytes = ntElement.ToArray();
                            var nonTxLength = nonTxBytes.Length;
                            if (nonTxLength >= 2)
                            {
                                bool CompareBytes(byte[] newElement)
                                {
                                    var thisTxBytes = newElement.ToArray();
                                    var thisTxLength = thisTxBytes.Length;
                                    if (thisTxLength < 2)
                                    {
                                        return false;
                                    }
                                    return thisTxBytes[0] == nonTxBytes[0] && (thisTxBytes[0] != (int)IeTypes.ElementIdExtension || thisTxLength < 3 || nonTxLength < 3 || thisTxBytes[2] == nonTxBytes[2]);
                                }

                                var matching = payload.FindIndex(CompareBytes);
                                if (matching >= 0)
                                {
                                    payload[matching] = ntElement;
                                    lastPlacedIndex = matching;
                                }
                                else
                                {
                                    var index = lastPlacedIndex >= 0 ? lastPlacedIndex + 1 : payload.Count;
                                    payload.Insert(index, ntElement);
                                    lastPlacedIndex = index;
                                }
                            }
                        }
                        // Vendor-specific elements come last: the profile's own if it has any,
                        // otherwise the transmitter's.
                        payload.AddRange(ntVendorSpecificIe.Count > 0 ? ntVendorSpecificIe : vendorSpecificIe);

                        // The buffer is sized to the exact total, so the stream writes fill it
                        // completely.
                        var ieData = new byte[payload.Sum(arr => arr.Length)];
                        using (var stream = new MemoryStream(ieData))
                        {
                            foreach (var arr in payload)
                            {
                                stream.Write(arr, 0, arr.Length);
                            }
                        }

                        // Radio and timing fields are copied from the carrier; capability,
                        // elements and BSSID come from the profile. The record is marked
                        // nontransmitted, with the carrier's BSSID.
                        var newScanNetwork = new ScanNetwork(Seen, newBssid,
                            Ssid, Timestamp, Rssi, Noise, Frequency, Channel, ChannelWidth,
                            Band, SecurityMode, Rate, null, 0, -1, -1, "", BeaconInterval, capabilities, ieData, false, Bssid);
                        results.Add(newScanNetwork);
                    }
                }
            }

            return results;
        }
    }
}
