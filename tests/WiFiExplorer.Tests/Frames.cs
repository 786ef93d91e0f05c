/*
 * Assembles test frames byte by byte: a 15-byte radiotap header, a management header with the
 * BSSID as both source and BSSID, the fixed fields, then the information elements, with an
 * optional CRC-32 at the end.
 */
using System;
using System.Collections.Generic;
using System.IO.Hashing;
using System.Linq;

/// <summary>
/// Builds radiotap + 802.11 beacon and probe response frames for the tests.
/// </summary>
public static class Frames
{
    /// <summary>
    /// An element is its ID, a one-byte length and the body, so a body must be at most 255 bytes.
    /// </summary>
    public static byte[] Element(int id, params byte[] payload) => [(byte)id, (byte)payload.Length, .. payload];

    public static byte[] Ssid(string ssid) => Element(0, System.Text.Encoding.UTF8.GetBytes(ssid));

    /// <summary>
    /// Radiotap flags, channel and dBm signal, then the frame; with fcs, the frame ends in its
    /// CRC-32 (badFcs spoils it).
    /// </summary>
    public static byte[] Beacon(string bssid, int frequency, int rssi, string ssid, int channel,
        ushort beaconInterval = 100, bool probeResponse = false, bool fcs = false, bool badFcs = false,
        params byte[][] elements)
    {
        // Version 0, length 15 and present bits 0x2A for flags, channel and antenna signal; the
        // flags byte is 0x10 when an FCS ends the frame, and the zero after it aligns the channel
        // field: 8 + 1 + 1 + 4 + 1 = 15.
        var radiotap = new List<byte> { 0, 0, 15, 0, 0x2A, 0, 0, 0, (byte)(fcs ? 0x10 : 0), 0 };
        radiotap.AddRange(BitConverter.GetBytes((ushort)frequency));
        radiotap.AddRange(BitConverter.GetBytes((ushort)0));
        // The signal is a signed dBm byte, so -60 is stored as 0xC4.
        radiotap.Add(unchecked((byte)(sbyte)rssi));

        var address = bssid.Split(':').Select(x => Convert.ToByte(x, 16)).ToArray();
        // Frame control 0x80 is a beacon and 0x50 a probe response; the destination is broadcast.
        var frame = new List<byte> { (byte)(probeResponse ? 0x50 : 0x80), 0, 0, 0 };
        frame.AddRange(Enumerable.Repeat((byte)0xFF, 6));
        frame.AddRange(address);
        frame.AddRange(address);
        frame.AddRange(new byte[] { 0x10, 0 });
        frame.AddRange(BitConverter.GetBytes(123456789UL));
        frame.AddRange(BitConverter.GetBytes(beaconInterval));
        frame.AddRange(BitConverter.GetBytes((ushort)0x0411));
        frame.AddRange(Ssid(ssid));
        // Element 3 carries the channel and is left out when channel is 0 or less.
        if (channel > 0)
            frame.AddRange(Element(3, (byte)channel));
        foreach (var element in elements)
            frame.AddRange(element);
        if (fcs)
        {
            // The CRC covers the 802.11 frame only, not the radiotap header; flipping the first
            // byte makes the check fail.
            var crc = Crc32.Hash(frame.ToArray());
            if (badFcs)
                crc[0] ^= 0xFF;
            frame.AddRange(crc);
        }
        return [.. radiotap, .. frame];
    }
}
