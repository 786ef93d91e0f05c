/*
 * Decodes Element ID Extension elements (tag 255) into trees of labelled subfields: ParseExtension
 * reads the extension ID from the first body byte and passes the same field and notes list to one
 * parser per kind. Each parser walks Data with a running index from 1, advancing by each field's
 * size, so the order of reads mirrors the byte layout. Rows get dot11.ext.* identifiers for
 * filtering, summaries go into notes, and each parser returns the element's identifier. Earlier
 * bits shape later layout: the HE channel width set picks MCS maps, Multi-Link presence bits pick
 * optional fields, and EHT PPE thresholds fix the map count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using WiFiExplorer.Extensions;

namespace WiFiExplorer
{
    public partial class InfoElement
    {
        /// <summary>
        /// Access categories by ACI, as WMM and MU EDCA parameter records number them.
        /// </summary>
        private static readonly Dictionary<int, string> AccessCategories = new Dictionary<int, string>()
        {
            { 0, "AC_BE (Best Effort)" }, { 1, "AC_BK (Background)" }, { 2, "AC_VI (Video)" }, { 3, "AC_VO (Voice)" },
        };

        /// <summary>
        /// Spatial stream counts of the 4-bit EHT NSS subfields; codes above 8 are reserved.
        /// </summary>
        private static readonly Dictionary<int, string> EhtNssValues = Enumerable.Range(0, 16)
            .ToDictionary(n => n, n => n == 0 ? "Not supported" : n <= 8 ? $"{n} spatial stream{(n > 1 ? "s" : "")}" : "Reserved");

        /// <summary>
        /// Element 255 carries its kind in the first body byte. The root adds no Element ID and
        /// Length rows for tag 255, so they are added here with the extension ID, and the body is
        /// handed to the parser for that extension. Parsers read from index 1; kinds without one
        /// are shown raw from index 1.
        /// </summary>
        private string ParseExtension(InfoElementField field, List<string> notes)
        {
            // Index 0 of Data is the extension ID, which is why every parser below starts its
            // reads at index 1; for example, in an HE Capabilities body the MAC capabilities sit
            // at indices 1 to 6.
            byte extTag = Data[0];

            // These three rows are added before dispatch so the header appears above any decoded
            // field. The extension row shows Unknown when TryGetDescription yields null for the
            // ID.
            field.AddSubfield("Element ID", Tag, "", null, null, InfoElementFieldOption.None);
            field.AddSubfield("Length", Length, "bytes", null, null, InfoElementFieldOption.None);
            field.AddSubfield("Element ID Extension", extTag, ((IeExtTypes)extTag).TryGetDescription() ?? "Unknown", null, null, InfoElementFieldOption.None);

            // Every case passes on the identifier its parser returns. Adding a kind means adding
            // an IeExtTypes case here and a parser that reads from index 1.
            switch ((IeExtTypes)extTag)
            {
                case IeExtTypes.HeCapabilities:
                    return ParseExtensionHeCapabilities(field, notes);
                case IeExtTypes.HeOperation:
                    return ParseExtensionHeOperation(field, notes);
                case IeExtTypes.UoraParameterSet:
                    return ParseExtensionUoraParameterSet(field, notes);
                case IeExtTypes.MuEdcaParameterSet:
                    return ParseExtensionMuEdcaParameterSet(field, notes);
                case IeExtTypes.SpatialReuseParameterSet:
                    return ParseExtensionSpatialReuseParameterSet(field, notes);
                case IeExtTypes.NdpFeedbackReportParameterSet:
                    return ParseExtensionNdpFeedbackReportParameterSet(field, notes);
                case IeExtTypes.BssColorChangeAnnouncement:
                    return ParseExtensionBssColorChangeAnnouncement(field, notes);
                case IeExtTypes.QuietTimePeriodSetup:
                    // Quiet Time Period Setup has no decoder of its own, so its body from index 1
                    // is shown raw under its own identifier.
                    return ParseGeneric(field, "dot11.ext.quiet_time_period_setup", 1);
                case IeExtTypes.EssReport:
                    return ParseExtensionEssReport(field, notes);
                case IeExtTypes.HeBssLoad:
                    return ParseExtensionHeBssLoad(field, notes);
                case IeExtTypes.MultipleBssidConfiguration:
                    return ParseExtensionMultipleBssidConfiguration(field, notes);
                case IeExtTypes.NonInheritance:
                    return ParseExtensionNonInheritance(field, notes);
                case IeExtTypes.He6GhzBandCapabilities:
                    return ParseExtensionHe6GhzBandCapabilities(field, notes);
                case IeExtTypes.EhtOperation:
                    return ParseExtensionEhtOperation(field, notes);
                case IeExtTypes.MultiLink:
                    return ParseExtensionMultiLink(field, notes);
                case IeExtTypes.EhtCapabilities:
                    return ParseExtensionEhtCapabilities(field, notes);
                case IeExtTypes.MultiLinkTrafficIndication:
                    return ParseExtensionMultiLinkTrafficIndication(field, notes);
                default:
                    // Unknown kinds get an identifier that carries the numeric extension ID; an ID
                    // of 200 gives dot11.ext.unknown.200, so different unknown kinds stay apart in
                    // filters.
                    return ParseGeneric(field, $"dot11.ext.unknown.{extTag}", 1);
            }
        }

        /// <summary>
        /// The ACI/AIFSN and ECWmin/ECWmax octets that WMM AC parameter records and MU EDCA
        /// parameter records share.
        /// </summary>
        private static void AddAciAifsnAndEcw(InfoElementField field, byte aciAifsn, byte ecw, string identifier)
        {
            // Each octet becomes a hex parent row with its bitfields beneath it. identifier is
            // only a prefix: each decoded bitfield appends its own suffix, such as .aifsn, .acm or
            // .ecw_min. The reserved bits get no identifier, so they cannot be filtered on.
            InfoElementField aciField = field.AddSubfield("ACI/AIFSN", $"0x{aciAifsn:x2}");
            aciField.AddDecimalBitfieldWith8BitMask(IeFields.WmmAcpAifsnDesc, IeFields.WmmAcpAifsnMask, aciAifsn, $"{identifier}.aifsn");
            aciField.AddBoolBitfieldWith8BitMask(IeFields.WmmAcpAcmDesc, IeFields.WmmAcpAcmMask, aciAifsn, "Yes", "No", $"{identifier}.acm");
            // The ACI is shown through AccessCategories, whose keys 0 to 3 are the ACI values.
            aciField.AddValueBitfieldWith8BitMask(IeFields.WmmAcpAciDesc, IeFields.WmmAcpAciMask, aciAifsn, AccessCategories, $"{identifier}.aci");
            aciField.AddBitfieldWith8BitMask(IeFields.WmmAcpReservedDesc, IeFields.WmmAcpReservedMask, aciAifsn);

            InfoElementField ecwField = field.AddSubfield("ECWmin/ECWmax", $"0x{ecw:x2}");
            ecwField.AddDecimalBitfieldWith8BitMask(IeFields.WmmEcwMinDesc, IeFields.WmmEcwMinMask, ecw, $"{identifier}.ecw_min");
            ecwField.AddDecimalBitfieldWith8BitMask(IeFields.WmmEcwMaxDesc, IeFields.WmmEcwMaxMask, ecw, $"{identifier}.ecw_max");
        }

        /// <summary>
        /// One 3-byte MU AC parameter record at offset: ACI/AIFSN, ECWmin/ECWmax and the MU EDCA
        /// timer in units of 8 TUs. The identifiers follow the ACI in the record, not the order of
        /// the records.
        /// </summary>
        private void ParseMuacParamRecord(InfoElementField field, byte[] data, int offset)
        {
            // The entries follow the order of AccessCategories, so ACI 0 gives be, 1 bk, 2 vi and
            // 3 vo.
            string[] acs = { "be", "bk", "vi", "vo" };

            byte aciAifsn = data[offset];
            byte ecw = data[offset + 1];
            byte timer = data[offset + 2];
            // The suffix comes from the record's own ACI, taken with the mask and shifted down by
            // 5 to index acs. A record with ACI 2 therefore yields
            // dot11.ext.mu_edca_parameter_set.muac_vi wherever it sits in the element.
            string identifier = $"dot11.ext.mu_edca_parameter_set.muac_{acs[(aciAifsn & IeFields.WmmAcpAciMask) >> 5]}";

            AddAciAifsnAndEcw(field, aciAifsn, ecw, identifier);
            // The timer is shown as its raw count with the unit attached, not converted: a value
            // of 4 reads as 4 × 8 TU, that is 32 TU.
            field.AddSubfield("MU EDCA Timer", timer, "× 8 TU", $"{identifier}.mu_edca_timer");
        }

        #region HE

        /// <summary>
        /// Decodes the 6-byte MAC and 11-byte PHY capabilities, then the MCS maps whose number the
        /// PHY channel width set decides, then the PPE threshold header. A spatial stream note is
        /// taken from the Rx map for 80 MHz and below.
        /// </summary>
        private string ParseExtensionHeCapabilities(InfoElementField field, List<string> notes)
        {
            // i is the running read position in Data. Every read below advances it, so the reads
            // must stay in the element's byte order; moving one would shift every later field.
            const string id = "dot11.ext.he_capabilities";
            int i = 1;

            //HE MAC Capabilities Information
            ulong macCap = 0;
            // The six MAC capability bytes are assembled little-endian into one 48-bit value, with
            // byte n landing at bits 8n to 8n+7. Bytes 01 00 00 00 00 80 give 0x800000000001.
            // BitConverter has no 6-byte read, hence the loop.
            for (int n = 0; n < 6; n++)
            {
                macCap |= (ulong)Data[i + n] << (8 * n);
            }
            i += 6;

            // x12 pads to twelve hex digits so all 48 bits show. Every bitfield below is cut from
            // macCap by its own 48-bit mask, so their order sets only the display order, not which
            // bits are read.
            InfoElementField macField = field.AddSubfield("HE MAC Capabilities Information", $"0x{macCap:x12}");
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMacHtcHeSupportDesc, IeFields.HeCapMacHtcHeSupportMask, macCap, $"{id}.mac_cap.htc_he_support");
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMacTwtReqSupportDesc, IeFields.HeCapMacTwtReqSupportMask, macCap, $"{id}.mac_cap.twt_requester_support");
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMacTwtRspSupportDesc, IeFields.HeCapMacTwtRspSupportMask, macCap, $"{id}.mac_cap.twt_responder_support");
            // Value bitfields look the masked code up in the dictionary given. Each table in this
            // method has entries for codes 0 to 3.
            macField.AddValueBitfieldWith48BitMask(IeFields.HeCapMacDynFragmentationSupportDesc, IeFields.HeCapMacDynFragmentationSupportMask, macCap, new Dictionary<int, string>
            {
                { 0, "No support" }, { 1, "Level 1" }, { 2, "Level 2" }, { 3, "Level 3" }
            }, $"{id}.mac_cap.dynamic_fragmentation_support");
            // Decimal bitfields show the masked number itself, such as an exponent or a count,
            // with no table.
            macField.AddDecimalBitfieldWith48BitMask(IeFields.HeCapMacMaxFragMsdusDesc, IeFields.HeCapMacMaxFragMsdusMask, macCap, $"{id}.mac_cap.max_fragmented_msdus_exp");
            macField.AddValueBitfieldWith48BitMask(IeFields.HeCapMacMinFragSizeDesc, IeFields.HeCapMacMinFragSizeMask, macCap, new Dictionary<int, string>
            {
                { 0, "No restriction" }, { 1, "128 bytes" }, { 2, "256 bytes" }, { 3, "512 bytes" }
            }, $"{id}.mac_cap.min_fragment_size");
            macField.AddValueBitfieldWith48BitMask(IeFields.HeCapMacTrigFrmMacPaddingDurDesc, IeFields.HeCapMacTrigFrmMacPaddingDurMask, macCap, new Dictionary<int, string>
            {
                { 0, "0 µs" }, { 1, "8 µs" }, { 2, "16 µs" }, { 3, "Reserved" }
            }, $"{id}.mac_cap.trigger_frame_mac_padding_duration");
            macField.AddDecimalBitfieldWith48BitMask(IeFields.HeCapMacMultiTidAggRxSupportDesc, IeFields.HeCapMacMultiTidAggRxSupportMask, macCap, $"{id}.mac_cap.multi_tid_aggregation_rx_support");
            macField.AddValueBitfieldWith48BitMask(IeFields.HeCapMacHeLinkAdaptationSupportDesc, IeFields.HeCapMacHeLinkAdaptationSupportMask, macCap, new Dictionary<int, string>
            {
                { 0, "No feedback" }, { 1, "Reserved" }, { 2, "Unsolicited" }, { 3, "Both" }
            }, $"{id}.mac_cap.he_link_adaptation_support");
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMacAllAckSupportDesc, IeFields.HeCapMacAllAckSupportMask, macCap, $"{id}.mac_cap.all_ack_support");
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMacTrsSupportDesc, IeFields.HeCapMacTrsSupportMask, macCap, $"{id}.mac_cap.trs_support");
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMacBsrSupportDesc, IeFields.HeCapMacBsrSupportMask, macCap, $"{id}.mac_cap.bsr_support");
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMacBroadcastTwtSupportDesc, IeFields.HeCapMacBroadcastTwtSupportMask, macCap, $"{id}.mac_cap.broadcast_twt_support");
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMac32BitBaBitmapSupportDesc, IeFields.HeCapMac32BitBaBitmapSupportMask, macCap, $"{id}.mac_cap.32_bit_ba_bitmap_support");
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMacMuCascadingSupportDesc, IeFields.HeCapMacMuCascadingSupportMask, macCap, $"{id}.mac_cap.mu_cascading_support");
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMacAckEnabledAggSupportDesc, IeFields.HeCapMacAckEnabledAggSupportMask, macCap, $"{id}.mac_cap.ack_enabled_aggregation_support");
            macField.AddBitfieldWith48BitMask(IeFields.HeCapMacReservedBit24Desc, IeFields.HeCapMacReservedBit24Mask, macCap);
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMacOmControlSupportDesc, IeFields.HeCapMacOmControlSupportMask, macCap, $"{id}.mac_cap.om_control_support");
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMacOfdmaRaSupportDesc, IeFields.HeCapMacOfdmaRaSupportMask, macCap, $"{id}.mac_cap.ofdma_ra_support");
            macField.AddDecimalBitfieldWith48BitMask(IeFields.HeCapMacMaxAMpduLenExpDesc, IeFields.HeCapMacMaxAMpduLenExpMask, macCap, $"{id}.mac_cap.max_ampdu_length_exp_ext");
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMacAMsduFragSupportDesc, IeFields.HeCapMacAMsduFragSupportMask, macCap, $"{id}.mac_cap.amsdu_fragmentation_support");
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMacFlexibleTwtSchedSupportDesc, IeFields.HeCapMacFlexibleTwtSchedSupportMask, macCap, $"{id}.mac_cap.flexible_twt_schedule_support");
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMacRxCtlFrmMultiBssDesc, IeFields.HeCapMacRxCtlFrmMultiBssMask, macCap, $"{id}.mac_cap.rx_control_frame_to_multibss");
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMacBsrpBqrpAMpduAggDesc, IeFields.HeCapMacBsrpBqrpAMpduAggMask, macCap, $"{id}.mac_cap.bsrp_bqrp_ampdu_aggregation");
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMacQtpSupportDesc, IeFields.HeCapMacQtpSupportMask, macCap, $"{id}.mac_cap.qtp_support");
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMacBqrSupportDesc, IeFields.HeCapMacBqrSupportMask, macCap, $"{id}.mac_cap.bqr_support");
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMacPsrResponderDesc, IeFields.HeCapMacPsrResponderMask, macCap, $"{id}.mac_cap.psr_responder");
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMacNdpFeedbackReportSupportDesc, IeFields.HeCapMacNdpFeedbackReportSupportMask, macCap, $"{id}.mac_cap.ndp_feedback_report_support");
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMacOpsSupportDesc, IeFields.HeCapMacOpsSupportMask, macCap, $"{id}.mac_cap.ops_support");
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMacAMsduInAMpduSupportDesc, IeFields.HeCapMacAMsduInAMpduSupportMask, macCap, $"{id}.mac_cap.amsdu_not_under_ba_in_ack_enabled_ampdu_support");
            macField.AddDecimalBitfieldWith48BitMask(IeFields.HeCapMacMultiTidAggTxSupportDesc, IeFields.HeCapMacMultiTidAggTxSupportMask, macCap, $"{id}.mac_cap.multi_tid_aggregation_tx_support");
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMacHeSubchannelSelTxSupDesc, IeFields.HeCapMacHeSubchannelSelTxSupMask, macCap, $"{id}.mac_cap.he_subchannel_selective_transmission_support");
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMacUlToneRuSupportDesc, IeFields.HeCapMacUlToneRuSupportMask, macCap, $"{id}.mac_cap.ul_2x996_tone_ru_support");
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMacOmControlDisableRxDesc, IeFields.HeCapMacOmControlDisableRxMask, macCap, $"{id}.mac_cap.om_control_ul_mu_data_disable_rx_support");
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMacDynamicSmPowerSaveDesc, IeFields.HeCapMacDynamicSmPowerSaveMask, macCap, $"{id}.mac_cap.he_dynamic_sm_power_save");
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMacPuncturedSoundingSupportDesc, IeFields.HeCapMacPuncturedSoundingSupportMask, macCap, $"{id}.mac_cap.punctured_sounding_support");
            macField.AddBoolBitfieldWith48BitMask(IeFields.HeCapMacHtAndVhtTriggerFrameRxSupportDesc, IeFields.HeCapMacHtAndVhtTriggerFrameRxSupportMask, macCap, $"{id}.mac_cap.ht_and_vht_trigger_frame_rx_support");

            //HE PHY Capabilities Information: 11 bytes, B0 to B87
            InfoElementField phyField = field.AddSubfield("HE PHY Capabilities Information", Data, i, 11);

            // The channel width set is the first PHY byte. It stays in cws because its B2 and B3
            // later decide whether the 160 MHz and 80+80 MHz MCS maps follow. The PHY parent row
            // above only displays the 11 raw bytes and does not advance i. The reads here consume
            // them: 1 for this byte and 2 for each of five 16-bit groups, 1 + 5 × 2 = 11, leaving
            // i at 18, where the MCS maps begin.
            byte cws = Data[i++];
            InfoElementField cwsField = phyField.AddSubfield("Supported Channel Width Set", $"0x{cws:x2}");
            // Each tuple is mask, description and identifier. The reserved entry passes a null
            // identifier, so it is listed but not filterable.
            AddFlagBitfields(cwsField, cws, new (byte, string, string?)[]
            {
                (IeFields.HeCapPhyCws40In24GhzMask, IeFields.HeCapPhyCws40In24GhzDesc, $"{id}.phy_cap.cws.40mhz_24ghz"),
                (IeFields.HeCapPhyCws40And80In5GhzMask, IeFields.HeCapPhyCws40And80In5GhzDesc, $"{id}.phy_cap.cws.40_80mhz_5ghz"),
                (IeFields.HeCapPhyCws160In5GhzMask, IeFields.HeCapPhyCws160In5GhzDesc, $"{id}.phy_cap.cws.160mhz_5ghz"),
                (IeFields.HeCapPhyCws160And80Plus80In5GhzMask, IeFields.HeCapPhyCws160And80Plus80In5GhzDesc, $"{id}.phy_cap.cws.160_80p80mhz_5ghz"),
                (IeFields.HeCapPhyCws242ToneIn24GhzMask, IeFields.HeCapPhyCws242ToneIn24GhzDesc, $"{id}.phy_cap.cws.242_tone_ru_24ghz"),
                (IeFields.HeCapPhyCws242ToneIn5GhzMask, IeFields.HeCapPhyCws242ToneIn5GhzDesc, $"{id}.phy_cap.cws.242_tone_ru_5ghz"),
                (IeFields.HeCapPhyCwsReservedMask, IeFields.HeCapPhyCwsReservedDesc, null),
            });

            // Constellations used with dual carrier modulation.
            Dictionary<int, string> dcmConstellations = new Dictionary<int, string>()
            {
                { 0, "Not supported" }, { 1, "BPSK" }, { 2, "QPSK" }, { 3, "16-QAM" },
            };

            // Each 16-bit group is read little-endian, and the masks select bits within the group.
            // Bit 9 of the PHY capabilities is therefore bit 1 of phyB8.
            ushort phyB8 = BitConverter.ToUInt16(Data, i);
            i += 2;
            InfoElementField phyB8Field = phyField.AddSubfield("PHY Capabilities (Bits 8-23)", $"0x{phyB8:x4}");
            phyB8Field.AddDecimalBitfieldWith16BitMask(IeFields.HeCapPhyB8ToB23PuncPreambleRxDesc, IeFields.HeCapPhyB8ToB23PuncPreambleRxMask, phyB8, $"{id}.phy_cap.punctured_preamble_rx");
            // Device class passes its own texts: a set bit shows Class A and a clear bit Class B.
            phyB8Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB8ToB23DevicelClassDesc, IeFields.HeCapPhyB8ToB23DevicelClassMask, phyB8, "Class A", "Class B", $"{id}.phy_cap.device_class");
            phyB8Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB8ToB23LdpcCodingInPayloadDesc, IeFields.HeCapPhyB8ToB23LdpcCodingInPayloadMask, phyB8, $"{id}.phy_cap.ldpc_coding_in_payload");
            phyB8Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB8ToB23HeSuPpdu1xHeLft8UsDesc, IeFields.HeCapPhyB8ToB23HeSuPpdu1xHeLft8UsMask, phyB8, $"{id}.phy_cap.he_su_ppdu_1x_he_ltf_08us_gi");
            phyB8Field.AddDecimalBitfieldWith16BitMask(IeFields.HeCapPhyB8ToB23MidambleTxRxMaxNstsDesc, IeFields.HeCapPhyB8ToB23MidambleTxRxMaxNstsMask, phyB8, $"{id}.phy_cap.midamble_tx_rx_max_nsts");
            phyB8Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB8ToB23Ndp4xHeLft4x32UsDesc, IeFields.HeCapPhyB8ToB23Ndp4xHeLft4x32UsMask, phyB8, $"{id}.phy_cap.ndp_4x_he_ltf_32us_gi");
            phyB8Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB8ToB23StbcTxLt80MhzDesc, IeFields.HeCapPhyB8ToB23StbcTxLt80MhzMask, phyB8, $"{id}.phy_cap.stbc_tx_le_80mhz");
            phyB8Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB8ToB23StbcRxLt80MhzDesc, IeFields.HeCapPhyB8ToB23StbcRxLt80MhzMask, phyB8, $"{id}.phy_cap.stbc_rx_le_80mhz");
            phyB8Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB8ToB23DopplerTxDesc, IeFields.HeCapPhyB8ToB23DopplerTxMask, phyB8, $"{id}.phy_cap.doppler_tx");
            phyB8Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB8ToB23DopplerRxDesc, IeFields.HeCapPhyB8ToB23DopplerRxMask, phyB8, $"{id}.phy_cap.doppler_rx");
            phyB8Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB8ToB23FullBwUlMuMimoDesc, IeFields.HeCapPhyB8ToB23FullBwUlMuMimoMask, phyB8, $"{id}.phy_cap.full_bw_ul_mu_mimo");
            phyB8Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB8ToB23PartialBwUlMuMimoDesc, IeFields.HeCapPhyB8ToB23PartialBwUlMuMimoMask, phyB8, $"{id}.phy_cap.partial_bw_ul_mu_mimo");

            // dcmConstellations serves both the Tx and Rx constellation fields, so both use the
            // same code-to-name table.
            ushort phyB24 = BitConverter.ToUInt16(Data, i);
            i += 2;
            InfoElementField phyB24Field = phyField.AddSubfield("PHY Capabilities (Bits 24-39)", $"0x{phyB24:x4}");
            phyB24Field.AddValueBitfieldWith16BitMask(IeFields.HeCapPhyB24ToB39DcmMaxConstTxDesc, IeFields.HeCapPhyB24ToB39DcmMaxConstTxMask, phyB24, dcmConstellations, $"{id}.phy_cap.dcm_max_constellation_tx");
            // The DCM NSS fields are single bits shown as stream counts: set means 2 SS and clear
            // means 1 SS.
            phyB24Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB24ToB39DcmMaxNssTxDesc, IeFields.HeCapPhyB24ToB39DcmMaxNssTxMask, phyB24, "2 SS", "1 SS", $"{id}.phy_cap.dcm_max_nss_tx");
            phyB24Field.AddValueBitfieldWith16BitMask(IeFields.HeCapPhyB24ToB39DcmMaxConstRxDesc, IeFields.HeCapPhyB24ToB39DcmMaxConstRxMask, phyB24, dcmConstellations, $"{id}.phy_cap.dcm_max_constellation_rx");
            phyB24Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB24ToB39DcmMaxNssRxDesc, IeFields.HeCapPhyB24ToB39DcmMaxNssRxMask, phyB24, "2 SS", "1 SS", $"{id}.phy_cap.dcm_max_nss_rx");
            phyB24Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB24ToB39RxHeMuPpduDesc, IeFields.HeCapPhyB24ToB39RxHeMuPpduMask, phyB24, $"{id}.phy_cap.rx_partial_bw_su_20mhz_he_mu_ppdu");
            phyB24Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB24ToB39SuBeamformerDesc, IeFields.HeCapPhyB24ToB39SuBeamformerMask, phyB24, $"{id}.phy_cap.su_beamformer");
            phyB24Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB24ToB39SuBeamformeeDesc, IeFields.HeCapPhyB24ToB39SuBeamformeeMask, phyB24, $"{id}.phy_cap.su_beamformee");
            phyB24Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB24ToB39MuBeamformerDesc, IeFields.HeCapPhyB24ToB39MuBeamformerMask, phyB24, $"{id}.phy_cap.mu_beamformer");
            phyB24Field.AddDecimalBitfieldWith16BitMask(IeFields.HeCapPhyB24ToB39BeamformeeStsLte80MhzDesc, IeFields.HeCapPhyB24ToB39BeamformeeStsLte80MhzMask, phyB24, $"{id}.phy_cap.beamformee_sts_le_80mhz");
            phyB24Field.AddDecimalBitfieldWith16BitMask(IeFields.HeCapPhyB24ToB39BeamformeeStsGt80MhzDesc, IeFields.HeCapPhyB24ToB39BeamformeeStsGt80MhzMask, phyB24, $"{id}.phy_cap.beamformee_sts_gt_80mhz");

            // phyB40 stays in scope after this group is displayed, because its PPE Thresholds
            // Present bit later decides whether the bytes after the MCS maps are decoded.
            ushort phyB40 = BitConverter.ToUInt16(Data, i);
            i += 2;
            InfoElementField phyB40Field = phyField.AddSubfield("PHY Capabilities (Bits 40-55)", $"0x{phyB40:x4}");
            phyB40Field.AddDecimalBitfieldWith16BitMask(IeFields.HeCapPhyB40ToB55NoSoundingDimsLte80MhzDesc, IeFields.HeCapPhyB40ToB55NoSoundingDimsLte80MhzMask, phyB40, $"{id}.phy_cap.sounding_dimensions_le_80mhz");
            phyB40Field.AddDecimalBitfieldWith16BitMask(IeFields.HeCapPhyB40ToB55NoSoundingDimsGt80MhzDesc, IeFields.HeCapPhyB40ToB55NoSoundingDimsGt80MhzMask, phyB40, $"{id}.phy_cap.sounding_dimensions_gt_80mhz");
            phyB40Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB40ToB55NgEq16SuFbDesc, IeFields.HeCapPhyB40ToB55NgEq16SuFbMask, phyB40, $"{id}.phy_cap.ng16_su_feedback");
            phyB40Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB40ToB55NgEq16MuFbDesc, IeFields.HeCapPhyB40ToB55NgEq16MuFbMask, phyB40, $"{id}.phy_cap.ng16_mu_feedback");
            phyB40Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB40ToB55CodebookSizeSuFbDesc, IeFields.HeCapPhyB40ToB55CodebookSizeSuFbMask, phyB40, $"{id}.phy_cap.codebook_size_su_feedback");
            phyB40Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB40ToB55CodebookSizeMuFbDesc, IeFields.HeCapPhyB40ToB55CodebookSizeMuFbMask, phyB40, $"{id}.phy_cap.codebook_size_mu_feedback");
            phyB40Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB40ToB55TrigSuBfFbDesc, IeFields.HeCapPhyB40ToB55TrigSuBfFbMask, phyB40, $"{id}.phy_cap.triggered_su_bf_feedback");
            phyB40Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB40ToB55TrigMuBfFbDesc, IeFields.HeCapPhyB40ToB55TrigMuBfFbMask, phyB40, $"{id}.phy_cap.triggered_mu_bf_feedback");
            phyB40Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB40ToB55TrigCqiFbDesc, IeFields.HeCapPhyB40ToB55TrigCqiFbMask, phyB40, $"{id}.phy_cap.triggered_cqi_feedback");
            phyB40Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB40ToB55PartialBwErDesc, IeFields.HeCapPhyB40ToB55PartialBwErMask, phyB40, $"{id}.phy_cap.partial_bw_extended_range");
            phyB40Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB40ToB55PartialBwDlMuMimoDesc, IeFields.HeCapPhyB40ToB55PartialBwDlMuMimoMask, phyB40, $"{id}.phy_cap.partial_bw_dl_mu_mimo");
            phyB40Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB40ToB55PpeThresholdsPresentDesc, IeFields.HeCapPhyB40ToB55PpeThresholdsPresentMask, phyB40, "Yes", "No", $"{id}.phy_cap.ppe_thresholds_present");

            ushort phyB56 = BitConverter.ToUInt16(Data, i);
            i += 2;
            InfoElementField phyB56Field = phyField.AddSubfield("PHY Capabilities (Bits 56-71)", $"0x{phyB56:x4}");
            phyB56Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB56ToB71PsrBasedSrSupDesc, IeFields.HeCapPhyB56ToB71PsrBasedSrSupMask, phyB56, $"{id}.phy_cap.psr_based_sr_support");
            phyB56Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB56ToB71PwrBstFactorArSupDesc, IeFields.HeCapPhyB56ToB71PwrBstFactorArSupMask, phyB56, $"{id}.phy_cap.power_boost_factor_support");
            phyB56Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB56ToB71HeSuPpduEtcGiDesc, IeFields.HeCapPhyB56ToB71HeSuPpduEtcGiMask, phyB56, $"{id}.phy_cap.he_su_mu_ppdu_4x_he_ltf_08us_gi");
            // Max Nc is shown as its raw number.
            phyB56Field.AddDecimalBitfieldWith16BitMask(IeFields.HeCapPhyB56ToB71MaxNcDesc, IeFields.HeCapPhyB56ToB71MaxNcMask, phyB56, $"{id}.phy_cap.max_nc");
            phyB56Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB56ToB71StbcTxGt80MhzDesc, IeFields.HeCapPhyB56ToB71StbcTxGt80MhzMask, phyB56, $"{id}.phy_cap.stbc_tx_gt_80mhz");
            phyB56Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB56ToB71StbcRxGt80MhzDesc, IeFields.HeCapPhyB56ToB71StbcRxGt80MhzMask, phyB56, $"{id}.phy_cap.stbc_rx_gt_80mhz");
            phyB56Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB56ToB71HeErSuPpdu4EtcGiDesc, IeFields.HeCapPhyB56ToB71HeErSuPpdu4EtcGiMask, phyB56, $"{id}.phy_cap.he_er_su_ppdu_4x_he_ltf_08us_gi");
            phyB56Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB56ToB7120In40In24GhzDesc, IeFields.HeCapPhyB56ToB7120In40In24GhzMask, phyB56, $"{id}.phy_cap.20mhz_in_40mhz_he_ppdu_24ghz");
            phyB56Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB56ToB7120In160And80Plus80PpduDesc, IeFields.HeCapPhyB56ToB7120In160And80Plus80PpduMask, phyB56, $"{id}.phy_cap.20mhz_in_160mhz_he_ppdu");
            phyB56Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB56ToB7180In160And80Plus80PpduDesc, IeFields.HeCapPhyB56ToB7180In160And80Plus80PpduMask, phyB56, $"{id}.phy_cap.80mhz_in_160mhz_he_ppdu");
            phyB56Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB56ToB71HeERSuPpdu1EtcGiDesc, IeFields.HeCapPhyB56ToB71HeERSuPpdu1EtcGiMask, phyB56, $"{id}.phy_cap.he_er_su_ppdu_1x_he_ltf_08us_gi");
            phyB56Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB56ToB71MidambleTxRx2x1xHeLtfDesc, IeFields.HeCapPhyB56ToB71MidambleTxRx2x1xHeLtfMask, phyB56, $"{id}.phy_cap.midamble_tx_rx_2x_1x_he_ltf");
            phyB56Field.AddValueBitfieldWith16BitMask(IeFields.HeCapPhyB56ToB71DcmMaxRuDesc, IeFields.HeCapPhyB56ToB71DcmMaxRuMask, phyB56, new Dictionary<int, string>
            {
                { 0, "242-tone RU" }, { 1, "484-tone RU" }, { 2, "996-tone RU" }, { 3, "2x996-tone RU" }
            }, $"{id}.phy_cap.dcm_max_ru");

            // This last group closes the 11 PHY bytes at bit 87.
            ushort phyB72 = BitConverter.ToUInt16(Data, i);
            i += 2;
            InfoElementField phyB72Field = phyField.AddSubfield("PHY Capabilities (Bits 72-87)", $"0x{phyB72:x4}");
            phyB72Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB72ToB87Longer16OfdmSymbolDesc, IeFields.HeCapPhyB72ToB87Longer16OfdmSymbolMask, phyB72, $"{id}.phy_cap.longer_than_16_he_sigb_symbols");
            phyB72Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB72ToB87NonTriggeredFeedbackDesc, IeFields.HeCapPhyB72ToB87NonTriggeredFeedbackMask, phyB72, $"{id}.phy_cap.non_triggered_cqi_feedback");
            phyB72Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB72ToB87Tx1024QamSupportDesc, IeFields.HeCapPhyB72ToB87Tx1024QamSupportMask, phyB72, $"{id}.phy_cap.tx_1024_qam_lt_242_tone_ru");
            phyB72Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB72ToB87Rx1024QamSupportDesc, IeFields.HeCapPhyB72ToB87Rx1024QamSupportMask, phyB72, $"{id}.phy_cap.rx_1024_qam_lt_242_tone_ru");
            phyB72Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB72ToB87RxFullBwCompressedDesc, IeFields.HeCapPhyB72ToB87RxFullBwCompressedMask, phyB72, $"{id}.phy_cap.rx_full_bw_su_compressed_sigb");
            phyB72Field.AddBoolBitfieldWith16BitMask(IeFields.HeCapPhyB72ToB87RxFullBwNonCompressedDesc, IeFields.HeCapPhyB72ToB87RxFullBwNonCompressedMask, phyB72, $"{id}.phy_cap.rx_full_bw_su_non_compressed_sigb");
            phyB72Field.AddValueBitfieldWith16BitMask(IeFields.HeCapPhyB72ToB87NominalPacketPaddingDesc, IeFields.HeCapPhyB72ToB87NominalPacketPaddingMask, phyB72, new Dictionary<int, string>
            {
                { 0, "0 µs" }, { 1, "8 µs" }, { 2, "16 µs" }, { 3, "Reserved" }
            }, $"{id}.phy_cap.nominal_packet_padding");
            // The HE MU PPDU RU Rx max bits and bits 81 to 87 are added as plain bitfields without
            // identifiers.
            phyB72Field.AddBitfieldWith16BitMask(IeFields.HeCapPhyB72ToB87HeMuPpduRuRxMaxDesc, IeFields.HeCapPhyB72ToB87HeMuPpduRuRxMaxMask, phyB72);
            phyB72Field.AddBitfieldWith16BitMask(IeFields.HeCapPhyB72ToB87ReservedBits81To87Desc, IeFields.HeCapPhyB72ToB87ReservedBits81To87Mask, phyB72);

            //Supported HE-MCS And NSS Set: the 80 MHz maps always, the 160 MHz maps when B2 of the
            //channel width set is set and the 80+80 MHz maps when B3 is set.
            ushort[] mapMasks = { IeFields.HeMcsMap1SsMask, IeFields.HeMcsMap2SsMask, IeFields.HeMcsMap3SsMask, IeFields.HeMcsMap4SsMask,
                IeFields.HeMcsMap5SsMask, IeFields.HeMcsMap6SsMask, IeFields.HeMcsMap7SsMask, IeFields.HeMcsMap8SsMask };
            string[] mapLabels = { IeFields.HeMcsMap1SsDesc, IeFields.HeMcsMap2SsDesc, IeFields.HeMcsMap3SsDesc, IeFields.HeMcsMap4SsDesc,
                IeFields.HeMcsMap5SsDesc, IeFields.HeMcsMap6SsDesc, IeFields.HeMcsMap7SsDesc, IeFields.HeMcsMap8SsDesc };
            // These are the four codes of each per-stream subfield; code 3 marks a stream count
            // the device does not support.
            Dictionary<int, string> maxHeMcses = new Dictionary<int, string>()
            {
                { 0, "HE-MCS 0-7" }, { 1, "HE-MCS 0-9" }, { 2, "HE-MCS 0-11" }, { 3, "Not supported" },
            };

            // This parent has an empty value and groups whichever maps the element carries.
            InfoElementField mcsField = field.AddSubfield("Supported HE-MCS And NSS Set", string.Empty);

            // AddMcsMap reads the next two bytes and advances the captured i, so the calls below
            // must run in element order: Rx before Tx, and 80 MHz before 160 MHz before 80+80 MHz.
            // It returns the raw map so the caller can keep the Rx 80 MHz one.
            ushort AddMcsMap(string name, string identifier)
            {
                ushort map = BitConverter.ToUInt16(Data, i);
                i += 2;

                InfoElementField mapField = mcsField.AddSubfield(name, $"0x{map:x4}", "", identifier);
                // All eight per-stream subfields share maxHeMcses and take no identifier; only the
                // whole map row is filterable.
                for (int ss = 0; ss < 8; ss++)
                {
                    mapField.AddValueBitfieldWith16BitMask(mapLabels[ss], mapMasks[ss], map, maxHeMcses);
                }

                return map;
            }

            // Only the Rx map for 80 MHz and below is kept, because it alone feeds the spatial
            // stream note; the Tx map is shown and discarded.
            ushort rxMap80 = AddMcsMap("Rx HE-MCS Map <= 80 MHz", $"{id}.mcs_nss.rx_mcs_map_le_80mhz");
            AddMcsMap("Tx HE-MCS Map <= 80 MHz", $"{id}.mcs_nss.tx_mcs_map_le_80mhz");

            // The map bytes follow from the width bits. With neither bit set they take 4 bytes;
            // with only the 160 MHz bit, 4 + 4 = 8; with both bits, 12.
            if ((cws & IeFields.HeCapPhyCws160In5GhzMask) != 0)
            {
                AddMcsMap("Rx HE-MCS Map 160 MHz", $"{id}.mcs_nss.rx_mcs_map_160mhz");
                AddMcsMap("Tx HE-MCS Map 160 MHz", $"{id}.mcs_nss.tx_mcs_map_160mhz");
            }

            if ((cws & IeFields.HeCapPhyCws160And80Plus80In5GhzMask) != 0)
            {
                AddMcsMap("Rx HE-MCS Map 80+80 MHz", $"{id}.mcs_nss.rx_mcs_map_80p80mhz");
                AddMcsMap("Tx HE-MCS Map 80+80 MHz", $"{id}.mcs_nss.tx_mcs_map_80p80mhz");
            }

            //PPE Thresholds: the NSS and RU index bitmask head the thresholds, which are shown raw.
            if ((phyB40 & IeFields.HeCapPhyB40ToB55PpeThresholdsPresentMask) != 0 && i < Length)
            {
                // Thresholds are decoded only when the PHY bit announces them and at least one
                // byte remains after the maps. Only the first byte, which holds the NSS and the RU
                // index bitmask, is split into bitfields.
                byte ppeHeader = Data[i];
                InfoElementField ppeField = field.AddSubfield("PPE Thresholds", Data, i, $"{id}.ppe_thresholds");
                ppeField.AddDecimalBitfieldWith8BitMask(IeFields.HeCapPpeThresholdsNssDesc, IeFields.HeCapPpeThresholdsNssMask, ppeHeader, $"{id}.ppe_thresholds.nss");
                ppeField.AddHexBitfieldWith8BitMask(IeFields.HeCapPpeThresholdsRuIndexBitmaskDesc, IeFields.HeCapPpeThresholdsRuIndexBitmaskMask, ppeHeader, $"{id}.ppe_thresholds.ru_index_bitmask");
            }

            // A count of zero adds no note; one gives 1 Spatial Stream, and more take the plural.
            int streams = StreamsInMcsMap(rxMap80);
            if (streams > 0)
                notes.Add($"{streams} Spatial Stream{(streams > 1 ? "s" : "")}");

            return id;
        }

        /// <summary>
        /// Reads a single byte; the note turns both exponents into OCW values.
        /// </summary>
        private string ParseExtensionUoraParameterSet(InfoElementField field, List<string> notes)
        {
            // The OCW Range: EOCWmin in bits 0-2, EOCWmax in bits 3-5; OCW = 2^EOCW - 1.
            byte ocwRange = Data[1];

            InfoElementField ocwField = field.AddSubfield("OCW Range", $"0x{ocwRange:x2}");
            ocwField.AddDecimalBitfieldWith8BitMask("EOCWmin", 0x07, ocwRange, "dot11.ext.uora_parameter_set.eocw_min");
            ocwField.AddDecimalBitfieldWith8BitMask("EOCWmax", 0x38, ocwRange, "dot11.ext.uora_parameter_set.eocw_max");
            ocwField.AddBitfieldWith8BitMask("Reserved", 0xC0, ocwRange);

            // For ocwRange 0x1A, EOCWmin is 2 and EOCWmax is 0x18 >> 3 = 3. 1 << 2 minus 1 gives 3
            // and 1 << 3 minus 1 gives 7, so the note reads OCW Range: 3-7.
            notes.Add($"OCW Range: {(1 << (ocwRange & 0x07)) - 1}-{(1 << ((ocwRange & 0x38) >> 3)) - 1}");

            return "dot11.ext.uora_parameter_set";
        }

        /// <summary>
        /// The body is one byte, shown with its byte count.
        /// </summary>
        private string ParseExtensionNdpFeedbackReportParameterSet(InfoElementField field, List<string> notes)
        {
            // The threshold is 2^exponent bytes of buffered traffic.
            byte exponent = Data[1];
            // The suffix shows 2^exponent with the exponent capped at 30. 1 << 31 is negative as
            // an int, and C# keeps only the low five bits of the shift count, so exponent 32 would
            // show 1. An exponent of 10 shows 1024 bytes; any exponent of 30 or more shows
            // 1073741824 bytes.
            field.AddSubfield("Resource Request Buffer Threshold Exponent", exponent, $"({1 << Math.Min((int)exponent, 30)} bytes)", "dot11.ext.ndp_feedback_report_parameter_set.resource_request_buffer_threshold_exponent");

            return "dot11.ext.ndp_feedback_report_parameter_set";
        }

        /// <summary>
        /// The body is two bytes: the countdown, then the new color byte.
        /// </summary>
        private string ParseExtensionBssColorChangeAnnouncement(InfoElementField field, List<string> notes)
        {
            int i = 1;

            byte countdown = Data[i++];
            // The countdown is shown as its raw count with TBTT as the unit.
            field.AddSubfield("Color Switch Countdown", countdown, "TBTT", "dot11.ext.bss_color_change.color_switch_countdown");

            byte newColorInfo = Data[i++];
            InfoElementField colorField = field.AddSubfield("New BSS Color Information", $"0x{newColorInfo:x2}");
            colorField.AddDecimalBitfieldWith8BitMask("New BSS Color", IeFields.HeOperBssColorMask, newColorInfo, "dot11.ext.bss_color_change.new_bss_color");
            // The top two bits are shown as reserved, with no identifier.
            colorField.AddBitfieldWith8BitMask("Reserved", 0xC0, newColorInfo);

            // The note combines both bytes: a color byte of 5 with a countdown of 3 reads New BSS
            // Color: 5 in 3 TBTT. The color is the byte masked with the HE Operation BSS color
            // mask.
            notes.Add($"New BSS Color: {newColorInfo & IeFields.HeOperBssColorMask} in {countdown} TBTT");

            return "dot11.ext.bss_color_change";
        }

        private string ParseExtensionEssReport(InfoElementField field, List<string> notes)
        {
            // The single ESS Information byte holds two flags and the 6-bit threshold code in bits
            // 2 to 7, the 0xFC mask used below.
            byte essInfo = Data[1];

            // The threshold is coded as the RSSI in dBm plus 100; 63 means no recommendation.
            Dictionary<int, string> thresholds = Enumerable.Range(0, 64).ToDictionary(n => n, n => n == 63 ? "No recommendation" : $"{n - 100} dBm");

            InfoElementField essField = field.AddSubfield("ESS Information", $"0x{essInfo:x2}");
            essField.AddBoolBitfieldWith8BitMask("Planned ESS", 0x01, essInfo, "Yes", "No", "dot11.ext.ess_report.planned_ess");
            essField.AddBoolBitfieldWith8BitMask("Edge of ESS", 0x02, essInfo, "Yes", "No", "dot11.ext.ess_report.edge_of_ess");
            // The out parameter receives the table text for the code, which the note reuses. Code
            // 30 shows -70 dBm and code 63 No recommendation. The table covers all 64 codes a
            // 6-bit field can hold, so every value has text.
            essField.AddValueBitfieldWith8BitMask("Recommended BSS Transition RSSI Threshold Within ESS", 0xFC, essInfo, thresholds, out string threshold, "dot11.ext.ess_report.bss_transition_rssi_threshold");

            notes.Add($"RSSI Threshold: {threshold}");

            return "dot11.ext.ess_report";
        }

        private string ParseExtensionHeBssLoad(InfoElementField field, List<string> notes)
        {
            int i = 1;

            // The layout is fixed: the station count at indices 1 and 2, little-endian, then the
            // utilization, frequency underutilization and spatial stream underutilization bytes at
            // 3, 4 and 5.
            ushort staCount = BitConverter.ToUInt16(Data, i);
            i += 2;
            byte utilization = Data[i++];
            byte frequencyUnderutilization = Data[i++];
            byte spatialStreamUnderutilization = Data[i++];

            // Like the BSS Load element, the 0-255 fractions are shown as percentages.
            field.AddSubfield("HE STA Count", staCount, "", "dot11.ext.he_bss_load.he_sta_count");
            // Integer arithmetic truncates: 128 gives 12800 / 255 = 50%, 255 gives 100% and 1
            // gives 0%. The raw byte is shown beside the percentage in parentheses.
            field.AddSubfield("Utilization", $"{utilization * 100 / 255}%", $"({utilization})", "dot11.ext.he_bss_load.utilization");
            field.AddSubfield("Frequency Underutilization", $"{frequencyUnderutilization * 100 / 255}%", $"({frequencyUnderutilization})", "dot11.ext.he_bss_load.frequency_underutilization");
            field.AddSubfield("Spatial Stream Underutilization", $"{spatialStreamUnderutilization * 100 / 255}%", $"({spatialStreamUnderutilization})", "dot11.ext.he_bss_load.spatial_stream_underutilization");

            // The note repeats the count and the same truncated utilization.
            notes.Add($"HE Station Count: {staCount}, Utilization: {utilization * 100 / 255}%");

            return "dot11.ext.he_bss_load";
        }

        #endregion

        #region EHT and Multi-Link

        /// <summary>
        /// The control word gives the variant and which Common Info fields are present. The Common
        /// Info starts with its own length, which is trusted over the fields decoded from it; the
        /// Link Info after it is a list of subelements, of which Per-STA Profiles (0) of the Basic
        /// variant are decoded down to their STA Info.
        /// </summary>
        private string ParseExtensionMultiLink(InfoElementField field, List<string> notes)
        {
            const string id = "dot11.ext.multi_link";
            // The control word takes indices 1 and 2, so the Common Info, and with it its length
            // byte, starts at index 3.
            int i = 1;

            ushort control = BitConverter.ToUInt16(Data, i);
            i += 2;
            // type decides which presence bits exist and which Common Info fields can follow.
            // Codes outside the types table still parse and take the default branch.
            int type = control & IeFields.MultiLinkControlTypeMask;

            Dictionary<int, string> types = new Dictionary<int, string>()
            {
                { 0, "Basic" }, { 1, "Probe Request" }, { 2, "Reconfiguration" }, { 3, "TDLS" }, { 4, "Priority Access" },
            };

            InfoElementField controlField = field.AddSubfield("Multi-Link Control", $"0x{control:x4}");
            // A type code without an entry in types may leave typeName null; the note then reads
            // Unknown.
            controlField.AddValueBitfieldWith16BitMask(IeFields.MultiLinkControlTypeDesc, IeFields.MultiLinkControlTypeMask, control, types, out string typeName, $"{id}.control.type");
            controlField.AddBitfieldWith16BitMask(IeFields.MultiLinkControlReservedDesc, IeFields.MultiLinkControlReservedMask, control);
            notes.Add(typeName ?? "Unknown");

            // The Basic masks are at control word positions; those of the other variants count
            // from the presence bitmap, so they are moved up by its offset of 4 bits.
            switch (type)
            {
                case 0:
                    // Basic presence bits are tested with the masks as they stand, both here and
                    // when the Common Info is read, so the two places must keep using the same
                    // masks.
                    controlField.AddBoolBitfieldWith16BitMask(IeFields.MultiLinkControlBasicLinkIdInfoDesc, IeFields.MultiLinkControlBasicLinkIdInfoMask, control, "Yes", "No", $"{id}.control.link_id_info_present");
                    controlField.AddBoolBitfieldWith16BitMask(IeFields.MultiLinkControlBasicBssParamsChangeCountDesc, IeFields.MultiLinkControlBasicBssParamsChangeCountMask, control, "Yes", "No", $"{id}.control.bss_params_change_count_present");
                    controlField.AddBoolBitfieldWith16BitMask(IeFields.MultiLinkControlBasicMediumSyncDelayInfoDesc, IeFields.MultiLinkControlBasicMediumSyncDelayInfoMask, control, "Yes", "No", $"{id}.control.medium_sync_delay_info_present");
                    controlField.AddBoolBitfieldWith16BitMask(IeFields.MultiLinkControlBasicEmlCapabilitiesDesc, IeFields.MultiLinkControlBasicEmlCapabilitiesMask, control, "Yes", "No", $"{id}.control.eml_capabilities_present");
                    controlField.AddBoolBitfieldWith16BitMask(IeFields.MultiLinkControlBasicMldCapAndOperDesc, IeFields.MultiLinkControlBasicMldCapAndOperMask, control, "Yes", "No", $"{id}.control.mld_capabilities_present");
                    controlField.AddBoolBitfieldWith16BitMask(IeFields.MultiLinkControlBasicApMldIdDesc, IeFields.MultiLinkControlBasicApMldIdMask, control, "Yes", "No", $"{id}.control.ap_mld_id_present");
                    controlField.AddBoolBitfieldWith16BitMask(IeFields.MultiLinkControlBasicExtMldCapAndOperDesc, IeFields.MultiLinkControlBasicExtMldCapAndOperMask, control, "Yes", "No", $"{id}.control.ext_mld_capabilities_present");
                    controlField.AddBitfieldWith16BitMask(IeFields.MultiLinkControlBasicReservedDesc, IeFields.MultiLinkControlBasicReservedMask, control);
                    break;
                case 1:
                    // The Probe Request and Reconfiguration masks are shifted by 4 here and again
                    // where their presence bits are tested, so the shifted form must be used in
                    // both places.
                    controlField.AddBoolBitfieldWith16BitMask(IeFields.MultiLinkControlProbeRequestApMldIdDesc, (ushort)(IeFields.MultiLinkControlProbeRequestApMldIdMask << 4), control, "Yes", "No", $"{id}.control.ap_mld_id_present");
                    // unchecked lets the cast drop any bits the shift moves above bit 15; in a
                    // checked constant expression such a cast would not compile.
                    controlField.AddBitfieldWith16BitMask(IeFields.MultiLinkControlProbeRequestReservedDesc, unchecked((ushort)(IeFields.MultiLinkControlProbeRequestReservedMask << 4)), control);
                    break;
                case 2:
                    controlField.AddBoolBitfieldWith16BitMask(IeFields.MultiLinkControlReconfigurationMldMacAddrPresentDesc, (ushort)(IeFields.MultiLinkControlReconfigurationMldMacAddrPresentMask << 4), control, "Yes", "No", $"{id}.control.mld_mac_address_present");
                    controlField.AddBitfieldWith16BitMask(IeFields.MultiLinkControlReconfigurationReservedDesc, unchecked((ushort)(IeFields.MultiLinkControlReconfigurationReservedMask << 4)), control);
                    break;
                default:
                    // Other variants do not have their presence bits broken out; the whole bitmap
                    // is shown as one field.
                    controlField.AddBitfieldWith16BitMask(IeFields.MultiLinkControlPresenceBitmapDesc, IeFields.MultiLinkControlPresenceBitmapMask, control);
                    break;
            }

            //Common Info
            int commonStart = i;
            // The length counts its own byte, since the end is computed as commonStart plus this
            // length. A length of 12 read at index 3 ends the Common Info at 15.
            byte commonLength = Data[i++];

            InfoElementField commonField = field.AddSubfield("Common Info", string.Empty);
            // The length row comes first so the declared size shows even when fields after it are
            // not decoded.
            commonField.AddSubfield("Common Info Length", commonLength, "bytes", $"{id}.common_info.length");

            // An MLD MAC address opens the Common Info in every Basic element, and in
            // Reconfiguration only when its shifted presence bit is set; other variants read no
            // address.
            if (type == 0 || (type == 2 && (control & (IeFields.MultiLinkControlReconfigurationMldMacAddrPresentMask << 4)) != 0))
            {
                string mldMacAddress = MacAddressAt(i);
                i += 6;
                commonField.AddSubfield("MLD MAC Address", mldMacAddress, "", $"{id}.common_info.mld_mac_address");
                notes.Add($"MLD MAC Address: {mldMacAddress}");
            }

            // The Basic fields are read in this order, each only when its presence bit is set, and
            // each advances i by exactly its own size: 1 byte for link ID info, change count and
            // AP MLD ID, 2 for the others. With link ID info and MLD capabilities set, the length
            // byte, address, link ID info and capabilities take 1 + 6 + 1 + 2 = 10 bytes from
            // index 3, leaving i at 13.
            if (type == 0)
            {
                if ((control & IeFields.MultiLinkControlBasicLinkIdInfoMask) != 0)
                {
                    byte linkIdInfo = Data[i++];
                    InfoElementField linkIdField = commonField.AddSubfield("Link ID Info", $"0x{linkIdInfo:x2}");
                    linkIdField.AddDecimalBitfieldWith8BitMask(IeFields.MultiLinkControlBasicLinkIdInfoLinkIdDesc, IeFields.MultiLinkControlBasicLinkIdInfoLinkIdMask, linkIdInfo, $"{id}.common_info.link_id");
                    linkIdField.AddBitfieldWith8BitMask(IeFields.MultiLinkControlBasicLinkIdInfoReservedDesc, IeFields.MultiLinkControlBasicLinkIdInfoReservedMask, linkIdInfo);
                }

                if ((control & IeFields.MultiLinkControlBasicBssParamsChangeCountMask) != 0)
                {
                    commonField.AddSubfield("BSS Parameters Change Count", Data[i++], "", $"{id}.common_info.bss_params_change_count");
                }

                if ((control & IeFields.MultiLinkControlBasicMediumSyncDelayInfoMask) != 0)
                {
                    // The medium synchronization delay word splits into duration, OFDM ED
                    // threshold and maximum TXOP count, each shown as its raw number.
                    ushort msd = BitConverter.ToUInt16(Data, i);
                    i += 2;
                    InfoElementField msdField = commonField.AddSubfield("Medium Synchronization Delay Information", $"0x{msd:x4}");
                    msdField.AddDecimalBitfieldWith16BitMask(IeFields.MultiLinkMsdiDurationDesc, IeFields.MultiLinkMsdiDurationMask, msd, $"{id}.common_info.medium_sync_delay.duration");
                    msdField.AddDecimalBitfieldWith16BitMask(IeFields.MultiLinkMsdiOfdmEdThresholdDesc, IeFields.MultiLinkMsdiOfdmEdThresholdMask, msd, $"{id}.common_info.medium_sync_delay.ofdm_ed_threshold");
                    msdField.AddDecimalBitfieldWith16BitMask(IeFields.MultiLinkMsdiMaxNumberTxOpsDesc, IeFields.MultiLinkMsdiMaxNumberTxOpsMask, msd, $"{id}.common_info.medium_sync_delay.max_txops");
                }

                if ((control & IeFields.MultiLinkControlBasicEmlCapabilitiesMask) != 0)
                {
                    ushort eml = BitConverter.ToUInt16(Data, i);
                    i += 2;
                    InfoElementField emlField = commonField.AddSubfield("EML Capabilities", $"0x{eml:x4}");
                    emlField.AddBoolBitfieldWith16BitMask(IeFields.MultiLinkControlBasicEmlCapEmlsrSupportDesc, IeFields.MultiLinkControlBasicEmlCapEmlsrSupportMask, eml, $"{id}.common_info.eml_cap.emlsr_support");
                    // Both delay tables list all eight codes and label the unused ones Reserved,
                    // so no code is left without text.
                    emlField.AddValueBitfieldWith16BitMask(IeFields.MultiLinkControlBasicEmlCapEmlsrEmlmrPaddingDelayDesc, IeFields.MultiLinkControlBasicEmlCapEmlsrEmlmrPaddingDelayMask, eml, new Dictionary<int, string>
                    {
                        { 0, "0 µs" }, { 1, "32 µs" }, { 2, "64 µs" }, { 3, "128 µs" }, { 4, "256 µs" }, { 5, "Reserved" }, { 6, "Reserved" }, { 7, "Reserved" }
                    }, $"{id}.common_info.eml_cap.padding_delay");
                    emlField.AddValueBitfieldWith16BitMask(IeFields.MultiLinkControlBasicEmlCapEmlsrTransitionDelayDesc, IeFields.MultiLinkControlBasicEmlCapEmlsrTransitionDelayMask, eml, new Dictionary<int, string>
                    {
                        { 0, "0 µs" }, { 1, "16 µs" }, { 2, "32 µs" }, { 3, "64 µs" }, { 4, "128 µs" }, { 5, "256 µs" }, { 6, "Reserved" }, { 7, "Reserved" }
                    }, $"{id}.common_info.eml_cap.transition_delay");
                    emlField.AddBoolBitfieldWith16BitMask(IeFields.MultiLinkControlBasicEmlCapEmlmrSupportDesc, IeFields.MultiLinkControlBasicEmlCapEmlmrSupportMask, eml, $"{id}.common_info.eml_cap.emlmr_support");
                    emlField.AddBitfieldWith16BitMask(IeFields.MultiLinkControlBasicEmlCapReservedB8ToB10Desc, IeFields.MultiLinkControlBasicEmlCapReservedB8ToB10Mask, eml);
                    emlField.AddDecimalBitfieldWith16BitMask(IeFields.MultiLinkControlBasicEmlCapTransitionTimeoutDesc, IeFields.MultiLinkControlBasicEmlCapTransitionTimeoutMask, eml, $"{id}.common_info.eml_cap.transition_timeout");
                    emlField.AddBitfieldWith16BitMask(IeFields.MultiLinkControlBasicEmlCapReservedB15Desc, IeFields.MultiLinkControlBasicEmlCapReservedB15Mask, eml);
                }

                if ((control & IeFields.MultiLinkControlBasicMldCapAndOperMask) != 0)
                {
                    ushort mldCap = BitConverter.ToUInt16(Data, i);
                    i += 2;
                    InfoElementField mldCapField = commonField.AddSubfield("MLD Capabilities And Operations", $"0x{mldCap:x4}");
                    // The field holds the number of simultaneous links minus one.
                    mldCapField.AddDecimalBitfieldWith16BitMask(IeFields.MultiLinkControlBasicMldCapOperMaxNumSimulLinksDesc, IeFields.MultiLinkControlBasicMldCapOperMaxNumSimulLinksMask, mldCap, $"{id}.common_info.mld_cap.max_simultaneous_links");
                    mldCapField.AddBoolBitfieldWith16BitMask(IeFields.MultiLinkControlBasicMldCapOperSrsSupportDesc, IeFields.MultiLinkControlBasicMldCapOperSrsSupportMask, mldCap, $"{id}.common_info.mld_cap.srs_support");
                    mldCapField.AddValueBitfieldWith16BitMask(IeFields.MultiLinkControlBasicMldCapOperTidMapingNegSupportDesc, IeFields.MultiLinkControlBasicMldCapOperTidMapingNegSupportMask, mldCap, new Dictionary<int, string>
                    {
                        { 0, "Not supported" }, { 1, "All TIDs to the same link set" }, { 2, "Reserved" }, { 3, "Each TID to the same or a different link set" }
                    }, $"{id}.common_info.mld_cap.tid_to_link_mapping_negotiation_support");
                    // The AP MLD type indication is shown as its raw number.
                    mldCapField.AddDecimalBitfieldWith16BitMask(IeFields.MultiLinkControlBasicMldCapOperApMldTypeDesc, IeFields.MultiLinkControlBasicMldCapOperApMldTypeMask, mldCap, $"{id}.common_info.mld_cap.ap_mld_type_indication");
                    mldCapField.AddBoolBitfieldWith16BitMask(IeFields.MultiLinkControlBasicMldCapOperAarSupportDesc, IeFields.MultiLinkControlBasicMldCapOperAarSupportMask, mldCap, $"{id}.common_info.mld_cap.aar_support");
                    mldCapField.AddBoolBitfieldWith16BitMask(IeFields.MultiLinkControlBasicMldCapOperLinkReconfigOperSupportDesc, IeFields.MultiLinkControlBasicMldCapOperLinkReconfigOperSupportMask, mldCap, $"{id}.common_info.mld_cap.link_reconfiguration_support");
                    mldCapField.AddBoolBitfieldWith16BitMask(IeFields.MultiLinkControlBasicMldCapOperAlignedTwtSupportDesc, IeFields.MultiLinkControlBasicMldCapOperAlignedTwtSupportMask, mldCap, $"{id}.common_info.mld_cap.aligned_twt_support");
                    mldCapField.AddBitfieldWith16BitMask(IeFields.MultiLinkControlBasicMldCapOperReservedDesc, IeFields.MultiLinkControlBasicMldCapOperReservedMask, mldCap);
                }

                if ((control & IeFields.MultiLinkControlBasicApMldIdMask) != 0)
                {
                    commonField.AddSubfield("AP MLD ID", Data[i++], "", $"{id}.common_info.ap_mld_id");
                }

                if ((control & IeFields.MultiLinkControlBasicExtMldCapAndOperMask) != 0)
                {
                    ushort extMldCap = BitConverter.ToUInt16(Data, i);
                    i += 2;
                    InfoElementField extMldCapField = commonField.AddSubfield("Extended MLD Capabilities And Operations", $"0x{extMldCap:x4}");
                    extMldCapField.AddBoolBitfieldWith16BitMask(IeFields.MultiLinkControlBasicExtMldCapOperOperParamUpdateSupportDesc, IeFields.MultiLinkControlBasicExtMldCapOperOperParamUpdateSupportMask, extMldCap, $"{id}.common_info.ext_mld_cap.operation_parameter_update_support");
                    extMldCapField.AddDecimalBitfieldWith16BitMask(IeFields.MultiLinkControlBasicExtMldCapOperRecommendedMaxSimulLinksDesc, IeFields.MultiLinkControlBasicExtMldCapOperRecommendedMaxSimulLinksMask, extMldCap, $"{id}.common_info.ext_mld_cap.recommended_max_simultaneous_links");
                    extMldCapField.AddBoolBitfieldWith16BitMask(IeFields.MultiLinkControlBasicExtMldCapOperNstrStatusUpdatedSupportDesc, IeFields.MultiLinkControlBasicExtMldCapOperNstrStatusUpdatedSupportMask, extMldCap, $"{id}.common_info.ext_mld_cap.nstr_status_update_support");
                    extMldCapField.AddBoolBitfieldWith16BitMask(IeFields.MultiLinkControlBasicExtMldCapOperEmlsrEnablementOneLinkDesc, IeFields.MultiLinkControlBasicExtMldCapOperEmlsrEnablementOneLinkMask, extMldCap, $"{id}.common_info.ext_mld_cap.emlsr_enablement_on_one_link_support");
                    extMldCapField.AddBoolBitfieldWith16BitMask(IeFields.MultiLinkControlBasicExtMldCapOperBtmMldRecommendMultiApDesc, IeFields.MultiLinkControlBasicExtMldCapOperBtmMldRecommendMultiApMask, extMldCap, $"{id}.common_info.ext_mld_cap.btm_mld_recommendation_support");
                    extMldCapField.AddBitfieldWith16BitMask(IeFields.MultiLinkControlBasicExtMldCapOperReservedB8ToB15Desc, IeFields.MultiLinkControlBasicExtMldCapOperReservedB8ToB15Mask, extMldCap);
                }
            }
            else if (type == 1 && (control & (IeFields.MultiLinkControlProbeRequestApMldIdMask << 4)) != 0)
            {
                // In Probe Request elements the AP MLD ID is the only Common Info field decoded,
                // read only when its shifted presence bit is set.
                commonField.AddSubfield("AP MLD ID", Data[i++], "", $"{id}.common_info.ap_mld_id");
            }

            // Whatever the fields above consumed, parsing resumes at the end the length byte
            // gives. In the example above, commonEnd is 3 + 12 = 15 while decoding stopped at 13,
            // so two bytes are shown as Not Decoded.
            int commonEnd = commonStart + commonLength;

            if (i < commonEnd)
            {
                commonField.AddSubfield("Not Decoded", Data, i, commonEnd - i);
            }

            // i is set to the end unconditionally, so if the decoded fields ran past the declared
            // length it is pulled back.
            i = commonEnd;

            //Link Info
            int profiles = 0;

            // Each Link Info subelement is an ID byte, a length byte and that many bytes. end is
            // fixed from the length before any decoding, so the loop always resumes at the next
            // subelement, whatever the profile decoding consumed.
            while (i < Length)
            {
                byte subelementId = Data[i++];
                byte subelementLength = Data[i++];
                int end = i + subelementLength;

                // Per-STA Profiles are decoded only in the Basic variant; subelement 0 in any
                // other variant falls to the raw branch.
                if (subelementId == 0 && type == 0)
                {
                    ushort staControl = BitConverter.ToUInt16(Data, i);
                    i += 2;

                    // The profile row's value names the Link ID taken from the STA Control word;
                    // profiles counts these rows for the closing note.
                    InfoElementField profileField = field.AddSubfield("Per-STA Profile", $"Link ID {staControl & IeFields.MultiLinkLinkInfoStaCtrlLinkIdMask}");
                    profiles++;

                    InfoElementField staControlField = profileField.AddSubfield("STA Control", $"0x{staControl:x4}");
                    staControlField.AddDecimalBitfieldWith16BitMask(IeFields.MultiLinkLinkInfoStaCtrlLinkIdDesc, IeFields.MultiLinkLinkInfoStaCtrlLinkIdMask, staControl, $"{id}.link_info.sta_control.link_id");
                    staControlField.AddBoolBitfieldWith16BitMask(IeFields.MultiLinkLinkInfoStaCtrlCompleteProfileDesc, IeFields.MultiLinkLinkInfoStaCtrlCompleteProfileMask, staControl, "Yes", "No", $"{id}.link_info.sta_control.complete_profile");
                    staControlField.AddBoolBitfieldWith16BitMask(IeFields.MultiLinkLinkInfoStaCtrlStaMacAddressPresentDesc, IeFields.MultiLinkLinkInfoStaCtrlStaMacAddressPresentMask, staControl, "Yes", "No", $"{id}.link_info.sta_control.sta_mac_address_present");
                    staControlField.AddBoolBitfieldWith16BitMask(IeFields.MultiLinkLinkInfoStaCtrlBeaconIntervalPresentDesc, IeFields.MultiLinkLinkInfoStaCtrlBeaconIntervalPresentMask, staControl, "Yes", "No", $"{id}.link_info.sta_control.beacon_interval_present");
                    staControlField.AddBoolBitfieldWith16BitMask(IeFields.MultiLinkLinkInfoStaCtrlTsfOffsetPresentDesc, IeFields.MultiLinkLinkInfoStaCtrlTsfOffsetPresentMask, staControl, "Yes", "No", $"{id}.link_info.sta_control.tsf_offset_present");
                    staControlField.AddBoolBitfieldWith16BitMask(IeFields.MultiLinkLinkInfoStaCtrlDtimInfoPresentDesc, IeFields.MultiLinkLinkInfoStaCtrlDtimInfoPresentMask, staControl, "Yes", "No", $"{id}.link_info.sta_control.dtim_info_present");
                    staControlField.AddBoolBitfieldWith16BitMask(IeFields.MultiLinkLinkInfoStaCtrlNstrLinkPairPresentDesc, IeFields.MultiLinkLinkInfoStaCtrlNstrLinkPairPresentMask, staControl, "Yes", "No", $"{id}.link_info.sta_control.nstr_link_pair_present");
                    staControlField.AddBoolBitfieldWith16BitMask(IeFields.MultiLinkLinkInfoStaCtrlNstrBitmapSizeDesc, IeFields.MultiLinkLinkInfoStaCtrlNstrBitmapSizeMask, staControl, "2 bytes", "1 byte", $"{id}.link_info.sta_control.nstr_bitmap_size");
                    staControlField.AddBoolBitfieldWith16BitMask(IeFields.MultiLinkLinkInfoStaCtrlBssParamsChangePresentDesc, IeFields.MultiLinkLinkInfoStaCtrlBssParamsChangePresentMask, staControl, "Yes", "No", $"{id}.link_info.sta_control.bss_params_change_count_present");
                    staControlField.AddBitfieldWith16BitMask(IeFields.MultiLinkLinkInfoStaCtrlReservedDesc, IeFields.MultiLinkLinkInfoStaCtrlReservedMask, staControl);

                    //STA Info, which also starts with its own length
                    int staInfoStart = i;
                    // Like the Common Info length, this length counts its own byte. The optional
                    // fields follow in presence-bit order: MAC address 6 bytes, beacon interval 2,
                    // TSF offset 8, DTIM count and period 1 each, NSTR bitmap 1 or 2, and change
                    // count 1.
                    byte staInfoLength = Data[i++];

                    InfoElementField staInfoField = profileField.AddSubfield("STA Info", string.Empty);
                    staInfoField.AddSubfield("STA Info Length", staInfoLength, "bytes", $"{id}.link_info.sta_info.length");

                    if ((staControl & IeFields.MultiLinkLinkInfoStaCtrlStaMacAddressPresentMask) != 0)
                    {
                        staInfoField.AddSubfield("STA MAC Address", MacAddressAt(i), "", $"{id}.link_info.sta_info.sta_mac_address");
                        i += 6;
                    }

                    if ((staControl & IeFields.MultiLinkLinkInfoStaCtrlBeaconIntervalPresentMask) != 0)
                    {
                        // The beacon interval is a little-endian 16-bit count shown in TU.
                        staInfoField.AddSubfield("Beacon Interval", BitConverter.ToUInt16(Data, i), "TU", $"{id}.link_info.sta_info.beacon_interval");
                        i += 2;
                    }

                    if ((staControl & IeFields.MultiLinkLinkInfoStaCtrlTsfOffsetPresentMask) != 0)
                    {
                        // Signed, in units of 2 µs.
                        staInfoField.AddSubfield("TSF Offset", BitConverter.ToInt64(Data, i).ToString(), "× 2 µs", $"{id}.link_info.sta_info.tsf_offset");
                        i += 8;
                    }

                    if ((staControl & IeFields.MultiLinkLinkInfoStaCtrlDtimInfoPresentMask) != 0)
                    {
                        staInfoField.AddSubfield("DTIM Count", Data[i++], "", $"{id}.link_info.sta_info.dtim_count");
                        staInfoField.AddSubfield("DTIM Period", Data[i++], "", $"{id}.link_info.sta_info.dtim_period");
                    }

                    // The NSTR bitmap is read only when the profile is complete and the NSTR link
                    // pair bit is set. Its size bit picks 2 bytes when set and 1 when clear.
                    if ((staControl & IeFields.MultiLinkLinkInfoStaCtrlCompleteProfileMask) != 0 && (staControl & IeFields.MultiLinkLinkInfoStaCtrlNstrLinkPairPresentMask) != 0)
                    {
                        int bitmapSize = (staControl & IeFields.MultiLinkLinkInfoStaCtrlNstrBitmapSizeMask) != 0 ? 2 : 1;
                        staInfoField.AddSubfield("NSTR Indication Bitmap", Data, i, bitmapSize, $"{id}.link_info.sta_info.nstr_indication_bitmap");
                        i += bitmapSize;
                    }

                    if ((staControl & IeFields.MultiLinkLinkInfoStaCtrlBssParamsChangePresentMask) != 0)
                    {
                        staInfoField.AddSubfield("BSS Parameters Change Count", Data[i++], "", $"{id}.link_info.sta_info.bss_params_change_count");
                    }

                    // i jumps to the end the STA Info length declares; a length of 9 starting at
                    // index 10 resumes at 19. The STA Profile shown next therefore starts after
                    // the declared STA Info, however many bytes were decoded.
                    i = staInfoStart + staInfoLength;

                    if (i < end)
                    {
                        // Whatever remains up to the subelement end is shown raw as the STA
                        // Profile.
                        profileField.AddSubfield("STA Profile", Data, i, end - i);
                    }
                }
                else if (subelementLength > 0)
                {
                    // Other subelements with a body are shown raw, with ID 221 labelled Vendor
                    // Specific; empty ones add no row.
                    field.AddSubfield(subelementId == 221 ? "Vendor Specific" : $"Subelement {subelementId}", Data, i, subelementLength);
                }

                i = end;
            }

            // The count note appears only when at least one Per-STA Profile was decoded.
            if (profiles > 0)
                notes.Add($"Per-STA Profiles: {profiles}");

            return id;
        }

        /// <summary>
        /// The MCS maps that follow the capabilities are 3 bytes each, one for 80 MHz and below,
        /// one for 160 MHz and one for 320 MHz, present by the widths in the HE Capabilities
        /// element, which this element cannot see. Without PPE thresholds the count follows from
        /// the length; with them, it is the count for which the thresholds' own length (9 header
        /// bits plus two 3-bit values per stream and RU) ends the element. A 20 MHz-only client
        /// map (4 bytes) is not expected in the frames of access points.
        /// </summary>
        private string ParseExtensionEhtCapabilities(InfoElementField field, List<string> notes)
        {
            const string id = "dot11.ext.eht_capabilities";
            // MAC capabilities take indices 1 and 2 and the PHY capabilities 3 to 11, so i is 12
            // when the MCS maps begin.
            int i = 1;

            //EHT MAC Capabilities Information
            ushort macCap = BitConverter.ToUInt16(Data, i);
            i += 2;

            InfoElementField macField = field.AddSubfield("EHT MAC Capabilities Information", $"0x{macCap:x4}");
            macField.AddBoolBitfieldWith16BitMask(IeFields.EhtCapMacEpcsPrioAccessSupportDesc, IeFields.EhtCapMacEpcsPrioAccessSupportMask, macCap, $"{id}.mac_cap.epcs_priority_access_support");
            macField.AddBoolBitfieldWith16BitMask(IeFields.EhtCapMacEhtOmControlSupportDesc, IeFields.EhtCapMacEhtOmControlSupportMask, macCap, $"{id}.mac_cap.eht_om_control_support");
            macField.AddBoolBitfieldWith16BitMask(IeFields.EhtCapMacTxsMode1SupportDesc, IeFields.EhtCapMacTxsMode1SupportMask, macCap, $"{id}.mac_cap.txs_mode_1_support");
            macField.AddBoolBitfieldWith16BitMask(IeFields.EhtCapMacTxsMode2SupportDesc, IeFields.EhtCapMacTxsMode2SupportMask, macCap, $"{id}.mac_cap.txs_mode_2_support");
            macField.AddBoolBitfieldWith16BitMask(IeFields.EhtCapMacRestrictedTwtSupportDesc, IeFields.EhtCapMacRestrictedTwtSupportMask, macCap, $"{id}.mac_cap.restricted_twt_support");
            macField.AddBoolBitfieldWith16BitMask(IeFields.EhtCapMacScsTrafficSupportDesc, IeFields.EhtCapMacScsTrafficSupportMask, macCap, $"{id}.mac_cap.scs_traffic_description_support");
            // The maximum MPDU length table gives text for all four codes; code 3 is Reserved.
            macField.AddValueBitfieldWith16BitMask(IeFields.EhtCapMacMaxMpduLengthDesc, IeFields.EhtCapMacMaxMpduLengthMask, macCap, new Dictionary<int, string>
            {
                { 0, "3895 bytes" }, { 1, "7991 bytes" }, { 2, "11454 bytes" }, { 3, "Reserved" }
            }, $"{id}.mac_cap.max_mpdu_length");
            macField.AddDecimalBitfieldWith16BitMask(IeFields.EhtCapMacMaxAmpduLengthExpExtDesc, IeFields.EhtCapMacMaxAmpduLengthExpExtMask, macCap, $"{id}.mac_cap.max_ampdu_length_exp_ext");
            macField.AddBoolBitfieldWith16BitMask(IeFields.EhtCapMacEhtTrsSupportDesc, IeFields.EhtCapMacEhtTrsSupportMask, macCap, $"{id}.mac_cap.eht_trs_support");
            macField.AddBoolBitfieldWith16BitMask(IeFields.EhtCapMacTxOpRetSupportTxsMode2Desc, IeFields.EhtCapMacTxOpRetSupportTxsMode2Mask, macCap, $"{id}.mac_cap.txop_return_support_txs_mode_2");
            macField.AddBoolBitfieldWith16BitMask(IeFields.EhtCapMacTwoBqrsSupportDesc, IeFields.EhtCapMacTwoBqrsSupportMask, macCap, $"{id}.mac_cap.two_bqrs_support");
            macField.AddValueBitfieldWith16BitMask(IeFields.EhtCapMacEhtLinkAdaptationSupportDesc, IeFields.EhtCapMacEhtLinkAdaptationSupportMask, macCap, new Dictionary<int, string>
            {
                { 0, "No feedback" }, { 1, "Reserved" }, { 2, "Unsolicited" }, { 3, "Both" }
            }, $"{id}.mac_cap.eht_link_adaptation_support");
            macField.AddBoolBitfieldWith16BitMask(IeFields.EhtCapMacUnsolicitedEpcsUpdateDesc, IeFields.EhtCapMacUnsolicitedEpcsUpdateMask, macCap, $"{id}.mac_cap.unsolicited_epcs_update");
            macField.AddBitfieldWith16BitMask(IeFields.EhtCapMacReservedDesc, IeFields.EhtCapMacReservedMask, macCap);

            //EHT PHY Capabilities Information: 9 bytes, B0 to B71
            InfoElementField phyField = field.AddSubfield("EHT PHY Capabilities Information", Data, i, 9);

            // As in HE, the PHY parent row only displays the 9 raw bytes. The group reads consume
            // them: 2 + 2 + 1 + 2 + 2 = 9.
            ushort phyB0 = BitConverter.ToUInt16(Data, i);
            i += 2;
            InfoElementField phyB0Field = phyField.AddSubfield("PHY Capabilities (Bits 0-15)", $"0x{phyB0:x4}");
            phyB0Field.AddBitfieldWith16BitMask(IeFields.EhtCapPhyB0ToB15ReservedDesc, IeFields.EhtCapPhyB0ToB15ReservedMask, phyB0);
            phyB0Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB0ToB15Support320MhzIn6GhzDesc, IeFields.EhtCapPhyB0ToB15Support320MhzIn6GhzMask, phyB0, $"{id}.phy_cap.320mhz_in_6ghz");
            phyB0Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB0ToB15Support242ToneRuBwWider20MhzDesc, IeFields.EhtCapPhyB0ToB15Support242ToneRuBwWider20MhzMask, phyB0, $"{id}.phy_cap.242_tone_ru_wider_than_20mhz");
            phyB0Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB0ToB15NdpWith4xEhtLft3Dot2UsGiDesc, IeFields.EhtCapPhyB0ToB15NdpWith4xEhtLft3Dot2UsGiMask, phyB0, $"{id}.phy_cap.ndp_4x_eht_ltf_32us_gi");
            phyB0Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB0ToB15PartialBandwidthUlMuMimoDesc, IeFields.EhtCapPhyB0ToB15PartialBandwidthUlMuMimoMask, phyB0, $"{id}.phy_cap.partial_bw_ul_mu_mimo");
            phyB0Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB0ToB15SuBeamformerDesc, IeFields.EhtCapPhyB0ToB15SuBeamformerMask, phyB0, $"{id}.phy_cap.su_beamformer");
            phyB0Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB0ToB15SUBeamformeeDesc, IeFields.EhtCapPhyB0ToB15SUBeamformeeMask, phyB0, $"{id}.phy_cap.su_beamformee");
            phyB0Field.AddDecimalBitfieldWith16BitMask(IeFields.EhtCapPhyB0ToB15BeamformeeSsEqualLt80MhzDesc, IeFields.EhtCapPhyB0ToB15BeamformeeSsEqualLt80MhzMask, phyB0, $"{id}.phy_cap.beamformee_ss_le_80mhz");
            phyB0Field.AddDecimalBitfieldWith16BitMask(IeFields.EhtCapPhyB0ToB15BeamformeeSsEqual160MhzDesc, IeFields.EhtCapPhyB0ToB15BeamformeeSsEqual160MhzMask, phyB0, $"{id}.phy_cap.beamformee_ss_160mhz");
            phyB0Field.AddDecimalBitfieldWith16BitMask(IeFields.EhtCapPhyB0ToB15BeamformeeSsEqual320MhzDesc, IeFields.EhtCapPhyB0ToB15BeamformeeSsEqual320MhzMask, phyB0, $"{id}.phy_cap.beamformee_ss_320mhz");

            ushort phyB16 = BitConverter.ToUInt16(Data, i);
            i += 2;
            InfoElementField phyB16Field = phyField.AddSubfield("PHY Capabilities (Bits 16-31)", $"0x{phyB16:x4}");
            phyB16Field.AddDecimalBitfieldWith16BitMask(IeFields.EhtCapPhyB16ToB31NSoundingDimELT80MhzDesc, IeFields.EhtCapPhyB16ToB31NSoundingDimELT80MhzMask, phyB16, $"{id}.phy_cap.sounding_dimensions_le_80mhz");
            phyB16Field.AddDecimalBitfieldWith16BitMask(IeFields.EhtCapPhyB16ToB31NSoundingDimEqual160MhzDesc, IeFields.EhtCapPhyB16ToB31NSoundingDimEqual160MhzMask, phyB16, $"{id}.phy_cap.sounding_dimensions_160mhz");
            phyB16Field.AddDecimalBitfieldWith16BitMask(IeFields.EhtCapPhyB16ToB31NSoundingDimEqual320MhzDesc, IeFields.EhtCapPhyB16ToB31NSoundingDimEqual320MhzMask, phyB16, $"{id}.phy_cap.sounding_dimensions_320mhz");
            phyB16Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB16ToB31NgEqual16SuFeedbackDesc, IeFields.EhtCapPhyB16ToB31NgEqual16SuFeedbackMask, phyB16, $"{id}.phy_cap.ng16_su_feedback");
            phyB16Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB16ToB31NgEqual16MuFeedbackDesc, IeFields.EhtCapPhyB16ToB31NgEqual16MuFeedbackMask, phyB16, $"{id}.phy_cap.ng16_mu_feedback");
            phyB16Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB16ToB31CodebookSizeSuFeedbackDesc, IeFields.EhtCapPhyB16ToB31CodebookSizeSuFeedbackMask, phyB16, $"{id}.phy_cap.codebook_size_su_feedback");
            phyB16Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB16ToB31CodebookSizeMuFeedbackDesc, IeFields.EhtCapPhyB16ToB31CodebookSizeMuFeedbackMask, phyB16, $"{id}.phy_cap.codebook_size_mu_feedback");
            phyB16Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB16ToB31TriggeredSuBeamformingFeedbackDesc, IeFields.EhtCapPhyB16ToB31TriggeredSuBeamformingFeedbackMask, phyB16, $"{id}.phy_cap.triggered_su_bf_feedback");
            phyB16Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB16ToB31TriggeredMuBeamformingFeedbackDesc, IeFields.EhtCapPhyB16ToB31TriggeredMuBeamformingFeedbackMask, phyB16, $"{id}.phy_cap.triggered_mu_bf_feedback");
            phyB16Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB16ToB31TriggeredCqiFeedbackDesc, IeFields.EhtCapPhyB16ToB31TriggeredCqiFeedbackMask, phyB16, $"{id}.phy_cap.triggered_cqi_feedback");

            // Bits 32 to 39 form a single byte, so this group is read with Data[i++] and 8-bit
            // masks.
            byte phyB32 = Data[i++];
            InfoElementField phyB32Field = phyField.AddSubfield("PHY Capabilities (Bits 32-39)", $"0x{phyB32:x2}");
            phyB32Field.AddBoolBitfieldWith8BitMask(IeFields.EhtCapPhyB32ToB39PartialBandwidthDlMuMimoDesc, IeFields.EhtCapPhyB32ToB39PartialBandwidthDlMuMimoMask, phyB32, $"{id}.phy_cap.partial_bw_dl_mu_mimo");
            phyB32Field.AddBoolBitfieldWith8BitMask(IeFields.EhtCapPhyB32ToB39EhtPsrBasedSrSupportDesc, IeFields.EhtCapPhyB32ToB39EhtPsrBasedSrSupportMask, phyB32, $"{id}.phy_cap.eht_psr_based_sr_support");
            phyB32Field.AddBoolBitfieldWith8BitMask(IeFields.EhtCapPhyB32ToB39PowerBoosFactorSupportDesc, IeFields.EhtCapPhyB32ToB39PowerBoosFactorSupportMask, phyB32, $"{id}.phy_cap.power_boost_factor_support");
            phyB32Field.AddBoolBitfieldWith8BitMask(IeFields.EhtCapPhyB32ToB39EhtMuPpduEhtLft0Dot8UsGiDesc, IeFields.EhtCapPhyB32ToB39EhtMuPpduEhtLft0Dot8UsGiMask, phyB32, $"{id}.phy_cap.eht_mu_ppdu_4x_eht_ltf_08us_gi");
            phyB32Field.AddDecimalBitfieldWith8BitMask(IeFields.EhtCapPhyB32ToB39MaxNcDesc, IeFields.EhtCapPhyB32ToB39MaxNcMask, phyB32, $"{id}.phy_cap.max_nc");

            // phyB40 is kept because its PPE Threshold Present bit decides how the map count is
            // found.
            ushort phyB40 = BitConverter.ToUInt16(Data, i);
            i += 2;
            InfoElementField phyB40Field = phyField.AddSubfield("PHY Capabilities (Bits 40-55)", $"0x{phyB40:x4}");
            phyB40Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB40ToB55NonTriggeredCqiFeedbackDesc, IeFields.EhtCapPhyB40ToB55NonTriggeredCqiFeedbackMask, phyB40, $"{id}.phy_cap.non_triggered_cqi_feedback");
            phyB40Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB40ToB55Tx1024QamAnd4096Qam242RuSupportDesc, IeFields.EhtCapPhyB40ToB55Tx1024QamAnd4096Qam242RuSupportMask, phyB40, $"{id}.phy_cap.tx_1024_4096_qam_lt_242_tone_ru");
            phyB40Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB40ToB55Rx1024QamAnd4096Qam242RuSupportDesc, IeFields.EhtCapPhyB40ToB55Rx1024QamAnd4096Qam242RuSupportMask, phyB40, $"{id}.phy_cap.rx_1024_4096_qam_lt_242_tone_ru");
            phyB40Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB40ToB55PpeThresholdPresentDesc, IeFields.EhtCapPhyB40ToB55PpeThresholdPresentMask, phyB40, "Yes", "No", $"{id}.phy_cap.ppe_thresholds_present");
            phyB40Field.AddValueBitfieldWith16BitMask(IeFields.EhtCapPhyB40ToB55CommonNominalPacketPaddingDesc, IeFields.EhtCapPhyB40ToB55CommonNominalPacketPaddingMask, phyB40, new Dictionary<int, string>
            {
                { 0, "0 µs" }, { 1, "8 µs" }, { 2, "16 µs" }, { 3, "20 µs" }
            }, $"{id}.phy_cap.common_nominal_packet_padding");
            phyB40Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB40ToB55MaxNumberSupportedEhtLtfsB0Desc, IeFields.EhtCapPhyB40ToB55MaxNumberSupportedEhtLtfsB0Mask, phyB40, $"{id}.phy_cap.extra_eht_ltfs_non_ofdma");
            phyB40Field.AddDecimalBitfieldWith16BitMask(IeFields.EhtCapPhyB40ToB55MaxNumberSupportedEhtLtfsB1B2Desc, IeFields.EhtCapPhyB40ToB55MaxNumberSupportedEhtLtfsB1B2Mask, phyB40, $"{id}.phy_cap.max_eht_ltfs_su");
            phyB40Field.AddDecimalBitfieldWith16BitMask(IeFields.EhtCapPhyB40ToB55MaxNumberSupportedEhtLtfsB3B4Desc, IeFields.EhtCapPhyB40ToB55MaxNumberSupportedEhtLtfsB3B4Mask, phyB40, $"{id}.phy_cap.max_eht_ltfs_mu");
            phyB40Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB40ToB55SupportEhtMcs15MruB0Desc, IeFields.EhtCapPhyB40ToB55SupportEhtMcs15MruB0Mask, phyB40, $"{id}.phy_cap.mcs15_mru_52_26_106_26");
            phyB40Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB40ToB55SupportEhtMcs15MruB1Desc, IeFields.EhtCapPhyB40ToB55SupportEhtMcs15MruB1Mask, phyB40, $"{id}.phy_cap.mcs15_mru_484_242");
            phyB40Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB40ToB55SupportEhtMcs15MruB2Desc, IeFields.EhtCapPhyB40ToB55SupportEhtMcs15MruB2Mask, phyB40, $"{id}.phy_cap.mcs15_mru_996_484");
            phyB40Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB40ToB55SupportEhtMcs15MruB3Desc, IeFields.EhtCapPhyB40ToB55SupportEhtMcs15MruB3Mask, phyB40, $"{id}.phy_cap.mcs15_mru_3x996");
            phyB40Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB40ToB55SupportEhtDupMcs14In6GhzDesc, IeFields.EhtCapPhyB40ToB55SupportEhtDupMcs14In6GhzMask, phyB40, $"{id}.phy_cap.eht_dup_6ghz");

            ushort phyB56 = BitConverter.ToUInt16(Data, i);
            i += 2;
            InfoElementField phyB56Field = phyField.AddSubfield("PHY Capabilities (Bits 56-71)", $"0x{phyB56:x4}");
            phyB56Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB56ToB71Support20MhzOperatingStaRecvNdpDesc, IeFields.EhtCapPhyB56ToB71Support20MhzOperatingStaRecvNdpMask, phyB56, $"{id}.phy_cap.20mhz_sta_ndp_wider_bw");
            phyB56Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB56ToB71NonOfdmaUlMuMimoBw80MhzDesc, IeFields.EhtCapPhyB56ToB71NonOfdmaUlMuMimoBw80MhzMask, phyB56, $"{id}.phy_cap.non_ofdma_ul_mu_mimo_le_80mhz");
            phyB56Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB56ToB71NonOfdmaUlMuMimoBw160MhzDesc, IeFields.EhtCapPhyB56ToB71NonOfdmaUlMuMimoBw160MhzMask, phyB56, $"{id}.phy_cap.non_ofdma_ul_mu_mimo_160mhz");
            phyB56Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB56ToB71NonOfdmaUlMuMimoBw320MhzDesc, IeFields.EhtCapPhyB56ToB71NonOfdmaUlMuMimoBw320MhzMask, phyB56, $"{id}.phy_cap.non_ofdma_ul_mu_mimo_320mhz");
            phyB56Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB56ToB71MuBeamformerBw80MhzDesc, IeFields.EhtCapPhyB56ToB71MuBeamformerBw80MhzMask, phyB56, $"{id}.phy_cap.mu_beamformer_le_80mhz");
            phyB56Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB56ToB71MuBeamformerBw160MhzDesc, IeFields.EhtCapPhyB56ToB71MuBeamformerBw160MhzMask, phyB56, $"{id}.phy_cap.mu_beamformer_160mhz");
            phyB56Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB56ToB71MuBeamformerBw320MhzDesc, IeFields.EhtCapPhyB56ToB71MuBeamformerBw320MhzMask, phyB56, $"{id}.phy_cap.mu_beamformer_320mhz");
            phyB56Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB56ToB71TbSoundingFeedbackRateLimitDesc, IeFields.EhtCapPhyB56ToB71TbSoundingFeedbackRateLimitMask, phyB56, $"{id}.phy_cap.tb_sounding_feedback_rate_limit");
            phyB56Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB56ToB71Rx1024QamWiderBwDlOfdmaSupportDesc, IeFields.EhtCapPhyB56ToB71Rx1024QamWiderBwDlOfdmaSupportMask, phyB56, $"{id}.phy_cap.rx_1024_qam_wider_bw_dl_ofdma");
            phyB56Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB56ToB71Rx4096QamWiderBwDlOfdmaSupportDesc, IeFields.EhtCapPhyB56ToB71Rx4096QamWiderBwDlOfdmaSupportMask, phyB56, $"{id}.phy_cap.rx_4096_qam_wider_bw_dl_ofdma");
            phyB56Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB56ToB7120MhzOnlyLimitedCapSupportDesc, IeFields.EhtCapPhyB56ToB7120MhzOnlyLimitedCapSupportMask, phyB56, $"{id}.phy_cap.20mhz_only_limited_capabilities");
            phyB56Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB56ToB7120MhzTriggeredMuBeamformingFullDesc, IeFields.EhtCapPhyB56ToB7120MhzTriggeredMuBeamformingFullMask, phyB56, $"{id}.phy_cap.20mhz_only_triggered_mu_bf_full_bw");
            phyB56Field.AddBoolBitfieldWith16BitMask(IeFields.EhtCapPhyB56ToB7120MhzOnlyMruSupportDesc, IeFields.EhtCapPhyB56ToB7120MhzOnlyMruSupportMask, phyB56, $"{id}.phy_cap.20mhz_only_mru_support");
            phyB56Field.AddBitfieldWith16BitMask(IeFields.EhtCapPhyB56ToB71ReservedDesc, IeFields.EhtCapPhyB56ToB71ReservedMask, phyB56);

            //Supported EHT-MCS And NSS Set
            bool ppePresent = (phyB40 & IeFields.EhtCapPhyB40ToB55PpeThresholdPresentMask) != 0;
            // Without PPE thresholds, the maps fill what is left at three bytes each, capped at
            // three. Length 21 leaves 21 - 12 = 9 bytes and so three maps. Length 19 leaves 7
            // bytes: 7 / 3 gives two maps, and the one leftover byte is shown as Not Decoded.
            int maps = Math.Min(3, (Length - i) / 3);

            if (ppePresent)
            {
                // Each candidate count n places the thresholds at i + 3n, and the first n whose
                // computed threshold length ends exactly at Length wins. If none matches, maps
                // keeps the count derived from the length.
                for (int n = 1; n <= 3; n++)
                {
                    int ppeStart = i + 3 * n;

                    // The loop breaks rather than continuing, because a larger n only moves the
                    // start further out, so its 2-byte header cannot fit either.
                    if (ppeStart + 2 > Length)
                        break;

                    // The header is read little-endian. The low four bits hold the NSS code, and
                    // streams are code + 1. The set bits of the five-bit RU index bitmask above
                    // them are counted.
                    int ppeHeader = Data[ppeStart] | Data[ppeStart + 1] << 8;
                    int nss = (ppeHeader & 0x000F) + 1;
                    int rus = BitOperations.PopCount((uint)(ppeHeader >> 4) & 0x1F);

                    // The bits needed are 9 + 6 × nss × rus, rounded up to whole bytes. With i at
                    // 12 and n = 1, the header sits at 15. NSS code 1 gives nss 2 and bitmask
                    // 0b00011 gives rus 2, so 9 + 24 = 33 bits and (33 + 7) / 8 = 5 bytes. A
                    // Length of 20 then makes maps 1.
                    if (ppeStart + (9 + nss * rus * 6 + 7) / 8 == Length)
                    {
                        maps = n;
                        break;
                    }
                }
            }

            // Names and identifier suffixes follow map position, so the first map read is always
            // labelled as the one for 80 MHz and below.
            string[] mapNames = { "EHT-MCS Map (BW <= 80 MHz)", "EHT-MCS Map (BW = 160 MHz)", "EHT-MCS Map (BW = 320 MHz)" };
            string[] mapIds = { "le_80mhz", "160mhz", "320mhz" };
            // map80 stays 0 when no map is read, and then no stream note is added.
            uint map80 = 0;

            InfoElementField mcsField = field.AddSubfield("Supported EHT-MCS And NSS Set", string.Empty);

            for (int n = 0; n < maps; n++)
            {
                // Each map is three bytes read little-endian into the low 24 bits of a uint; bytes
                // 22 22 22 give 0x222222.
                uint map = (uint)(Data[i] | Data[i + 1] << 8 | Data[i + 2] << 16);
                i += 3;

                if (n == 0)
                    map80 = map;

                InfoElementField mapField = mcsField.AddSubfield(mapNames[n], $"0x{map:x6}", "", $"{id}.mcs_nss.{mapIds[n]}");
                // Each map gets six subfields: Rx and Tx for MCS 0-9, 10-11 and 12-13. All of them
                // go through EhtNssValues, which labels every 4-bit code, with 9 to 15 as
                // Reserved.
                mapField.AddValueBitfieldWith24BitMask(IeFields.EhtSupportedRxMaxNssMcs0To9Desc, IeFields.EhtSupportedRxMaxNssMcs0To9Mask, map, EhtNssValues);
                mapField.AddValueBitfieldWith24BitMask(IeFields.EhtSupportedTxMaxNssMcs0To9Desc, IeFields.EhtSupportedTxMaxNssMcs0To9Mask, map, EhtNssValues);
                mapField.AddValueBitfieldWith24BitMask(IeFields.EhtSupportedRxMaxNssMcs10To11Desc, IeFields.EhtSupportedRxMaxNssMcs10To11Mask, map, EhtNssValues);
                mapField.AddValueBitfieldWith24BitMask(IeFields.EhtSupportedTxMaxNssMcs10To11Desc, IeFields.EhtSupportedTxMaxNssMcs10To11Mask, map, EhtNssValues);
                mapField.AddValueBitfieldWith24BitMask(IeFields.EhtSupportedRxMaxNssMcs12To13Desc, IeFields.EhtSupportedRxMaxNssMcs12To13Mask, map, EhtNssValues);
                mapField.AddValueBitfieldWith24BitMask(IeFields.EhtSupportedTxMaxNssMcs12To13Desc, IeFields.EhtSupportedTxMaxNssMcs12To13Mask, map, EhtNssValues);
            }

            // Bytes after the maps get a label and an identifier only when the PHY bit announces
            // PPE thresholds; otherwise they are shown raw as Not Decoded with no identifier.
            if (i < Length)
            {
                field.AddSubfield(ppePresent ? "EHT PPE Thresholds" : "Not Decoded", Data, i, ppePresent ? $"{id}.ppe_thresholds" : null);
            }

            // The masked Rx MCS 0-9 value of the first map serves as the stream count. Only 1 to 8
            // adds a note, so 0 (Not supported) or any value outside that range adds none.
            int streams = (int)(map80 & IeFields.EhtSupportedRxMaxNssMcs0To9Mask);
            if (streams > 0 && streams <= 8)
                notes.Add($"{streams} Spatial Stream{(streams > 1 ? "s" : "")}");
            // The 320 MHz note follows the 6 GHz 320 MHz support bit alone, whether or not a 320
            // MHz map was read.
            if ((phyB0 & IeFields.EhtCapPhyB0ToB15Support320MhzIn6GhzMask) != 0)
                notes.Add("320 MHz");

            return id;
        }

        /// <summary>
        /// The body is a control word followed by a list, which is shown raw.
        /// </summary>
        private string ParseExtensionMultiLinkTrafficIndication(InfoElementField field, List<string> notes)
        {
            int i = 1;

            ushort control = BitConverter.ToUInt16(Data, i);
            i += 2;

            InfoElementField controlField = field.AddSubfield("Multi-Link Traffic Indication Control", $"0x{control:x4}");
            // Bitmap size and AID offset are shown as raw numbers; the list after the control word
            // is not split into per-link bitmaps.
            controlField.AddDecimalBitfieldWith16BitMask(IeFields.MultiLinkTrafficIndicationControlBitmapSizeDesc, IeFields.MultiLinkTrafficIndicationControlBitmapSizeMask, control, "dot11.ext.mlti.control.bitmap_size");
            controlField.AddDecimalBitfieldWith16BitMask(IeFields.MultiLinkTrafficIndicationControlAidOffsetDesc, IeFields.MultiLinkTrafficIndicationControlAidOffsetMask, control, "dot11.ext.mlti.control.aid_offset");
            controlField.AddBitfieldWith16BitMask(IeFields.MultiLinkTrafficIndicationControlReservedDesc, IeFields.MultiLinkTrafficIndicationControlReservedMask, control);

            // The list row is added only when bytes remain after the control word at indices 1 and
            // 2.
            if (i < Length)
            {
                field.AddSubfield("Per-Link Traffic Indication List", Data, i, "dot11.ext.mlti.per_link_traffic_indication_list");
            }

            return "dot11.ext.mlti";
        }

        #endregion
    }
}
