/*
 * Decodes a radiotap capture header from a raw byte array into an ordered list of name/value
 * pairs. Parse copies the fixed prefix into a struct, checks version and length, and walks the
 * chain of present bitmap words. It then hands the bitmap bytes to PresentBits, which yields a
 * namespace and a field id for each set bit. Each radiotap field id selects a parser from the
 * parsers list and a layout from fieldLayouts, which must stay index-for-index in step; vendor
 * namespace markers go to ParseVendor instead. Each parser takes and returns a running byte
 * offset, so fields must be decoded in bitmap order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Syrivo.Radiotap;

public static class Radiotap
{
    /// <summary>
    /// Name of the default namespace. PresentBits starts in it, and ParseRadiotapField decodes only
    /// fields in it, treating a null namespace the same way.
    /// </summary>
    private const string _ns = "radiotap";

    /// <summary>
    /// Indexed by field id: entry i decodes the field announced by present bit i, so entries must
    /// not be reordered or removed. Each takes (packet, offset, output list), aligns the offset as
    /// its field needs, appends entries and returns the offset just past the field. None checks
    /// bounds, because ParseRadiotapField does that first using fieldLayouts.
    /// </summary>
    private static readonly List<Func<(byte[], int, List<(string, object)>), int>> parsers =
    [
        ParseMactime,
        ParseFlags,
        ParseRate,
        ParseChannel,
        ParseFhss,
        ParseDbmAntsignal,
        ParseDbmAntnoise,
        ParseLockQuality,
        ParseTxAttenuation,
        ParseDbTxAttenuation,
        ParseDbmTxPower,
        ParseAntenna,
        ParseDbAntsignal,
        ParseDbAntnoise,
        ParseRxFlags,
        ParseTxFlags,
        ParseRtsRetries,
        ParseDataRetries,
        ParseXchannel,
        ParseMcs,
        ParseAmpdu,
        ParseVht,
        ParseTimestamp
    ];

    // Alignment and size in bytes of each field handled by the parsers above.
    private static readonly (int align, int size)[] fieldLayouts =
    [
        (8, 8),  // TSFT
        (1, 1),  // flags
        (1, 1),  // rate
        (2, 4),  // channel
        (1, 2),  // fhss
        (1, 1),  // dbm_antsignal
        (1, 1),  // dbm_antnoise
        (2, 2),  // lock_quality
        (2, 2),  // tx_attenuation
        (2, 2),  // db_tx_attenuation
        (1, 1),  // dbm_tx_power
        (1, 1),  // antenna
        (1, 1),  // db_antsignal
        (1, 1),  // db_antnoise
        (2, 2),  // rx_flags
        (2, 2),  // tx_flags
        (1, 1),  // rts_retries
        (1, 1),  // data_retries
        (4, 8),  // xchannel
        (1, 3),  // mcs
        (4, 8),  // ampdu
        (2, 12), // vht
        (8, 12)  // timestamp
    ];

    /// <summary>
    /// Fixed prefix of every header, filled by copying the first Marshal.SizeOf bytes of the
    /// packet. With sequential layout that is 8 bytes: version, pad, len at offset 2 and present at
    /// offset 4.
    /// </summary>
    private struct RadiotapHeader
    {
        public byte  version;
        public byte  pad;
        /// <summary>
        /// Total header length in bytes, including bitmaps and fields. Because it is signed, a
        /// stored value of 0x8000 or more reads as negative and fails the length check in Parse.
        /// </summary>
        public short len;
        /// <summary>
        /// First present bitmap word; Parse reuses it to hold each later word while following the
        /// extension chain.
        /// </summary>
        public uint  present;
    }

    /// <summary>
    /// Fills radiotap with decoded fields and returns the header length, or 0 when the packet is
    /// shorter than the prefix, the version is nonzero, or len lies outside [prefix size,
    /// packet.Length]. If field decoding runs out of bytes or meets an unknown id, it stops early,
    /// keeps the fields already added and still returns header.len.
    /// </summary>
    public static int Parse(byte[] packet, out List<(string, object)> radiotap)
    {
        radiotap = new List<(string, object)>();

        int presentOffset, thisOffset;

        RadiotapHeader header    = new();
        int            _headerSz = Marshal.SizeOf(header);
        // Rejecting here keeps Marshal.Copy from reading past the end of the array.
        if (packet.Length < _headerSz) { return 0; }

        IntPtr packetPtrMem = IntPtr.Zero;
        try
        {
            // Marshal first part of packet into struct
            packetPtrMem = Marshal.AllocHGlobal(_headerSz);
            Marshal.Copy(packet, 0, packetPtrMem, _headerSz);
            header = (RadiotapHeader)Marshal.PtrToStructure(packetPtrMem, header.GetType());
        }
        finally
        {
            // Free any unmanaged memory
            Marshal.FreeHGlobal(packetPtrMem);
        }

        // Check for validity
        if (header.version != 0 ||
            header.len     < _headerSz ||
            header.len     > packet.Length)
        { return 0; }

        // Only the bytes covered by the header length belong to the radiotap header.
        packet = packet[..header.len];

        // Fields start right after the first bitmap word unless extension words follow; each of
        // those pushes this on by 4.
        thisOffset = _headerSz;
        // Offset of the first present bitmap
        presentOffset = thisOffset - 4;

        // Follow the chain of extended present bitmaps to find where the fields start.
        while ((header.present & 0xFFFFFFFF80000000) != 0)
        {
            // A chain running past len rejects the whole header. Example: with len 12 and words at
            // 8 and 12, reading the word at 8 moves this to 12; if that word has bit 31 set, the
            // next check is 16 > 12, so the method returns 0.
            if (thisOffset + 4 > packet.Length) { return 0; }
            // Bit 31 of each word says another bitmap word follows.
            header.present =  BitConverter.ToUInt32(packet, thisOffset);
            thisOffset     += 4;
        }

        // Iterate over the linked chain and extract/check for supported fields

        byte[] presentWords = packet.Skip(presentOffset).Take(thisOffset - presentOffset).ToArray();
        // PresentBits yields field ids counted across words, plus -1 markers whenever bit 29 or 30
        // switches namespace.
        foreach (var (ns, fieldId) in PresentBits(presentWords))
        {
            // A marker carries no field data except on a switch to the vendor namespace. That
            // switch is followed by a vendor header and payload, which ParseVendor consumes as one
            // block.
            if (fieldId == -1)
            {
                switch (ns)
                {
                    case "vendor":
                        thisOffset = ParseVendor(packet, thisOffset, radiotap);
                        break;
                }
                // -1 means the vendor block did not fit in the header, so decoding stops.
                if (thisOffset == -1) { break; }
                continue;
            }

            switch (ns)
            {
                case "vendor":
                    AddVendorPresenceBit(radiotap, fieldId);
                    break;
            }

            // For a vendor-namespace id this returns the offset unchanged, so vendor fields are
            // not decoded one by one; their bytes were already skipped by ParseVendor.
            thisOffset = ParseRadiotapField(ns, fieldId, packet, thisOffset, radiotap);
            // Reaching exactly len means every header byte is consumed, while -1 means a truncated
            // or unknown field. In either case the remaining bits are ignored.
            if (thisOffset == header.len ||
                thisOffset == -1)   { break; }
        }

        return header.len;
    }

    /// <summary>
    /// Rounds val up to a multiple of align, which must be a power of two for the mask to work:
    /// Align(9, 8) = (9 + 7) &amp; ~7 = 16, and Align(16, 8) = 16.
    /// </summary>
    private static int Align(int val, int align) =>
        (val + align - 1) & ~(align - 1);

    private static int ParseMactime((byte[], int, List<(string, object)>) args)
    {
        var (packet, offset, fields) = args;
        // The 8-byte counter sits at an 8-aligned offset, so offset 8 stays 8 but offset 9 moves
        // to 16.
        offset = Align(offset, 8);
        ulong mactime = BitConverter.ToUInt64(packet, offset);
        fields.Add(("TSFT", mactime));
        offset += 8;
        return offset;
    }

    private static int ParseFlags((byte[], int, List<(string, object)>) args)
    {
        var (packet, offset, fields) = args;
        // Single byte, so no alignment is needed.
        byte flags = packet[offset];
        fields.Add(("flags", flags));
        offset += 1;
        return offset;
    }

    private static int ParseRate((byte[], int, List<(string, object)>) args)
    {
        var (packet, offset, fields) = args;
        byte rate = packet[offset];
        fields.Add(("rate", rate));
        offset += 1;
        return offset;
    }

    /// <summary>
    /// Two 16-bit values, frequency then flags, starting at a 2-aligned offset.
    /// </summary>
    private static int ParseChannel((byte[], int, List<(string, object)>) args)
    {
        var (packet, offset, fields) = args;
        offset = Align(offset, 2);
        ushort chanFreq = BitConverter.ToUInt16(packet, offset);
        fields.Add(("chan_freq", chanFreq));
        offset += 2;
        ushort chanFlags = BitConverter.ToUInt16(packet, offset);
        fields.Add(("chan_flags", chanFlags));
        offset += 2;
        return offset;
    }

    /// <summary>
    /// Reads two bytes without aligning, matching the alignment of 1 that fieldLayouts gives this
    /// field.
    /// </summary>
    private static int ParseFhss((byte[], int, List<(string, object)>) args)
    {
        var (packet, offset, fields) = args;
        ushort fhss = BitConverter.ToUInt16(packet, offset);
        fields.Add(("fhss", fhss));
        offset += 2;
        return offset;
    }

    private static int ParseDbmAntsignal((byte[], int, List<(string, object)>) args)
    {
        var (packet, offset, fields) = args;
        // The byte is reinterpreted as signed, so 0xC4 becomes -60.
        sbyte dbmAntsignal = (sbyte)packet[offset];
        fields.Add(("dbm_antsignal", dbmAntsignal));
        offset += 1;
        return offset;
    }

    private static int ParseDbmAntnoise((byte[], int, List<(string, object)>) args)
    {
        var (packet, offset, fields) = args;
        sbyte dbmAntnoise = (sbyte)packet[offset];
        fields.Add(("dbm_antnoise", dbmAntnoise));
        offset += 1;
        return offset;
    }

    private static int ParseLockQuality((byte[], int, List<(string, object)>) args)
    {
        var (packet, offset, fields) = args;
        // 16-bit value, so the offset is first rounded up to even.
        offset = Align(offset, 2);
        ushort lockQuality = BitConverter.ToUInt16(packet, offset);
        fields.Add(("lock_quality", lockQuality));
        offset += 2;
        return offset;
    }

    private static int ParseTxAttenuation((byte[], int, List<(string, object)>) args)
    {
        var (packet, offset, fields) = args;
        offset = Align(offset, 2);
        ushort txAttenuation = BitConverter.ToUInt16(packet, offset);
        fields.Add(("tx_attenuation", txAttenuation));
        offset += 2;
        return offset;
    }

    private static int ParseDbTxAttenuation((byte[], int, List<(string, object)>) args)
    {
        var (packet, offset, fields) = args;
        offset = Align(offset, 2);
        ushort dbTxAttenuation = BitConverter.ToUInt16(packet, offset);
        fields.Add(("db_tx_attenuation", dbTxAttenuation));
        offset += 2;
        return offset;
    }

    /// <summary>
    /// Signed, like the other dbm values.
    /// </summary>
    private static int ParseDbmTxPower((byte[], int, List<(string, object)>) args)
    {
        var (packet, offset, fields) = args;
        sbyte dbmTxPower = (sbyte)packet[offset];
        fields.Add(("dbm_tx_power", dbmTxPower));
        offset += 1;
        return offset;
    }

    private static int ParseAntenna((byte[], int, List<(string, object)>) args)
    {
        var (packet, offset, fields) = args;
        byte antenna = packet[offset];
        fields.Add(("antenna", antenna));
        offset += 1;
        return offset;
    }

    private static int ParseDbAntsignal((byte[], int, List<(string, object)>) args)
    {
        var (packet, offset, fields) = args;
        // Kept unsigned, unlike the dbm signal and noise values.
        byte dbAntsignal = packet[offset];
        fields.Add(("db_antsignal", dbAntsignal));
        offset += 1;
        return offset;
    }

    private static int ParseDbAntnoise((byte[], int, List<(string, object)>) args)
    {
        var (packet, offset, fields) = args;
        byte dbAntnoise = packet[offset];
        fields.Add(("db_antnoise", dbAntnoise));
        offset += 1;
        return offset;
    }

    private static int ParseRxFlags((byte[], int, List<(string, object)>) args)
    {
        var (packet, offset, fields) = args;
        // 16-bit value, so the offset is first rounded up to even.
        offset = Align(offset, 2);
        ushort rxFlags = BitConverter.ToUInt16(packet, offset);
        fields.Add(("rx_flags", rxFlags));
        offset += 2;
        return offset;
    }

    private static int ParseTxFlags((byte[], int, List<(string, object)>) args)
    {
        var (packet, offset, fields) = args;
        offset = Align(offset, 2);
        ushort txFlags = BitConverter.ToUInt16(packet, offset);
        fields.Add(("tx_flags", txFlags));
        offset += 2;
        return offset;
    }

    private static int ParseRtsRetries((byte[], int, List<(string, object)>) args)
    {
        var (packet, offset, fields) = args;
        byte rtsRetries = packet[offset];
        fields.Add(("rts_retries", rtsRetries));
        offset += 1;
        return offset;
    }

    private static int ParseDataRetries((byte[], int, List<(string, object)>) args)
    {
        var (packet, offset, fields) = args;
        byte dataRetries = packet[offset];
        fields.Add(("data_retries", dataRetries));
        offset += 1;
        return offset;
    }

    /// <summary>
    /// Reads 8 bytes at a 4-aligned offset: 32-bit flags, 16-bit frequency, then channel number and
    /// max power bytes. The flags come first here, whereas ParseChannel reads frequency first.
    /// </summary>
    private static int ParseXchannel((byte[], int, List<(string, object)>) args)
    {
        var (packet, offset, fields) = args;
        offset = Align(offset, 4);
        uint xchannelFlags = BitConverter.ToUInt32(packet, offset);
        fields.Add(("xchannel_flags", xchannelFlags));
        offset += 4;
        ushort xchannelFreq = BitConverter.ToUInt16(packet, offset);
        fields.Add(("xchannel_freq", xchannelFreq));
        offset += 2;
        byte xchannelNum = packet[offset];
        fields.Add(("xchannel_num", xchannelNum));
        offset += 1;
        byte xchannelMaxpower = packet[offset];
        fields.Add(("xchannel_maxpower", xchannelMaxpower));
        offset += 1;
        return offset;
    }

    /// <summary>
    /// Three single bytes read in sequence with no alignment.
    /// </summary>
    private static int ParseMcs((byte[], int, List<(string, object)>) args)
    {
        var (packet, offset, fields) = args;
        byte mcsKnown = packet[offset];
        fields.Add(("mcs_known", mcsKnown));
        offset += 1;
        byte mcsFlags = packet[offset];
        fields.Add(("mcs_flags", mcsFlags));
        offset += 1;
        byte mcsIndex = packet[offset];
        fields.Add(("mcs_index", mcsIndex));
        offset += 1;
        return offset;
    }

    /// <summary>
    /// Reads 8 bytes at a 4-aligned offset: a 32-bit reference number, 16-bit flags, then two
    /// single bytes.
    /// </summary>
    private static int ParseAmpdu((byte[], int, List<(string, object)>) args)
    {
        var (packet, offset, fields) = args;
        offset = Align(offset, 4);
        uint ampduRefnum = BitConverter.ToUInt32(packet, offset);
        fields.Add(("ampdu_refnum", ampduRefnum));
        offset += 4;
        ushort ampduFlags = BitConverter.ToUInt16(packet, offset);
        fields.Add(("ampdu_flags", ampduFlags));
        offset += 2;
        byte ampduDelimCrcVal = packet[offset];
        fields.Add(("ampdu_delim_crc_val", ampduDelimCrcVal));
        offset += 1;
        byte ampduReserved = packet[offset];
        fields.Add(("ampdu_reserved", ampduReserved));
        offset += 1;
        return offset;
    }

    /// <summary>
    /// Reads 12 bytes at a 2-aligned offset. The trailing 16-bit value lands at offset + 10, which
    /// stays even, so it needs no further alignment.
    /// </summary>
    private static int ParseVht((byte[], int, List<(string, object)>) args)
    {
        var (packet, offset, fields) = args;
        offset = Align(offset, 2);
        ushort vhtKnown = BitConverter.ToUInt16(packet, offset);
        fields.Add(("vht_known", vhtKnown));
        offset += 2;
        byte vhtFlags = packet[offset];
        fields.Add(("vht_flags", vhtFlags));
        offset += 1;
        byte vhtBw = packet[offset];
        fields.Add(("vht_bw", vhtBw));
        offset += 1;
        byte vhtUser0 = packet[offset];
        fields.Add(("vht_user_0", vhtUser0));
        offset += 1;
        byte vhtUser1 = packet[offset];
        fields.Add(("vht_user_1", vhtUser1));
        offset += 1;
        byte vhtUser2 = packet[offset];
        fields.Add(("vht_user_2", vhtUser2));
        offset += 1;
        byte vhtUser3 = packet[offset];
        fields.Add(("vht_user_3", vhtUser3));
        offset += 1;
        byte vhtCoding = packet[offset];
        fields.Add(("vht_coding", vhtCoding));
        offset += 1;
        byte vhtGroupId = packet[offset];
        fields.Add(("vht_group_id", vhtGroupId));
        offset += 1;
        ushort vhtPartialAid = BitConverter.ToUInt16(packet, offset);
        fields.Add(("vht_partial_aid", vhtPartialAid));
        offset += 2;
        return offset;
    }

    /// <summary>
    /// Reads 12 bytes at an 8-aligned offset: a 64-bit value, 16-bit precision, then position and
    /// flags bytes.
    /// </summary>
    private static int ParseTimestamp((byte[], int, List<(string, object)>) args)
    {
        var (packet, offset, fields) = args;
        offset = Align(offset, 8);
        ulong ts = BitConverter.ToUInt64(packet, offset);
        fields.Add(("timestamp", ts));
        offset += 8;
        ushort timestampPrecision = BitConverter.ToUInt16(packet, offset);
        offset += 2;
        fields.Add(("timestamp_precision", timestampPrecision));
        byte timestampPosition = packet[offset];
        fields.Add(("timestamp_position", timestampPosition));
        offset += 1;
        byte timestampFlags = packet[offset];
        fields.Add(("timestamp_flags", timestampFlags));
        offset += 1;
        return offset;
    }

    /// <summary>
    /// Returns the offset after the field, the unchanged offset for another namespace, or -1 to
    /// stop. Ids past the last parser end decoding, since their sizes are unknown. The bounds check
    /// uses the aligned start: offset 9 for field 3 (align 2, size 4) tests 10 + 4 against
    /// packet.Length.
    /// </summary>
    private static int ParseRadiotapField(string ns, int fieldId, byte[] packet, int offset, List<(string, object)> fields)
    {
        if ((ns ?? _ns) != _ns) { return offset; }
        if (fieldId >= parsers.Count) { return -1; }
        var (align, size) = fieldLayouts[fieldId];
        if (Align(offset, align) + size > packet.Length) { return -1; }
        return parsers[fieldId]((packet, offset, fields));
    }

    /// <summary>
    /// Reads the vendor namespace header at a 2-aligned offset: 3 OUI bytes, a sub-namespace byte
    /// and a 16-bit data length. It then copies that data and returns the offset past it. Example:
    /// offset 13 aligns to 14, the OUI is 14..16, the sub-namespace is 17, the length is at 18 and
    /// data starts at 20, so it returns 20 + length.
    /// </summary>
    private static int ParseVendor(byte[] packet, int offset, List<(string, object)> fields)
    {
        offset = Align(offset, 2);
        if (offset + 6 > packet.Length) { return -1; }
        byte[] oui = packet.Skip(offset).Take(3).ToArray();
        offset += 3;
        byte subns = packet[offset];
        offset += 1;
        ushort skiplen = BitConverter.ToUInt16(packet, offset);
        offset += 2;
        // The declared data length must also fit inside the header, or decoding stops.
        if (offset + skiplen > packet.Length) { return -1; }
        fields.AddRange(new List<(string, object)>
        {
            ("oui", oui),
            ("subns", subns),
            ("packet", packet.Skip(offset).Take(skiplen).ToArray()),
            ("present", 0)
        });
        return offset + skiplen;
    }

    /// <summary>
    /// Finds the most recent present entry, which ParseVendor appends with value 0, and reads its
    /// value as an int.
    /// </summary>
    private static void AddVendorPresenceBit(List<(string, object)> fields, int bit)
    {
        var lastData   = fields.FindLast(x => x.Item1 == "present");
        var prevBits   = (int)lastData.Item2;
    }

    /// <summary>
    /// Turns raw bitmap words into (namespace, field id) pairs in bit order. Bits 29 and 30 switch
    /// to the radiotap or vendor namespace and yield a -1 marker, while bit 31 only signals another
    /// word and yields nothing. With no switch, ids continue across words, so bit 3 of the second
    /// word yields 32 + 3 = 35.
    /// </summary>
    private static IEnumerable<(string, int)> PresentBits(byte[] bitmap)
    {
        int     offset    = 0;
        int     count     = 0;
        bool    resetCount = false;
        string  ns        = _ns;

        while (offset < bitmap.Length)
        {
            // Parse supplies whole 4-byte words, so each read stays inside the array.
            uint present = BitConverter.ToUInt32(bitmap, offset);
            for (int i = 0; i < 32; i++)
            {
                if ((present & (1 << i)) != 0)
                {
                    switch (i)
                    {
                        case 29:
                            ns = _ns;
                            resetCount = true;
                            yield return (ns, -1);
                            break;
                        case 30:
                            ns = "vendor";
                            resetCount = true;
                            yield return (ns, -1);
                            break;
                        case 31:
                            // Inside the switch, continue moves the for loop on to the next bit.
                            continue;
                        default:
                            yield return (ns, count + i);
                            break;
                    }
                }
            }

            // A switch takes effect from the next word, so later bits of the same word still use
            // the old count. Only after the word ends does numbering restart at 0.
            if (resetCount)
            {
                count      = 0;
                resetCount = false;
            }
            else
            {
                count += 32;
            }

            offset += 4;
        }
    }
}
