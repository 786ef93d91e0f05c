/*
 * Gives named bit masks and display labels for decoding capability and operation fields in
 * wireless management frame elements. Each mask sits next to a label with the same stem, and a
 * caller ANDs the mask with an integer of the matching width. When the field is wider than one
 * bit, the caller then shifts right by the mask's lowest set bit. No methods or mutable state are
 * defined, so no call order applies. The one contract is that each mask is applied to the octet or
 * word it was written for. A few groups near the end are not masks: they are attribute type codes,
 * compared for equality, and option flags, tested for a nonzero AND.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace WiFiExplorer
{
    /// <summary>
    /// Each field has a mask constant and a display label in a Desc constant with the same stem. A
    /// mask is applied with &amp; to the integer it was sized for: byte, UInt16, UInt32 or UInt64.
    /// A field wider than one bit yields its value after a right shift by the position of the
    /// mask's lowest set bit. Masks that start at 0x01 again describe a separate octet or word, not
    /// higher bits of the previous one.
    /// </summary>
    public static class IeFields
    {
        /* 9.4.2.7 TIM */
        public const byte TimMulticastMask = 0x01;
        /// <summary>
        /// The offset is the upper seven bits, so it is read as (b &amp; 0xFE) &gt;&gt; 1. For
        /// example, 0x0B gives Multicast 1 and Bitmap Offset 5.
        /// </summary>
        public const byte TimBitmapOffsetMask = 0xFE;
        /// <summary>
        /// The label is linked to TimMulticastMask only by its name. Nothing in the type ties the
        /// two together, so a rename has to change both constants.
        /// </summary>
        public const string TimMulticastDesc = "Multicast";
        /// <summary>
        /// The two TIM masks 0x01 and 0xFE cover the whole octet between them. So 0x00 reads as
        /// Multicast 0 and offset 0, and 0xFF reads as Multicast 1 and offset 0xFE &gt;&gt; 1 =
        /// 127, the largest offset.
        /// </summary>
        public const string TimBitmapOffsetDesc = "Bitmap Offset";

        /* 9.4.2.13 ERP */
        public const byte ErpNonErpPresentMask = 0x01;
        /// <summary>
        /// This is a single flag at bit 1, tested as (b &amp; 0x02) != 0 with no shift. For
        /// example, 0x03 sets both Non ERP Present and Use Protection.
        /// </summary>
        public const byte ErpUseProtectionMask = 0x02;
        /// <summary>
        /// This is bit 2. For example, 0x07 sets all three named ERP flags, and 0x07 &amp; 0xF8 = 0
        /// leaves the reserved part empty.
        /// </summary>
        public const byte ErpBarkerPreambleModeMask = 0x04;
        /// <summary>
        /// Together the four ERP masks cover 0xFF with no overlap, so each bit of the octet gets
        /// exactly one label.
        /// </summary>
        public const byte ErpReservedMask = 0XF8;
        public const string ErpNonErpPresentDesc = "Non ERP Present";
        public const string ErpUseProtectionDesc = "Use Protection";
        public const string ErpBarkerPreambleModeDesc = "Barker Preamble Mode";
        /// <summary>
        /// The text Reserved is reused as a label across many groups. The label alone does not say
        /// which bits it came from; only the mask name does.
        /// </summary>
        public const string ErpReservedDesc = "Reserved";

        /* 9.4.2.56 HT Capabilities */
        public const UInt16 HtCapLdpcCodingMask = 0x0001;
        /// <summary>
        /// The HT capability masks are UInt16, so they act on the two-octet field after both octets
        /// are combined into one value. Applying them to a single byte would lose every field at
        /// bit 8 or above, such as Rx STBC and Forty MHz Intolerant.
        /// </summary>
        public const UInt16 HtCapChanWidthMask = 0x0002;
        /// <summary>
        /// This is a two-bit field, read as (v &amp; 0x000C) &gt;&gt; 2, which gives 0 to 3. For
        /// example, v = 0x000C gives 3.
        /// </summary>
        public const UInt16 HtCapSmPwSaveMask = 0x000C;
        /// <summary>
        /// Bits 4 to 7 are each a single flag, tested with (v &amp; mask) != 0. For example, v =
        /// 0x0030 sets both HT-Greenfield and Short GI for 20 MHz.
        /// </summary>
        public const UInt16 HtCapGreenMask = 0x0010;
        public const UInt16 HtCapShort20Mask = 0x0020;
        public const UInt16 HtCapShort40Mask = 0x0040;
        /// <summary>
        /// Tx STBC is one bit and Rx STBC after it is two bits. For example, v = 0x0180 gives Tx
        /// STBC 1, and (0x0180 &amp; 0x0300) &gt;&gt; 8 = 1 for Rx STBC.
        /// </summary>
        public const UInt16 HtCapTxStbcMask = 0x0080;
        /// <summary>
        /// This is a two-bit field at bits 8 and 9, read with &gt;&gt; 8.
        /// </summary>
        public const UInt16 HtCapRxStbcMask = 0x0300;
        /// <summary>
        /// Bits 10, 13 and 15 have Reserved masks of their own. With them, the 14 HT capability
        /// masks cover the 16 bits of the word exactly once.
        /// </summary>
        public const UInt16 HtCapBit10Mask = 0x0400;
        /// <summary>
        /// This is a single bit at position 11, so it gives only 0 or 1. For example, v = 0x0800
        /// gives 1 and leaves every other HT capability field at 0.
        /// </summary>
        public const UInt16 HtCapMaxAmsduMask = 0x0800;
        public const UInt16 HtCapDssCck40Mask = 0x1000;
        public const UInt16 HtCapBit13Mask = 0x2000;
        /// <summary>
        /// This is bit 14, the last named flag before the reserved top bit. For example, v = 0x4000
        /// gives Forty MHz Intolerant 1.
        /// </summary>
        public const UInt16 HtCap40MHzIntolerantMask = 0x4000;
        public const UInt16 HtCapBit15Mask = 0x8000;
        public const string HtCapLdpcCodingDesc = "LDPC Coding Capability";
        public const string HtCapChanWidthDesc = "Supported Channel Width Set";
        public const string HtCapSmPwSaveDesc = "SM Power Save";
        public const string HtCapGreenDesc = "HT-Greenfield";
        public const string HtCapShort20Desc = "Short GI for 20 MHz";
        public const string HtCapShort40Desc = "Short GI for 40 MHz";
        public const string HtCapTxStbcDesc = "Tx STBC";
        public const string HtCapRxStbcDesc = "Rx STBC";
        public const string HtCapBit10Desc = "Reserved";
        public const string HtCapMaxAmsduDesc = "Maximum A-MSDU Length";
        public const string HtCapDssCck40Desc = "DSSS/CCK Mode in 40 MHz";
        public const string HtCapBit13Desc = "Reserved";
        public const string HtCap40MHzIntolerantDesc = "Forty MHz Intolerant";
        public const string HtCapBit15Desc = "Reserved";

        /* A-MPDU Parameters field */
        public const byte AmpduParamMpduMask = 0x03;
        /// <summary>
        /// Spacing is three bits, read with &gt;&gt; 2, which gives 0 to 7. The length exponent
        /// below it needs no shift because it starts at bit 0. For example, 0x17 gives exponent 3
        /// and spacing (0x14) &gt;&gt; 2 = 5.
        /// </summary>
        public const byte AmpduParamMpduStartSpacingMask = 0x1C;
        /// <summary>
        /// The three A-MPDU parameter masks 0x03, 0x1C and 0xE0 cover the octet with no overlap. A
        /// nonzero reserved part, read with &gt;&gt; 5, gives 1 to 7.
        /// </summary>
        public const byte AmpduParamReservedMask = 0xE0;
        public const string AmpduParamMpduDesc = "Maximum A-MPDU Length Exponent";
        public const string AmpduParamMpduStartSpacingDesc = "Minumum MPDU Start Spacing";
        public const string AmpduParamReservedDesc = "Reserved";

        /* HT Extended Capabilities field */
        public const UInt16 HtCapExtBits0to7Mask = 0x00FF;
        /// <summary>
        /// MCS Feedback is two bits, read with &gt;&gt; 8, which gives 0 to 3. All eight bits below
        /// it fall under the single reserved mask 0x00FF, so they are shown as one value rather
        /// than as separate bits.
        /// </summary>
        public const UInt16 HtCapExtMcsMask = 0x0300;
        public const UInt16 HtCapExtHtcSupportMask = 0x0400;
        public const UInt16 HtCapExtRdResponderMask = 0x0800;
        /// <summary>
        /// The five HT extended capability masks cover all 16 bits once. For example, v = 0x0E00
        /// gives MCS Feedback 2, +HTC-HT Support 1 and RD Responder 1, with both reserved parts 0.
        /// </summary>
        public const UInt16 HtCapExtBits12to15Mask = 0xF000;
        public const string HtCapExtBits0to7Desc = "Reserved";
        public const string HtCapExtMcsDesc = "MCS Feedback";
        public const string HtCapExtHtcSupportDesc = "+HTC-HT Support";
        public const string HtCapExtRdResponderDesc = "RD Responder";
        public const string HtCapExtBits12to15Desc = "Reserved";

        /* Transmit Beamforming Capabilities field */
        public const UInt32 HtCapTxBfCapMask = 0x00000001;
        /// <summary>
        /// Bits 0 to 5 are single flags, each tested with (v &amp; mask) != 0 on the full 32-bit
        /// value. A value held in a UInt16 would lose Minimal Grouping and every other field from
        /// bit 16 up.
        /// </summary>
        public const UInt32 HtCapTxBfRxSscMask = 0x00000002;
        public const UInt32 HtCapTxBfTxSscMask = 0x00000004;
        public const UInt32 HtCapTxBfRxNdpMask = 0x00000008;
        public const UInt32 HtCapTxBfTxNdpMask = 0x00000010;
        public const UInt32 HtCapTxBfImplTxBfMask = 0x00000020;
        /// <summary>
        /// Calibration is two bits, read with &gt;&gt; 6, which gives 0 to 3.
        /// </summary>
        public const UInt32 HtCapTxBfCalibMask = 0x000000C0;
        /// <summary>
        /// Bits 8, 9 and 10 are the last single-bit flags before the run of two-bit fields. For
        /// example, v = 0x00000700 sets all three.
        /// </summary>
        public const UInt32 HtCapTxBfExplCsiMask = 0x00000100;
        public const UInt32 HtCapTxBfExplUncompFmMask = 0x00000200;
        public const UInt32 HtCapTxBfExplCompFmMask = 0x00000400;
        /// <summary>
        /// From here to bit 28, most fields are two bits wide. Each shift equals the lowest set
        /// bit: 11, 13, 15, 17, 19, 21, 23, 25 and 27 in turn.
        /// </summary>
        public const UInt32 HtCapTxBfExplBfCsiMask = 0x00001800;
        /// <summary>
        /// For example, v = 0x00004000 gives Explicit Noncompressed Beamforming Feedback Capable
        /// (0x4000 &amp; 0x6000) &gt;&gt; 13 = 2.
        /// </summary>
        public const UInt32 HtCapTxBfExplUncompFmFeedMask = 0x00006000;
        /// <summary>
        /// This field straddles bit 16: bit 15 comes from the lower half of the word and bit 16
        /// from the upper half. A truncated 16-bit read would therefore give half the field. For
        /// example, v = 0x00018000 gives 3.
        /// </summary>
        public const UInt32 HtCapTxBfExplCompFmFeedMask = 0x00018000;
        /// <summary>
        /// For example, a value of 0x00040000 gives Minimal Grouping (0x00040000 &amp; 0x00060000)
        /// &gt;&gt; 17 = 2.
        /// </summary>
        public const UInt32 HtCapTxBfMinGroupMask = 0x00060000;
        /// <summary>
        /// For example, v = 0x00180000 gives CSI Number of Beamformer Antennas Supported 3, and v =
        /// 0x00080000 gives 1.
        /// </summary>
        public const UInt32 HtCapTxBfCsiNumBfAntMask = 0x00180000;
        /// <summary>
        /// For example, v = 0x00400000 gives Noncompressed Steering Number of Beamformer Antennas
        /// Supported (0x00400000 &amp; 0x00600000) &gt;&gt; 21 = 2.
        /// </summary>
        public const UInt32 HtCapTxBfUncompSmBfAntMask = 0x00600000;
        /// <summary>
        /// For example, v = 0x01800000 gives Compressed Steering Number of Beamformer Antennas
        /// Supported 3, with all lower fields 0.
        /// </summary>
        public const UInt32 HtCapTxBfCompSmBfAntMask = 0x01800000;
        /// <summary>
        /// For example, v = 0x02000000 gives CSI Max Number of Rows Beamformer Supported
        /// (0x02000000 &amp; 0x06000000) &gt;&gt; 25 = 1.
        /// </summary>
        public const UInt32 HtCapTxBfCsiMaxRowsBfMask = 0x06000000;
        /// <summary>
        /// For example, v = 0x08000000 gives Channel Estimation Capability 1, and v = 0x18000000
        /// gives 3.
        /// </summary>
        public const UInt32 HtCapTxBfChanEstMask = 0x18000000;
        /// <summary>
        /// The top three bits are reserved, so the 20 masks in this group cover all 32 bits exactly
        /// once.
        /// </summary>
        public const UInt32 HtCapTxBfReservedMask = 0xE0000000;
        public const string HtCapTxBfCapDesc = "Implicit Transmit Beamforming Receiving Capable";
        public const string HtCapTxBfRxSscDesc = "Receive Staggered Sounding Capable";
        public const string HtCapTxBfTxSscDesc = "Transmit Staggered Sounding Capable";
        public const string HtCapTxBfRxNdpDesc = "Receive NDP Capable";
        public const string HtCapTxBfTxNdpDesc = "Transmit NDP Capable";
        public const string HtCapTxBfImplTxBfDesc = "Implicit Transmit Beamforming Capable";
        public const string HtCapTxBfCalibDesc = "Calibration";
        public const string HtCapTxBfExplCsiDesc = "Explicit CSI Transmit Beamforming Capable";
        public const string HtCapTxBfExplUncompFmDesc = "Explicit Noncompressed Steering Capable";
        public const string HtCapTxBfExplCompFmDesc = "Explicit Compressed Steering Capable";
        public const string HtCapTxBfExplBfCsiDesc = "Explicit Transmit Beamforming CSI Feedback";
        public const string HtCapTxBfExplUncompFmFeedDesc = "Explicit Noncompressed Beamforming Feedback Capable";
        public const string HtCapTxBfExplCompFmFeedDesc = "Explicit Compressed Beamforming Feedback Capable";
        public const string HtCapTxBfMinGroupDesc = "Minimal Grouping";
        public const string HtCapTxBfCsiNumBfAntDesc = "CSI Number of Beamformer Antennas Supported";
        public const string HtCapTxBfUncompSmBfAntDesc = "Noncompressed Steering Number of Beamformer Antennas Supported";
        public const string HtCapTxBfCompSmBfAntDesc = "Compressed Steering Number of Beamformer Antennas Supported";
        public const string HtCapTxBfCsiMaxRowsBfDesc = "CSI Max Number of Rows Beamformer Supported";
        public const string HtCapTxBfChanEstDesc = "Channel Estimation Capability";
        public const string HtCapTxBfReservedDesc = "Reserved";

        /* 9.4.2.56.3 Supported MCS Set subfield */
        public const UInt32 McsSetRxBitmask00To07Mask = 0x000000FF;
        /// <summary>
        /// The first four Rx bitmask masks each select one whole octet. Read with &gt;&gt; 0, 8, 16
        /// and 24, they split the 32-bit word into its four bytes in order. For example, 0x0000FF01
        /// gives bits 0-7 = 0x01 and bits 8-15 = 0xFF.
        /// </summary>
        public const UInt32 McsSetRxBitmask08To15Mask = 0x0000FF00;
        /// <summary>
        /// For example, v = 0x00120000 gives Rx MCS Bitmask Bits 16-23 = 0x12, with the other three
        /// octets 0.
        /// </summary>
        public const UInt32 McsSetRxBitmask16To23Mask = 0x00FF0000;
        /// <summary>
        /// This is the top octet, read with &gt;&gt; 24. The shift result always fits a byte, so
        /// 0xFF000000 gives 0xFF and not a sign-extended value, because the type is unsigned.
        /// </summary>
        public const UInt32 McsSetRxBitmask24To31Mask = 0xFF000000;
        /// <summary>
        /// From here, the masks restart at bit 0. They are applied to the following 32-bit word,
        /// whose bit 0 carries MCS bit 32. The same mask value therefore means a different MCS
        /// range depending on which word is read.
        /// </summary>
        public const UInt32 McsSetRxBitmask32Mask = 0x00000001;
        /// <summary>
        /// This covers MCS bits 33 to 38, which are word bits 1 to 6, read with &gt;&gt; 1.
        /// </summary>
        public const UInt32 McsSetRxBitmask33To38Mask = 0x0000007E;
        /// <summary>
        /// This mask covers bits 7 to 20, which is 14 bits, one for each MCS index from 39 to 52.
        /// It is read with &gt;&gt; 7, which gives 0 to 16383.
        /// </summary>
        public const UInt32 McsSetRxBitmask39To52Mask = 0x001FFF80;
        /// <summary>
        /// This mask covers bits 5 to 28, which is 24 bits, one for each MCS index from 53 to 76.
        /// It is read with &gt;&gt; 5.
        /// </summary>
        public const UInt32 McsSetRxBitmask53To76Mask = 0x1FFFFFE0;
        public const string McsSetRxBitmask00To07Desc = "Rx MCS Bitmask Bits 0-7";
        public const string McsSetRxBitmask08To15Desc = "Rx MCS Bitmask Bits 8-15";
        public const string McsSetRxBitmask16To23Desc = "Rx MCS Bitmask Bits 16-23";
        public const string McsSetRxBitmask24To31Desc = "Rx MCS Bitmask Bits 24-31";
        public const string McsSetRxBitmask32Desc = "Rx MCS Bitmask Bit 32";
        public const string McsSetRxBitmask33To38Desc = "Rx MCS Bitmask Bits 33-38";
        public const string McsSetRxBitmask39To52Desc = "Rx MCS Bitmask Bits 39-52";
        public const string McsSetRxBitmask53To76Desc = "Rx MCS Bitmask Bits 53-76";

        /* Supported MCS Set subfield (continued) */
        public const UInt16 McsSetHighestDataRateMask = 0x03FF;
        /// <summary>
        /// This mask restarts at bit 0 after the 10-bit rate mask 0x03FF. Under the class rule, the
        /// Tx flags therefore belong to a separate word from the rate. The rate alone gives 0 to
        /// 1023.
        /// </summary>
        public const UInt16 McsSetTxMcsSetDefinedMask = 0x0001;
        /// <summary>
        /// For example, a Tx word of 0x0003 gives Tx MCS Set Defined 1 and Tx Rx MCS Set Not Equal
        /// 1.
        /// </summary>
        public const UInt16 McsSetTxRxMcsSetNotEqualMask = 0x0002;
        /// <summary>
        /// This is two bits, read with &gt;&gt; 2, which gives 0 to 3.
        /// </summary>
        public const UInt16 McsSetMaxSpatialStreamsMask = 0x000C;
        /// <summary>
        /// This is bit 4, the highest Tx flag named here. For example, 0x001D gives defined 1,
        /// not-equal 0, spatial streams (0x0C) &gt;&gt; 2 = 3 and unequal modulation 1.
        /// </summary>
        public const UInt16 McsSetUnequalModulationMask = 0x0010;
        public const string McsSetHighestDataRateDesc = "Rx Highest Supported Data Rate";
        public const string McsSetTxMcsSetDefinedDesc = "Tx MCS Set Defined";
        public const string McsSetTxRxMcsSetNotEqualDesc = "Tx Rx MCS Set Not Equal";
        public const string McsSetMaxSpatialStreamsDesc = "Tx Maximum Number of Spatial Streams Supported";
        public const string McsSetUnequalModulationDesc = "Tx Unequal Modulation Supported";

        /* RSN Capabilities field */
        public const UInt16 RsnePreAuthMask = 0x0001;
        /// <summary>
        /// This is a reserved single bit between Preauthentication and the two replay counters. It
        /// still gets its own label, so every bit of the RSN word is shown.
        /// </summary>
        public const UInt16 RsneReservedB1Mask = 0x0002;
        /// <summary>
        /// The PTKSA counter is bits 2 and 3, read with &gt;&gt; 2. The GTKSA counter is bits 4 and
        /// 5, read with &gt;&gt; 4. Each gives 0 to 3.
        /// </summary>
        public const UInt16 RsnePtksaReplayCounterMask = 0x000C;
        public const UInt16 RsneGtksaReplayCounterMask = 0x0030;
        /// <summary>
        /// MFP Required is bit 6 and MFP Capable is bit 7. For example, v = 0x00C0 sets both, and v
        /// = 0x0080 sets only MFP Capable.
        /// </summary>
        public const UInt16 RsneMfprMask = 0x0040;
        public const UInt16 RsneMfpcMask = 0x0080;
        /// <summary>
        /// This mask and those after it lie in the second octet of the field. They work only once
        /// both octets are combined into one UInt16.
        /// </summary>
        public const UInt16 RsneJmrMask = 0x0100;
        public const UInt16 RsnePeerKeyMask = 0x0200;
        public const UInt16 RsneReservedB10Mask = 0x0400;
        public const UInt16 RsneReservedB11Mask = 0x0800;
        /// <summary>
        /// For example, v = 0x208C gives PTKSA Replay Counter 3, MFP Capable 1 and Extended Key ID
        /// 1, with every other RSN field 0.
        /// </summary>
        public const UInt16 RsneBipCompactEncapMask = 0x1000;
        public const UInt16 RsneExtKeyIdMask = 0x2000;
        public const UInt16 RsneOcvcMask = 0x4000;
        /// <summary>
        /// Four single reserved bits sit at positions 1, 10, 11 and 15. With them, the 14 RSN
        /// capability masks cover all 16 bits exactly once.
        /// </summary>
        public const UInt16 RsneReservedB15Mask = 0x8000;
        public const string RsnePreAuthDesc = "Preauthentication";
        public const string RsneReservedB1Desc = "Reserved";
        public const string RsnePtksaReplayCounterDesc = "PTKSA Replay Counter";
        public const string RsneGtksaReplayCounterDesc = "GTKSA Replay Counter";
        public const string RsneMfprDesc = "MFP Required";
        public const string RsneMfpcDesc = "MFP Capable";
        public const string RsneJmrDesc = "Joint Multi-band RSNA";
        public const string RsnePeerKeyDesc = "PeerKey Enabled";
        public const string RsneReservedB10Desc = "Reserved";
        public const string RsneReservedB11Desc = "Reserved";
        public const string RsneBipCompactEncapDesc = "BIP Compact Encapsulation";
        public const string RsneExtKeyIdDesc = "Extended Key ID for Individually Addressed Frames";
        public const string RsneOcvcDesc = "OCVC";
        public const string RsneReservedB15Desc = "Reserved";

        /* Mobility Domain element */
        public const byte MdFtOverDsMask = 0x01;
        /// <summary>
        /// For example, 0x03 sets both Fast BSS Transition over DS and Resource Request Protocol
        /// Capability, and 0x03 &amp; 0xFC = 0 leaves the reserved part empty.
        /// </summary>
        public const byte MdResourceReqMask = 0x02;
        /// <summary>
        /// The reserved part is six bits, read with &gt;&gt; 2, which gives 0 to 63.
        /// </summary>
        public const byte MdReservedMask = 0xFC;
        public const string MdFtOverDsDesc = "Fast BSS Transition over DS";
        public const string MdResourceReqDesc = "Resource Request Protocol Capability";
        public const string MdReservedDesc = "Reserved";

        /* Table 9-129—Interpretation of Selected Antenna, Explicit CSI Feedback,Antenna Indices Feedback, and Rate Adaptation capability bits field */
        public const byte HtCapAselB0Mask = 0x01;
        /// <summary>
        /// The ASEL masks are eight single-bit flags that cover the octet once. Each is tested with
        /// (b &amp; mask) != 0, and more than one can be set.
        /// </summary>
        public const byte HtCapAselB1Mask = 0x02;
        public const byte HtCapAselB2Mask = 0x04;
        public const byte HtCapAselB3Mask = 0x08;
        public const byte HtCapAselB4Mask = 0x10;
        public const byte HtCapAselB5Mask = 0x20;
        public const byte HtCapAselB6Mask = 0x40;
        /// <summary>
        /// This is the top bit, labelled Reserved. For example, 0x7F sets all seven named ASEL
        /// flags and leaves this one clear.
        /// </summary>
        public const byte HtCapAselB7Mask = 0x80;
        public const string HtCapAselB0Desc = "Antenna Selection Capable";
        public const string HtCapAselB1Desc = "Explicit CSI Feedback Based Transmit ASEL Capable";
        public const string HtCapAselB2Desc = "Antenna Indices Feedback Based Transmit ASEL Capable";
        public const string HtCapAselB3Desc = "Explicit CSI Feedback Capable";
        public const string HtCapAselB4Desc = "Antenna Indices Feedback Capable";
        public const string HtCapAselB5Desc = "Receive ASEL Capable";
        public const string HtCapAselB6Desc = "Transmit Sounding PPDUs Capable";
        public const string HtCapAselB7Desc = "Reserved";

        /* 9.4.2.57 HT Operation element */
        public const byte HtOperSecondaryChannelOffsetMask = 0x03;
        /// <summary>
        /// Secondary Channel Offset is the low two bits and needs no shift, giving 0 to 3. For
        /// example, 0x07 gives offset 3 and STA Channel Width 1.
        /// </summary>
        public const byte HtOperChannelWidthMask = 0x04;
        public const byte HtOperRifsModeMask = 0x08;
        /// <summary>
        /// This is the upper nibble, read with &gt;&gt; 4, which gives 0 to 15. The four masks
        /// 0x03, 0x04, 0x08 and 0xF0 cover the first octet once.
        /// </summary>
        public const byte HtOperReservedB4B7Mask = 0xF0;
        public const string HtOperSecondaryChannelOffsetDesc = "Secondary Channel Offset";
        public const string HtOperChannelWidthDesc = "STA Channel Width";
        public const string HtOperRifsModeDesc = "RIFS Mode";
        public const string HtOperReservedB4B7Desc = "Reserved";

        /// <summary>
        /// These masks apply to a 16-bit slice that follows that first octet. Mask 0x0001 here is
        /// therefore not the same bit as mask 0x01 above.
        /// </summary>
        public const UInt16 HtOperOperatingModeMask = 0x0003;
        /// <summary>
        /// HT Protection is the low two bits of this slice and is read without a shift, giving 0 to
        /// 3. For example, v = 0x0006 gives HT Protection 2 and Nongreenfield HT STAs Present 1.
        /// </summary>
        public const UInt16 HtOperNonGreenfieldStaPresentMask = 0x0004;
        /// <summary>
        /// This is a single reserved bit at position 3 of the 16-bit slice, between the two
        /// presence flags.
        /// </summary>
        public const UInt16 HtOperReservedB11Mask = 0x0008;
        /// <summary>
        /// This is bit 4. For example, v = 0x0010 gives OBSS Non-HT STAs Present 1.
        /// </summary>
        public const UInt16 HtOperObssNonHtStasPresentMask = 0x0010;
        /// <summary>
        /// This segment is eight bits at positions 5 to 12, read as (v &amp; 0x1FE0) &gt;&gt; 5,
        /// which gives 0 to 255. For example, v = 0x0540 gives 42.
        /// </summary>
        public const UInt16 HtOperChannelCenterFreqSeg2Mask = 0x1FE0;
        /// <summary>
        /// This is the top three bits, read with &gt;&gt; 13. The six masks of this slice cover
        /// bits 0-1, 2, 3, 4, 5-12 and 13-15, which is all 16 bits once.
        /// </summary>
        public const UInt16 HtOperReservedB21B23Mask = 0xE000;
        public const string HtOperOperatingModeDesc = "HT Protection";
        public const string HtOperNonGreenfieldStaPresentDesc = "Nongreenfield HT STAs Present";
        public const string HtOperReservedB11Desc = "Reserved";
        public const string HtOperObssNonHtStasPresentDesc = "OBSS Non-HT STAs Present";
        public const string HtOperChannelCenterFreqSeg2Desc = "Channel Center Frequency Segment 2";
        public const string HtOperReservedB21B23Desc = "Reserved";
        /* HT Operation Information subfields (continued) */
        public const UInt16 HtOperReservedBits24to29Mask = 0x3F;
        /// <summary>
        /// The mask before this one is written 0x3F, but as a UInt16 it equals 0x003F, bits 0 to 5.
        /// Dual Beacon is the next bit, bit 6. For example, v = 0x0040 gives Dual Beacon 1 and
        /// reserved 0.
        /// </summary>
        public const UInt16 HtOperDualBeaconMask = 0x0040;
        /// <summary>
        /// Dual CTS Protection is bit 7. For example, v = 0x00C0 sets both Dual Beacon and Dual CTS
        /// Protection.
        /// </summary>
        public const UInt16 HtOperDualCtsProtectionMask = 0x0080;
        /// <summary>
        /// This is bit 8, which crosses into the second octet of the slice. It needs the combined
        /// 16-bit value, like every mask of 0x0100 or above.
        /// </summary>
        public const UInt16 HtOperSecondaryBeaconMask = 0x0100;
        public const UInt16 HtOperLSigTxOpProtectionMask = 0x0200;
        public const UInt16 HtOperPcoActiveMask = 0x0400;
        public const UInt16 HtOperPcoPhaseMask = 0x0800;
        public const UInt16 HtOperReservedBits33to39Mask = 0xFE00;
        public const string HtOperReservedBits24to29Desc = "Reserved";
        public const string HtOperDualBeaconDesc = "Dual Beacon";
        public const string HtOperDualCtsProtectionDesc = "Dual CTS Protection";
        public const string HtOperSecondaryBeaconDesc = "STBC Beacon";
        public const string HtOperReservedBits33to39Desc = "Reserved";

        /* 9.4.2.45 RM Enabled Capabilities element */
        public const byte RmEnabledCapB0Mask = 0x01;
        /// <summary>
        /// The RM capability octets each get their own byte group, restarting at 0x01. The number
        /// in each name equals 8 times the octet's position plus the bit position within it. For
        /// example, B13 is 0x20 in the second octet: 8 + 5 = 13.
        /// </summary>
        public const byte RmEnabledCapB1Mask = 0x02;
        public const byte RmEnabledCapB2Mask = 0x04;
        public const byte RmEnabledCapB3Mask = 0x08;
        public const byte RmEnabledCapB4Mask = 0x10;
        public const byte RmEnabledCapB5Mask = 0x20;
        public const byte RmEnabledCapB6Mask = 0x40;
        public const byte RmEnabledCapB7Mask = 0x80;
        public const string RmEnabledCapB0Desc = "Link Measurement";
        public const string RmEnabledCapB1Desc = "Neighbor Report";
        public const string RmEnabledCapB2Desc = "Parallel Measurements";
        public const string RmEnabledCapB3Desc = "Repeated Measurements";
        public const string RmEnabledCapB4Desc = "Beacon Passive Measurement";
        public const string RmEnabledCapB5Desc = "Beacon Active Measurement";
        public const string RmEnabledCapB6Desc = "Beacon Table Measurement";
        public const string RmEnabledCapB7Desc = "Beacon Measurement Reporting Conditions";

        /* 9.4.2.45 RM Enabled Capabilities element */
        public const byte RmEnabledCapB8Mask = 0x01;
        /// <summary>
        /// This group applies to the second octet, so 0x01 here is B8, not B0. For example, a
        /// second octet of 0x21 gives Frame Measurement 1 and LCI Azimuth 1.
        /// </summary>
        public const byte RmEnabledCapB9Mask = 0x02;
        public const byte RmEnabledCapB10Mask = 0x04;
        public const byte RmEnabledCapB11Mask = 0x08;
        public const byte RmEnabledCapB12Mask = 0x10;
        public const byte RmEnabledCapB13Mask = 0x20;
        public const byte RmEnabledCapB14Mask = 0x40;
        public const byte RmEnabledCapB15Mask = 0x80;
        public const string RmEnabledCapB8Desc = "Frame Measurement";
        public const string RmEnabledCapB9Desc = "Channel Load Measurement";
        public const string RmEnabledCapB10Desc = "Noise Histogram Measurement";
        public const string RmEnabledCapB11Desc = "Statistics Measurement";
        public const string RmEnabledCapB12Desc = "LCI Measurement";
        public const string RmEnabledCapB13Desc = "LCI Azimuth";
        public const string RmEnabledCapB14Desc = "Transmit Stream/Category Measurement";
        public const string RmEnabledCapB15Desc = "Triggered Transmit Stream/Category Measurement";

        /* 9.4.2.45 RM Enabled Capabilities element */
        public const byte RmEnabledCapB16Mask = 0x01;
        /// <summary>
        /// This group applies to the third octet. Its first two masks are single flags, and the
        /// upper six bits form two three-bit durations.
        /// </summary>
        public const byte RmEnabledCapB17Mask = 0x02;
        /// <summary>
        /// The operating channel duration is three bits, read with &gt;&gt; 2. The nonoperating
        /// channel duration is read with &gt;&gt; 5. Both give 0 to 7. For example, 0x64 gives 1
        /// and 3.
        /// </summary>
        public const byte RmEnabledCapB18To20Mask = 0x1C;
        public const byte RmEnabledCapB21To23Mask = 0xE0;
        public const string RmEnabledCapB16Desc = "AP Channel Report";
        public const string RmEnabledCapB17Desc = "RM MIB";
        public const string RmEnabledCapB18To20Desc = "Operating Channel Max Measurement Duration";
        public const string RmEnabledCapB21To23Desc = "Nonoperating Channel Max Measurement Duration";

        /* 9.4.2.45 RM Enabled Capabilities element */
        public const byte RmEnabledCapB24To26Mask = 0x07;
        /// <summary>
        /// Measurement Pilot is the low three bits and needs no shift, giving 0 to 7. For example,
        /// 0x0B gives Measurement Pilot 3 and Measurement Pilot Transmission Information 1.
        /// </summary>
        public const byte RmEnabledCapB27Mask = 0x08;
        public const byte RmEnabledCapB28Mask = 0x10;
        public const byte RmEnabledCapB29Mask = 0x20;
        public const byte RmEnabledCapB30Mask = 0x40;
        public const byte RmEnabledCapB31Mask = 0x80;
        public const string RmEnabledCapB24To26Desc = "Measurement Pilot";
        public const string RmEnabledCapB27Desc = "Measurement Pilot Transmission Information";
        public const string RmEnabledCapB28Desc = "Neighbor Report TSF Offset";
        public const string RmEnabledCapB29Desc = "RCPI Measurement";
        public const string RmEnabledCapB30Desc = "RSNI Measurement";
        public const string RmEnabledCapB31Desc = "BSS Average Access Delay";

        /* 9.4.2.45 RM Enabled Capabilities element */
        public const byte RmEnabledCapB32Mask = 0x01;
        /// <summary>
        /// This group applies to the fifth octet, with four single flags at bits 0 to 3 and a
        /// reserved upper nibble. For example, 0x0F sets every named flag here.
        /// </summary>
        public const byte RmEnabledCapB33Mask = 0x02;
        public const byte RmEnabledCapB34Mask = 0x04;
        public const byte RmEnabledCapB35Mask = 0x08;
        /// <summary>
        /// This is four bits, read with &gt;&gt; 4.
        /// </summary>
        public const byte RmEnabledCapB36To39Mask = 0xF0;
        public const string RmEnabledCapB32Desc = "BSS Available Admission Capacity";
        public const string RmEnabledCapB33Desc = "Antenna";
        public const string RmEnabledCapB34Desc = "FTM Range Report";
        public const string RmEnabledCapB35Desc = "Civic Location Measurement";
        public const string RmEnabledCapB36To39Desc = "Reserved";

        /* 9.4.1.4 Capability Information field */
        public const UInt16 CapabilityEssMask = 0x0001;
        /// <summary>
        /// The 16 Capability Information masks are all single bits and cover the word once. For
        /// example, v = 0x0431 gives ESS, Privacy, Short Preamble and Short Slot Time.
        /// </summary>
        public const UInt16 CapabilityIbssMask = 0x0002;
        public const UInt16 CapabilityReservedB2Mask = 0x0004;
        public const UInt16 CapabilityReservedB3Mask = 0x0008;
        /// <summary>
        /// This is bit 4. For example, v = 0x0010 shows Privacy 1 and every other capability 0.
        /// </summary>
        public const UInt16 CapabilityPrivacyMask = 0x0010;
        public const UInt16 CapabilityShortPreambleMask = 0x0020;
        public const UInt16 CapabilityCriticalUpdateFlagMask = 0x0040;
        public const UInt16 CapabilityBssidCriticalUpdateFlagMask = 0x0080;
        /// <summary>
        /// This flag and all later ones are at bit 8 or above, so they come from the second octet.
        /// They need the combined UInt16, not the first byte alone.
        /// </summary>
        public const UInt16 CapabilitySpectrumManagementMask = 0x0100;
        public const UInt16 CapabilityQosMask = 0x0200;
        public const UInt16 CapabilityShortSlotTimeMask = 0x0400;
        public const UInt16 CapabilityApsdMask = 0x0800;
        public const UInt16 CapabilityRadioMeasurementMask = 0x1000;
        public const UInt16 CapabilityEpdMask = 0x2000;
        /// <summary>
        /// Bits 14 and 15 each have their own Reserved mask and label.
        /// </summary>
        public const UInt16 CapabilityReservedB14Mask = 0x4000;
        public const UInt16 CapabilityReservedB15Mask = 0x8000;
        public const string CapabilityEssDesc = "ESS";
        public const string CapabilityIbssDesc = "IBSS";
        public const string CapabilityReservedB2Desc = "Reserved";
        public const string CapabilityReservedB3Desc = "Reserved";
        public const string CapabilityPrivacyDesc = "Privacy";
        public const string CapabilityShortPreambleDesc = "Short Preamble";
        public const string CapabilityCriticalUpdateFlagDesc = "Critical Update Flag";
        public const string CapabilityBssidCriticalUpdateFlagDesc = "Nontransmitted BSSIDs Critical Update Flag";
        public const string CapabilitySpectrumManagementDesc = "Spectrum Management";
        public const string CapabilityQosDesc = "QoS";
        public const string CapabilityShortSlotTimeDesc = "Short Slot Time";
        public const string CapabilityApsdDesc = "APSD";
        public const string CapabilityRadioMeasurementDesc = "Radio Measurement";
        public const string CapabilityEpdDesc = "EPD";
        public const string CapabilityReservedB14Desc = "Reserved";
        public const string CapabilityReservedB15Desc = "Reserved";

        /* 9.4.2.92 Interworking element */
        public const byte InterworkingAccessNetworkTypeMask = 0x0F;
        /// <summary>
        /// Access Network Type is the low nibble and needs no shift, giving 0 to 15. For example,
        /// 0x13 gives type 3 with Internet 1.
        /// </summary>
        public const byte InterworkingInternetMask = 0x10;
        public const byte InterworkingAsraMask = 0x20;
        public const byte InterworkingEsrMask = 0x40;
        /// <summary>
        /// This is the top bit. The five Interworking masks 0x0F, 0x10, 0x20, 0x40 and 0x80 cover
        /// the octet once.
        /// </summary>
        public const byte InterworkingUesaMask = 0x80;
        public const string InterworkingAccessNetworkTypeDesc = "Access Network Type";
        public const string InterworkingInternetDesc = "Internet";
        public const string InterworkingAsraDesc = "ASRA";
        public const string InterworkingEsrDesc = "ESR";
        public const string InterworkingUesaDesc = "UESA";

        /* 9.4.2.93 Advertisement Protocol element */
        public const byte AdvProtoQueryResponseLengthLimitMask = 0x7F;
        /// <summary>
        /// The length limit is the low seven bits and needs no shift, giving 0 to 127. For example,
        /// 0x85 gives limit 5 and the top-bit flag 1.
        /// </summary>
        public const byte AdvProtoPameBiMask = 0x80;
        public const string AdvProtoQueryResponseLengthLimitDesc = "Query Response Length Limit";
        public const string AdvProtoPameBiDesc = "Preassociation Message Exchange BSSID Independent";

        /* 9.4.1.74 Mesh Configuration element */
        public const byte MeshConfigMeshFormInfoMeshGateMask = 0x01;
        /// <summary>
        /// Number of Peerings is six bits, read with &gt;&gt; 1, which gives 0 to 63. For example,
        /// 0x0B gives Connected to Mesh Gate 1 and (0x0A) &gt;&gt; 1 = 5 peerings.
        /// </summary>
        public const byte MeshConfigMeshFormInfoPeeringsMask = 0x7E;
        /// <summary>
        /// This is the top bit. The three masks 0x01, 0x7E and 0x80 cover the formation octet once.
        /// </summary>
        public const byte MeshConfigMeshFormInfoConnectedToAsMask = 0x80;
        public const string MeshConfigMeshFormInfoMeshGateDesc = "Connected to Mesh Gate";
        public const string MeshConfigMeshFormInfoPeeringsDesc = "Number of Peerings";
        public const string MeshConfigMeshFormInfoConnectedToAsDesc = "Connected to AS";

        /* 9.4.1.74 Mesh Configuration element */
        public const byte MeshConfigMeshCapB0Mask = 0x01;
        /// <summary>
        /// The mesh capability masks are eight single-bit flags that cover their octet. For
        /// example, 0x09 gives Accepting Additional Mesh Peerings 1 and Forwarding 1.
        /// </summary>
        public const byte MeshConfigMeshCapB1Mask = 0x02;
        public const byte MeshConfigMeshCapB2Mask = 0x04;
        public const byte MeshConfigMeshCapB3Mask = 0x08;
        public const byte MeshConfigMeshCapB4Mask = 0x10;
        public const byte MeshConfigMeshCapB5Mask = 0x20;
        public const byte MeshConfigMeshCapB6Mask = 0x40;
        public const byte MeshConfigMeshCapB7Mask = 0x80;
        public const string MeshConfigMeshCapB0Desc = "Accepting Additional Mesh Peerings";
        public const string MeshConfigMeshCapB1Desc = "MCCA Supported";
        public const string MeshConfigMeshCapB2Desc = "MCCA Enabled";
        public const string MeshConfigMeshCapB3Desc = "Forwarding";
        public const string MeshConfigMeshCapB4Desc = "MBCA Enabled";
        public const string MeshConfigMeshCapB5Desc = "TBTT Adjusting";
        public const string MeshConfigMeshCapB6Desc = "Mesh Power Save Level";
        public const string MeshConfigMeshCapB7Desc = "Reserved";

        /* 9.4.2.100 Beacon Timing element */
        public const byte BeaconTimingMoreMask = 0x01;
        /// <summary>
        /// The element number is three bits, read with &gt;&gt; 1, which gives 0 to 7. For example,
        /// 0x35 gives More 1, element (0x04) &gt;&gt; 1 = 2 and status 3.
        /// </summary>
        public const byte BeaconTimingElementNumMask = 0x0E;
        /// <summary>
        /// The status number is the upper nibble, read with &gt;&gt; 4, which gives 0 to 15. The
        /// three Beacon Timing masks cover the octet once.
        /// </summary>
        public const byte BeaconTimingStatusNumMask = 0xF0;
        public const string BeaconTimingMoreDesc = "More Beacon Timing Elements";
        public const string BeaconTimingElementNumDesc = "Beacon Timing Element Number";
        public const string BeaconTimingStatusNumDesc = "Status Number";

        /* Figure 9-619—Extended Capabilities field format (Bits 0 to 39) */
        public const byte ExtCapB0Mask = 0x01;
        /// <summary>
        /// The Extended Capabilities octets each have a byte group restarting at 0x01. Each group
        /// is applied to its own octet, and the bit number in a name equals 8 times the octet's
        /// position plus the bit position.
        /// </summary>
        public const byte ExtCapB1Mask = 0x02;
        public const byte ExtCapB2Mask = 0x04;
        public const byte ExtCapB3Mask = 0x08;
        public const byte ExtCapB4Mask = 0x10;
        public const byte ExtCapB5Mask = 0x20;
        public const byte ExtCapB6Mask = 0x40;
        public const byte ExtCapB7Mask = 0x80;
        public const string ExtCapB0Desc = "20/40 BSS Coexistence Management Support";
        public const string ExtCapB1Desc = "GLK";
        public const string ExtCapB2Desc = "Extended Channel Switching";
        public const string ExtCapB3Desc = "GLK-GCR";
        public const string ExtCapB4Desc = "Reserved";
        public const string ExtCapB5Desc = "Reserved";
        public const string ExtCapB6Desc = "Reserved";
        public const string ExtCapB7Desc = "Event";

        /* Figure 9-619—Extended Capabilities field format (Bits 8 to 39) */
        public const byte ExtCapB8Mask = 0x01;
        /// <summary>
        /// This group applies to the second octet. For example, 0x10 there is B12, Proxy ARP
        /// Service: 8 + 4 = 12.
        /// </summary>
        public const byte ExtCapB9Mask = 0x02;
        public const byte ExtCapB10Mask = 0x04;
        public const byte ExtCapB11Mask = 0x08;
        public const byte ExtCapB12Mask = 0x10;
        public const byte ExtCapB13Mask = 0x20;
        public const byte ExtCapB14Mask = 0x40;
        public const byte ExtCapB15Mask = 0x80;
        public const string ExtCapB8Desc = "Diagnostics";
        public const string ExtCapB9Desc = "Multicast Diagnostics";
        public const string ExtCapB10Desc = "Location Tracking";
        public const string ExtCapB11Desc = "FMS";
        public const string ExtCapB12Desc = "Proxy ARP Service";
        public const string ExtCapB13Desc = "Collocated Interference Reporting";
        public const string ExtCapB14Desc = "Civic Location";
        public const string ExtCapB15Desc = "Geospatial Location";

        /* Figure 9-619—Extended Capabilities field format (Bits 16 to 39) */
        public const byte ExtCapB16Mask = 0x01;
        /// <summary>
        /// This group applies to the third octet. For example, 0x08 there is B19, BSS Transition:
        /// 16 + 3 = 19.
        /// </summary>
        public const byte ExtCapB17Mask = 0x02;
        public const byte ExtCapB18Mask = 0x04;
        public const byte ExtCapB19Mask = 0x08;
        public const byte ExtCapB20Mask = 0x10;
        public const byte ExtCapB21Mask = 0x20;
        public const byte ExtCapB22Mask = 0x40;
        public const byte ExtCapB23Mask = 0x80;
        public const string ExtCapB16Desc = "TFS";
        public const string ExtCapB17Desc = "WNM Sleep Mode";
        public const string ExtCapB18Desc = "TIM Broadcast";
        public const string ExtCapB19Desc = "BSS Transition";
        public const string ExtCapB20Desc = "QoS Traffic Capability";
        public const string ExtCapB21Desc = "AC Station Count";
        public const string ExtCapB22Desc = "Multiple BSSID";
        public const string ExtCapB23Desc = "Timing Measurement";

        /* Figure 9-619—Extended Capabilities field format (Bits 24 to 39) */
        public const byte ExtCapB24Mask = 0x01;
        /// <summary>
        /// This group applies to the fourth octet. For example, 0x80 there is B31, Interworking: 24
        /// + 7 = 31.
        /// </summary>
        public const byte ExtCapB25Mask = 0x02;
        public const byte ExtCapB26Mask = 0x04;
        public const byte ExtCapB27Mask = 0x08;
        public const byte ExtCapB28Mask = 0x10;
        public const byte ExtCapB29Mask = 0x20;
        public const byte ExtCapB30Mask = 0x40;
        public const byte ExtCapB31Mask = 0x80;
        public const string ExtCapB24Desc = "Channel Usage";
        public const string ExtCapB25Desc = "SSID List";
        public const string ExtCapB26Desc = "DMS";
        public const string ExtCapB27Desc = "UTC TSF Offset";
        public const string ExtCapB28Desc = "TPU Buffer STA Support";
        public const string ExtCapB29Desc = "TDLS Peer PSM Support";
        public const string ExtCapB30Desc = "TDLS Channel Switching";
        public const string ExtCapB31Desc = "Interworking";

        /* Figure 9-619—Extended Capabilities field format (Bits 32 to 39) */
        public const byte ExtCapB32Mask = 0x01;
        /// <summary>
        /// This group applies to the fifth octet. For example, 0x20 there is B37, TDLS Support: 32
        /// + 5 = 37.
        /// </summary>
        public const byte ExtCapB33Mask = 0x02;
        public const byte ExtCapB34Mask = 0x04;
        public const byte ExtCapB35Mask = 0x08;
        public const byte ExtCapB36Mask = 0x10;
        public const byte ExtCapB37Mask = 0x20;
        public const byte ExtCapB38Mask = 0x40;
        public const byte ExtCapB39Mask = 0x80;
        public const string ExtCapB32Desc = "QoS Map";
        public const string ExtCapB33Desc = "EBR";
        public const string ExtCapB34Desc = "SSPN Interface";
        public const string ExtCapB35Desc = "Reserved";
        public const string ExtCapB36Desc = "MSGCF Capability";
        public const string ExtCapB37Desc = "TDLS Support";
        public const string ExtCapB38Desc = "TDLS Prohibited";
        public const string ExtCapB39Desc = "TDLS Channel Switching Prohibited";

        /* Figure 9-619—Extended Capabilities field format (Bits 40 to 47) */
        public const byte ExtCapB40Mask = 0x01;
        /// <summary>
        /// This three-bit reserved field is the only Extended Capabilities mask wider than one bit.
        /// It is read with &gt;&gt; 1, which gives 0 to 7.
        /// </summary>
        public const byte ExtCapB41_43Mask = 0x0E;
        public const byte ExtCapB44Mask = 0x10;
        public const byte ExtCapB45Mask = 0x20;
        public const byte ExtCapB46Mask = 0x40;
        public const byte ExtCapB47Mask = 0x80;
        public const string ExtCapB40Desc = "Rejected Unadmitted Frame";
        public const string ExtCapB41_43Desc = "Reserved";
        public const string ExtCapB44Desc = "Identifier Location";
        public const string ExtCapB45Desc = "U-APSD Coexistence";
        public const string ExtCapB46Desc = "WNM-Notification";
        public const string ExtCapB47Desc = "QAB Capability";

        /* Figure 9-619—Extended Capabilities field format (Bits 48 to 55) */
        public const byte ExtCapB48Mask = 0x01;
        /// <summary>
        /// This group applies to the seventh octet. For example, 0x01 there is B48, UTF-8 SSID.
        /// </summary>
        public const byte ExtCapB49Mask = 0x02;
        public const byte ExtCapB50Mask = 0x04;
        public const byte ExtCapB51Mask = 0x08;
        public const byte ExtCapB52Mask = 0x10;
        public const byte ExtCapB53Mask = 0x20;
        public const byte ExtCapB54Mask = 0x40;
        public const byte ExtCapB55Mask = 0x80;
        public const string ExtCapB48Desc = "UTF-8 SSID";
        public const string ExtCapB49Desc = "QMF Activated";
        public const string ExtCapB50Desc = "QMF Reconfiguration Activated";
        public const string ExtCapB51Desc = "Robust AV Streaming";
        public const string ExtCapB52Desc = "Advanced GCR";
        public const string ExtCapB53Desc = "Mesh GCR";
        public const string ExtCapB54Desc = "SCS";
        public const string ExtCapB55Desc = "QLoad Report";

        /* Figure 9-619—Extended Capabilities field format (Bits 56 to 63) */
        public const byte ExtCapB56Mask = 0x01;
        /// <summary>
        /// This group applies to the eighth octet. B63 at 0x80 pairs with B64 at 0x01 of the next
        /// octet. No single byte mask can read both, so each is labelled with its own bit number.
        /// </summary>
        public const byte ExtCapB57Mask = 0x02;
        public const byte ExtCapB58Mask = 0x04;
        public const byte ExtCapB59Mask = 0x08;
        public const byte ExtCapB60Mask = 0x10;
        public const byte ExtCapB61Mask = 0x20;
        public const byte ExtCapB62Mask = 0x40;
        public const byte ExtCapB63Mask = 0x80;
        public const string ExtCapB56Desc = "Alternate EDCA";
        public const string ExtCapB57Desc = "Unprotected TXOP Negotiation";
        public const string ExtCapB58Desc = "Protected TXOP Negotiation";
        public const string ExtCapB59Desc = "Reserved";
        public const string ExtCapB60Desc = "Protected QLoad Report";
        public const string ExtCapB61Desc = "TDLS Wider Bandwidth";
        public const string ExtCapB62Desc = "Operating Mode Notification";
        public const string ExtCapB63Desc = "Max Number of MSDUs in A-MSDU (bit 63)";

        /* Figure 9-619—Extended Capabilities field format (Bits 64 to 71) */
        public const byte ExtCapB64Mask = 0x01;
        /// <summary>
        /// This group applies to the ninth octet, where 0x01 is B64, the second bit of the pair
        /// that starts at B63.
        /// </summary>
        public const byte ExtCapB65Mask = 0x02;
        public const byte ExtCapB66Mask = 0x04;
        public const byte ExtCapB67Mask = 0x08;
        public const byte ExtCapB68Mask = 0x10;
        public const byte ExtCapB69Mask = 0x20;
        public const byte ExtCapB70Mask = 0x40;
        public const byte ExtCapB71Mask = 0x80;
        public const string ExtCapB64Desc = "Max Number of MSDUs in A-MSDU (bit 64)";
        public const string ExtCapB65Desc = "Channel Schedule Management";
        public const string ExtCapB66Desc = "Geodatabase Inband Enabling Signal";
        public const string ExtCapB67Desc = "Network Channel Control";
        public const string ExtCapB68Desc = "White Space Map";
        public const string ExtCapB69Desc = "Channel Availability Query";
        public const string ExtCapB70Desc = "Fine Timing Measurement Responder";
        public const string ExtCapB71Desc = "Fine Timing Measurement Initiator";

        /* Figure 9-619—Extended Capabilities field format (Bits 72 to 79) */
        public const byte ExtCapB72Mask = 0x01;
        /// <summary>
        /// This group applies to the tenth octet. For example, 0x60 there sets both TWT Requester
        /// Support and TWT Responder Support.
        /// </summary>
        public const byte ExtCapB73Mask = 0x02;
        public const byte ExtCapB74Mask = 0x04;
        public const byte ExtCapB75Mask = 0x08;
        public const byte ExtCapB76Mask = 0x10;
        public const byte ExtCapB77Mask = 0x20;
        public const byte ExtCapB78Mask = 0x40;
        public const byte ExtCapB79Mask = 0x80;
        public const string ExtCapB72Desc = "FILS Capability";
        public const string ExtCapB73Desc = "Extended Spectrum Management Capable";
        public const string ExtCapB74Desc = "Future Channel Capable";
        public const string ExtCapB75Desc = "PAD";
        public const string ExtCapB76Desc = "Reserved";
        public const string ExtCapB77Desc = "TWT Requester Support";
        public const string ExtCapB78Desc = "TWT Responder Support";
        public const string ExtCapB79Desc = "OBSS Narrow Bandwidth RU in UL OFDMA Tolerance Support";

        /* Figure 9-619—Extended Capabilities field format (Bits 80 to 87) */
        public const byte ExtCapB80Mask = 0x01;
        /// <summary>
        /// This group applies to the eleventh octet. For example, 0x10 there is B84, Beacon
        /// Protection Enabled: 80 + 4 = 84.
        /// </summary>
        public const byte ExtCapB81Mask = 0x02;
        public const byte ExtCapB82Mask = 0x04;
        public const byte ExtCapB83Mask = 0x08;
        public const byte ExtCapB84Mask = 0x10;
        public const byte ExtCapB85Mask = 0x20;
        public const byte ExtCapB86Mask = 0x40;
        public const byte ExtCapB87Mask = 0x80;
        public const string ExtCapB80Desc = "Complete List of NonTxBSSID Profiles";
        public const string ExtCapB81Desc = "SAE Password Identifiers in Use";
        public const string ExtCapB82Desc = "SAE Password Identifiers Used Exclusively";
        public const string ExtCapB83Desc = "Enhanced Multi-BSSID Advertisement Support";
        public const string ExtCapB84Desc = "Beacon Protection Enabled";
        public const string ExtCapB85Desc = "Mirrored SCS";
        public const string ExtCapB86Desc = "Reserved";
        public const string ExtCapB87Desc = "Local MAC Address Policy";

        /* Figure 9-619—Extended Capabilities field format (Bits 88 to 95) */
        public const byte ExtCapB88Mask = 0x01;
        /// <summary>
        /// This group applies to the twelfth octet. For example, 0x08 there is B91: 88 + 3 = 91.
        /// </summary>
        public const byte ExtCapB89Mask = 0x02;
        public const byte ExtCapB90Mask = 0x04;
        public const byte ExtCapB91Mask = 0x08;
        public const byte ExtCapB92Mask = 0x10;
        public const byte ExtCapB93Mask = 0x20;
        public const byte ExtCapB94Mask = 0x40;
        public const byte ExtCapB95Mask = 0x80;
        public const string ExtCapB88Desc = "SAE-PK Passwords Used Exclusively";
        public const string ExtCapB89Desc = "TWT Parameters Range Support";
        public const string ExtCapB90Desc = "Non-TB Ranging Responder";
        public const string ExtCapB91Desc = "TB Ranging Responder";
        public const string ExtCapB92Desc = "Passive TB Ranging Responder Measurement Support";
        public const string ExtCapB93Desc = "Passive TB Ranging Initiator Measurement Support";
        public const string ExtCapB94Desc = "AOA Measurement Available";
        public const string ExtCapB95Desc = "Phase Shift Feedback Support";

        /* Figure 9-619—Extended Capabilities field format (Bits 96 to 103) */
        public const byte ExtCapB96Mask = 0x01;
        /// <summary>
        /// This group applies to the thirteenth octet. For example, 0x10 there is B100: 96 + 4 =
        /// 100.
        /// </summary>
        public const byte ExtCapB97Mask = 0x02;
        public const byte ExtCapB98Mask = 0x04;
        public const byte ExtCapB99Mask = 0x08;
        public const byte ExtCapB100Mask = 0x10;
        public const byte ExtCapB101Mask = 0x20;
        public const byte ExtCapB102Mask = 0x40;
        public const byte ExtCapB103Mask = 0x80;
        public const string ExtCapB96Desc = "DMG/Location Supporting APs in the Area";
        public const string ExtCapB97Desc = "I2R LMR Feedback Policy";
        public const string ExtCapB98Desc = "EBCS Support";
        public const string ExtCapB99Desc = "EBCS Relaying Supported";
        public const string ExtCapB100Desc = "Peer-to-Peer TWT Support";
        public const string ExtCapB101Desc = "Multiple BSSID Role Switch Support";
        public const string ExtCapB102Desc = "Known STA Identification Enabled";
        public const string ExtCapB103Desc = "Local MAC Address Policy";

        /* Figure 9-619—Extended Capabilities field format (Bits 104 to 111) */
        public const byte ExtCapB104Mask = 0x01;
        /// <summary>
        /// This group applies to the fourteenth octet, the highest one these constants describe.
        /// Its bits 104 to 111 include four Reserved labels.
        /// </summary>
        public const byte ExtCapB105Mask = 0x02;
        public const byte ExtCapB106Mask = 0x04;
        public const byte ExtCapB107Mask = 0x08;
        public const byte ExtCapB108Mask = 0x10;
        public const byte ExtCapB109Mask = 0x20;
        public const byte ExtCapB110Mask = 0x40;
        public const byte ExtCapB111Mask = 0x80;
        public const string ExtCapB104Desc = "Capability Notification Support";
        public const string ExtCapB105Desc = "GAS Query Request Fragmentation";
        public const string ExtCapB106Desc = "Reserved";
        public const string ExtCapB107Desc = "Reserved";
        public const string ExtCapB108Desc = "Reserved";
        public const string ExtCapB109Desc = "TDLS Broadcast TWT Support";
        public const string ExtCapB110Desc = "Tunneled PASN Support";
        public const string ExtCapB111Desc = "Reserved";

        /* 9.4.2.158.2 VHT Capabilities Info field */
        public const UInt32 VhtCapMaxMpduLengthMask = 0x00000003;
        /// <summary>
        /// Maximum MPDU Length is the low two bits and needs no shift, giving 0 to 3. Supported
        /// Channel Width Set is read with &gt;&gt; 2. For example, v = 0x00000006 gives length 2
        /// and width set 1.
        /// </summary>
        public const UInt32 VhtCapSuppChannelWidthSetMask = 0x0000000C;
        /// <summary>
        /// Bits 4 to 7 are single flags. For example, v = 0x00000030 gives Rx LDPC 1 and Short GI
        /// for 80 MHz 1.
        /// </summary>
        public const UInt32 VhtCapRxLdpcMask = 0x00000010;
        public const UInt32 VhtCapShortGiFor80Mask = 0x00000020;
        public const UInt32 VhtCapShortGiFor160Mask = 0x00000040;
        public const UInt32 VhtCapTxStbcMask = 0x00000080;
        /// <summary>
        /// Rx STBC is three bits, read with &gt;&gt; 8, which gives 0 to 7.
        /// </summary>
        public const UInt32 VhtCapRxStbcMask = 0x00000700;
        /// <summary>
        /// SU Beamformer is bit 11 and SU Beamformee is bit 12. For example, v = 0x00001800 sets
        /// both.
        /// </summary>
        public const UInt32 VhtCapSuBeamformerCapMask = 0x00000800;
        public const UInt32 VhtCapSuBeamformeeCapMask = 0x00001000;
        /// <summary>
        /// Beamformee STS is read with &gt;&gt; 13. Sounding dimensions on the next line are read
        /// with &gt;&gt; 16. Both give 0 to 7.
        /// </summary>
        public const UInt32 VhtCapBeamformeeStsCapMask = 0x0000E000;
        public const UInt32 VhtCapSoundingDimensionsMask = 0x00070000;
        /// <summary>
        /// Bits 19 to 22 are single flags. For example, v = 0x00180000 gives MU Beamformer Capable
        /// 1 and MU Beamformee Capable 1.
        /// </summary>
        public const UInt32 VhtCapMuBeamformerCapMask = 0x00080000;
        public const UInt32 VhtCapMuBeamformeeCapMask = 0x00100000;
        public const UInt32 VhtCapTxOpPsMask = 0x00200000;
        public const UInt32 VhtCapVarHtcFieldMask = 0x00400000;
        /// <summary>
        /// The exponent is three bits at positions 23 to 25, read with &gt;&gt; 23.
        /// </summary>
        public const UInt32 VhtCapMaxAmpduMask = 0x03800000;
        /// <summary>
        /// Link adaptation is two bits, read with &gt;&gt; 26, which gives 0 to 3. For example, v =
        /// 0x0C000000 gives 3.
        /// </summary>
        public const UInt32 VhtCapLinkAdaptationMask = 0x0C000000;
        /// <summary>
        /// Bits 28 and 29 are single flags for Rx and Tx antenna pattern consistency. For example,
        /// v = 0x30000000 sets both.
        /// </summary>
        public const UInt32 VhtCapRxPatternMask = 0x10000000;
        public const UInt32 VhtCapTxPatternMask = 0x20000000;
        /// <summary>
        /// This is the top two bits, read with &gt;&gt; 30, which gives 0 to 3.
        /// </summary>
        public const UInt32 VhtCapExtendedNssBwSupportMask = 0xC0000000;
        public const string VhtCapMaxMpduLengthDesc = "Maximum MPDU Length";
        public const string VhtCapSuppChannelWidthSetDesc = "Supported Channel Width Set";
        public const string VhtCapRxLdpcDesc = "Rx LDPC";
        public const string VhtCapShortGiFor80Desc = "Short GI for 80 MHz";
        public const string VhtCapShortGiFor160Desc = "Short GI for 160 MHz and 80+80 MHz";
        public const string VhtCapTxStbcDesc = "Tx STBC";
        public const string VhtCapRxStbcDesc = "Rx STBC";
        public const string VhtCapSuBeamformerCapDesc = "SU Beamformer Capable";
        public const string VhtCapSuBeamformeeCapDesc = "SU Beamformee Capable";
        public const string VhtCapBeamformeeStsCapDesc = "Beamformee STS Capability";
        public const string VhtCapSoundingDimensionsDesc = "Number of Sounding Dimensions";
        public const string VhtCapMuBeamformerCapDesc = "MU Beamformer Capable";
        public const string VhtCapMuBeamformeeCapDesc = "MU Beamformee Capable";
        public const string VhtCapTxOpPsDesc = "TXOP PS";
        public const string VhtCapVarHtcFieldDesc = "+HTC-VHT Capable";
        public const string VhtCapMaxAmpduDesc = "Max A-MPDU Length Exponent";
        public const string VhtCapLinkAdaptationDesc = "VHT Link Adaptation Capable";
        public const string VhtCapRxPatternDesc = "Rx Antenna Pattern Consistency";
        public const string VhtCapTxPatternDesc = "Tx Antenna Pattern Consistency";
        public const string VhtCapExtendedNssBwSupportDesc = "Extended NSS BW Support";

        /* 9.4.2.158.3 Supported VHT-MCS and NSS Set field */
        public const UInt16 VhtCapRxMcsSetMaxMcsFor1SSMask = 0x0003;
        /// <summary>
        /// Each of the eight two-bit stream fields has mask 0x3 &lt;&lt; 2(n-1) for n streams and
        /// is read with the same shift. For example, map 0xFFFA gives 1 SS = 2, 2 SS = 2 and 3
        /// through 8 SS = 3.
        /// </summary>
        public const UInt16 VhtCapRxMcsSetMaxMcsFor2SSMask = 0x000C;
        public const UInt16 VhtCapRxMcsSetMaxMcsFor3SSMask = 0x0030;
        public const UInt16 VhtCapRxMcsSetMaxMcsFor4SSMask = 0x00C0;
        public const UInt16 VhtCapRxMcsSetMaxMcsFor5SSMask = 0x0300;
        public const UInt16 VhtCapRxMcsSetMaxMcsFor6SSMask = 0x0C00;
        public const UInt16 VhtCapRxMcsSetMaxMcsFor7SSMask = 0x3000;
        /// <summary>
        /// The eight SS field is the top two bits, read with &gt;&gt; 14, which gives 0 to 3.
        /// </summary>
        public const UInt16 VhtCapRxMcsSetMaxMcsFor8SSMask = 0xC000;
        /// <summary>
        /// These two masks overlap the per-stream masks above. They apply to the next 16-bit word
        /// of the set. The rate is 13 bits, 0 to 8191. Max NSTS,total is (v &amp; 0xE000) &gt;&gt;
        /// 13.
        /// </summary>
        public const UInt16 VhtCapRxMcsSetHighestLongGiDataRateMask = 0x1FFF;
        public const UInt16 VhtCapRxMcsSetMaxNstsTotalMask = 0xE000;
        public const string VhtCapRxMcsSetMaxMcsFor1SSDesc = "Rx 1 SS";
        public const string VhtCapRxMcsSetMaxMcsFor2SSDesc = "Rx 2 SS";
        public const string VhtCapRxMcsSetMaxMcsFor3SSDesc = "Rx 3 SS";
        public const string VhtCapRxMcsSetMaxMcsFor4SSDesc = "Rx 4 SS";
        public const string VhtCapRxMcsSetMaxMcsFor5SSDesc = "Rx 5 SS";
        public const string VhtCapRxMcsSetMaxMcsFor6SSDesc = "Rx 6 SS";
        public const string VhtCapRxMcsSetMaxMcsFor7SSDesc = "Rx 7 SS";
        public const string VhtCapRxMcsSetMaxMcsFor8SSDesc = "Rx 8 SS";
        public const string VhtCapRxMcsSetHighestLongGiDataRateDesc = "Rx Highest Supported Long GI Data Rate";
        public const string VhtCapRxMcsSetMaxNstsTotalDesc = "Maximum NSTS,total";

        /* 9.4.2.158.3 Supported VHT-MCS and NSS Set field */
        public const UInt16 VhtCapTxMcsSetMaxMcsFor1SSMask = 0x0003;
        /// <summary>
        /// The Tx map has the same two-bit layout as the Rx map, with one field per stream count.
        /// </summary>
        public const UInt16 VhtCapTxMcsSetMaxMcsFor2SSMask = 0x000C;
        public const UInt16 VhtCapTxMcsSetMaxMcsFor3SSMask = 0x0030;
        public const UInt16 VhtCapTxMcsSetMaxMcsFor4SSMask = 0x00C0;
        public const UInt16 VhtCapTxMcsSetMaxMcsFor5SSMask = 0x0300;
        public const UInt16 VhtCapTxMcsSetMaxMcsFor6SSMask = 0x0C00;
        public const UInt16 VhtCapTxMcsSetMaxMcsFor7SSMask = 0x3000;
        public const UInt16 VhtCapTxMcsSetMaxMcsFor8SSMask = 0xC000;
        /// <summary>
        /// These apply to the Tx word that follows the Tx map. The reserved mask 0xC000 has the
        /// same value as the 8 SS mask, so it is valid only on that later word.
        /// </summary>
        public const UInt16 VhtCapTxMcsSetHighestLongGiDataRateMask = 0x1FFF;
        /// <summary>
        /// This is a single flag at bit 13, just above the 13-bit rate. For example, v = 0x2100
        /// gives rate 256 and VHT Extended NSS BW Capable 1.
        /// </summary>
        public const UInt16 VhtCapTxMcsSetVhtExtNssBwCapMask = 0x2000;
        public const UInt16 VhtCapTxMcsSetReservedMask = 0xC000;
        public const string VhtCapTxMcsSetMaxMcsFor1SSDesc = "Tx 1 SS";
        public const string VhtCapTxMcsSetMaxMcsFor2SSDesc = "Tx 2 SS";
        public const string VhtCapTxMcsSetMaxMcsFor3SSDesc = "Tx 3 SS";
        public const string VhtCapTxMcsSetMaxMcsFor4SSDesc = "Tx 4 SS";
        public const string VhtCapTxMcsSetMaxMcsFor5SSDesc = "Tx 5 SS";
        public const string VhtCapTxMcsSetMaxMcsFor6SSDesc = "Tx 6 SS";
        public const string VhtCapTxMcsSetMaxMcsFor7SSDesc = "Tx 7 SS";
        public const string VhtCapTxMcsSetMaxMcsFor8SSDesc = "Tx 8 SS";
        public const string VhtCapTxMcsSetHighestLongGiDataRateDesc = "Tx Highest Supported Long GI Data Rate";
        public const string VhtCapTxMcsSetVhtExtNssBwCapDesc = "VHT Extended NSS BW Capable";
        public const string VhtCapTxMcsSetReservedDesc = "Reserved";

        /* 9.4.2.159 VHT Operation element */
        public const UInt16 VhtOperBasicMcs1SSMask = 0x0003;
        /// <summary>
        /// The basic MCS map uses the same two-bit layout as the capability maps. For example,
        /// 0xFFFC gives MCS Support 1 SS = 0 and 2 through 8 SS = 3.
        /// </summary>
        public const UInt16 VhtOperBasicMcs2SSMask = 0x000C;
        public const UInt16 VhtOperBasicMcs3SSMask = 0x0030;
        public const UInt16 VhtOperBasicMcs4SSMask = 0x00C0;
        public const UInt16 VhtOperBasicMcs5SSMask = 0x0300;
        public const UInt16 VhtOperBasicMcs6SSMask = 0x0C00;
        public const UInt16 VhtOperBasicMcs7SSMask = 0x3000;
        public const UInt16 VhtOperBasicMcs8SSMask = 0xC000;
        public const string VhtOperBasicMcs1SSDesc = "MCS Support 1 SS";
        public const string VhtOperBasicMcs2SSDesc = "MCS Support 2 SS";
        public const string VhtOperBasicMcs3SSDesc = "MCS Support 3 SS";
        public const string VhtOperBasicMcs4SSDesc = "MCS Support 4 SS";
        public const string VhtOperBasicMcs5SSDesc = "MCS Support 5 SS";
        public const string VhtOperBasicMcs6SSDesc = "MCS Support 6 SS";
        public const string VhtOperBasicMcs7SSDesc = "MCS Support 7 SS";
        public const string VhtOperBasicMcs8SSDesc = "MCS Support 8 SS";

        /* 9.4.2.161 Transmit Power Envelope element */
        public const byte TxPowerEnvelopCountMask = 0x07;
        /// <summary>
        /// Count is the low three bits and needs no shift. The unit is read with &gt;&gt; 3 and the
        /// category with &gt;&gt; 6. For example, 0x4A gives count 2, unit 1 and category 1.
        /// </summary>
        public const byte TxPowerEnvelopUnitMask = 0x38;
        public const byte TxPowerEnvelopCategoryMask = 0xC0;
        public const string TxPowerEnvelopCountDesc = "Maximum Transmit Power Count";
        public const string TxPowerEnvelopUnitDesc = "Maximum Transmit Power Interpretation";
        public const string TxPowerEnvelopCategoryDesc = "Maximum Transmit Power Category";

        /* 9.4.2.168 Operating Mode Notification element */
        public const byte OperModeNotifChannelWidthMask = 0x03;
        /// <summary>
        /// Channel Width is the low two bits and needs no shift. For example, 0x12 gives width 2,
        /// 160/80+80 BW 0, No LDPC 0 and Rx NSS 1.
        /// </summary>
        public const byte OperModeNotif160And80Plus80BwMask = 0x04;
        public const byte OperModeNotifNoLdpcMask = 0x08;
        /// <summary>
        /// Rx NSS is three bits, read with &gt;&gt; 4, which gives 0 to 7.
        /// </summary>
        public const byte OperModeNotifRxNssMask = 0x70;
        /// <summary>
        /// This is the top bit. The five masks 0x03, 0x04, 0x08, 0x70 and 0x80 cover the octet
        /// once.
        /// </summary>
        public const byte OperModeNotifRxNssTypeMask = 0x80;
        public const string OperModeNotifChannelWidthDesc = "Channel Width";
        public const string OperModeNotif160And80Plus80BwDesc = "160/80+80 BW";
        public const string OperModeNotifNoLdpcDesc = "No LDPC";
        public const string OperModeNotifRxNssDesc = "Rx NSS";
        public const string OperModeNotifRxNssTypeDesc = "Rx NSS Type";

        /* 9.4.2.170 Reduced Neighbor Report element fields and subfields */
        public const UInt16 RnrTbttInfoFieldTypeMask = 0x0003;
        /// <summary>
        /// The field type is the low two bits and needs no shift, giving 0 to 3. For example, v =
        /// 0x0D10 gives type 0, count 1 and length 13.
        /// </summary>
        public const UInt16 RnrTbttInfoFilteredNeighborApMask = 0x0004;
        public const UInt16 RnrTbttInfoReservedMask = 0x0008;
        /// <summary>
        /// The count is four bits, read with &gt;&gt; 4, which gives 0 to 15.
        /// </summary>
        public const UInt16 RnrTbttInfoCountMask = 0x00F0;
        /// <summary>
        /// The length is the whole upper octet, read with &gt;&gt; 8, which gives 0 to 255. The
        /// five TBTT header masks cover all 16 bits once.
        /// </summary>
        public const UInt16 RnrTbttInfoLengthMask = 0xFF00;
        public const string RnrTbttInfoFieldTypeDesc = "TBTT Information Field Type";
        public const string RnrTbttInfoFilteredNeighborApDesc = "Filtered Neighbor AP";
        public const string RnrTbttInfoReservedDesc = "Reserved";
        public const string RnrTbttInfoCountDesc = "TBTT Information Count";
        public const string RnrTbttInfoLengthDesc = "TBTT Information Length";

        /* Figure 9-788e—BSS parameters field format */
        public const byte RnrTbttSetBssParamOctRecommendedMask = 0x01;
        /// <summary>
        /// The BSS parameter masks are eight single flags that cover the octet once, with bit 7
        /// reserved. For example, 0x06 gives Same SSID 1 and Multiple BSSID 1.
        /// </summary>
        public const byte RnrTbttSetBssParamSameSsidMask = 0x02;
        public const byte RnrTbttSetBssParamMultipleBssidMask = 0x04;
        public const byte RnrTbttSetBssParamTransmittedBssidMask = 0x08;
        public const byte RnrTbttSetBssParamMemberEssColocatedApMask = 0x10;
        public const byte RnrTbttSetBssParamUnsolicitedProbeResponsesActiveMask = 0x20;
        public const byte RnrTbttSetBssParamCoLocatedApMask = 0x40;
        public const byte RnrTbttSetBssParamReservedMask = 0x80;
        public const string RnrTbttSetBssParamOctRecommendedDesc = "OCT Recommended";
        public const string RnrTbttSetBssParamSameSsidDesc = "Same SSID";
        public const string RnrTbttSetBssParamMultipleBssidDesc = "Multiple BSSID";
        public const string RnrTbttSetBssParamTransmittedBssidDesc = "Transmitted BSSID";
        public const string RnrTbttSetBssParamMemberEssColocatedApDesc = "Member of ESS with 2.4/5 GHz Colocated AP";
        public const string RnrTbttSetBssParamUnsolicitedProbeResponsesActiveDesc = "Unsolicited Probe Responses Active";
        public const string RnrTbttSetBssParamCoLocatedApDesc = "Colocated AP";
        public const string RnrTbttSetBssParamReservedDesc = "Reserved";

        /* Figure 9-788f—MLD parameters field format */
        public const UInt32 RnrTbttMldParamApMldIdMask = 0x000000FF;
        /// <summary>
        /// AP MLD ID is the low octet, 0 to 255. For example, v = 0x00105300 gives ID 0, Link ID 3,
        /// change count 5 and All Updates Included 1.
        /// </summary>
        public const UInt32 RnrTbttMldParamLinkIdMask = 0x00000F00;
        /// <summary>
        /// The change count is eight bits at positions 12 to 19, read with &gt;&gt; 12, which gives
        /// 0 to 255.
        /// </summary>
        public const UInt32 RnrTbttMldParamBssParamChangeCountMask = 0x000FF000;
        /// <summary>
        /// The MLD masks stop at bit 23, so any bit from 24 up matches none of them. All Updates
        /// Included is bit 20 and Disabled Link Indication is bit 21.
        /// </summary>
        public const UInt32 RnrTbttMldParamAllUpdatesIncludedMask = 0x00100000;
        public const UInt32 RnrTbttMldParamDisabledLinkIndicationMask = 0x00200000;
        public const UInt32 RnrTbttMldParamReservedMask = 0x00C00000;
        public const string RnrTbttMldParamApMldIdDesc = "AP MLD ID";
        public const string RnrTbttMldParamLinkIdDesc = "Link ID";
        public const string RnrTbttMldParamBssParamChangeCountDesc = "BSS Parameters Change Count";
        public const string RnrTbttMldParamAllUpdatesIncludedDesc = "All Updates Included";
        public const string RnrTbttMldParamDisabledLinkIndicationDesc = "Disabled Link Indication";
        public const string RnrTbttMldParamReservedDesc = "Reserved";

        /* 9.4.2.98 QoS Capability element */
        public const byte WmmQosInfoApUApsdMask = 0x80;
        /// <summary>
        /// The parameter set count is the low nibble and needs no shift, giving 0 to 15. The U-APSD
        /// flag declared above it is the top bit. For example, 0x83 gives U-APSD 1 and count 3.
        /// </summary>
        public const byte WmmQosInfoApParameterSetCountMask = 0x0F;
        public const byte WmmQosInfoApReservedMask = 0x70;
        public const string WmmQosInfoApUApsdDesc = "U-APSD";
        public const string WmmQosInfoApParameterSetCountDesc = "Parameter Set Count";
        public const string WmmQosInfoApReservedDesc = "Reserved";

        /* 9.4.2.29 EDCA Parameter Set element */
        public const byte WmmAcpAciMask = 0x60;
        /// <summary>
        /// ACI is two bits, read with &gt;&gt; 5, which gives 0 to 3. For example, 0x43 gives ACI
        /// 2, Admission Control Mandatory 0 and AIFSN 3.
        /// </summary>
        public const byte WmmAcpAcmMask = 0x10;
        /// <summary>
        /// AIFSN is the low nibble and needs no shift, giving 0 to 15.
        /// </summary>
        public const byte WmmAcpAifsnMask = 0x0F;
        /// <summary>
        /// The top bit is reserved. The four masks 0x0F, 0x10, 0x60 and 0x80 cover the octet once.
        /// </summary>
        public const byte WmmAcpReservedMask = 0x80;
        public const string WmmAcpAciDesc = "ACI";
        public const string WmmAcpAcmDesc = "Admission Control Mandatory";
        public const string WmmAcpAifsnDesc = "AIFSN";
        public const string WmmAcpReservedDesc = "Reserved";

        /// <summary>
        /// Both are exponents in one octet. ECWmax is the high nibble, b &gt;&gt; 4, and ECWmin is
        /// the low nibble. For example, 0xA4 gives max 10 and min 4, so CW = 2^ECW - 1 gives 1023
        /// and 15.
        /// </summary>
        public const byte WmmEcwMaxMask = 0xF0;
        /// <summary>
        /// Each nibble holds 0 to 15, so 2^ECW - 1 is at most 2^15 - 1 = 32767. That always fits in
        /// a 16-bit signed value.
        /// </summary>
        public const byte WmmEcwMinMask = 0x0F;
        public const string WmmEcwMaxDesc = "ECW Max";
        public const string WmmEcwMinDesc = "ECW Min";

        /// <summary>
        /// These are attribute type identifiers compared for equality, not masks. The trailing
        /// numbers are the same values in decimal.
        /// </summary>
        public const UInt16 WpsTypeConfigMethods = 0x1008; //4104
        /// <summary>
        /// A type code matches only if the whole UInt16 is equal, so the two octets must be
        /// combined in the order these values assume. Swapping them turns 0x1008 into 0x0810, which
        /// matches no constant here.
        /// </summary>
        public const UInt16 WpsTypeDeviceName = 0x1011; //4113
        public const UInt16 WpsTypeManufacturer = 0x1021; //4129
        public const UInt16 WpsTypeModelName = 0x1023; //4131
        public const UInt16 WpsTypeModelNumber = 0x1024; //4132
        public const UInt16 WpsTypeSerialNumber = 0x1042; //4162
        public const UInt16 WpsTypeWiFiProtectedSetupState = 0x1044; //4164
        public const UInt16 WpsTypeUuidE = 0x1047; //4167
        public const UInt16 WpsTypeVersion = 0x104A; //4170
        public const UInt16 WpsTypeApSetupLocked = 0x1057; //4183
        /// <summary>
        /// The list is not in ascending order: 0x103B and 0x103C come after 0x1057. Code that
        /// searches these constants cannot assume they are sorted.
        /// </summary>
        public const UInt16 WpsTypeResponseType = 0x103B; //4155
        public const UInt16 WpsTypeRfBands = 0x103C; //4156
        /// <summary>
        /// This is an attribute type code like the others, not a mask. It is compared with ==
        /// against the full type value.
        /// </summary>
        public const UInt16 WpsTypeVendorExtension = 0x1049; //4169
        public const UInt16 WpsTypePrimaryDeviceType = 0x1054; //4180

        /// <summary>
        /// These are single-bit flags of the config methods value, so several can be set at once.
        /// Each is tested with (v &amp; flag) != 0.
        /// </summary>
        public const UInt16 EapWpsConfMethodUsbA = 0x0001;//Flash Drive
        /// <summary>
        /// For example, v = 0x0088 matches Display and PushButton, and v = 0x2008 matches both
        /// Display and VirtDisplay.
        /// </summary>
        public const UInt16 EapWpsConfMethodEthernet = 0x0002;
        public const UInt16 EapWpsConfMethodLabel = 0x0004;
        public const UInt16 EapWpsConfMethodDisplay = 0x0008;
        public const UInt16 EapWpsConfMethodNfcExt = 0x0010;
        public const UInt16 EapWpsConfMethodNfcInt = 0x0020;
        public const UInt16 EapWpsConfMethodNfcInf = 0x0040;
        public const UInt16 EapWpsConfMethodPushButton = 0x0080;
        public const UInt16 EapWpsConfMethodKeypad = 0x0100;
        public const UInt16 EapWpsConfMethodVirtPushButton = 0x0200;
        public const UInt16 EapWpsConfMethodPhyPushButton = 0x0400;
        /// <summary>
        /// The flags jump from 0x0400 to 0x2000, so a value of 0x0800 or 0x1000 tests false against
        /// every flag here.
        /// </summary>
        public const UInt16 EapWpsConfMethodVirtDisplay = 0x2000;
        public const UInt16 EapWpsConfMethodPhyDisplay = 0x4000;

        /* 4.2.38 Hotspot 2.0 Indication element */
        public const byte Hs20IndicationConfigDgafDisabledMask = 0x01;
        /// <summary>
        /// Bits 0 to 2 are single flags and bit 3 is reserved. For example, 0x12 gives PPS MO ID
        /// Present 1 and Version Number (0x10) &gt;&gt; 4 = 1.
        /// </summary>
        public const byte Hs20IndicationConfigPpsMoIdPresentMask = 0x02;
        public const byte Hs20IndicationConfigAnqpDomainIdPresentMask = 0x04;
        public const byte Hs20IndicationConfigReservedMask = 0x08;
        /// <summary>
        /// The version number is the upper nibble, read with &gt;&gt; 4, which gives 0 to 15. The
        /// five masks cover the octet once.
        /// </summary>
        public const byte Hs20IndicationConfigVersionNumberMask = 0xF0;
        public const string Hs20IndicationConfigDgafDisabledDesc = "DGAF Disabled";
        public const string Hs20IndicationConfigPpsMoIdPresentDesc = "PPS MO ID Present";
        public const string Hs20IndicationConfigAnqpDomainIdPresentDesc = "ANQP Domain ID Present";
        public const string Hs20IndicationConfigReservedDesc = "Reserved";
        public const string Hs20IndicationConfigVersionNumberDesc = "Version Number";

        /* Figure 9-301—RSNXE Capabilities field (B4 is 0) */
        public const byte RsnxeLengthMask = 0x0F;
        /// <summary>
        /// The field length is the low nibble and needs no shift, giving 0 to 15. For example, 0x21
        /// gives length 1 and SAE Hash-to-Element 1.
        /// </summary>
        public const byte RsnxeProtectedTwtOperationsSupportMask = 0x10;
        public const byte RsnxeSaeHashToElementMask = 0x20;
        public const byte RsnxeSaePkMask = 0x40;
        public const byte RsnxeProtectedWurFrameSupportMask = 0x80;
        public const string RsnxeLengthDesc = "Field Length";
        public const string RsnxeProtectedTwtOperationsSupportDesc = "Protected TWT Operations Support";
        public const string RsnxeSaeHashToElementDesc = "SAE Hash-to-Element";
        public const string RsnxeSaePkDesc = "SAE-PK";
        public const string RsnxeProtectedWurFrameSupportDesc = "Protected WUR Frame Support";

        /* Figure 9-301—RSNXE Capabilities field (B4 is 1) */
        public const byte RsnxeSecureHeLftSupportMask = 0x01;
        /// <summary>
        /// This group restarts at 0x01, so under the class rule it applies to the next octet. All
        /// eight masks are single flags that cover that octet once.
        /// </summary>
        public const byte RsnxeSecureRttSupportMask = 0x02;
        public const byte RsnxeUrnmMfprX20Mask = 0x04;
        public const byte RsnxeProtectedAnnounceSupportMask = 0x08;
        public const byte RsnxePbacMask = 0x10;
        public const byte RsnxeExtendedS1GActionProtectionMask = 0x20;
        public const byte RsnxeSppAmsduCapableMask = 0x40;
        /// <summary>
        /// This is the top bit of the second octet. For example, an octet of 0x81 gives Secure
        /// HE-LFT Support 1 and URNM-MFPR 1.
        /// </summary>
        public const byte RsnxeUrnmMfprMask = 0x80;
        public const string RsnxeSecureHeLftSupportDesc = "Secure HE-LFT Support";
        public const string RsnxeSecureRttSupportDesc = "Secure RTT Support";
        public const string RsnxeUrnmMfprX20Desc = "URNM-MFPR-X20";
        public const string RsnxeProtectedAnnounceSupportDesc = "Protected Announce Support";
        public const string RsnxePbacDesc = "PBAC";
        public const string RsnxeExtendedS1GActionProtectionDesc = "Extended S1G Action Protection";
        public const string RsnxeSppAmsduCapableDesc = "SPP A-MSDU Capable";
        public const string RsnxeUrnmMfprDesc = "URNM-MFPR";

        /* Figure 9-301—RSNXE Capabilities field (B4 is 2) */
        public const byte RsnxeReservedB16B19Mask = 0x0F;
        /// <summary>
        /// This is the third octet's group. Its low nibble is one four-bit reserved field, read
        /// without a shift, giving 0 to 15.
        /// </summary>
        public const byte RsnxeReservedB20Mask = 0x10;
        /// <summary>
        /// For example, a third octet of 0x60 gives SSID Protection 1 and QMF ACI Subfield Mask
        /// Support 1.
        /// </summary>
        public const byte RsnxeSsidProtectionMask = 0x20;
        public const byte RsnxeQmfAciUnmaskSupportMask = 0x40;
        public const byte RsnxeReservedB23Mask = 0x80;
        public const string RsnxeReservedB16B19Desc = "Reserved";
        public const string RsnxeReservedB20Desc = "Reserved";
        public const string RsnxeSsidProtectionDesc = "SSID Protection";
        public const string RsnxeQmfAciUnmaskSupportDesc = "QMF ACI Subfield Mask Support";
        public const string RsnxeReservedB23Desc = "Reserved";

        /* Figure 9-788l—High Efficiency (HE) MAC Capabilities Information field (Bits 0 - 23) */
        public const UInt64 HeCapMacHtcHeSupportMask = 0x00000000_00000001;
        /// <summary>
        /// The highest HE MAC mask is bit 47, so the field is expected in the low 48 bits of a
        /// UInt64. Bits 48 to 63 match no mask. For example, v = 0x06 sets both TWT flags.
        /// </summary>
        public const UInt64 HeCapMacTwtReqSupportMask = 0x00000000_00000002;
        public const UInt64 HeCapMacTwtRspSupportMask = 0x00000000_00000004;
        /// <summary>
        /// Dynamic fragmentation is (v &amp; 0x18) &gt;&gt; 3. The MSDU exponent on the next line
        /// is (v &amp; 0xE0) &gt;&gt; 5, which gives 0 to 7.
        /// </summary>
        public const UInt64 HeCapMacDynFragmentationSupportMask = 0x00000000_00000018;
        public const UInt64 HeCapMacMaxFragMsdusMask = 0x00000000_000000E0;
        /// <summary>
        /// The minimum fragment size is two bits, read with &gt;&gt; 8, which gives 0 to 3. For
        /// example, v = 0x0300 gives 3.
        /// </summary>
        public const UInt64 HeCapMacMinFragSizeMask = 0x00000000_00000300;
        /// <summary>
        /// The padding duration is two bits, read with &gt;&gt; 10, which gives 0 to 3. For
        /// example, v = 0x0800 gives 2.
        /// </summary>
        public const UInt64 HeCapMacTrigFrmMacPaddingDurMask = 0x00000000_00000C00;
        /// <summary>
        /// This is three bits, read with &gt;&gt; 12. Link adaptation on the next line is two bits,
        /// read with &gt;&gt; 15.
        /// </summary>
        public const UInt64 HeCapMacMultiTidAggRxSupportMask = 0x00000000_00007000;
        public const UInt64 HeCapMacHeLinkAdaptationSupportMask = 0x00000000_00018000;
        /// <summary>
        /// Bits 17 to 23 are single flags, each tested with (v &amp; mask) != 0. For example, v =
        /// 0x00060000 gives All Ack Support 1 and TRS Support 1.
        /// </summary>
        public const UInt64 HeCapMacAllAckSupportMask = 0x00000000_00020000;
        public const UInt64 HeCapMacTrsSupportMask = 0x00000000_00040000;
        public const UInt64 HeCapMacBsrSupportMask = 0x00000000_00080000;
        public const UInt64 HeCapMacBroadcastTwtSupportMask = 0x00000000_00100000;
        public const UInt64 HeCapMac32BitBaBitmapSupportMask = 0x00000000_00200000;
        public const UInt64 HeCapMacMuCascadingSupportMask = 0x00000000_00400000;
        public const UInt64 HeCapMacAckEnabledAggSupportMask = 0x00000000_00800000;
        /// <summary>
        /// Bit 24 is reserved between the aggregation flags and OM Control Support.
        /// </summary>
        public const UInt64 HeCapMacReservedBit24Mask = 0x00000000_01000000;
        public const UInt64 HeCapMacOmControlSupportMask = 0x00000000_02000000;
        public const UInt64 HeCapMacOfdmaRaSupportMask = 0x00000000_04000000;
        /// <summary>
        /// This is two bits, read with &gt;&gt; 27.
        /// </summary>
        public const UInt64 HeCapMacMaxAMpduLenExpMask = 0x00000000_18000000;
        public const UInt64 HeCapMacAMsduFragSupportMask = 0x00000000_20000000;
        public const UInt64 HeCapMacFlexibleTwtSchedSupportMask = 0x00000000_40000000;
        /// <summary>
        /// This is bit 31, the last HE MAC mask that fits in a uint. For example, v = 0x80000000
        /// gives Rx Control Frame to MultiBSS 1.
        /// </summary>
        public const UInt64 HeCapMacRxCtlFrmMultiBssMask = 0x00000000_80000000;
        /// <summary>
        /// This is bit 32, the first mask above 0xFFFFFFFF. For example, v = 0x00000001_00000000
        /// gives BSRP BQRP A-MPDU Aggregation 1.
        /// </summary>
        public const UInt64 HeCapMacBsrpBqrpAMpduAggMask = 0x00000001_00000000;
        public const UInt64 HeCapMacQtpSupportMask = 0x00000002_00000000;
        public const UInt64 HeCapMacBqrSupportMask = 0x00000004_00000000;
        public const UInt64 HeCapMacPsrResponderMask = 0x00000008_00000000;
        public const UInt64 HeCapMacNdpFeedbackReportSupportMask = 0x00000010_00000000;
        public const UInt64 HeCapMacOpsSupportMask = 0x00000020_00000000;
        public const UInt64 HeCapMacAMsduInAMpduSupportMask = 0x00000040_00000000;
        /// <summary>
        /// This is three bits, read with &gt;&gt; 39. The high half of the UInt64 starts at bit 32,
        /// so these masks need the full 64-bit value, not a truncated uint.
        /// </summary>
        public const UInt64 HeCapMacMultiTidAggTxSupportMask = 0x00000380_00000000;
        /// <summary>
        /// For example, v = 0x00000100_00000000 gives Multi-TID Aggregation Tx Support (v &amp;
        /// 0x380_00000000) &gt;&gt; 39 = 2.
        /// </summary>
        public const UInt64 HeCapMacHeSubchannelSelTxSupMask = 0x00000400_00000000;
        public const UInt64 HeCapMacUlToneRuSupportMask = 0x00000800_00000000;
        public const UInt64 HeCapMacOmControlDisableRxMask = 0x00001000_00000000;
        public const UInt64 HeCapMacDynamicSmPowerSaveMask = 0x00002000_00000000;
        public const UInt64 HeCapMacPuncturedSoundingSupportMask = 0x00004000_00000000;
        /// <summary>
        /// This is bit 47, the highest HE MAC mask. The 44 HE MAC masks cover bits 0 to 47 with no
        /// overlap.
        /// </summary>
        public const UInt64 HeCapMacHtAndVhtTriggerFrameRxSupportMask = 0x00008000_00000000;
        public const string HeCapMacHtcHeSupportDesc = "+HTC HE Support";
        public const string HeCapMacTwtReqSupportDesc = "TWT Requester Support";
        public const string HeCapMacTwtRspSupportDesc = "TWT Responder Support";
        public const string HeCapMacDynFragmentationSupportDesc = "Dynamic Fragmentation Support";
        public const string HeCapMacMaxFragMsdusDesc = "Maximum Number of Fragmented MSDUs/A-MSDUs Exponent";
        public const string HeCapMacMinFragSizeDesc = "Minimum Fragment Size";
        public const string HeCapMacTrigFrmMacPaddingDurDesc = "Trigger Frame MAC Padding Duration";
        public const string HeCapMacMultiTidAggRxSupportDesc = "Multi-TID Aggregation Rx Support";
        public const string HeCapMacHeLinkAdaptationSupportDesc = "HE Link Adaptation Support";
        public const string HeCapMacAllAckSupportDesc = "All Ack Support";
        public const string HeCapMacTrsSupportDesc = "TRS Support";
        public const string HeCapMacBsrSupportDesc = "BSR Support";
        public const string HeCapMacBroadcastTwtSupportDesc = "Broadcast TWT Support";
        public const string HeCapMac32BitBaBitmapSupportDesc = "32-bit BA Bitmap Support";
        public const string HeCapMacMuCascadingSupportDesc = "MU Cascading Support";
        public const string HeCapMacAckEnabledAggSupportDesc = "Ack-Enabled Aggregation Support";
        public const string HeCapMacReservedBit24Desc = "Reserved";
        public const string HeCapMacOmControlSupportDesc = "OM Control Support";
        public const string HeCapMacOfdmaRaSupportDesc = "OFDMA RA Support";
        public const string HeCapMacMaxAMpduLenExpDesc = "Maximum A-MPDU Length Exponent Extension";
        public const string HeCapMacAMsduFragSupportDesc = "A-MSDU Fragmentation Support";
        public const string HeCapMacFlexibleTwtSchedSupportDesc = "Flexible TWT Schedule Support";
        public const string HeCapMacRxCtlFrmMultiBssDesc = "Rx Control Frame to MultiBSS";
        public const string HeCapMacBsrpBqrpAMpduAggDesc = "BSRP BQRP A-MPDU Aggregation";
        public const string HeCapMacQtpSupportDesc = "QTP Support";
        public const string HeCapMacBqrSupportDesc = "BQR Support";
        public const string HeCapMacPsrResponderDesc = "PSR Responder";
        public const string HeCapMacNdpFeedbackReportSupportDesc = "NDP Feedback Report Support";
        public const string HeCapMacOpsSupportDesc = "OPS Support";
        public const string HeCapMacAMsduInAMpduSupportDesc = "A-MSDU Not Under BA in Ack-Enabled A-MPDU Support";
        public const string HeCapMacMultiTidAggTxSupportDesc = "Multi-TID Aggregation Tx Support";
        public const string HeCapMacHeSubchannelSelTxSupDesc = "HE Subchannel Selective Transmission Support";
        public const string HeCapMacUlToneRuSupportDesc = "UL 2x996-tone RU Support";
        public const string HeCapMacOmControlDisableRxDesc = "OM Control UL MU Data Disable Rx Support";
        public const string HeCapMacDynamicSmPowerSaveDesc = "HE Dynamic SM Power Save";
        public const string HeCapMacPuncturedSoundingSupportDesc = "Punctured Sounding Support";
        public const string HeCapMacHtAndVhtTriggerFrameRxSupportDesc = "HT and VHT Trigger Frame Rx Support";

        /* Figure 9-788m—Client Wide BW (CWS) field */
        public const byte HeCapPhyCws40In24GhzMask = 0x02;
        /// <summary>
        /// These masks start at 0x02, and bits 1 to 6 are single flags. For example, 0x06 gives 40
        /// MHz in 2.4 GHz 1 and 40 &amp; 80 MHz in 5 GHz 1.
        /// </summary>
        public const byte HeCapPhyCws40And80In5GhzMask = 0x04;
        public const byte HeCapPhyCws160In5GhzMask = 0x08;
        public const byte HeCapPhyCws160And80Plus80In5GhzMask = 0x10;
        public const byte HeCapPhyCws242ToneIn24GhzMask = 0x20;
        public const byte HeCapPhyCws242ToneIn5GhzMask = 0x40;
        public const byte HeCapPhyCwsReservedMask = 0x80;
        public const string HeCapPhyCws40In24GhzDesc = "40 MHz in the 2.4 GHz band";
        public const string HeCapPhyCws40And80In5GhzDesc = "40 & 80 MHz in the 5 GHz and 6 GHz bands";
        public const string HeCapPhyCws160In5GhzDesc = "160 MHz in the 5 GHz and 6 GHz bands";
        public const string HeCapPhyCws160And80Plus80In5GhzDesc = "160/80+80 MHz in the 5 GHz and 6 GHz bands";
        public const string HeCapPhyCws242ToneIn24GhzDesc = "242 tone RUs in the 2.4 GHz band";
        public const string HeCapPhyCws242ToneIn5GhzDesc = "242 tone RUs in the 5 GHz and 6 GHz bands";
        public const string HeCapPhyCwsReservedDesc = "Reserved";

        /* Figure 9-788n—HE PHY Capabilities Information field format (B8 to B23) */
        public const UInt16 HeCapPhyB8ToB23PuncPreambleRxMask = 0x000F;
        /// <summary>
        /// Bit 0 of this word is field bit 8. Punctured Preamble Rx is the low nibble and needs no
        /// shift. For example, v = 0x0183 gives punctured preamble 3 and midamble NSTS 3.
        /// </summary>
        public const UInt16 HeCapPhyB8ToB23DevicelClassMask = 0x0010;
        public const UInt16 HeCapPhyB8ToB23LdpcCodingInPayloadMask = 0x0020;
        public const UInt16 HeCapPhyB8ToB23HeSuPpdu1xHeLft8UsMask = 0x0040;
        /// <summary>
        /// This is two bits, read with &gt;&gt; 7, which gives 0 to 3.
        /// </summary>
        public const UInt16 HeCapPhyB8ToB23MidambleTxRxMaxNstsMask = 0x0180;
        /// <summary>
        /// Bits 9 to 15 are single flags. For example, v = 0x0C00 gives STBC Tx 1 and STBC Rx 1 at
        /// 80 MHz or less.
        /// </summary>
        public const UInt16 HeCapPhyB8ToB23Ndp4xHeLft4x32UsMask = 0x0200;
        public const UInt16 HeCapPhyB8ToB23StbcTxLt80MhzMask = 0x0400;
        public const UInt16 HeCapPhyB8ToB23StbcRxLt80MhzMask = 0x0800;
        public const UInt16 HeCapPhyB8ToB23DopplerTxMask = 0x1000;
        public const UInt16 HeCapPhyB8ToB23DopplerRxMask = 0x2000;
        public const UInt16 HeCapPhyB8ToB23FullBwUlMuMimoMask = 0x4000;
        public const UInt16 HeCapPhyB8ToB23PartialBwUlMuMimoMask = 0x8000;
        public const string HeCapPhyB8ToB23PuncPreambleRxDesc = "Punctured Preamble Rx";
        public const string HeCapPhyB8ToB23DevicelClassDesc = "Device Class";
        public const string HeCapPhyB8ToB23LdpcCodingInPayloadDesc = "LDPC Coding In Payload";
        public const string HeCapPhyB8ToB23HeSuPpdu1xHeLft8UsDesc = "HE SU PPDU With 1x HE-LFT And 0.8 μs GI";
        public const string HeCapPhyB8ToB23MidambleTxRxMaxNstsDesc = "Midamble Tx/Rx Max NSTS";
        public const string HeCapPhyB8ToB23Ndp4xHeLft4x32UsDesc = "NDP With 4x HE-LFT And 3.2 μs GI";
        public const string HeCapPhyB8ToB23StbcTxLt80MhzDesc = "STBC Tx <= 80 MHz";
        public const string HeCapPhyB8ToB23StbcRxLt80MhzDesc = "STBC Rx <= 80 MHz";
        public const string HeCapPhyB8ToB23DopplerTxDesc = "Doppler Tx";
        public const string HeCapPhyB8ToB23DopplerRxDesc = "Doppler Rx";
        public const string HeCapPhyB8ToB23FullBwUlMuMimoDesc = "Full Bandwidth UL MU-MIMO";
        public const string HeCapPhyB8ToB23PartialBwUlMuMimoDesc = "Partial Bandwidth UL MU-MIMO";

        /* Figure 9-788n—HE PHY Capabilities Information field format (B24 to B39) */
        public const UInt16 HeCapPhyB24ToB39DcmMaxConstTxMask = 0x0003;
        /// <summary>
        /// Tx constellation is the low two bits and needs no shift. Rx constellation is read with
        /// &gt;&gt; 3. For example, v = 0x0012 gives Tx 2 and (0x0010) &gt;&gt; 3 = 2 for Rx.
        /// </summary>
        public const UInt16 HeCapPhyB24ToB39DcmMaxNssTxMask = 0x0004;
        public const UInt16 HeCapPhyB24ToB39DcmMaxConstRxMask = 0x0018;
        public const UInt16 HeCapPhyB24ToB39DcmMaxNssRxMask = 0x0020;
        public const UInt16 HeCapPhyB24ToB39RxHeMuPpduMask = 0x0040;
        public const UInt16 HeCapPhyB24ToB39SuBeamformerMask = 0x0080;
        /// <summary>
        /// Bits 6 to 9 are single flags. For example, v = 0x0180 gives SU Beamformer 1 and SU
        /// Beamformee 1.
        /// </summary>
        public const UInt16 HeCapPhyB24ToB39SuBeamformeeMask = 0x0100;
        public const UInt16 HeCapPhyB24ToB39MuBeamformerMask = 0x0200;
        /// <summary>
        /// Both STS fields are three bits. The one for 80 MHz or less is read with &gt;&gt; 10, and
        /// the one above 80 MHz with &gt;&gt; 13.
        /// </summary>
        public const UInt16 HeCapPhyB24ToB39BeamformeeStsLte80MhzMask = 0x1C00;
        /// <summary>
        /// For example, v = 0x6C00 gives 3 for both STS fields: (0x0C00) &gt;&gt; 10 and (0x6000)
        /// &gt;&gt; 13.
        /// </summary>
        public const UInt16 HeCapPhyB24ToB39BeamformeeStsGt80MhzMask = 0xE000;
        public const string HeCapPhyB24ToB39DcmMaxConstTxDesc = "DCM Max Constellation Tx";
        public const string HeCapPhyB24ToB39DcmMaxNssTxDesc = "DCM Max NSS Tx";
        public const string HeCapPhyB24ToB39DcmMaxConstRxDesc = "DCM Max Constellation Rx";
        public const string HeCapPhyB24ToB39DcmMaxNssRxDesc = "DCM Max NSS Rx";
        public const string HeCapPhyB24ToB39RxHeMuPpduDesc = "Rx Partial BW SU in 20 MHz HE MU PPDU";
        public const string HeCapPhyB24ToB39SuBeamformerDesc = "SU Beamformer";
        public const string HeCapPhyB24ToB39SuBeamformeeDesc = "SU Beamformee";
        public const string HeCapPhyB24ToB39MuBeamformerDesc = "MU Beamformer";
        public const string HeCapPhyB24ToB39BeamformeeStsLte80MhzDesc = "Beamformee STS <= 80 MHz";
        public const string HeCapPhyB24ToB39BeamformeeStsGt80MhzDesc = "Beamformee STS > 80 MHz";

        /* Figure 9-788n—HE PHY Capabilities Information field format (B40 to B55) */
        public const UInt16 HeCapPhyB40ToB55NoSoundingDimsLte80MhzMask = 0x0007;
        /// <summary>
        /// The dimensions field above 80 MHz is three bits, read with &gt;&gt; 3. The one at 80 MHz
        /// or less needs no shift. For example, v = 0x0009 gives 1 and 1.
        /// </summary>
        public const UInt16 HeCapPhyB40ToB55NoSoundingDimsGt80MhzMask = 0x0038;
        /// <summary>
        /// Bits 6 to 15 of this word are single flags. For example, v = 0x8000 gives PPE Thresholds
        /// Present 1.
        /// </summary>
        public const UInt16 HeCapPhyB40ToB55NgEq16SuFbMask = 0x0040;
        public const UInt16 HeCapPhyB40ToB55NgEq16MuFbMask = 0x0080;
        public const UInt16 HeCapPhyB40ToB55CodebookSizeSuFbMask = 0x0100;
        public const UInt16 HeCapPhyB40ToB55CodebookSizeMuFbMask = 0x0200;
        public const UInt16 HeCapPhyB40ToB55TrigSuBfFbMask = 0x0400;
        public const UInt16 HeCapPhyB40ToB55TrigMuBfFbMask = 0x0800;
        public const UInt16 HeCapPhyB40ToB55TrigCqiFbMask = 0x1000;
        public const UInt16 HeCapPhyB40ToB55PartialBwErMask = 0x2000;
        public const UInt16 HeCapPhyB40ToB55PartialBwDlMuMimoMask = 0x4000;
        public const UInt16 HeCapPhyB40ToB55PpeThresholdsPresentMask = 0x8000;
        public const string HeCapPhyB40ToB55NoSoundingDimsLte80MhzDesc = "Number of Sounding Dimensions <= 80 MHz";
        public const string HeCapPhyB40ToB55NoSoundingDimsGt80MhzDesc = "Number of Sounding Dimensions > 80 MHz";
        public const string HeCapPhyB40ToB55NgEq16SuFbDesc = "Ng = 16 SU Feedback";
        public const string HeCapPhyB40ToB55NgEq16MuFbDesc = "Ng = 16 MU Feedback";
        public const string HeCapPhyB40ToB55CodebookSizeSuFbDesc = "Codebook Size SU Feedback";
        public const string HeCapPhyB40ToB55CodebookSizeMuFbDesc = "Codebook Size MU Feedback";
        public const string HeCapPhyB40ToB55TrigSuBfFbDesc = "Triggered SU Beamforming Feedback";
        public const string HeCapPhyB40ToB55TrigMuBfFbDesc = "Triggered MU Beamforming Partial BW Feedback";
        public const string HeCapPhyB40ToB55TrigCqiFbDesc = "Triggered CQI Feedback";
        public const string HeCapPhyB40ToB55PartialBwErDesc = "Partial Bandwidth Extended Range";
        public const string HeCapPhyB40ToB55PartialBwDlMuMimoDesc = "Partial Bandwidth DL MU-MIMO";
        public const string HeCapPhyB40ToB55PpeThresholdsPresentDesc = "PPE Thresholds Present";

        /* Figure 9-788n—HE PHY Capabilities Information field format (B56 to B71) */
        public const UInt16 HeCapPhyB56ToB71PsrBasedSrSupMask = 0x0001;
        public const UInt16 HeCapPhyB56ToB71PwrBstFactorArSupMask = 0x0002;
        public const UInt16 HeCapPhyB56ToB71HeSuPpduEtcGiMask = 0x0004;
        /// <summary>
        /// Max Nc is three bits, read with &gt;&gt; 3, which gives 0 to 7. For example, v = 0x0018
        /// gives 3.
        /// </summary>
        public const UInt16 HeCapPhyB56ToB71MaxNcMask = 0x0038;
        public const UInt16 HeCapPhyB56ToB71StbcTxGt80MhzMask = 0x0040;
        public const UInt16 HeCapPhyB56ToB71StbcRxGt80MhzMask = 0x0080;
        public const UInt16 HeCapPhyB56ToB71HeErSuPpdu4EtcGiMask = 0x0100;
        public const UInt16 HeCapPhyB56ToB7120In40In24GhzMask = 0x0200;
        public const UInt16 HeCapPhyB56ToB7120In160And80Plus80PpduMask = 0x0400;
        public const UInt16 HeCapPhyB56ToB7180In160And80Plus80PpduMask = 0x0800;
        public const UInt16 HeCapPhyB56ToB71HeERSuPpdu1EtcGiMask = 0x1000;
        public const UInt16 HeCapPhyB56ToB71MidambleTxRx2x1xHeLtfMask = 0x2000;
        /// <summary>
        /// DCM Max RU is the top two bits, read with &gt;&gt; 14, which gives 0 to 3. The 13 masks
        /// of this word cover all 16 bits once.
        /// </summary>
        public const UInt16 HeCapPhyB56ToB71DcmMaxRuMask = 0xC000;
        public const string HeCapPhyB56ToB71PsrBasedSrSupDesc = "PSR-based SR Support";
        public const string HeCapPhyB56ToB71PwrBstFactorArSupDesc = "Power Boost Factor Support";
        public const string HeCapPhyB56ToB71HeSuPpduEtcGiDesc = "HE SU PPDU And HE MU PPDU With 4x HE-LTF and 0.8 μs GI";
        public const string HeCapPhyB56ToB71MaxNcDesc = "Max Nc";
        public const string HeCapPhyB56ToB71StbcTxGt80MhzDesc = "STBC Tx > 80 MHz";
        public const string HeCapPhyB56ToB71StbcRxGt80MhzDesc = "STBC Rx > 80 MHz";
        public const string HeCapPhyB56ToB71HeErSuPpdu4EtcGiDesc = "HE ER SU PPDU With 4x HE-LFT And 0.8 μs GI";
        public const string HeCapPhyB56ToB7120In40In24GhzDesc = "20 MHz in 40 MHz HE PPDU In 2.4 GHz Band";
        public const string HeCapPhyB56ToB7120In160And80Plus80PpduDesc = "20 MHz in 160/80+80 MHz HE PPDU";
        public const string HeCapPhyB56ToB7180In160And80Plus80PpduDesc = "80 MHz in 160/80+80 MHz HE PPDU";
        public const string HeCapPhyB56ToB71HeERSuPpdu1EtcGiDesc = "HE ER SU PPDU With 1x HE-LTF And 0.8 μs GI";
        public const string HeCapPhyB56ToB71MidambleTxRx2x1xHeLtfDesc = "Midamble Tx/Rx 2x And 1x HE-LTF";
        public const string HeCapPhyB56ToB71DcmMaxRuDesc = "DCM Max RU";

        /* Figure 9-788n—HE PHY Capabilities Information field format (B72 to B87) */
        public const UInt16 HeCapPhyB72ToB87Longer16OfdmSymbolMask = 0x0001;
        public const UInt16 HeCapPhyB72ToB87NonTriggeredFeedbackMask = 0x0002;
        public const UInt16 HeCapPhyB72ToB87Tx1024QamSupportMask = 0x0004;
        public const UInt16 HeCapPhyB72ToB87Rx1024QamSupportMask = 0x0008;
        public const UInt16 HeCapPhyB72ToB87RxFullBwCompressedMask = 0x0010;
        public const UInt16 HeCapPhyB72ToB87RxFullBwNonCompressedMask = 0x0020;
        /// <summary>
        /// Nominal Packet Padding is two bits, read with &gt;&gt; 6, which gives 0 to 3. For
        /// example, v = 0x0080 gives 2.
        /// </summary>
        public const UInt16 HeCapPhyB72ToB87NominalPacketPaddingMask = 0x00C0;
        public const UInt16 HeCapPhyB72ToB87HeMuPpduRuRxMaxMask = 0x0100;
        /// <summary>
        /// The reserved part is seven bits, read with &gt;&gt; 9, which gives 0 to 127.
        /// </summary>
        public const UInt16 HeCapPhyB72ToB87ReservedBits81To87Mask = 0xFE00;
        public const string HeCapPhyB72ToB87Longer16OfdmSymbolDesc = "Longer Than 16 HE SIG-B OFDM Symbols Support";
        public const string HeCapPhyB72ToB87NonTriggeredFeedbackDesc = "Non-Triggered CQI Feedback";
        public const string HeCapPhyB72ToB87Tx1024QamSupportDesc = "Tx 1024-QAM < 242-tone RU Support";
        public const string HeCapPhyB72ToB87Rx1024QamSupportDesc = "Rx 1024-QAM < 242-tone RU Support";
        public const string HeCapPhyB72ToB87RxFullBwCompressedDesc = "Rx Full BW SU Using HE MU PPDU With Compressed HE-SIG-B";
        public const string HeCapPhyB72ToB87RxFullBwNonCompressedDesc = "Rx Full BW SU Using HE MU PPDU With Non-Compressed HE-SIG-B";
        public const string HeCapPhyB72ToB87NominalPacketPaddingDesc = "Nominal Packet Padding";
        public const string HeCapPhyB72ToB87HeMuPpduRuRxMaxDesc = "Reserved";
        public const string HeCapPhyB72ToB87ReservedBits81To87Desc = "Reserved";

        /* Figure 9-788o—Supported HE-MCS And NSS Set field */
        public const UInt16 HeMcsMap1SsMask = 0x0003;
        /// <summary>
        /// The HE-MCS map uses the same two-bit layout as the VHT maps. For example, 0xFFFE gives 1
        /// SS = 2 and 2 through 8 SS = 3.
        /// </summary>
        public const UInt16 HeMcsMap2SsMask = 0x000C;
        public const UInt16 HeMcsMap3SsMask = 0x0030;
        public const UInt16 HeMcsMap4SsMask = 0x00C0;
        public const UInt16 HeMcsMap5SsMask = 0x0300;
        public const UInt16 HeMcsMap6SsMask = 0x0C00;
        public const UInt16 HeMcsMap7SsMask = 0x3000;
        /// <summary>
        /// The eight SS field is the top two bits, read with &gt;&gt; 14.
        /// </summary>
        public const UInt16 HeMcsMap8SsMask = 0xC000;
        public const string HeMcsMap1SsDesc = "Max HE-MCS for 1 SS";
        public const string HeMcsMap2SsDesc = "Max HE-MCS for 2 SS";
        public const string HeMcsMap3SsDesc = "Max HE-MCS for 3 SS";
        public const string HeMcsMap4SsDesc = "Max HE-MCS for 4 SS";
        public const string HeMcsMap5SsDesc = "Max HE-MCS for 5 SS";
        public const string HeMcsMap6SsDesc = "Max HE-MCS for 6 SS";
        public const string HeMcsMap7SsDesc = "Max HE-MCS for 7 SS";
        public const string HeMcsMap8SsDesc = "Max HE-MCS for 8 SS";

        /* Figure 9-788w—PPE Threshold info field format */
        public const string HeCapPpeThresholdsNssDesc = "NSS";
        public const string HeCapPpeThresholdsRuIndexBitmaskDesc = "RU Index Bitmask";
        /// <summary>
        /// The RU index bitmask is four bits, read with &gt;&gt; 3, which gives 0 to 15. For
        /// example, 0x0B gives NSS 3 and RU Index Bitmask 1.
        /// </summary>
        public const byte HeCapPpeThresholdsRuIndexBitmaskMask = 0x78;
        /// <summary>
        /// NSS is the low three bits and needs no shift. Bit 7 of the octet matches neither PPE
        /// mask.
        /// </summary>
        public const byte HeCapPpeThresholdsNssMask = 0x07;

        /* 9.4.2.248.2 HE Operation Parameters field */
        public const UInt32 HeOperDefaultPeDurationMask = 0x00000007;
        /// <summary>
        /// Default PE Duration is the low three bits and needs no shift. For example, v =
        /// 0x00003FF4 gives PE 4 and threshold 1023.
        /// </summary>
        public const UInt32 HeOperTwtRequiredMask = 0x00000008;
        /// <summary>
        /// The threshold is ten bits at positions 4 to 13, read with &gt;&gt; 4, which gives 0 to
        /// 1023.
        /// </summary>
        public const UInt32 HeOperTxOpDurationRtsThresholdMask = 0x00003FF0;
        public const UInt32 HeOperVhtOperationInfoPresentMask = 0x00004000;
        public const UInt32 HeOperCoHostedBssMask = 0x00008000;
        public const UInt32 HeOperErSuDisableMask = 0x00010000;
        public const UInt32 HeOper6GhzOperationInfoPresentMask = 0x00020000;
        /// <summary>
        /// The HE operation masks stop at bit 23, so they describe three octets. The reserved part
        /// is read with &gt;&gt; 18.
        /// </summary>
        public const UInt32 HeOperReservedBits18To23Mask = 0x00FC0000;
        public const string HeOperDefaultPeDurationDesc = "Default PE Duration";
        public const string HeOperTwtRequiredDesc = "TWT Required";
        public const string HeOperTxOpDurationRtsThresholdDesc = "TXOP Duration RTS Threshold";
        public const string HeOperVhtOperationInfoPresentDesc = "VHT Operation Information Present";
        public const string HeOperCoHostedBssDesc = "Co-Hosted BSS";
        public const string HeOperErSuDisableDesc = "ER SU Disable";
        public const string HeOper6GhzOperationInfoPresentDesc = "6 GHz Operation Information Present";
        public const string HeOperReservedBits18To23Desc = "Reserved";

        /* Figure 9-788z—BSS Color Information field */
        public const byte HeOperBssColorMask = 0x3F;
        /// <summary>
        /// BSS Color is the low six bits and needs no shift, giving 0 to 63. For example, 0x85
        /// gives color 5 and BSS Color Disabled 1.
        /// </summary>
        public const byte HeOperPartialBssColorMask = 0x40;
        public const byte HeOperBssColorDisabledMask = 0x80;
        public const string HeOperBssColorDesc = "BSS Color";
        public const string HeOperPartialBssColorDesc = "Partial BSS Color";
        public const string HeOperBssColorDisabledDesc = "BSS Color Disabled";

        /* Figure 9-788cb—6 GHz Operation Information field */
        public const byte HeOper6GhzChannelWidthMask = 0x03;
        /// <summary>
        /// Channel Width is the low two bits. Regulatory Info is four bits, read with &gt;&gt; 3.
        /// For example, 0x0B gives width 3 and regulatory info 1.
        /// </summary>
        public const byte HeOper6GhzDuplicateBeaconMask = 0x04;
        public const byte HeOper6GhzRegulatoryInfoMask = 0x78;
        public const byte HeOper6GhzReservedMask = 0x80;
        public const string HeOper6GhzChannelWidthDesc = "Channel Width";
        public const string HeOper6GhzDuplicateBeaconDesc = "Duplicate Beacon";
        public const string HeOper6GhzRegulatoryInfoDesc = "Regulatory Info";
        public const string HeOper6GhzReservedDesc = "Reserved";

        /* 9.4.2.248.3 MU EDCA Parameter Set element details */
        public const byte MuEdcaParamSetUpdateCountMask = 0x0F;
        /// <summary>
        /// The update count is the low nibble and needs no shift. For example, 0x13 gives count 3
        /// and Q-Ack 1.
        /// </summary>
        public const byte MuEdcaParamSetQAckMask = 0x10;
        public const byte MuEdcaParamSetQueueReqMask = 0x20;
        public const byte MuEdcaParamSetTxOpReqMask = 0x40;
        public const byte MuEdcaParamSetMoreDataAckMask = 0x80;
        public const string MuEdcaParamSetUpdateCountDesc = "EDCA Parameter Set Update Count";
        public const string MuEdcaParamSetQAckDesc = "Q-Ack";
        public const string MuEdcaParamSetQueueReqDesc = "Queue Request";
        public const string MuEdcaParamSetTxOpReqDesc = "TXOP Request";
        public const string MuEdcaParamSetMoreDataAckDesc = "Reserved";

        /* Figure 9-788bp—Spatial Reuse Control field format in the HE Parameters and Extension Information field */
        public const byte SpatialReuseParamSetControlPsrDisallowedMask = 0x01;
        /// <summary>
        /// Bits 0 to 4 are single flags and bits 5 to 7 are reserved. For example, 0x0C gives
        /// Non-SRG Offset Present 1 and SRG Information Present 1.
        /// </summary>
        public const byte SpatialReuseParamSetControlNonSrgObssPdSrDisallowedMask = 0x02;
        public const byte SpatialReuseParamSetControlNonSrgOffsetPresentMask = 0x04;
        public const byte SpatialReuseParamSetControlSrgInfoPresentMask = 0x08;
        public const byte SpatialReuseParamSetControlHesigaSrVal15AllowedMask = 0x10;
        public const byte SpatialReuseParamSetControlReservedMask = 0xE0;
        public const string SpatialReuseParamSetControlPsrDisallowedDesc = "PSR Disallowed";
        public const string SpatialReuseParamSetControlNonSrgObssPdSrDisallowedDesc = "Non-SRG OBSS PD SR Disallowed";
        public const string SpatialReuseParamSetControlNonSrgOffsetPresentDesc = "Non-SRG Offset Present";
        public const string SpatialReuseParamSetControlSrgInfoPresentDesc = "SRG Information Present";
        public const string SpatialReuseParamSetControlHesigaSrVal15AllowedDesc = "HESIGA Spatial Reuse Value 15 Allowed";
        public const string SpatialReuseParamSetControlReservedDesc = "Reserved";

        /* Figure 9-788az—6 GHz band capabilities field format */
        public const UInt16 He6GhzBandCapMinMpduStartSpacingMask = 0x0007;
        /// <summary>
        /// Four of the 6 GHz band fields are wider than one bit. For example, v = 0x063D gives
        /// start spacing 5, A-MPDU exponent (0x38) &gt;&gt; 3 = 7, MPDU length 0 and SM Power Save
        /// 3.
        /// </summary>
        public const UInt16 He6GhzBandCapMaxAmpduLengthExpMask = 0x0038;
        public const UInt16 He6GhzBandCapMaxMpduLengthMask = 0x00C0;
        public const UInt16 He6GhzBandCapB8ReservedMask = 0x0100;
        /// <summary>
        /// SM Power Save is two bits, read with &gt;&gt; 9, which gives 0 to 3.
        /// </summary>
        public const UInt16 He6GhzBandCapSmPowerSaveMask = 0x0600;
        public const UInt16 He6GhzBandCapRdResponderMask = 0x0800;
        public const UInt16 He6GhzBandCapRxAntPatternConsistencyMask = 0x1000;
        public const UInt16 He6GhzBandCapTxAntPatternConsistencyMask = 0x2000;
        /// <summary>
        /// The top two bits are reserved. The nine masks cover bits 0-2, 3-5, 6-7, 8, 9-10, 11, 12,
        /// 13 and 14-15, which is all 16 bits once.
        /// </summary>
        public const UInt16 He6GhzBandCapB14ToB15ReservedMask = 0xC000;
        public const string He6GhzBandCapMinMpduStartSpacingDesc = "Minimum MPDU Start Spacing";
        public const string He6GhzBandCapMaxAmpduLengthExpDesc = "Maximum A-MPDU Length Exponent";
        public const string He6GhzBandCapMaxMpduLengthDesc = "Maximum MPDU Length";
        public const string He6GhzBandCapB8ReservedDesc = "Reserved";
        public const string He6GhzBandCapSmPowerSaveDesc = "SM Power Save";
        public const string He6GhzBandCapRdResponderDesc = "RD Responder";
        public const string He6GhzBandCapRxAntPatternConsistencyDesc = "Rx Antenna Pattern Consistency";
        public const string He6GhzBandCapTxAntPatternConsistencyDesc = "Tx Antenna Pattern Consistency";
        public const string He6GhzBandCapB14ToB15ReservedDesc = "Reserved";

        /* Figure 9-1077b—EHT Operation Parameters field format */
        public const byte EhtOperInfoPresentMask = 0x01;
        /// <summary>
        /// Bits 0 to 3 are single flags. The indication exponent is two bits, read with &gt;&gt; 4.
        /// For example, 0x21 gives EHT Operation Information Present 1 and exponent 2.
        /// </summary>
        public const byte EhtOperDisabledSubchannelBitmapPresentMask = 0x02;
        public const byte EhtOperDefaultPeDurationMask = 0x04;
        public const byte EhtOperGroupAddressedBuIndicationLimitMask = 0x08;
        public const byte EhtOperGroupAddressedBuIndicationExpMask = 0x30;
        public const byte EhtOperMcs15DisableMask = 0x40;
        public const byte EhtOperReservedMask = 0x80;
        public const string EhtOperInfoPresentDesc = "EHT Operation Information Present";
        public const string EhtOperDisabledSubchannelBitmapPresentDesc = "Disabled Subchannel Bitmap Present";
        public const string EhtOperDefaultPeDurationDesc = "EHT Default PE Duration";
        public const string EhtOperGroupAddressedBuIndicationLimitDesc = "Group Addressed BU Indication Limit";
        public const string EhtOperGroupAddressedBuIndicationExpDesc = "Group Addressed BU Indication Exponent";
        public const string EhtOperMcs15DisableDesc = "MCS 15 Disable";
        public const string EhtOperReservedDesc = "Reserved";

        /* Figure 9-1077c—Supported EHT-MCS and NSS Set for MCSs 0 to 7 field */
        public const UInt32 EhtRxMaxNssMcs0_7Mask = 0x0000000F;
        /// <summary>
        /// Rx and Tx nibbles alternate, and nibble k is read with &gt;&gt; 4k, giving 0 to 15. For
        /// example, v = 0x00002211 gives Rx and Tx 0-7 = 1 and Rx and Tx 8-9 = 2.
        /// </summary>
        public const UInt32 EhtTxMaxNssMcs0_7Mask = 0x000000F0;
        public const UInt32 EhtRxMaxNssMcs8_9Mask = 0x00000F00;
        public const UInt32 EhtTxMaxNssMcs8_9Mask = 0x0000F000;
        public const UInt32 EhtRxMaxNssMcs10_11Mask = 0x000F0000;
        public const UInt32 EhtTxMaxNssMcs10_11Mask = 0x00F00000;
        public const UInt32 EhtRxMaxNssMcs12_13Mask = 0x0F000000;
        /// <summary>
        /// This is the top nibble, read with &gt;&gt; 28, which gives 0 to 15.
        /// </summary>
        public const UInt32 EhtTxMaxNssMcs12_13Mask = 0xF0000000;
        public const string EhtRxMaxNssMcs0_7Desc = "Rx Max Nss That Supports EHT-MCS 0-7";
        public const string EhtTxMaxNssMcs0_7Desc = "Tx Max Nss That Supports EHT-MCS 0-7";
        public const string EhtRxMaxNssMcs8_9Desc = "Rx Max Nss That Supports EHT-MCS 8-9";
        public const string EhtTxMaxNssMcs8_9Desc = "Tx Max Nss That Supports EHT-MCS 8-9";
        public const string EhtRxMaxNssMcs10_11Desc = "Rx Max Nss That Supports EHT-MCS 10-11";
        public const string EhtTxMaxNssMcs10_11Desc = "Tx Max Nss That Supports EHT-MCS 10-11";
        public const string EhtRxMaxNssMcs12_13Desc = "Rx Max Nss That Supports EHT-MCS 12-13";
        public const string EhtTxMaxNssMcs12_13Desc = "Tx Max Nss That Supports EHT-MCS 12-13";

        /* Figure 9-1076d—EHT Operation Information field format */
        public const byte EhtOperInfoChannelWidthMask = 0x07;
        /// <summary>
        /// Channel Width is the low three bits and needs no shift, giving 0 to 7. The reserved part
        /// is read with &gt;&gt; 3.
        /// </summary>
        public const byte EhtOperInfoReservedMask = 0xF8;
        public const string EhtOperInfoChannelWidthDesc = "Channel Width";
        public const string EhtOperInfoReservedDesc = "Reserved";

        /* Figure 9-1002p—Multi-Link Control field format */
        public const ushort MultiLinkControlTypeMask = 0x0007;
        /// <summary>
        /// ushort is the C# alias for UInt16. Type is the low three bits and needs no shift, giving
        /// 0 to 7. Bit 3 is reserved.
        /// </summary>
        public const ushort MultiLinkControlReservedMask = 0x0008;
        /// <summary>
        /// The bitmap is the top 12 bits. The variant masks below are already at control-word
        /// positions, so they are tested against the whole control word without shifting.
        /// </summary>
        public const ushort MultiLinkControlPresenceBitmapMask = 0xFFF0;
        public const string MultiLinkControlTypeDesc = "Type";
        public const string MultiLinkControlReservedDesc = "Reserved";
        public const string MultiLinkControlPresenceBitmapDesc = "Presence Bitmap";

        /* Table 9-364—Multi-Link element presence bitmask for Basic variant */
        public const ushort MultiLinkControlBasicLinkIdInfoMask = 0x0010;
        /// <summary>
        /// For example, control word 0x01B0 gives Type 0, Link ID Info Present, BSS Parameters
        /// Change Count Present, EML Capabilities Present and MLD Capabilities And Operations
        /// Present.
        /// </summary>
        public const ushort MultiLinkControlBasicBssParamsChangeCountMask = 0x0020;
        public const ushort MultiLinkControlBasicMediumSyncDelayInfoMask = 0x0040;
        public const ushort MultiLinkControlBasicEmlCapabilitiesMask = 0x0080;
        public const ushort MultiLinkControlBasicMldCapAndOperMask = 0x0100;
        public const ushort MultiLinkControlBasicApMldIdMask = 0x0200;
        public const ushort MultiLinkControlBasicExtMldCapAndOperMask = 0x0400;
        /// <summary>
        /// The reserved mask covers bits 11 to 15 of the control word. Together with the seven
        /// presence flags at bits 4 to 10, it spans the same bits as the presence bitmap mask
        /// 0xFFF0.
        /// </summary>
        public const ushort MultiLinkControlBasicReservedMask = 0xF800;
        public const string MultiLinkControlBasicLinkIdInfoDesc = "Link ID Info Present";
        public const string MultiLinkControlBasicBssParamsChangeCountDesc = "BSS Parameters Change Count Present";
        public const string MultiLinkControlBasicMediumSyncDelayInfoDesc = "Medium Synchronization Delay Information Present";
        public const string MultiLinkControlBasicEmlCapabilitiesDesc = "EML Capabilities Present";
        public const string MultiLinkControlBasicMldCapAndOperDesc = "MLD Capabilities And Operations Present";
        public const string MultiLinkControlBasicApMldIdDesc = "AP MLD ID Present";
        public const string MultiLinkControlBasicExtMldCapAndOperDesc = "Extended MLD Capabilities And Operations Present";
        public const string MultiLinkControlBasicReservedDesc = "Reserved";

        /* Figure 9-1002q—Basic variant link information field format */
        public const byte MultiLinkControlBasicLinkIdInfoLinkIdMask = 0x0F;
        /// <summary>
        /// Link ID is the low nibble and needs no shift, giving 0 to 15. The upper nibble is
        /// reserved.
        /// </summary>
        public const byte MultiLinkControlBasicLinkIdInfoReservedMask = 0xF0;
        public const string MultiLinkControlBasicLinkIdInfoLinkIdDesc = "Link ID";
        public const string MultiLinkControlBasicLinkIdInfoReservedDesc = "Reserved";

        /* Figure 9-1002s—Medium Synchronization Delay Information field format */
        public const ushort MultiLinkMsdiDurationMask = 0x00FF;
        /// <summary>
        /// Duration is the low octet, 0 to 255. For example, v = 0x3A20 gives duration 32, OFDM ED
        /// threshold 10 and maximum TXOPs 3.
        /// </summary>
        public const ushort MultiLinkMsdiOfdmEdThresholdMask = 0x0F00;
        public const ushort MultiLinkMsdiMaxNumberTxOpsMask = 0xF000;
        public const string MultiLinkMsdiDurationDesc = "Medium Synchronization Duration";
        public const string MultiLinkMsdiOfdmEdThresholdDesc = "Medium Synchronization OFDM ED Threshold";
        public const string MultiLinkMsdiMaxNumberTxOpsDesc = "Medium Synchronization Maximum Number of TXOPs";

        /* Figure 9-1002u—EML Capabilities field format */
        public const ushort MultiLinkControlBasicEmlCapEmlsrSupportMask = 0x0001;
        /// <summary>
        /// Padding delay is three bits, read with &gt;&gt; 1. Transition delay is read with
        /// &gt;&gt; 4. For example, v = 0x2823 gives EMLSR 1, padding 1, transition delay 2 and
        /// timeout 5.
        /// </summary>
        public const ushort MultiLinkControlBasicEmlCapEmlsrEmlmrPaddingDelayMask = 0x000E;
        public const ushort MultiLinkControlBasicEmlCapEmlsrTransitionDelayMask = 0x0070;
        public const ushort MultiLinkControlBasicEmlCapEmlmrSupportMask = 0x0080;
        public const ushort MultiLinkControlBasicEmlCapReservedB8ToB10Mask = 0x0700;
        /// <summary>
        /// The transition timeout is four bits, read with &gt;&gt; 11, which gives 0 to 15.
        /// </summary>
        public const ushort MultiLinkControlBasicEmlCapTransitionTimeoutMask = 0x7800;
        public const ushort MultiLinkControlBasicEmlCapReservedB15Mask = 0x8000;
        public const string MultiLinkControlBasicEmlCapEmlsrSupportDesc = "EMLSR Support";
        public const string MultiLinkControlBasicEmlCapEmlsrEmlmrPaddingDelayDesc = "EMLSR/EMLMR Padding Delay";
        public const string MultiLinkControlBasicEmlCapEmlsrTransitionDelayDesc = "EMLSR/EMLMR Transition Delay";
        public const string MultiLinkControlBasicEmlCapEmlmrSupportDesc = "EMLMR Support";
        public const string MultiLinkControlBasicEmlCapReservedB8ToB10Desc = "Reserved";
        public const string MultiLinkControlBasicEmlCapTransitionTimeoutDesc = "Transition Timeout";
        public const string MultiLinkControlBasicEmlCapReservedB15Desc = "Reserved";

        /* Figure 9-1002z—MLD Capabilities And Operations field format */
        public const ushort MultiLinkControlBasicMldCapOperMaxNumSimulLinksMask = 0x000F;
        /// <summary>
        /// Maximum simultaneous links is the low nibble. The TID mapping field is read with
        /// &gt;&gt; 5. For example, v = 0x0041 gives 1 link and mapping support 2.
        /// </summary>
        public const ushort MultiLinkControlBasicMldCapOperSrsSupportMask = 0x0010;
        public const ushort MultiLinkControlBasicMldCapOperTidMapingNegSupportMask = 0x0060;
        /// <summary>
        /// AP MLD Type Indication is five bits, read with &gt;&gt; 7, which gives 0 to 31.
        /// </summary>
        public const ushort MultiLinkControlBasicMldCapOperApMldTypeMask = 0x0F80;
        public const ushort MultiLinkControlBasicMldCapOperAarSupportMask = 0x1000;
        public const ushort MultiLinkControlBasicMldCapOperLinkReconfigOperSupportMask = 0x2000;
        public const ushort MultiLinkControlBasicMldCapOperAlignedTwtSupportMask = 0x4000;
        public const ushort MultiLinkControlBasicMldCapOperReservedMask = 0x8000;
        public const string MultiLinkControlBasicMldCapOperMaxNumSimulLinksDesc = "Maximum Number of Simultaneous Links";
        public const string MultiLinkControlBasicMldCapOperSrsSupportDesc = "SRS Support";
        public const string MultiLinkControlBasicMldCapOperTidMapingNegSupportDesc = "TID-To-Link Mapping Negotiation Support";
        public const string MultiLinkControlBasicMldCapOperApMldTypeDesc = "AP MLD Type Indication";
        public const string MultiLinkControlBasicMldCapOperAarSupportDesc = "AAR Support";
        public const string MultiLinkControlBasicMldCapOperLinkReconfigOperSupportDesc = "Link Reconfiguration Operation Support";
        public const string MultiLinkControlBasicMldCapOperAlignedTwtSupportDesc = "Aligned TWT Support";
        public const string MultiLinkControlBasicMldCapOperReservedDesc = "Reserved";

        /* Figure 9-1002zc—Extended MLD Capabilities And Operations field format */
        public const ushort MultiLinkControlBasicExtMldCapOperOperParamUpdateSupportMask = 0x0001;
        /// <summary>
        /// The recommended link count is four bits, read with &gt;&gt; 1, which gives 0 to 15. For
        /// example, v = 0x0007 gives update support 1 and recommended links 3.
        /// </summary>
        public const ushort MultiLinkControlBasicExtMldCapOperRecommendedMaxSimulLinksMask = 0x001E;
        public const ushort MultiLinkControlBasicExtMldCapOperNstrStatusUpdatedSupportMask = 0x0020;
        public const ushort MultiLinkControlBasicExtMldCapOperEmlsrEnablementOneLinkMask = 0x0040;
        public const ushort MultiLinkControlBasicExtMldCapOperBtmMldRecommendMultiApMask = 0x0080;
        /// <summary>
        /// The whole upper octet is reserved, read with &gt;&gt; 8.
        /// </summary>
        public const ushort MultiLinkControlBasicExtMldCapOperReservedB8ToB15Mask = 0xFF00;
        public const string MultiLinkControlBasicExtMldCapOperOperParamUpdateSupportDesc = "Operation Parameter Update Support";
        public const string MultiLinkControlBasicExtMldCapOperRecommendedMaxSimulLinksDesc = "Recommended Max Simultaneous Links";
        public const string MultiLinkControlBasicExtMldCapOperNstrStatusUpdatedSupportDesc = "NSTR Status Update Support";
        public const string MultiLinkControlBasicExtMldCapOperEmlsrEnablementOneLinkDesc = "EMLSR Enablement On One Link Support";
        public const string MultiLinkControlBasicExtMldCapOperBtmMldRecommendMultiApDesc = "BTM MLD Recommendation For Multiple APs Support";
        public const string MultiLinkControlBasicExtMldCapOperReservedB8ToB15Desc = "Reserved";

        /* Table 9-365—Multi-Link element presence bitmask for Probe Request variant */
        public const ushort MultiLinkControlProbeRequestApMldIdMask = 0x0001;
        /// <summary>
        /// This mask starts at 0x0001. On the raw control word that is bit 0 of Type (0x0007), so
        /// it fits the 12-bit bitmap after (v &amp; 0xFFF0) &gt;&gt; 4, where 0x0001 is the
        /// bitmap's lowest bit.
        /// </summary>
        public const ushort MultiLinkControlProbeRequestReservedMask = 0xFFFE;
        public const string MultiLinkControlProbeRequestApMldIdDesc = "AP MLD ID Present";
        public const string MultiLinkControlProbeRequestReservedDesc = "Reserved";

        /* Table 9-366—Multi-Link element presence bitmask for Reconfiguration variant */
        public const ushort MultiLinkControlReconfigurationMldMacAddrPresentMask = 0x0001;
        /// <summary>
        /// Like the Probe Request masks, these start at bit 0 and fit the bitmap after the shift by
        /// 4, not the raw control word.
        /// </summary>
        public const ushort MultiLinkControlReconfigurationReservedMask = 0xFFFE;
        public const string MultiLinkControlReconfigurationMldMacAddrPresentDesc = "MLD MAC Address Present";
        public const string MultiLinkControlReconfigurationReservedDesc = "Reserved";

        /* Figure 9-1002v—STA Control Field format */
        public const ushort MultiLinkLinkInfoStaCtrlLinkIdMask = 0x000F;
        /// <summary>
        /// Link ID is the low nibble and needs no shift. For example, v = 0x0131 gives link 1,
        /// Complete Profile 1, STA MAC Address Present 1 and DTIM Info Present 1.
        /// </summary>
        public const ushort MultiLinkLinkInfoStaCtrlCompleteProfileMask = 0x0010;
        public const ushort MultiLinkLinkInfoStaCtrlStaMacAddressPresentMask = 0x0020;
        public const ushort MultiLinkLinkInfoStaCtrlBeaconIntervalPresentMask = 0x0040;
        public const ushort MultiLinkLinkInfoStaCtrlTsfOffsetPresentMask = 0x0080;
        public const ushort MultiLinkLinkInfoStaCtrlDtimInfoPresentMask = 0x0100;
        public const ushort MultiLinkLinkInfoStaCtrlNstrLinkPairPresentMask = 0x0200;
        /// <summary>
        /// NSTR Bitmap Size is a single bit, so it reads only as 0 or 1.
        /// </summary>
        public const ushort MultiLinkLinkInfoStaCtrlNstrBitmapSizeMask = 0x0400;
        public const ushort MultiLinkLinkInfoStaCtrlBssParamsChangePresentMask = 0x0800;
        /// <summary>
        /// The top nibble is reserved. The ten STA Control masks cover all 16 bits once.
        /// </summary>
        public const ushort MultiLinkLinkInfoStaCtrlReservedMask = 0xF000;
        public const string MultiLinkLinkInfoStaCtrlLinkIdDesc = "Link ID";
        public const string MultiLinkLinkInfoStaCtrlCompleteProfileDesc = "Complete Profile";
        public const string MultiLinkLinkInfoStaCtrlStaMacAddressPresentDesc = "STA MAC Address Present";
        public const string MultiLinkLinkInfoStaCtrlBeaconIntervalPresentDesc = "Beacon Interval Present";
        public const string MultiLinkLinkInfoStaCtrlTsfOffsetPresentDesc = "TSF Offset Present";
        public const string MultiLinkLinkInfoStaCtrlDtimInfoPresentDesc = "DTIM Info Present";
        public const string MultiLinkLinkInfoStaCtrlNstrLinkPairPresentDesc = "NSTR Link Pair Present";
        public const string MultiLinkLinkInfoStaCtrlNstrBitmapSizeDesc = "NSTR Bitmap Size";
        public const string MultiLinkLinkInfoStaCtrlBssParamsChangePresentDesc = "BSS Parameters Change Count Present";
        public const string MultiLinkLinkInfoStaCtrlReservedDesc = "Reserved";

        /* 9.4.2.312.2 EHT MAC Capabilities Information field */
        public const ushort EhtCapMacEpcsPrioAccessSupportMask = 0x0001;
        /// <summary>
        /// Bits 0 to 5 are single flags. For example, v = 0x1043 gives EPCS 1, EHT OM Control 1,
        /// Maximum MPDU Length 1 and EHT Link Adaptation 1.
        /// </summary>
        public const ushort EhtCapMacEhtOmControlSupportMask = 0x0002;
        public const ushort EhtCapMacTxsMode1SupportMask = 0x0004;
        public const ushort EhtCapMacTxsMode2SupportMask = 0x0008;
        public const ushort EhtCapMacRestrictedTwtSupportMask = 0x0010;
        public const ushort EhtCapMacScsTrafficSupportMask = 0x0020;
        /// <summary>
        /// The MPDU length is two bits, read with &gt;&gt; 6. Link adaptation at 0x3000 is read
        /// with &gt;&gt; 12.
        /// </summary>
        public const ushort EhtCapMacMaxMpduLengthMask = 0x00C0;
        public const ushort EhtCapMacMaxAmpduLengthExpExtMask = 0x0100;
        public const ushort EhtCapMacEhtTrsSupportMask = 0x0200;
        public const ushort EhtCapMacTxOpRetSupportTxsMode2Mask = 0x0400;
        /// <summary>
        /// This is bit 11. EHT Link Adaptation Support, two bits at 12 and 13, follows it.
        /// </summary>
        public const ushort EhtCapMacTwoBqrsSupportMask = 0x0800;
        public const ushort EhtCapMacEhtLinkAdaptationSupportMask = 0x3000;
        public const ushort EhtCapMacUnsolicitedEpcsUpdateMask = 0x4000;
        /// <summary>
        /// The top bit is reserved. The 14 EHT MAC masks cover all 16 bits once.
        /// </summary>
        public const ushort EhtCapMacReservedMask = 0x8000;
        public const string EhtCapMacEpcsPrioAccessSupportDesc = "EPCS Priority Access Support";
        public const string EhtCapMacEhtOmControlSupportDesc = "EHT OM Control Support";
        public const string EhtCapMacTxsMode1SupportDesc = "TXS Mode 1 Support";
        public const string EhtCapMacTxsMode2SupportDesc = "TXS Mode 2 Support";
        public const string EhtCapMacRestrictedTwtSupportDesc = "Restricted TWT Support";
        public const string EhtCapMacScsTrafficSupportDesc = "SCS Traffic Description Support";
        public const string EhtCapMacMaxMpduLengthDesc = "Maximum MPDU Length";
        public const string EhtCapMacMaxAmpduLengthExpExtDesc = "Maximum A-MPDU Length Exponent Extension";
        public const string EhtCapMacEhtTrsSupportDesc = "EHT TRS Support";
        public const string EhtCapMacTxOpRetSupportTxsMode2Desc = "TXOP Return Support in TXS Mode 2";
        public const string EhtCapMacTwoBqrsSupportDesc = "Two BQRs Support";
        public const string EhtCapMacEhtLinkAdaptationSupportDesc = "EHT Link Adaptation Support";
        public const string EhtCapMacUnsolicitedEpcsUpdateDesc = "Unsolicited EPCS Priority Access Parameter Update";
        public const string EhtCapMacReservedDesc = "Reserved";

        /* Figure 9-1076a—EHT PHY Capabilities Information field format */
        public const ushort EhtCapPhyB0ToB15ReservedMask = 0x0001;
        /// <summary>
        /// Bit 0 of this PHY word is reserved, and bits 1 to 6 are single flags. For example, v =
        /// 0x0022 gives 320 MHz in 6 GHz 1 and SU Beamformer 1.
        /// </summary>
        public const ushort EhtCapPhyB0ToB15Support320MhzIn6GhzMask = 0x0002;
        public const ushort EhtCapPhyB0ToB15Support242ToneRuBwWider20MhzMask = 0x0004;
        public const ushort EhtCapPhyB0ToB15NdpWith4xEhtLft3Dot2UsGiMask = 0x0008;
        public const ushort EhtCapPhyB0ToB15PartialBandwidthUlMuMimoMask = 0x0010;
        public const ushort EhtCapPhyB0ToB15SuBeamformerMask = 0x0020;
        public const ushort EhtCapPhyB0ToB15SUBeamformeeMask = 0x0040;
        /// <summary>
        /// Each beamformee SS field is three bits, read with &gt;&gt; 7, &gt;&gt; 10 and &gt;&gt;
        /// 13 respectively.
        /// </summary>
        public const ushort EhtCapPhyB0ToB15BeamformeeSsEqualLt80MhzMask = 0x0380;
        public const ushort EhtCapPhyB0ToB15BeamformeeSsEqual160MhzMask = 0x1C00;
        /// <summary>
        /// For example, v = 0x6D80 gives 3 for each beamformee SS field: (0x0180) &gt;&gt; 7,
        /// (0x0C00) &gt;&gt; 10 and (0x6000) &gt;&gt; 13.
        /// </summary>
        public const ushort EhtCapPhyB0ToB15BeamformeeSsEqual320MhzMask = 0xE000;
        public const string EhtCapPhyB0ToB15ReservedDesc = "Reserved";
        public const string EhtCapPhyB0ToB15Support320MhzIn6GhzDesc = "Support for 320 MHz in 6 GHz";
        public const string EhtCapPhyB0ToB15Support242ToneRuBwWider20MhzDesc = "Support for 242-tone RU in BW Wider than 20 MHz";
        public const string EhtCapPhyB0ToB15NdpWith4xEhtLft3Dot2UsGiDesc = "NDP with 4x EHT-LTF and 3.2 μs GI";
        public const string EhtCapPhyB0ToB15PartialBandwidthUlMuMimoDesc = "Partial Bandwidth UL MU-MIMO";
        public const string EhtCapPhyB0ToB15SuBeamformerDesc = "SU Beamformer";
        public const string EhtCapPhyB0ToB15SUBeamformeeDesc = "SU Beamformee";
        public const string EhtCapPhyB0ToB15BeamformeeSsEqualLt80MhzDesc = "Beamformee SS (≤ 80 MHz)";
        public const string EhtCapPhyB0ToB15BeamformeeSsEqual160MhzDesc = "Beamformee SS (= 160 MHz)";
        public const string EhtCapPhyB0ToB15BeamformeeSsEqual320MhzDesc = "Beamformee SS (= 320 MHz)";

        /* Figure 9-1076b—EHT PHY Capabilities Information field format (Continued) */
        public const ushort EhtCapPhyB16ToB31NSoundingDimELT80MhzMask = 0x0007;
        /// <summary>
        /// Each of these two fields is three bits, read with &gt;&gt; 3 and &gt;&gt; 6
        /// respectively.
        /// </summary>
        public const ushort EhtCapPhyB16ToB31NSoundingDimEqual160MhzMask = 0x0038;
        /// <summary>
        /// The field for 80 MHz or less is the low three bits and needs no shift. For example, v =
        /// 0x0049 gives 1 for each of the three sounding dimension fields.
        /// </summary>
        public const ushort EhtCapPhyB16ToB31NSoundingDimEqual320MhzMask = 0x01C0;
        /// <summary>
        /// Bits 9 to 15 are single feedback flags. For example, v = 0x8000 gives Triggered CQI
        /// Feedback 1.
        /// </summary>
        public const ushort EhtCapPhyB16ToB31NgEqual16SuFeedbackMask = 0x0200;
        public const ushort EhtCapPhyB16ToB31NgEqual16MuFeedbackMask = 0x0400;
        public const ushort EhtCapPhyB16ToB31CodebookSizeSuFeedbackMask = 0x0800;
        public const ushort EhtCapPhyB16ToB31CodebookSizeMuFeedbackMask = 0x1000;
        public const ushort EhtCapPhyB16ToB31TriggeredSuBeamformingFeedbackMask = 0x2000;
        public const ushort EhtCapPhyB16ToB31TriggeredMuBeamformingFeedbackMask = 0x4000;
        public const ushort EhtCapPhyB16ToB31TriggeredCqiFeedbackMask = 0x8000;
        public const string EhtCapPhyB16ToB31NSoundingDimELT80MhzDesc = "Number of Sounding Dimensions (≤ 80 MHz)";
        public const string EhtCapPhyB16ToB31NSoundingDimEqual160MhzDesc = "Number of Sounding Dimensions (= 160 MHz)";
        public const string EhtCapPhyB16ToB31NSoundingDimEqual320MhzDesc = "Number of Sounding Dimensions (= 320 MHz)";
        public const string EhtCapPhyB16ToB31NgEqual16SuFeedbackDesc = "Ng = 16 SU Feedback";
        public const string EhtCapPhyB16ToB31NgEqual16MuFeedbackDesc = "Ng = 16 MU Feedback";
        public const string EhtCapPhyB16ToB31CodebookSizeSuFeedbackDesc = "Codebook Size SU Feedback";
        public const string EhtCapPhyB16ToB31CodebookSizeMuFeedbackDesc = "Codebook Size MU Feedback";
        public const string EhtCapPhyB16ToB31TriggeredSuBeamformingFeedbackDesc = "Triggered SU Beamforming Feedback";
        public const string EhtCapPhyB16ToB31TriggeredMuBeamformingFeedbackDesc = "Triggered MU Beamforming Partial BW Feedback";
        public const string EhtCapPhyB16ToB31TriggeredCqiFeedbackDesc = "Triggered CQI Feedback";

        /* Figure 9-1076c—EHT PHY Capabilities Information field format (Continued) */
        public const byte EhtCapPhyB32ToB39PartialBandwidthDlMuMimoMask = 0x0001;
        /// <summary>
        /// These masks are written with four hex digits but are typed byte, so each fits one octet.
        /// For example, 0x35 gives DL MU-MIMO 1, Power Boost Factor Support 1 and Max Nc 3.
        /// </summary>
        public const byte EhtCapPhyB32ToB39EhtPsrBasedSrSupportMask = 0x0002;
        public const byte EhtCapPhyB32ToB39PowerBoosFactorSupportMask = 0x0004;
        public const byte EhtCapPhyB32ToB39EhtMuPpduEhtLft0Dot8UsGiMask = 0x0008;
        /// <summary>
        /// Max Nc is the upper nibble, read with &gt;&gt; 4, which gives 0 to 15.
        /// </summary>
        public const byte EhtCapPhyB32ToB39MaxNcMask = 0x00F0;
        public const string EhtCapPhyB32ToB39PartialBandwidthDlMuMimoDesc = "Partial Bandwidth DL MU-MIMO";
        public const string EhtCapPhyB32ToB39EhtPsrBasedSrSupportDesc = "EHT PSR-Based SR Support";
        public const string EhtCapPhyB32ToB39PowerBoosFactorSupportDesc = "Power Boost Factor Support";
        public const string EhtCapPhyB32ToB39EhtMuPpduEhtLft0Dot8UsGiDesc = "EHT MU PPDU with 4x EHT-LTF and 0.8 μs GI";
        public const string EhtCapPhyB32ToB39MaxNcDesc = "Max Nc";

        /* Figure 9-1076d—EHT PHY Capabilities Information field format (Continued) */
        public const ushort EhtCapPhyB40ToB55NonTriggeredCqiFeedbackMask = 0x0001;
        public const ushort EhtCapPhyB40ToB55Tx1024QamAnd4096Qam242RuSupportMask = 0x0002;
        public const ushort EhtCapPhyB40ToB55Rx1024QamAnd4096Qam242RuSupportMask = 0x0004;
        public const ushort EhtCapPhyB40ToB55PpeThresholdPresentMask = 0x0008;
        /// <summary>
        /// Padding is (v &amp; 0x30) &gt;&gt; 4. The LTF fields are (v &amp; 0x0180) &gt;&gt; 7 and
        /// (v &amp; 0x0600) &gt;&gt; 9.
        /// </summary>
        public const ushort EhtCapPhyB40ToB55CommonNominalPacketPaddingMask = 0x0030;
        public const ushort EhtCapPhyB40ToB55MaxNumberSupportedEhtLtfsB0Mask = 0x0040;
        /// <summary>
        /// For example, v = 0x02A0 gives padding (0x20) &gt;&gt; 4 = 2, SU LTFs (0x80) &gt;&gt; 7 =
        /// 1 and MU LTFs (0x200) &gt;&gt; 9 = 1.
        /// </summary>
        public const ushort EhtCapPhyB40ToB55MaxNumberSupportedEhtLtfsB1B2Mask = 0x0180;
        public const ushort EhtCapPhyB40ToB55MaxNumberSupportedEhtLtfsB3B4Mask = 0x0600;
        /// <summary>
        /// The four MCS 15 MRU masks are separate single bits, each with its own label, not one
        /// four-bit number.
        /// </summary>
        public const ushort EhtCapPhyB40ToB55SupportEhtMcs15MruB0Mask = 0x0800;
        public const ushort EhtCapPhyB40ToB55SupportEhtMcs15MruB1Mask = 0x1000;
        public const ushort EhtCapPhyB40ToB55SupportEhtMcs15MruB2Mask = 0x2000;
        public const ushort EhtCapPhyB40ToB55SupportEhtMcs15MruB3Mask = 0x4000;
        public const ushort EhtCapPhyB40ToB55SupportEhtDupMcs14In6GhzMask = 0x8000;
        public const string EhtCapPhyB40ToB55NonTriggeredCqiFeedbackDesc = "Non-Triggered CQI Feedback";
        public const string EhtCapPhyB40ToB55Tx1024QamAnd4096Qam242RuSupportDesc = "Tx 1024-QAM and 4096-QAM < 242-tone RU Support";
        public const string EhtCapPhyB40ToB55Rx1024QamAnd4096Qam242RuSupportDesc = "Rx 1024-QAM and 4096-QAM < 242-tone RU Support";
        public const string EhtCapPhyB40ToB55PpeThresholdPresentDesc = "PPE Thresholds Present";
        public const string EhtCapPhyB40ToB55CommonNominalPacketPaddingDesc = "Common Nominal Packet Padding";
        public const string EhtCapPhyB40ToB55MaxNumberSupportedEhtLtfsB0Desc = "Support for Reception of Extra EHT-LTFs for non-OFDMA Transmission in an EHT MU PPDU";
        public const string EhtCapPhyB40ToB55MaxNumberSupportedEhtLtfsB1B2Desc = "Maximum Number of Supported EHT-LTFs for Reception of EHT SU Transmission";
        public const string EhtCapPhyB40ToB55MaxNumberSupportedEhtLtfsB3B4Desc = "Maximum Number of Supported EHT-LTFs for Reception of EHT MU (OFDMA and non-OFDMA) Transmissions";
        public const string EhtCapPhyB40ToB55SupportEhtMcs15MruB0Desc = "Support for EHT-MCS 15 in 52+26-tone and 106+26-tone MRUs";
        public const string EhtCapPhyB40ToB55SupportEhtMcs15MruB1Desc = "Support for EHT-MCS 15 in 484+242-tone MRU";
        public const string EhtCapPhyB40ToB55SupportEhtMcs15MruB2Desc = "Support for EHT-MCS 15 in 996+484-tone and 996+484+242-tone MRUs";
        public const string EhtCapPhyB40ToB55SupportEhtMcs15MruB3Desc = "Support for EHT-MCS 15 in 3x996-tone MRU";
        public const string EhtCapPhyB40ToB55SupportEhtDupMcs14In6GhzDesc = "Support of EHT DUP (EHT-MCS 14) in 6 GHz";

        /* Figure 9-1076e—EHT PHY Capabilities Information field format (Continued) */
        public const ushort EhtCapPhyB56ToB71Support20MhzOperatingStaRecvNdpMask = 0x0001;
        /// <summary>
        /// Bits 0 to 12 are single flags. For example, v = 0x0070 gives MU Beamformer 1 at 80, 160
        /// and 320 MHz.
        /// </summary>
        public const ushort EhtCapPhyB56ToB71NonOfdmaUlMuMimoBw80MhzMask = 0x0002;
        public const ushort EhtCapPhyB56ToB71NonOfdmaUlMuMimoBw160MhzMask = 0x0004;
        public const ushort EhtCapPhyB56ToB71NonOfdmaUlMuMimoBw320MhzMask = 0x0008;
        public const ushort EhtCapPhyB56ToB71MuBeamformerBw80MhzMask = 0x0010;
        public const ushort EhtCapPhyB56ToB71MuBeamformerBw160MhzMask = 0x0020;
        public const ushort EhtCapPhyB56ToB71MuBeamformerBw320MhzMask = 0x0040;
        public const ushort EhtCapPhyB56ToB71TbSoundingFeedbackRateLimitMask = 0x0080;
        public const ushort EhtCapPhyB56ToB71Rx1024QamWiderBwDlOfdmaSupportMask = 0x0100;
        public const ushort EhtCapPhyB56ToB71Rx4096QamWiderBwDlOfdmaSupportMask = 0x0200;
        public const ushort EhtCapPhyB56ToB7120MhzOnlyLimitedCapSupportMask = 0x0400;
        public const ushort EhtCapPhyB56ToB7120MhzTriggeredMuBeamformingFullMask = 0x0800;
        public const ushort EhtCapPhyB56ToB7120MhzOnlyMruSupportMask = 0x1000;
        /// <summary>
        /// The top three bits are reserved, read with &gt;&gt; 13.
        /// </summary>
        public const ushort EhtCapPhyB56ToB71ReservedMask = 0xE000;
        public const string EhtCapPhyB56ToB71Support20MhzOperatingStaRecvNdpDesc = "Support for 20 MHz Operating STA Receiving NDP with Wider Bandwidth";
        public const string EhtCapPhyB56ToB71NonOfdmaUlMuMimoBw80MhzDesc = "Non-OFDMA UL MU-MIMO (BW ≤ 80 MHz)";
        public const string EhtCapPhyB56ToB71NonOfdmaUlMuMimoBw160MhzDesc = "Non-OFDMA UL MU-MIMO (BW = 160 MHz)";
        public const string EhtCapPhyB56ToB71NonOfdmaUlMuMimoBw320MhzDesc = "Non-OFDMA UL MU-MIMO (BW = 320 MHz)";
        public const string EhtCapPhyB56ToB71MuBeamformerBw80MhzDesc = "MU Beamformer (BW ≤ 80 MHz)";
        public const string EhtCapPhyB56ToB71MuBeamformerBw160MhzDesc = "MU Beamformer (BW = 160 MHz)";
        public const string EhtCapPhyB56ToB71MuBeamformerBw320MhzDesc = "MU Beamformer (BW = 320 MHz)";
        public const string EhtCapPhyB56ToB71TbSoundingFeedbackRateLimitDesc = "TB Sounding Feedback Rate Limit";
        public const string EhtCapPhyB56ToB71Rx1024QamWiderBwDlOfdmaSupportDesc = "Rx 1024-QAM in Wider Bandwidth DL OFDMA Support";
        public const string EhtCapPhyB56ToB71Rx4096QamWiderBwDlOfdmaSupportDesc = "Rx 4096-QAM In Wider Bandwidth DL OFDMA Support";
        public const string EhtCapPhyB56ToB7120MhzOnlyLimitedCapSupportDesc = "20 MHz-Only Limited Capabilities Support";
        public const string EhtCapPhyB56ToB7120MhzTriggeredMuBeamformingFullDesc = "20 MHz-Only Triggered MU Beamforming Full BW Feedback And DL MU-MIMO";
        public const string EhtCapPhyB56ToB7120MhzOnlyMruSupportDesc = "20 MHZ-Only M-RU Support";
        public const string EhtCapPhyB56ToB71ReservedDesc = "Reserved";

        /* Figure 9-1076f—Supported EHT-MCS And NSS Set field for MCSs 0 to 9 */
        public const uint EhtSupportedRxMaxNssMcs0To9Mask = 0x0000000F;
        /// <summary>
        /// uint is the C# alias for UInt32. For example, v = 0x00221133 gives Rx and Tx 0-9 = 3, Rx
        /// and Tx 10-11 = 1, and Rx and Tx 12-13 = 2.
        /// </summary>
        public const uint EhtSupportedTxMaxNssMcs0To9Mask = 0x000000F0;
        public const uint EhtSupportedRxMaxNssMcs10To11Mask = 0x00000F00;
        public const uint EhtSupportedTxMaxNssMcs10To11Mask = 0x0000F000;
        public const uint EhtSupportedRxMaxNssMcs12To13Mask = 0x000F0000;
        public const uint EhtSupportedTxMaxNssMcs12To13Mask = 0x00F00000;
        public const string EhtSupportedRxMaxNssMcs0To9Desc = "Rx Max Nss That Supports EHT-MCS 0-9";
        public const string EhtSupportedTxMaxNssMcs0To9Desc = "Tx Max Nss That Supports EHT-MCS 0-9";
        public const string EhtSupportedRxMaxNssMcs10To11Desc = "Rx Max Nss That Supports EHT-MCS 10-11";
        public const string EhtSupportedTxMaxNssMcs10To11Desc = "Tx Max Nss That Supports EHT-MCS 10-11";
        public const string EhtSupportedRxMaxNssMcs12To13Desc = "Rx Max Nss That Supports EHT-MCS 12-13";
        public const string EhtSupportedTxMaxNssMcs12To13Desc = "Tx Max Nss That Supports EHT-MCS 12-13";

        /* Figure 9-1031af—Multi-link Traffic Indication element fields */
        public const ushort MultiLinkTrafficIndicationControlBitmapSizeMask = 0x000F;
        /// <summary>
        /// Bitmap Size is the low nibble and needs no shift. AID Offset is 11 bits, read with
        /// &gt;&gt; 4, which gives 0 to 2047. For example, v = 0x0123 gives size 3 and offset 18.
        /// </summary>
        public const ushort MultiLinkTrafficIndicationControlAidOffsetMask = 0x7FF0;
        /// <summary>
        /// This is the top bit, so the three traffic indication masks cover all 16 bits once.
        /// </summary>
        public const ushort MultiLinkTrafficIndicationControlReservedMask = 0x8000;
        public const string MultiLinkTrafficIndicationControlBitmapSizeDesc = "Bitmap Size";
        public const string MultiLinkTrafficIndicationControlAidOffsetDesc = "AID Offset";
        public const string MultiLinkTrafficIndicationControlReservedDesc = "Reserved";

        /* Aruba AP Health element */
        public const uint ArubaApHealthVersionMask = 0x00000007;
        /// <summary>
        /// The nine AP health masks cover all 32 bits once. For example, v = 0x00045131 gives
        /// Version 1, IP Version 0, and 1 for Uplink, Uplink Type, Network Layer, Proxy Server,
        /// Activate and Central.
        /// </summary>
        public const uint ArubaApHealthIpVersionMask = 0x00000008;
        public const uint ArubaApHealthUplinkMask = 0x00000010;
        public const uint ArubaApHealthUplinkTypeMask = 0x000000E0;
        public const uint ArubaApHealthNetworkLayerMask = 0x00000F00;
        public const uint ArubaApHealthProxyServerMask = 0x00003000;
        /// <summary>
        /// Activate is four bits, read with &gt;&gt; 14, which gives 0 to 15. Central is three
        /// bits, read with &gt;&gt; 18, which gives 0 to 7.
        /// </summary>
        public const uint ArubaApHealthActivateMask = 0x0003C000;
        public const uint ArubaApHealthCentralMask = 0x001C0000;
        /// <summary>
        /// The reserved part is the top 11 bits, read with &gt;&gt; 21.
        /// </summary>
        public const uint ArubaApHealthReservedMask = 0xFFE00000;
        public const string ArubaApHealthVersionDesc = "Version";
        public const string ArubaApHealthIpVersionDesc = "IP Version";
        public const string ArubaApHealthUplinkDesc = "Uplink";
        public const string ArubaApHealthUplinkTypeDesc = "Uplink Type";
        public const string ArubaApHealthNetworkLayerDesc = "Network Layer";
        public const string ArubaApHealthProxyServerDesc = "Proxy Server";
        public const string ArubaApHealthActivateDesc = "Activate";
        public const string ArubaApHealthCentralDesc = "Central";
        public const string ArubaApHealthReservedDesc = "Reserved";
    }
}
