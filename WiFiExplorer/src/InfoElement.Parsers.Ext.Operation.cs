/*
 * Decodes the bodies of several extended information elements from the Data byte array into a tree
 * of InfoElementField subfields. The elements are HE Operation, MU EDCA Parameter Set, Spatial
 * Reuse Parameter Set, Multiple BSSID Configuration, Non-Inheritance, HE 6 GHz Band Capabilities
 * and EHT Operation. Each parser starts its cursor i at 1 and moves it forward through fixed
 * fields, then through optional parts whose presence is decided by flag bits read earlier, so the
 * order of reads fixes every later offset. Bit-level fields are rendered with the
 * AddXxxBitfieldWithNBitMask helpers and masks from IeFields, and short summaries go into the
 * shared notes list. Each parser returns a dotted field-name prefix that matches the names of its
 * subfields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WiFiExplorer.Extensions;

namespace WiFiExplorer
{
    public partial class InfoElement
    {
        // --- extended ie
        private string ParseExtensionHeOperation(InfoElementField field, List<string> notes)
        {
            // Three fields always come first: a 3-byte parameters field, a 1-byte BSS color field
            // and a 2-byte basic HE-MCS/NSS map, at offsets 1 to 6. Up to three optional blocks
            // follow in a fixed order: VHT Operation Information (3 bytes), Max Co-Hosted BSSID
            // Indicator (1 byte) and 6 GHz Operation Information (5 bytes). The cursor starts at
            // 1, so Data[0] is not read here.
            int i = 1; 
            // These flags are taken from the parameters word before any optional block is read,
            // because each decides whether bytes are consumed further down; a wrong flag shifts
            // every later offset.
            bool vhtInfoPresent = false, coHostedBssid = false, is6GHzOperation = false;

            //HE Operation Parameters
            uint heOperParams = ((uint)Data[i + 2] << 16 | (uint)Data[i + 1] << 8 | Data[i]) & 0xFFFFFF;
            // The parameters field is three bytes with Data[1] as the low byte; bytes 0x04, 0x40,
            // 0x02 give 0x024004. After this step the cursor points at the BSS color byte at
            // offset 4.
            i += 3;
            // The hex text is padded to six digits to match the 24-bit width of the field.
            InfoElementField heOperField = field.AddSubfield("HE Operation Parameters", $"0x{heOperParams:x6}");
            heOperField.AddDecimalBitfieldWith24BitMask("Default PE Duration", IeFields.HeOperDefaultPeDurationMask, heOperParams, "dot11.ext.he_oper.he_oper_params.default_pe_duration");
            heOperField.AddBoolBitfieldWith24BitMask("TWT Required", IeFields.HeOperTwtRequiredMask, heOperParams, "Required", "Not required", "dot11.ext.he_oper.he_oper_params.twt_required");
            heOperField.AddDecimalBitfieldWith24BitMask("TXOP Duration RTS Threshold", IeFields.HeOperTxOpDurationRtsThresholdMask, heOperParams, "dot11.ext.he_oper.he_oper_params.txop_duration_rts_threshold");

            // Each flag is tested with the same IeFields mask that its display line uses, so a
            // change to a mask affects both the decoding and the rendering.
            vhtInfoPresent = (IeFields.HeOperVhtOperationInfoPresentMask & heOperParams) != 0;
            heOperField.AddBoolBitfieldWith24BitMask("VHT Operation Information Present", IeFields.HeOperVhtOperationInfoPresentMask, heOperParams, "Yes", "No", "dot11.ext.he_oper.he_oper_params.vht_oper_info_present");
            coHostedBssid = (IeFields.HeOperCoHostedBssMask & heOperParams) != 0;
            heOperField.AddBoolBitfieldWith24BitMask("Co-Hosted BSS", IeFields.HeOperCoHostedBssMask, heOperParams, "Yes", "No", "dot11.ext.he_oper.he_oper_params.co_hosted_bss");
            heOperField.AddBoolBitfieldWith24BitMask("ER SU Disable", IeFields.HeOperErSuDisableMask, heOperParams, "Yes", "No", "dot11.ext.he_oper.he_oper_params.er_su_disable");
            is6GHzOperation = (IeFields.HeOper6GhzOperationInfoPresentMask & heOperParams) != 0;
            heOperField.AddBoolBitfieldWith24BitMask("6 GHz Operation Information Present", IeFields.HeOper6GhzOperationInfoPresentMask, heOperParams, "Yes", "No", "dot11.ext.he_oper.he_oper_params.6ghz_oper_info_present");
            heOperField.AddBitfieldWith24BitMask("Reserved", IeFields.HeOperReservedBits18To23Mask, heOperParams);

            //BSS Color Information
            byte bssColorInfo = Data[i];
            i += 1;

            InfoElementField bssColorField = field.AddSubfield("BSS Color Information", $"0x{bssColorInfo:x2}");
            bssColorField.AddDecimalBitfieldWith8BitMask("BSS Color", IeFields.HeOperBssColorMask, bssColorInfo, "dot11.ext.he_oper.bss_color_info.bss_color");
            // This reads the Notes of the subfield added by the BSS Color call just above, so it
            // must stay directly after that call; another Add call in between would put a
            // different subfield's notes into the summary.
            notes.Add("BSS Color: " + bssColorField.Subfields.Last().Notes);
            bssColorField.AddBoolBitfieldWith8BitMask("Partial BSS Color", IeFields.HeOperPartialBssColorMask, bssColorInfo, "Yes", "No", "dot11.ext.he_oper.bss_color_info.partial_bss_color");
            bssColorField.AddBoolBitfieldWith8BitMask("BSS Color Disabled", IeFields.HeOperBssColorDisabledMask, bssColorInfo, "Yes", "No", "dot11.ext.he_oper.bss_color_info.bss_color_disabled");

            //Basic HE-MCS and NSS Set
            ushort heMcsNss = BitConverter.ToUInt16(Data, i);
            // BitConverter reads offsets 5 and 6 in host byte order, which is little-endian on the
            // usual .NET platforms; i then points at offset 7, where the first optional block
            // would start.
            i += 2;

            // The table has labels for the values 0 to 3, and one table serves all eight
            // per-stream lookups below.
            Dictionary<int, string> maxHeMcses = new Dictionary<int, string>()
            {
                { 0, "HE-MCS 0-7" },
                { 1, "HE-MCS 0-9" },
                { 2, "HE-MCS 0-11" },
                { 3, "Not supported" },
            };

            InfoElementField heMcsNssField = field.AddSubfield("Basic HE-MCS and NSS Set", $"0x{heMcsNss:x4}");
            // Each call isolates one stream's field from the same 16-bit word with its own mask.
            heMcsNssField.AddValueBitfieldWith16BitMask("Max HE-MCS for 1 SS", IeFields.HeMcsMap1SsMask, heMcsNss, maxHeMcses);
            heMcsNssField.AddValueBitfieldWith16BitMask("Max HE-MCS for 2 SS", IeFields.HeMcsMap2SsMask, heMcsNss, maxHeMcses);
            heMcsNssField.AddValueBitfieldWith16BitMask("Max HE-MCS for 3 SS", IeFields.HeMcsMap3SsMask, heMcsNss, maxHeMcses);
            heMcsNssField.AddValueBitfieldWith16BitMask("Max HE-MCS for 4 SS", IeFields.HeMcsMap4SsMask, heMcsNss, maxHeMcses);
            heMcsNssField.AddValueBitfieldWith16BitMask("Max HE-MCS for 5 SS", IeFields.HeMcsMap5SsMask, heMcsNss, maxHeMcses);
            heMcsNssField.AddValueBitfieldWith16BitMask("Max HE-MCS for 6 SS", IeFields.HeMcsMap6SsMask, heMcsNss, maxHeMcses);
            heMcsNssField.AddValueBitfieldWith16BitMask("Max HE-MCS for 7 SS", IeFields.HeMcsMap7SsMask, heMcsNss, maxHeMcses);
            heMcsNssField.AddValueBitfieldWith16BitMask("Max HE-MCS for 8 SS", IeFields.HeMcsMap8SsMask, heMcsNss, maxHeMcses);

            // When present, this block holds channel width and then the two center frequency
            // segments, one byte each, at offsets 7 to 9.
            if (vhtInfoPresent)
            {
                InfoElementField vhtOperInfoField = field.AddSubfield("VHT Operation Information", string.Empty);

                byte chWidth = Data[i++];

                Dictionary<int, string> channelWidths = new Dictionary<int, string>() {
                    { 0, "20 MHz or 40 MHz BSS Bandwidth" },
                    { 1, "80 MHz, 160 MHz or 80+80 MHz BSS Bandwidth" },
                    { 2, "160 MHz BSS Bandwidth (deprecated)" },
                    { 3, "80+80 MHz BSS Bandwidth (deprecated)" },
                };
                // Masking with 0x03 keeps the key inside 0 to 3, so the lookup cannot throw on a
                // larger width byte. A raw value of 5 is shown as 5 but labelled with entry 1,
                // since the displayed number is the unmasked byte.
                vhtOperInfoField.AddSubfield("Channel Width", chWidth, channelWidths[chWidth & 0x03], "dot11.ext.he_oper.vht_oper_info.ch_width");
                byte chCenterSeg0 = Data[i++];
                vhtOperInfoField.AddSubfield("Channel Center Frequency Segment 0", chCenterSeg0, "", "dot11.ext.he_oper.vht_oper_info.ch_center_freq_segment_0");
                byte chCenterSeg1 = Data[i++];
                vhtOperInfoField.AddSubfield("Channel Center Frequency Segment 1", chCenterSeg1, "", "dot11.ext.he_oper.vht_oper_info.ch_center_freq_segment_1");
            }

            // This byte follows the VHT block when both are present, so it sits at offset 7
            // without that block and at offset 10 with it.
            if (coHostedBssid)
            {
                byte maxCoHostedBssidIndicator = Data[i++];
                field.AddSubfield("Max Co-Hosted BSSID Indicator", maxCoHostedBssidIndicator, "", "dot11.ext.he_oper.max_co_hosted_bssid_indicator");
            }

            // The 6 GHz block comes last, at offset 7, 8, 10 or 11 depending on which of the two
            // earlier optional blocks are present. It holds primary channel, control, two center
            // frequency segments and minimum rate, one byte each.
            if (is6GHzOperation)
            {
                InfoElementField _6ghzOperField = field.AddSubfield("6 GHz Operation Information", string.Empty);
                byte primaryChannel = Data[i++];
                _6ghzOperField.AddSubfield("Primary Channel", primaryChannel);
                // The note carries the raw channel number; no frequency is derived from it.
                notes.Add($"Primary Channel: {primaryChannel}");

                InfoElementField controlField = _6ghzOperField.AddSubfield("Control", string.Empty);
                byte control = Data[i++];

                Dictionary<int, string> opChanWidth = new Dictionary<int, string>() {
                    { 0, "20 MHz" },
                    { 1, "40 MHz" },
                    { 2, "80 MHz" },
                    { 3, "80+80 or 160 MHz" },
                };

                // widthLabel returns null when no label is chosen, and then no width note is
                // added. Otherwise the note is tagged with the band, for example "80 MHz (6 GHz)".
                controlField.AddValueBitfieldWith8BitMask("Channel Width", IeFields.HeOper6GhzChannelWidthMask, control, opChanWidth, out string widthLabel, "dot11.ext.he_oper.6ghz_oper_info.control.ch_width");
                if (widthLabel != null)
                    notes.Add(widthLabel + " (6 GHz)");
                controlField.AddBoolBitfieldWith8BitMask("Duplicate Beacon", IeFields.HeOper6GhzDuplicateBeaconMask, control, "Yes", "No", "dot11.ext.he_oper.6ghz_oper_info.control.6hgz_duplicate_beacon");
                
                // The regulatory subfield is decoded only when Band is 6 GHz. On any other band,
                // the control bits under mask 0x78 are shown as reserved instead.
                if (Band == Band.Band6GHz)
                {
                    // Codes missing from this table, such as 4 to 6 and 9 to 15, add no note
                    // because regulatoryInfoLabel then stays null.
                    Dictionary<int, string> regInfo = new Dictionary<int, string>()
                    {
                        { 0, "Indoor AP" },
                        { 1, "Standard Power AP" },
                        { 2, "Very Low Power AP" },
                        { 3, "Indoor Enabled AP" },
                        { 7, "AP Role Not Relevant" },
                        { 8, "Indoor Standard Power AP" },
                    };
                    // The regulatory label goes into the notes on its own, with no band suffix.
                    controlField.AddValueBitfieldWith8BitMask("Regulatory Info", IeFields.HeOper6GhzRegulatoryInfoMask, control, regInfo, out string regulatoryInfoLabel, "dot11.ext.he_oper.6ghz_oper_info.control.regulatory_info");
                    if (regulatoryInfoLabel != null)
                        notes.Add(regulatoryInfoLabel);
                }
                else
                    controlField.AddBitfieldWith8BitMask("Reserved", 0x78, control);

                // The two segment bytes and the minimum rate byte follow the control byte, each
                // read with a post-increment so the cursor stays on the next byte.
                byte ccf0 = Data[i++];
                _6ghzOperField.AddSubfield("Channel Center Frequency Segment 0", ccf0, "", "dot11.ext.he_oper.6ghz_oper_info.ch_center_freq_segment_0");
                byte ccf1 = Data[i++];
                _6ghzOperField.AddSubfield("Channel Center Frequency Segment 1", ccf1, "", "dot11.ext.he_oper.6ghz_oper_info.ch_center_freq_segment_1");
                byte minRate = Data[i++];
                // The rate byte is shown as read, with the unit Mb/s and no scaling.
                _6ghzOperField.AddSubfield("Minimum Rate", minRate, "Mb/s", "dot11.ext.he_oper.6ghz_oper_info.min_rate");
            }

            // The returned prefix matches the start of every field name used in this method.
            return "dot11.ext.he_oper";
        }

        private string ParseExtensionMuEdcaParameterSet(InfoElementField field, List<string> notes)
        {
            // One QoS Information byte sits at offset 1, followed by four 3-byte MU AC parameter
            // records at offsets 2, 5, 8 and 11, in the order BE, BK, VI, VO. Nothing is added to
            // notes here.
            int i = 1;

            //QoS Information
            byte qosInfo = Data[i++];

            // All subfields of this node are decoded from the single qosInfo byte, each with its
            // own mask.
            InfoElementField edcaField = field.AddSubfield("QoS Information", $"0x{qosInfo:x2}");
            edcaField.AddDecimalBitfieldWith8BitMask("EDCA Parameter Set Update Count", IeFields.MuEdcaParamSetUpdateCountMask, qosInfo, "dot11.ext.mu_edca_parameter_set.qos_info.edca_update_count");
            edcaField.AddBoolBitfieldWith8BitMask("Q-Ack", IeFields.MuEdcaParamSetQAckMask, qosInfo, "Yes", "No", "dot11.ext.mu_edca_parameter_set.qos_info.qack");
            edcaField.AddBoolBitfieldWith8BitMask("Queue Request", IeFields.MuEdcaParamSetQueueReqMask, qosInfo, "Yes", "No", "dot11.ext.mu_edca_parameter_set.qos_info.queue_request");
            edcaField.AddBoolBitfieldWith8BitMask("TXOP Request", IeFields.MuEdcaParamSetTxOpReqMask, qosInfo, "Yes", "No", "dot11.ext.mu_edca_parameter_set.qos_info.txop_request");
            edcaField.AddBoolBitfieldWith8BitMask("Reserved", IeFields.MuEdcaParamSetMoreDataAckMask, qosInfo, "Yes", "No", "dot11.ext.mu_edca_parameter_set.qos_info.more_data_ack");

            //MU AC Param Records
            InfoElementField muacBeField = field.AddSubfield("MUAC_BE Parameter Record", string.Empty);
            // The helper gets the start offset by value and the caller advances i by 3 itself. For
            // the next record's offset to be right, each record must span exactly those three
            // bytes.
            ParseMuacParamRecord(muacBeField, Data, i);
            i += 3;
            InfoElementField muacBkField = field.AddSubfield("MUAC_BK Parameter Record", string.Empty);
            ParseMuacParamRecord(muacBkField, Data, i);
            i += 3;
            InfoElementField muacViField = field.AddSubfield("MUAC_VI Parameter Record", string.Empty);
            ParseMuacParamRecord(muacViField, Data, i);
            i += 3;
            InfoElementField muacVoField = field.AddSubfield("MUAC_VO Parameter Record", string.Empty);
            ParseMuacParamRecord(muacVoField, Data, i);
            i += 3;

            return "dot11.ext.mu_edca_parameter_set";
        }
        
        private string ParseExtensionSpatialReuseParameterSet(InfoElementField field, List<string> notes)
        {
            // A control byte sits at offset 1. An optional 1-byte Non-SRG OBSS PD Max Offset and
            // an optional 18-byte SRG block follow, each gated by its own control bit. The SRG
            // block holds two offset bytes and two 8-byte bitmaps.
            int i = 1;
            //SR Control
            byte srControl = Data[i++];

            InfoElementField srCtrlField = field.AddSubfield("SR Control", $"0x{srControl:x2}");
            srCtrlField.AddBoolBitfieldWith8BitMask("PSR Disallowed", IeFields.SpatialReuseParamSetControlPsrDisallowedMask, srControl, "Yes", "No", "dot11.ext.spatial_reuse_parameter_set.sr_control.psr_disallowed");
            srCtrlField.AddBoolBitfieldWith8BitMask("Non-SRG OBSS PD SR Disallowed", IeFields.SpatialReuseParamSetControlNonSrgObssPdSrDisallowedMask, srControl, "Yes", "No", "dot11.ext.spatial_reuse_parameter_set.sr_control.non_srg_obss_pd_sr_disallowed");
            srCtrlField.AddBoolBitfieldWith8BitMask("Non-SRG Offset Present", IeFields.SpatialReuseParamSetControlNonSrgOffsetPresentMask, srControl, "Yes", "No", "dot11.ext.spatial_reuse_parameter_set.sr_control.non_srg_offset_present");
            srCtrlField.AddBoolBitfieldWith8BitMask("SRG Information Present", IeFields.SpatialReuseParamSetControlSrgInfoPresentMask, srControl, "Yes", "No", "dot11.ext.spatial_reuse_parameter_set.sr_control.srg_info_present");
            srCtrlField.AddBoolBitfieldWith8BitMask("HESIGA Spatial Reuse Value 15 Allowed", IeFields.SpatialReuseParamSetControlHesigaSrVal15AllowedMask, srControl, "Yes", "No", "dot11.ext.spatial_reuse_parameter_set.sr_control.hesiga_sr_val_15_allowed");
            srCtrlField.AddBitfieldWith8BitMask("Reserved", IeFields.SpatialReuseParamSetControlReservedMask, srControl);

            // The summary collects every control subfield whose Notes equal exactly "Yes", the
            // true label passed above, using its Value with colons trimmed from both ends.
            // Changing those true labels would drop the flags from this summary.
            var allowFlags = new List<string>();
            foreach (InfoElementField f in srCtrlField.Subfields)
            {
                if (f.Notes == "Yes")
                    allowFlags.Add(f.Value.Trim(':'));
            }

            // No note is added when none of the flags reads "Yes".
            if (allowFlags.Count > 0)
                notes.Add(string.Join(", ", allowFlags));

            // Both presence tests use the raw control byte rather than the subfields. The non-SRG
            // byte is read first because it precedes the SRG block: with both present it sits at
            // offset 2, and the SRG block spans offsets 3 to 20.
            if ((IeFields.SpatialReuseParamSetControlNonSrgOffsetPresentMask & srControl) != 0)
            {
                byte nonSrgObssPdMaxOffset = Data[i++];
                field.AddSubfield("Non-SRG OBSS PD Max Offset", nonSrgObssPdMaxOffset, "", "dot11.ext.spatial_reuse_parameter_set.non_srg_obss_pd_max_offset");
            }
            if ((IeFields.SpatialReuseParamSetControlSrgInfoPresentMask & srControl) != 0)
            {
                byte srgObssPdMinOffset = Data[i];
                i += 1;
                field.AddSubfield("SRG OBSS PD Min Offset", srgObssPdMinOffset, "", "dot11.ext.spatial_reuse_parameter_set.srg_obss_pd_min_offset");
                byte srgObssPdMaxOffset = Data[i];
                i += 1;
                field.AddSubfield("SRG OBSS PD Max Offset", srgObssPdMaxOffset, "", "dot11.ext.spatial_reuse_parameter_set.srg_obss_pd_max_offset");
                // Each 8-byte bitmap is read with BitConverter in host byte order and printed in
                // hex without zero padding, so leading zero bits do not show.
                ulong srgBssColorBitmap = BitConverter.ToUInt64(Data, i);
                i += 8;
                field.AddSubfield("SRG BSS Color Bitmap", $"0x{srgBssColorBitmap:x}", "", "dot11.ext.spatial_reuse_parameter_set.srg_bss_color_bitmap");
                ulong srgPartialBssidBitmap = BitConverter.ToUInt64(Data, i);
                i += 8;
                field.AddSubfield("SRG Partial BSSID Bitmap", $"0x{srgPartialBssidBitmap:x}", "", "dot11.ext.spatial_reuse_parameter_set.srg_partial_bssid_bitmap");
            }

            return "dot11.ext.spatial_reuse_parameter_set";
        }

        private string ParseExtensionMultipleBssidConfiguration(InfoElementField field, List<string> notes)
        {
            // BSSID Count and Full Set Rx Periodicity at offsets 1 and 2 are always read. The two
            // bytes after them are read only while the cursor is below Length.
            int i = 1;

            byte bssidCount = Data[i++];
            field.AddSubfield("BSSID Count", bssidCount, "", "dot11.ext.multiple_bssid_config.bssid_count");
            byte fullSetRxPeriodicity = Data[i++];
            // The unit text is singular only when the periodicity is exactly 1; 0 and larger
            // values use the plural.
            field.AddSubfield("Full Set Rx Periodicity", fullSetRxPeriodicity, (fullSetRxPeriodicity == 1) ? "beacon frame" : "beacon frames", "dot11.ext.multiple_bssid_config.full_set_rx_periodicity");
            // With Length 3 the cursor is already 3 here, so neither optional byte is read. With
            // Length 4 only the Index Adjustment Factor is read, and the TBTT count needs a Length
            // of at least 5.
            if (i < Length)
            {
                byte indexAdjustmentFactor = Data[i++];
                field.AddSubfield("Index Adjustment Factor", indexAdjustmentFactor, "", "dot11.ext.multiple_bssid_config.index_adjustment_factor");

                if (i < Length)
                {
                    byte indexAdjustmentTbttCountRaw = Data[i++];
                    field.AddSubfield("Index Adjustment TBTT Count", indexAdjustmentTbttCountRaw, "", "dot11.ext.multiple_bssid_config.index_adjustment_tbtt_count");
                }
            }

            return "dot11.ext.multiple_bssid_config";
        }

        private string ParseExtensionNonInheritance(InfoElementField field, List<string> notes)
        {
            // The body holds two length-prefixed lists of one-byte IDs: element IDs first, then
            // extension element IDs. The second length byte sits right after the first list, at
            // offset 2 plus the first length; a first length of 2 puts it at offset 4.
            int i = 1;

            // The length byte counts entries of one byte each and does not include itself.
            int listLen = Data[i++];
            InfoElementField eidListField = field.AddSubfield("Element ID List", string.Empty);
            eidListField.AddSubfield("Length", listLen, "", "dot11.ext.non_inheritance.element_id_list.length");

            if (listLen > 0)
            {
                // The loop counts listLen down to zero and reads one ID per pass, so a length of 0
                // reads nothing.
                for (; listLen > 0; listLen--)
                {
                    byte eid = Data[i++];
                    // The byte is cast to IeTypes and looked up for a description. When none is
                    // found, the subfield shows "Unknown" and the note shows the number, such as
                    // "Unknown (250)".
                    string tagName = ((IeTypes)eid).TryGetDescription();
                    eidListField.AddSubfield("Element ID", eid, tagName ?? "Unknown", "dot11.ext.non_inheritance.element_id_list.element_id");
                    notes.Add(tagName ?? $"Unknown ({eid})");
                }
            }

            // i now points just past the last entry of the first list, which is where the
            // extension list's length byte sits.
            int listLenext = Data[i++];
            InfoElementField eidExtListField = field.AddSubfield("Extension Element ID List", string.Empty);
            eidExtListField.AddSubfield("Length", listLenext, "", "dot11.ext.non_inheritance.element_id_ext_list.length");

            if (listLenext > 0)
            {
                for (; listLenext > 0; listLenext--)
                {
                    byte eid = Data[i++];
                    // Extension IDs are looked up in the separate IeExtTypes enum, so the same
                    // byte value can name a different element than in the first list.
                    string tagName = ((IeExtTypes)eid).TryGetDescription();
                    eidExtListField.AddSubfield("Extension Element ID", eid, tagName ?? "Unknown", "dot11.ext.non_inheritance.element_id_ext_list.element_id_ext");
                    notes.Add(tagName ?? $"Unknown Extension ({eid})");
                }
            }

            return "dot11.ext.non_inheritance";
        }

        private string ParseExtensionHe6GhzBandCapabilities(InfoElementField field, List<string> notes)
        {
            // A single 16-bit capabilities word at offsets 1 and 2 is read with BitConverter in
            // host byte order and split into subfields with IeFields masks.
            int i = 1;

            ushort capInfo = BitConverter.ToUInt16(Data, i);
            i += 2;

            InfoElementField capInfoField = field.AddSubfield("Capabilities Information", $"0x{capInfo:x4}");
            // The spacing and exponent tables have eight entries each, and the MPDU length and SM
            // power save tables have four. In the exponent table, entry n stands for 8K times 2 to
            // the power n, so 3 is 64K and 7 is 1024K.
            capInfoField.AddValueBitfieldWith16BitMask("Minimum MPDU Start Spacing", IeFields.He6GhzBandCapMinMpduStartSpacingMask, capInfo, new Dictionary<int, string>
            {
                { 0, "No restriction" }, { 1, "1/4 µs" }, { 2, "1/2 µs" }, { 3, "1 µs" }, { 4, "2 µs" }, { 5, "4 µs" }, { 6, "8 µs" }, { 7, "16 µs" },
            }, "dot11.ext.he_6ghz_band_cap.cap_info.min_mpdu_start_spacing");
            capInfoField.AddValueBitfieldWith16BitMask("Maximum A-MPDU Length Exponent", IeFields.He6GhzBandCapMaxAmpduLengthExpMask, capInfo, new Dictionary<int, string>
            {
                { 0, "Maximum A-MPDU size is 8K" }, { 1, "Maximum A-MPDU size is 16K" }, { 2, "Maximum A-MPDU size is 32K" }, { 3, "Maximum A-MPDU size is 64K" }, { 4, "Maximum A-MPDU size is 128K" }, { 5, "Maximum A-MPDU size is 256K" }, { 6, "Maximum A-MPDU size is 512K" }, { 7, "Maximum A-MPDU size is 1024K" }
            }, "dot11.ext.he_6ghz_band_cap.cap_info.max_ampdu_length_exponent");
            capInfoField.AddValueBitfieldWith16BitMask("Maximum MPDU Length", IeFields.He6GhzBandCapMaxMpduLengthMask, capInfo, new Dictionary<int, string>
            {
                { 0, "3895 bytes" }, { 1, "7991 bytes" }, { 2, "11454 bytes" }, { 3, "Reserved" }
            }, "dot11.ext.he_6ghz_band_cap.cap_info.max_mpdu_length");
            capInfoField.AddBitfieldWith16BitMask("Reserved", IeFields.He6GhzBandCapB8ReservedMask, capInfo);
            capInfoField.AddValueBitfieldWith16BitMask("SM Power Save", IeFields.He6GhzBandCapSmPowerSaveMask, capInfo, new Dictionary<int, string>
            {
                { 0, "Static" }, { 1, "Dynamic" }, { 2, "Reserved" }, { 3, "Disabled or Not Supported" }
            }, "dot11.ext.he_6ghz_band_cap.cap_info.sm_power_save");
            // These bool calls pass no true/false labels, so the helper's default text is used
            // rather than the explicit Yes/No given elsewhere in this file.
            capInfoField.AddBoolBitfieldWith16BitMask("RD Responder", IeFields.He6GhzBandCapRdResponderMask, capInfo, "dot11.ext.he_6ghz_band_cap.cap_info.rd_responder");
            capInfoField.AddBoolBitfieldWith16BitMask("Rx Antenna Pattern Consistency", IeFields.He6GhzBandCapRxAntPatternConsistencyMask, capInfo, "dot11.ext.he_6ghz_band_cap.cap_info.rx_antenna_pattern_consistency");
            capInfoField.AddBoolBitfieldWith16BitMask("Tx Antenna Pattern Consistency", IeFields.He6GhzBandCapTxAntPatternConsistencyMask, capInfo, "dot11.ext.he_6ghz_band_cap.cap_info.tx_antenna_pattern_consistency");
            capInfoField.AddBitfieldWith16BitMask("Reserved", IeFields.He6GhzBandCapB14ToB15ReservedMask, capInfo);

            return "dot11.ext.he_6ghz_band_cap";
        }

        private string ParseExtensionEhtOperation(InfoElementField field, List<string> notes)
        {
            // A parameters byte at offset 1 and a 4-byte basic EHT-MCS/NSS set at offsets 2 to 5
            // always come first. Only when the information-present bit is set are control (6) and
            // the two segment bytes (7 and 8) read. When the bitmap bit is also set, a 2-byte
            // disabled subchannel bitmap at offsets 9 and 10 follows.
            int i = 1;
            byte ehtOperParams = Data[i];
            i += 1;

            // The bitmap flag is acted on only inside the EHT Operation Information block, so a
            // set bitmap bit with the information bit clear reads nothing more.
            bool ehtOperInfoPresent = false, disabledSubchBitmapPresent = false;

            InfoElementField ehtOperParamField = field.AddSubfield("EHT Operation Parameters", $"0x{ehtOperParams:x2}");
            ehtOperInfoPresent = (ehtOperParams & IeFields.EhtOperInfoPresentMask) != 0;
            ehtOperParamField.AddBoolBitfieldWith8BitMask("EHT Operation Information Present", IeFields.EhtOperInfoPresentMask, ehtOperParams, "Yes", "No", "dot11.ext.eht_oper.eht_oper_params.eht_oper_info_present");
            disabledSubchBitmapPresent = (ehtOperParams & IeFields.EhtOperDisabledSubchannelBitmapPresentMask) != 0;
            ehtOperParamField.AddBoolBitfieldWith8BitMask("Disabled Subchannel Bitmap Present", IeFields.EhtOperDisabledSubchannelBitmapPresentMask, ehtOperParams, "Yes", "No", "dot11.ext.eht_oper.eht_oper_params.disabled_subchannel_bitmap_present");
            // For this field, the true label states a fixed 20 µs and the false label defers to
            // the HE Operation default PE duration.
            ehtOperParamField.AddBoolBitfieldWith8BitMask("EHT Default PE Duration", IeFields.EhtOperDefaultPeDurationMask, ehtOperParams, "20 µs", "Same as HE Operation default PE duration", "dot11.ext.eht_oper.eht_oper_params.default_pe_duration");
            ehtOperParamField.AddBoolBitfieldWith8BitMask("Group Addressed BU Indication Limit", IeFields.EhtOperGroupAddressedBuIndicationLimitMask, ehtOperParams, "Yes", "No", "dot11.ext.eht_oper.eht_oper_params.group_addressed_bu_indication_limit");
            ehtOperParamField.AddDecimalBitfieldWith8BitMask("Group Addressed BU Indication Exponent", IeFields.EhtOperGroupAddressedBuIndicationExpMask, ehtOperParams, "dot11.ext.eht_oper.eht_oper_params.group_addressed_bu_indication_exp");
            ehtOperParamField.AddBoolBitfieldWith8BitMask("MCS 15 Disable", IeFields.EhtOperMcs15DisableMask, ehtOperParams, "Yes", "No", "dot11.ext.eht_oper.eht_oper_params.mcs15_disable");
            ehtOperParamField.AddBitfieldWith8BitMask("Reserved", IeFields.EhtOperReservedMask, ehtOperParams);

            // BitConverter reads offsets 2 to 5 in host byte order, and i then points at offset 6.
            uint ehtMcsNss = BitConverter.ToUInt32(Data, i);
            i += 4;
            InfoElementField ehtMcsNssField = field.AddSubfield("Basic EHT-MCS And Nss Set", $"0x{ehtMcsNss:x8}");
            // Entries cover 0 to 15: 0 means not supported, 1 to 8 give the stream count and 9 to
            // 15 are reserved. One table serves all eight Rx/Tx fields.
            Dictionary<int, string> ehtMcsNssDictionary = new Dictionary<int, string>()
            {
                { 0, "Not supported" },
                { 1, "1 spatial stream" }, { 2, "2 spatial streams" }, { 3, "3 spatial streams" }, { 4, "4 spatial streams" },
                { 5, "5 spatial streams" }, { 6, "6 spatial streams" }, { 7, "7 spatial streams" }, { 8, "8 spatial streams" },
                { 9, "Reserved" }, { 10, "Reserved" }, { 11, "Reserved" }, { 12, "Reserved" }, { 13, "Reserved" }, { 14, "Reserved" }, { 15, "Reserved" },
            };
            ehtMcsNssField.AddValueBitfieldWith32BitMask("Rx Max Nss That Supports EHT-MCS 0-7", IeFields.EhtRxMaxNssMcs0_7Mask, ehtMcsNss, ehtMcsNssDictionary);
            ehtMcsNssField.AddValueBitfieldWith32BitMask("Tx Max Nss That Supports EHT-MCS 0-7", IeFields.EhtTxMaxNssMcs0_7Mask, ehtMcsNss, ehtMcsNssDictionary);
            ehtMcsNssField.AddValueBitfieldWith32BitMask("Rx Max Nss That Supports EHT-MCS 8-9", IeFields.EhtRxMaxNssMcs8_9Mask, ehtMcsNss, ehtMcsNssDictionary);
            ehtMcsNssField.AddValueBitfieldWith32BitMask("Tx Max Nss That Supports EHT-MCS 8-9", IeFields.EhtTxMaxNssMcs8_9Mask, ehtMcsNss, ehtMcsNssDictionary);
            ehtMcsNssField.AddValueBitfieldWith32BitMask("Rx Max Nss That Supports EHT-MCS 10-11", IeFields.EhtRxMaxNssMcs10_11Mask, ehtMcsNss, ehtMcsNssDictionary);
            ehtMcsNssField.AddValueBitfieldWith32BitMask("Tx Max Nss That Supports EHT-MCS 10-11", IeFields.EhtTxMaxNssMcs10_11Mask, ehtMcsNss, ehtMcsNssDictionary);
            ehtMcsNssField.AddValueBitfieldWith32BitMask("Rx Max Nss That Supports EHT-MCS 12-13", IeFields.EhtRxMaxNssMcs12_13Mask, ehtMcsNss, ehtMcsNssDictionary);
            ehtMcsNssField.AddValueBitfieldWith32BitMask("Tx Max Nss That Supports EHT-MCS 12-13", IeFields.EhtTxMaxNssMcs12_13Mask, ehtMcsNss, ehtMcsNssDictionary);

            if (ehtOperInfoPresent)
            {
                InfoElementField ehtOperInfoField = field.AddSubfield("EHT Operation Information", string.Empty);
                byte ehtOperInfo = Data[i];
                i += 1;

                Dictionary<int, string> ehtOperInfoDictionary = new Dictionary<int, string>()
                {
                    { 0, "20 MHz" }, { 1, "40 MHz" }, { 2, "80 MHz" }, { 3, "160 MHz" }, { 4, "320 MHz" },
                };

                InfoElementField ehtOperControlField = ehtOperInfoField.AddSubfield("Control", string.Empty);
                // The table stops at 4 (320 MHz). As with the regulatory table above, a width code
                // with no entry leaves val null and adds no note.
                ehtOperControlField.AddValueBitfieldWith8BitMask("Channel Width", IeFields.EhtOperInfoChannelWidthMask, ehtOperInfo, ehtOperInfoDictionary, out string val, "dot11.ext.eht_oper.eht_oper_info.control.ch_width");
                if (val != null)
                    notes.Add(val);
                ehtOperControlField.AddBitfieldWith8BitMask("Reserved", IeFields.EhtOperInfoReservedMask, ehtOperInfo);

                byte ccf0 = Data[i];
                ehtOperInfoField.AddSubfield("Channel Center Frequency Segment 0", ccf0, "", "dot11.ext.eht_oper.eht_oper_info.ch_center_freq_segment_0");
                // Segment notes are added only for nonzero values, so a segment byte of 0 leaves
                // no note.
                if (ccf0 > 0)
                    notes.Add($"Channel Center Frequency Segment 0: {ccf0}");
                i += 1;
                byte ccf1 = Data[i];
                ehtOperInfoField.AddSubfield("Channel Center Frequency Segment 1", ccf1, "", "dot11.ext.eht_oper.eht_oper_info.ch_center_freq_segment_1");
                if (ccf1 > 0)
                    notes.Add($"Channel Center Frequency Segment 1: {ccf1}");
                i += 1;
                if (disabledSubchBitmapPresent)
                {
                    // BitConverter reads offsets 9 and 10 in host byte order, and the value is
                    // printed as four hex digits.
                    ushort disSubchBitmap = BitConverter.ToUInt16(Data, i);
                    ehtOperInfoField.AddSubfield("Disabled Subchannel Bitmap", $"0x{disSubchBitmap:x4}", "", "dot11.ext.eht_oper.eht_oper_info.disabled_subchannel_bitmap");
                    i += 2;
                }
            }

            // The returned prefix matches the start of every field name used in this method.
            return "dot11.ext.eht_oper";
        }
    }
}
