/*
 * Builds single information elements from their ID and body bytes and checks the field tree
 * InfoElement decodes from them: identifiers, the text of single fields and the summary in Notes.
 * Values walks the tree and Value insists on exactly one node with the identifier, so each lookup
 * also checks that the field is present once. The cases cover RSN, HT, VHT, HE, extended
 * capabilities, multi-link, WMM, country, TIM, ERP and elements that end early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WiFiExplorer;
using Xunit;

/// <summary>
/// Elements are built as Network builds them, from an element ID and its body, and read back from
/// the field tree by identifier, as the filters and columns read them.
/// </summary>
public class InfoElementTests
{
    private const string Bssid = "AA:BB:CC:DD:EE:FF";

    /// <summary>
    /// Every element gets the same BSSID; only the tag, band and body change between cases.
    /// </summary>
    private static InfoElement Element(int tag, Band band, params byte[] body) => new InfoElement(tag, body, band, Bssid);

    /// <summary>
    /// The Field text (the value filters compare) of every node with the identifier, in tree order.
    /// </summary>
    private static List<string> Values(InfoElementField field, string identifier)
    {
        // Depth-first, so a node is listed before its subfields.
        var values = new List<string>();
        if (field.Identifier == identifier)
            values.Add(field.Field);
        foreach (var subfield in field.Subfields)
            values.AddRange(Values(subfield, identifier));
        return values;
    }

    /// <summary>
    /// Single throws when the identifier is missing or repeated.
    /// </summary>
    private static string Value(InfoElement element, string identifier) => Values(element.Field, identifier).Single();

    [Fact]
    public void Rsn_DecodesCiphersAkmsAndCapabilities()
    {
        // Version 1, group cipher CCMP, one pairwise cipher, then two AKMs (counts are
        // little-endian, so 0x02 0x00 is two), PSK and SAE, and last the two capability bytes,
        // which give MFP required and 16 replay counters.
        var rsn = Element(48, Band.Band5GHz,
            0x01, 0x00,
            0x00, 0x0F, 0xAC, 0x04,
            0x01, 0x00, 0x00, 0x0F, 0xAC, 0x04,
            0x02, 0x00, 0x00, 0x0F, 0xAC, 0x02, 0x00, 0x0F, 0xAC, 0x08,
            0xCC, 0x00);

        Assert.Equal("dot11.rsn", rsn.Field.Identifier);
        Assert.Equal("CCMP-128", Value(rsn, "dot11.rsn.group_cipher"));
        Assert.Equal(new[] { "PSK", "SAE" }, Values(rsn.Field, "dot11.rsn.akm"));
        Assert.Equal("Yes", Value(rsn, "dot11.rsn.capabilities.mfpr"));
        Assert.Equal("16 replay counters", Value(rsn, "dot11.rsn.capabilities.ptksa_replay_counter"));
        Assert.Equal("Ciphers: CCMP-128, AKMs: PSK/SAE, MFP Required", rsn.Field.Notes);
    }

    [Fact]
    public void Ht_DecodesCapabilitiesAndOperation()
    {
        // Capability info, A-MPDU parameters 0x17, then the MCS set; the low bits of 0x17 give
        // exponent 3, so the maximum A-MPDU length is 2^(13+3) − 1 = 65535 bytes, and MCS bytes
        // 0xFF 0xFF enable MCS 0 to 15, two spatial streams.
        var capabilities = Element(45, Band.Band5GHz, new byte[]
        {
            0x6F, 0x01, 0x17,
            0xFF, 0xFF, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
        });
        // Primary channel 36, then 0x05, whose low two bits 01 put the secondary channel above;
        // the last 16 bytes are the basic MCS set.
        var operation = Element(61, Band.Band5GHz, new byte[]
        {
            36, 0x05, 0x04, 0x00, 0x00, 0x00,
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
        });

        Assert.Equal("20 MHz and 40 MHz", Value(capabilities, "dot11.ht_capabilities.cap_info.channel_width_set"));
        Assert.Equal("Disabled", Value(capabilities, "dot11.ht_capabilities.cap_info.sm_power_save"));
        Assert.Equal("65535 bytes", Value(capabilities, "dot11.ht_capabilities.ampdu_params.max_ampdu_length_exponent"));
        Assert.Contains("2 Spatial Streams", capabilities.Field.Notes);
        Assert.Contains("Tx Unequal Modulation Supported: Not supported", capabilities.Field.AsText());

        Assert.Equal("36", Value(operation, "dot11.ht_operation.primary_channel"));
        Assert.Equal("Secondary channel above", Value(operation, "dot11.ht_operation.info.secondary_channel_offset"));
        Assert.Equal("Yes", Value(operation, "dot11.ht_operation.info.nongreenfield_sta_present"));
    }

    [Fact]
    public void VhtAndHeOperation_DecodeWidthsAndCenterChannels()
    {
        // Width 1 with center segment 42 gives 80 MHz; the basic MCS map 0xFFFC holds two bits per
        // stream count, and 0 for one stream means MCS 0-7.
        var vht = Element(192, Band.Band5GHz, 1, 42, 0, 0xFC, 0xFF);
        // After extension ID 36 come the HE operation parameters, whose third byte announces the 6
        // GHz part; BSS color 0x2A is 42, and the 6 GHz part starts at primary channel 37 with
        // control byte 0x0A, giving 80 MHz and the standard-power AP type.
        var he = Element(255, Band.Band6GHz, 36, 0xF4, 0x3F, 0x02, 0x2A, 0xFA, 0xFF, 37, 0x0A, 39, 0, 6);

        Assert.Equal("80 MHz, Channel Center Frequency Segment 0: 42", vht.Field.Notes);
        Assert.Equal("VHT-MCS 0-7", Value(vht, "dot11.vht_operation.basic_mcs_map.1ss"));

        Assert.Equal("Extension: HE Operation", he.Name);
        Assert.Equal("42", Value(he, "dot11.ext.he_oper.bss_color_info.bss_color"));
        Assert.Equal("80 MHz", Value(he, "dot11.ext.he_oper.6ghz_oper_info.control.ch_width"));
        Assert.Equal("BSS Color: 42, Primary Channel: 37, 80 MHz (6 GHz), Standard Power AP", he.Field.Notes);
    }

    [Fact]
    public void ExtendedCapabilities_DecodesEachOctetPresent()
    {
        // Eight octets of bits: 0x04 in the first, 0x08 in the third and 0x40 in the eighth set
        // the three supported capabilities. FILS sits in a later octet that is absent, so it
        // yields no node at all rather than "Not supported".
        var element = Element(127, Band.Band2GHz, 0x04, 0x00, 0x08, 0x00, 0x00, 0x00, 0x00, 0x40);

        Assert.Equal("Supported", Value(element, "dot11.extended_capabilities.ext_channel_switching"));
        Assert.Equal("Supported", Value(element, "dot11.extended_capabilities.bss_transition"));
        Assert.Equal("Supported", Value(element, "dot11.extended_capabilities.operating_mode_notification"));
        Assert.Equal("Not supported", Value(element, "dot11.extended_capabilities.multiple_bssid"));
        Assert.Empty(Values(element.Field, "dot11.extended_capabilities.fils"));
        Assert.Equal("BSS Transition", element.Field.Notes);
    }

    [Fact]
    public void MultiLink_DecodesCommonInfoAndPerStaProfile()
    {
        // Extension ID 107 and control bytes 0x30 0x01, then common info of length 11 (length
        // byte, MLD MAC, link ID 1, change count 5 and two further bytes the control announces),
        // then one per-STA profile of 9 bytes whose STA control 0x22 holds link ID 2, followed by
        // a 7-byte STA info with its MAC.
        var element = Element(255, Band.Band6GHz,
            107, 0x30, 0x01,
            11, 0x02, 0x11, 0x22, 0x33, 0x44, 0x55, 0x01, 0x05, 0x01, 0x00,
            0x00, 9, 0x22, 0x00, 7, 0x02, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE);

        Assert.Equal("02:11:22:33:44:55", Value(element, "dot11.ext.multi_link.common_info.mld_mac_address"));
        Assert.Equal("1", Value(element, "dot11.ext.multi_link.common_info.link_id"));
        Assert.Equal("5", Value(element, "dot11.ext.multi_link.common_info.bss_params_change_count"));
        Assert.Equal("2", Value(element, "dot11.ext.multi_link.link_info.sta_control.link_id"));
        Assert.Equal("02:AA:BB:CC:DD:EE", Value(element, "dot11.ext.multi_link.link_info.sta_info.sta_mac_address"));
        Assert.Equal("Basic, MLD MAC Address: 02:11:22:33:44:55, Per-STA Profiles: 1", element.Field.Notes);
    }

    [Fact]
    public void Wmm_DecodesQosInfoAndAcParameters()
    {
        // OUI 00:50:F2, type 2, subtype 1 is the WMM parameter element, and QoS info 0x80 sets
        // U-APSD; then come four records of ACI/AIFSN, ECW and a little-endian TXOP: AC_BE's 0xA4
        // gives ECWmax 10, AC_BK's 0x27 gives AIFSN 7 and AC_VI's 0x5E 0x00 gives TXOP 94.
        var element = Element(221, Band.Band5GHz,
            0x00, 0x50, 0xF2, 0x02, 0x01, 0x01, 0x80, 0x00,
            0x03, 0xA4, 0x00, 0x00,
            0x27, 0xA4, 0x00, 0x00,
            0x42, 0x43, 0x5E, 0x00,
            0x62, 0x32, 0x2F, 0x00);

        Assert.Equal("dot11.vendor_specific.wmm", element.Field.Identifier);
        Assert.Equal("Supported", Value(element, "dot11.vendor_specific.wmm.qos_info.uapsd"));
        Assert.Equal("10", Value(element, "dot11.vendor_specific.wmm.ac_be.ecw_max"));
        Assert.Equal("7", Value(element, "dot11.vendor_specific.wmm.ac_bk.aifsn"));
        Assert.Equal("94", Value(element, "dot11.vendor_specific.wmm.ac_vi.txop_limit"));
        Assert.Equal("AC_VO (Voice)", Value(element, "dot11.vendor_specific.wmm.ac_vo.aci"));
        Assert.Equal("Parameter Element, U-APSD", element.Field.Notes);
    }

    [Fact]
    public void CountryTimAndErp_DecodeTheirFields()
    {
        // Country "US", environment byte 0x20 shown as All, then one triplet: first channel 36,
        // four channels, 23 dBm; four channels four apart run 36, 40, 44, 48.
        var country = Element(7, Band.Band5GHz, (byte)'U', (byte)'S', 0x20, 36, 4, 23);
        // DTIM count 0, period 3, bitmap control 0, then partial bitmap 0x02, whose bit 1 marks
        // AID 1.
        var tim = Element(5, Band.Band2GHz, 0, 3, 0x00, 0x02);
        // 0x03 sets bit 0, non-ERP stations present, and bit 1, use protection; bit 2, the Barker
        // preamble mode, stays clear.
        var erp = Element(42, Band.Band2GHz, 0x03);

        Assert.Equal("US (All)", country.Field.Notes);
        Assert.Contains("    Country Info: Channels 36 to 48: 23 dBm", country.Field.AsText());

        Assert.Equal("3", Value(tim, "dot11.tim.dtim_period"));
        Assert.Equal("1", Value(tim, "dot11.tim.aid"));

        Assert.Equal("Set", Value(erp, "dot11.erp.use_protection"));
        Assert.Equal("Not set", Value(erp, "dot11.erp.barker_preamble_mode"));
        Assert.Equal("Non-ERP Stations Present, Use Protection Set", erp.Field.Notes);
    }

    [Fact]
    public void ElementEndingWhereAHexFieldStarts_GivesItEmpty()
    {
        // A Management MIC element with its key ID and IPN and no MIC bytes.
        var element = Element(76, Band.Band5GHz, 0x04, 0x00, 1, 2, 3, 4, 5, 6);

        // The key ID takes two bytes and the IPN six, so this body ends exactly where the MIC
        // would begin; the MIC comes back empty and no error is flagged.
        Assert.False(element.Field.HasError);
        Assert.Equal("", Value(element, "dot11.management_mic.mic"));
    }

    [Fact]
    public void TruncatedElement_IsFlaggedAndShownRaw()
    {
        // Five bytes where the HT capabilities element needs 26; decoding fails, the tree has no
        // identifier, and the body is shown as hex in the last subfield.
        var element = Element(45, Band.Band5GHz, 0x6F, 0x01, 0x17, 0xFF, 0xFF);

        Assert.True(element.Field.HasError);
        Assert.Null(element.Field.Identifier);
        Assert.StartsWith("Failed to parse information element", element.Field.Notes);
        Assert.Equal("6F0117FFFF", element.Field.Subfields.Last().Value);
    }
}
