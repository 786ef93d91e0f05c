/*
 * Decodes one raw 802.11 information element into a display name and a tree of labelled fields,
 * using its numeric tag, payload bytes, radio band and BSSID. The constructor stores its inputs
 * and derives the name from the tag. For vendor-style tags it looks up a vendor nickname from the
 * first three payload bytes, and for extension elements it uses the first payload byte. It then
 * builds the field tree. ParseInfoElement creates the root field, switches on the tag to a
 * per-element parser, and joins the short notes that parser appends into the root's summary. Most
 * parsers here index Data at fixed offsets without length checks, so a short payload throws, and
 * the single catch in ParseInfoElement turns that into an error-flagged root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using WiFiExplorer.Extensions;

namespace WiFiExplorer
{
    public partial class InfoElement
    {
        #region Private members
        #endregion

        #region Getters/Setters
        /// <summary>
        /// Element ID as received. It is cast to IeTypes for both naming and parser dispatch, and
        /// values of 255 or more skip the Element ID and Length rows in ParseInfoElement.
        /// </summary>
        public int Tag { get; }

        /// <summary>
        /// Element payload without the ID and length bytes, since parsers read their first field
        /// from index 0. It must not be null, because Length and every parser dereference it.
        /// </summary>
        public byte[] Data { get; }

        /// <summary>
        /// Derived from Data, so it always matches the array the parsers index. A zero value makes
        /// ParseInfoElement skip all tag-specific decoding.
        /// </summary>
        public int Length { get => Data.Length; }
        
        /// <summary>
        /// Band the element was seen on. The country parser reads it to force every triplet down
        /// the regulatory branch on 6 GHz.
        /// </summary>
        public Band Band { get; }

        public string Bssid { get; }

        /// <summary>
        /// Set once in the constructor by ParseName and used as the root field's title.
        /// </summary>
        public string Name { get; }
        
        public bool IsValid { get; }
        
        /// <summary>
        /// Root of the decoded field tree, built once by ParseInfoElement. On a parse failure it
        /// carries HasError instead of an exception escaping the constructor.
        /// </summary>
        public InfoElementField Field { get; }

        #endregion

        #region Construction
        /// <summary>
        /// The data array is stored by reference, so changes the caller later makes to it would
        /// show through Data and Length.
        /// </summary>
        public InfoElement(int tag, byte[] data, Band band, string bssid)
        {
            Tag = tag;
            Data = data;
            Band = band;
            Bssid = bssid;

            // Name has to exist before the next line because the root field is created with it.
            // ParseName is static and sees only the tag and payload.
            Name = ParseName((IeTypes)tag, data);

            // Built last because it reads Tag, Data, Band and Name, which are all assigned above.
            Field = ParseInfoElement();
        }
        #endregion

        #region Public Methods
        #endregion

        #region Private Methods

        #region Name / Vendor

        /// <summary>
        /// Vendor-style tags try an OUI lookup and fall back to the plain tag description.
        /// Extension elements are named from their first payload byte, and every other tag uses its
        /// description or "Unknown (n)". For example, a vendor-specific element whose OUI has no
        /// nickname in the database ends up with the same name as one with no OUI at all.
        /// </summary>
        private static string ParseName(IeTypes ieTag, byte[] ieData)
        {
            string name;

            switch (ieTag)
            {
                case IeTypes.SymbolPropietary:
                    // A missing vendor or a missing nickname both jump to default, so the name is
                    // either "description: nickname" or the plain default, never a partial string.
                    string vendor = ParseVendor(ieData);

                    if (vendor != null)
                    {
                        string nickname = VendorDatabase.SharedDatabase.NicknameForVendor(vendor);

                        if (nickname != null)
                        {
                            name = ieTag.GetDescription() + ": " + nickname;
                        }
                        else
                        {
                            goto default;
                        }
                    }
                    else
                    {
                        goto default;
                    }

                    break;

                case IeTypes.VendorSpecific:
                    // Same lookup and fallback as the proprietary case above, applied to the
                    // generic vendor-specific tag.
                    string vendor2 = ParseVendor(ieData);

                    if (vendor2 != null)
                    {
                        string nickname = VendorDatabase.SharedDatabase.NicknameForVendor(vendor2);

                        if (nickname != null)
                        {
                            name = ieTag.GetDescription() + ": " + nickname;
                        }
                        else
                        {
                            goto default;
                        }
                    }
                    else
                    {
                        goto default;
                    }

                    break;

                case IeTypes.ElementIdExtension:
                    // The extension element carries its real type in the first payload byte. An
                    // empty payload cannot supply it and falls back to the default naming.
                    if (ieData.Length >= 1)
                    {
                        byte ieExtTag = ieData[0];
                        IeExtTypes ieExtType = (IeExtTypes)ieExtTag;

                        // Preset so an extension byte with no description in IeExtTypes still gets
                        // a name. For example, an undescribed byte n yields "Unknown Extension
                        // (n)".
                        name = "Unknown Extension (" + ieExtTag + ")";
                        string? ieExtDescription = ieExtType.TryGetDescription();

                        if (ieExtDescription != null)
                        {
                            name = "Extension: " + ieExtDescription;
                        }
                    }
                    else
                    {
                        goto default;
                    }

                    break;
                default:
                    // TryGetDescription gives null for tags without a description, so the number
                    // is shown instead; an undescribed tag n becomes "Unknown (n)".
                    name = ieTag.TryGetDescription() ?? "Unknown (" + (int)ieTag + ")";
                    break;
            }

            return name;
        }

        /// <summary>
        /// Formats the first three payload bytes as an uppercase colon-separated OUI and asks the
        /// shared vendor database for the matching vendor. For example, bytes 0A 1B 2C become
        /// "0A:1B:2C". Payloads shorter than three bytes return null, so the caller falls back to
        /// the default name.
        /// </summary>
        private static string ParseVendor(byte[] ieData)
        {
            const int ouiLength = 3;

            if (ieData.Length >= ouiLength) {
                string oui = BitConverter.ToString(ieData, 0, ouiLength).Replace("-", ":");
                return VendorDatabase.SharedDatabase.VendorForBSSID(oui, null);
            }
            else {
                return null;
            }
        }
        #endregion

        #region IE Parsing

        /// <summary>
        /// Fills the root field in a fixed order: the Element ID and Length rows first, then the
        /// tag-specific rows, then the joined notes, the identifier, the check mark and the Unique
        /// option. The notes list is shared with the chosen parser, which appends summary strings
        /// in display order.
        /// </summary>
        private InfoElementField ParseInfoElement()
        {
            List<string> notes = new List<string>();
            string identifier = null;
            InfoElementField rootField = new InfoElementField(Tag, Length, Name);

            // Only tags below 255 get the Element ID and Length rows; larger Tag values go
            // straight to decoding.
            if (Tag < 255) {
                rootField.AddSubfield("Element ID", Tag, "", null, null, InfoElementFieldOption.None);
                rootField.AddSubfield("Length", Length, "bytes", null, null, InfoElementFieldOption.None);
            }

            try
            {
                // A zero-length element still runs the assignments after the switch. It gets an
                // empty note string, a null identifier and the check mark, but no tag-specific
                // rows.
                if (Length > 0) {
                    // Each case returns the identifier string stored on the root field. Tags
                    // without a dedicated decoder pass a dotted identifier to ParseGeneric, and an
                    // unlisted tag n gets "dot11.unknown.n".
                    switch ((IeTypes)Tag) {
                        case IeTypes.Ssid:
                            identifier = ParseSSID(rootField, notes);
                            break;
                        case IeTypes.SuppRates:
                        // Both rate tags are lists of one-byte rate entries and are decoded by the
                        // same parser.
                        case IeTypes.ExtendedSuppRates:
                            identifier = ParseSuppRates(rootField, notes);
                            break;
                        case IeTypes.DsssParameterSet:
                            identifier = ParseDsssParameterSet(rootField, notes);
                            break;
                        case IeTypes.CfParameterSet:
                            identifier = ParseGeneric(rootField, "dot11.cf_parameter_set");
                            break;
                        case IeTypes.TimId:
                            identifier = ParseTimId(rootField, notes);
                            break;
                        case IeTypes.IbssParameterSet:
                            identifier = ParseIbssParameterSet(rootField, notes);
                            break;
                        case IeTypes.Country:
                            identifier = ParseCountry(rootField, notes);
                            break;
                        case IeTypes.Request:
                            identifier = ParseGeneric(rootField, "dot11.request");
                            break;
                        case IeTypes.BssLoad:
                            identifier = ParseBssLoad(rootField, notes);
                            break;
                        case IeTypes.EdcaParameterSet:
                            identifier = ParseGeneric(rootField, "dot11.edca_param_set");
                            break;
                        case IeTypes.Tspec:
                            identifier = ParseGeneric(rootField, "dot11.tspec");
                            break;
                        case IeTypes.Tclas:
                            identifier = ParseGeneric(rootField, "dot11.tclas");
                            break;
                        case IeTypes.Schedule:
                            identifier = ParseGeneric(rootField, "dot11.schedule");
                            break;
                        case IeTypes.ChallengeText:
                            identifier = ParseGeneric(rootField, "dot11.challenge_text");
                            break;
                        case IeTypes.PowerConstraint:
                            identifier = ParsePowerConstraint(rootField, notes);
                            break;
                        case IeTypes.PowerCapability:
                            identifier = ParsePowerCapability(rootField, notes);
                            break;
                        case IeTypes.TpcRequest:
                            identifier = ParseGeneric(rootField, "dot11.tpc_request");
                            break;
                        case IeTypes.TpcReport:
                            identifier = ParseTpcReport(rootField, notes);
                            break;
                        case IeTypes.SupportedChannels:
                            identifier = ParseGeneric(rootField, "dot11.supported_channels");
                            break;
                        case IeTypes.ChannelSwitchAnnouncement:
                            identifier = ParseChannelSwitchAnnouncement(rootField, notes);
                            break;
                        case IeTypes.MeasurementRequest:
                            identifier = ParseGeneric(rootField, "dot11.measurement_request");
                            break;
                        case IeTypes.MeasurementReport:
                            identifier = ParseGeneric(rootField, "dot11.measurement_report");
                            break;
                        case IeTypes.Quiet:
                            identifier = ParseGeneric(rootField, "dot11.quiet");
                            break;
                        case IeTypes.IbssDfs:
                            identifier = ParseGeneric(rootField, "dot11.ibss_dfs");
                            break;
                        case IeTypes.Erp:
                        // Both ERP tag values are decoded by the same one-byte flag parser.
                        case IeTypes.ErpOld:
                            identifier = ParseErp(rootField, notes);
                            break;
                        case IeTypes.TsDelay:
                            identifier = ParseGeneric(rootField, "dot11.ts_delay");
                            break;
                        case IeTypes.TclasProcessing:
                            identifier = ParseGeneric(rootField, "dot11.tclas_process");
                            break;
                        case IeTypes.HtCapabilities:
                            identifier = ParseHtCapabilities(rootField, notes);
                            break;
                        case IeTypes.QoSCapability:
                            identifier = ParseGeneric(rootField, "dot11.qos_capability");
                            break;
                        case IeTypes.Rsne:
                            identifier = ParseRsne(rootField, notes, 0);
                            break;
                        case IeTypes.ApChannelReport:
                            identifier = ParseApChannelReport(rootField, notes);
                            break;
                        case IeTypes.NeighborReport:
                            identifier = ParseGeneric(rootField, "dot11.neighbor_report");
                            break;
                        case IeTypes.Rcpi:
                            identifier = ParseGeneric(rootField, "dot11.rcpi");
                            break;
                        case IeTypes.MobilityDomain:
                            identifier = ParseMobilityDomain(rootField, notes);
                            break;
                        case IeTypes.FastBssTransition:
                            identifier = ParseGeneric(rootField, "dot11.fast_bss_transition");
                            break;
                        case IeTypes.TimeoutInterval:
                            identifier = ParseGeneric(rootField, "dot11.timeout_interval");
                            break;
                        case IeTypes.RicData:
                            identifier = ParseGeneric(rootField, "dot11.ric_data");
                            break;
                        case IeTypes.DseRegisteredLocation:
                            identifier = ParseGeneric(rootField, "dot11.dse_registered_location");
                            break;
                        case IeTypes.SupportedOperatingClasses:
                            identifier = ParseSupportedOperatingClasses(rootField, notes);
                            break;
                        case IeTypes.ExtendedChannelSwitchAnnouncement:
                            identifier = ParseGeneric(rootField, "dot11.ext_channel_switch_announcement");
                            break;
                        case IeTypes.HtOperation:
                            identifier = ParseHtOperation(rootField, notes);
                            break;
                        case IeTypes.SecondaryChannelOffset:
                            identifier = ParseSecondaryChannelOffset(rootField, notes);
                            break;
                        case IeTypes.BssAverageAccessDelay:
                            identifier = ParseGeneric(rootField, "dot11.bss_average_access_delay");
                            break;
                        case IeTypes.Antenna:
                            identifier = ParseGeneric(rootField, "dot11.antenna");
                            break;
                        case IeTypes.Rsni:
                            identifier = ParseGeneric(rootField, "dot11.rsni");
                            break;
                        case IeTypes.MeasurementPilotTransmission:
                            identifier = ParseGeneric(rootField, "dot11.measurement_pilot_transmission");
                            break;
                        case IeTypes.BssAvailableAdmissionCapacity:
                            identifier = ParseGeneric(rootField, "dot11.bss_available_admission_capacity");
                            break;
                        case IeTypes.BssAcAccessDelay:
                            identifier = ParseGeneric(rootField, "dot11.bss_ac_access_delay");
                            break;
                        case IeTypes.TimeAdvertisement:
                            identifier = ParseTimeAdvertisement(rootField, notes);
                            break;
                        case IeTypes.RmEnabledCapabilities:
                            identifier = ParseRmEnabledCapabilities(rootField, notes);
                            break;
                        case IeTypes.ManagementMic:
                            identifier = ParseManagementMic(rootField, notes);
                            break;
                        case IeTypes.MultipleBssid:
                            identifier = ParseMultipleBSSID(rootField, notes);
                            break;
                        case IeTypes.TwentyFortyBssCoexistence:
                            identifier = ParseGeneric(rootField, "dot11.20_40_bss_coexistence");
                            break;
                        case IeTypes.TwentyFortyBssIntolerantChannelReport:
                            identifier = ParseGeneric(rootField, "dot11.20_40_bss_intolerant_channel_report");
                            break;
                        case IeTypes.OverlappingBssScanParameters:
                            identifier = ParseGeneric(rootField, "dot11.obss_scan_parameters");
                            break;
                        case IeTypes.NontransmittedBssidCapability:
                            identifier = ParseNontransmittedBssidCapability(rootField, notes);
                            break;
                        case IeTypes.MultipleBssidIndex:
                            identifier = ParseMultipleBssidIndex(rootField, notes);
                            break;
                        case IeTypes.TimeZone:
                            identifier = ParseTimeZone(rootField, notes);
                            break;
                        case IeTypes.Interworking:
                            identifier = ParseInterworking(rootField, notes);
                            break;
                        case IeTypes.AdvertisementProtocol:
                            identifier = ParseAdvertisementProtocol(rootField, notes);
                            break;
                        case IeTypes.RoamingConsortium:
                            identifier = ParseRoamingConsortium(rootField, notes);
                            break;
                        case IeTypes.MeshConfiguration:
                            identifier = ParseMeshConfiguration(rootField, notes);
                            break;
                        case IeTypes.MeshId:
                            identifier = ParseMeshId(rootField, notes);
                            break;
                        case IeTypes.BeaconTiming:
                            identifier = ParseBeaconTiming(rootField, notes);
                            break;
                        case IeTypes.ExtendedCapabilities:
                            identifier = ParseExtendedCapabilities(rootField, notes);
                            break;
                        case IeTypes.AgereProprietary:
                            identifier = ParseGeneric(rootField, "dot11.agere_proprietary");
                            break;
                        case IeTypes.CiscoCcx1Ckip:
                            identifier = ParseCiscoCcx1Ckip(rootField, notes);
                            break;
                        case IeTypes.CiscoCcx2:
                            identifier = ParseGeneric(rootField, "dot11.cisco_ccx2");
                            break;
                        case IeTypes.ExtendedSchedule:
                            identifier = ParseGeneric(rootField, "dot11.extended_schedule");
                            break;
                        case IeTypes.CiscoCcx3:
                            identifier = ParseGeneric(rootField, "dot11.cisco_ccx3");
                            break;
                        case IeTypes.CiscoVendorSpecific:
                            identifier = ParseVendorSpecific(rootField, notes);
                            break;
                        case IeTypes.RelayCapabilities:
                            identifier = ParseGeneric(rootField, "dot11.relay_capabilities");
                            break;
                        case IeTypes.SymbolPropietary:
                            identifier = ParseSymbolProprietary(rootField, notes);
                            break;
                        case IeTypes.VhtCapabilities:
                            identifier = ParseVhtCapabilities(rootField, notes);
                            break;
                        case IeTypes.VhtOperation:
                            identifier = ParseVhtOperation(rootField, notes);
                            break;
                        case IeTypes.ExtendedBssLoad:
                            identifier = ParseGeneric(rootField, "dot11.extended_bss_load");
                            break;
                        case IeTypes.TransmitPowerEnvelope:
                            identifier = ParseTransmitPowerEnvelope(rootField, notes);
                            break;
                        case IeTypes.ChannelSwitchWrapper:
                            identifier = ParseGeneric(rootField, "dot11.channel_switch_wrapper");
                            break;
                        case IeTypes.OperatingModeNotification:
                            identifier = ParseOperatingModeNotification(rootField, notes);
                            break;
                        case IeTypes.ReducedNeighborReport:
                            identifier = ParseReducedNeighborReport(rootField, notes);
                            break;
                        case IeTypes.VendorSpecific:
                            identifier = ParseVendorSpecific(rootField, notes);
                            break;
                        case IeTypes.FilsIndication:
                            identifier = ParseGeneric(rootField, "dot11.fils_indication");
                            break;
                        case IeTypes.Rsnxe:
                            identifier = ParseRsnxe(rootField, notes, 0);
                            break;
                        case IeTypes.ElementIdExtension:
                            identifier = ParseExtension(rootField, notes);
                            break;
                        default:
                            identifier = ParseGeneric(rootField, $"dot11.unknown.{Tag}");
                            break;
                    }
                }

                // Only reached when the parser returns normally. Notes from a parser that throws
                // midway are therefore dropped, and the failure text replaces them.
                rootField.Notes = string.Join(", ", notes);
                rootField.Identifier = identifier;
                rootField.Field = "✓";
                rootField.Options = InfoElementFieldOption.Unique;
            }
            catch (Exception)
            {
                // Any exception from a parser ends up here, typically an index past the end of a
                // short payload or a BitConverter range error. The element is kept and marked with
                // HasError rather than failing the constructor.
                rootField.HasError = true;
                rootField.Notes = "Failed to parse information element. Please contact support at support@vendor-help.example for assistance.";

                // ParseGeneric still runs with an empty identifier after a failure. Its return
                // value is discarded, and Identifier is not assigned on this path.
                ParseGeneric(rootField, string.Empty);
            }

            return rootField;
        }

        /// <summary>
        /// Shows the SSID both as decoded text and as raw hex, so bytes that do not decode to
        /// readable text can still be inspected. The decoded text also becomes the element's note.
        /// </summary>
        private string ParseSSID(InfoElementField field, List<string> notes)
        {
            string ssid = Data.Decode().ReplaceNonPrintableCharacters();
            // Bytes are joined with spaces instead of dashes; for example, 48 69 becomes "48 69".
            string ssidData = BitConverter.ToString(Data).Replace("-", " ");

            field.AddSubfield("SSID", ssid, "", "dot11.ssid.ssid", null, InfoElementFieldOption.None);
            field.AddSubfield("SSID Data", ssidData, "", "dot11.ssid.ssid_data", null, InfoElementFieldOption.None);

            notes.Add(ssid);

            return "dot11.ssid";
        }

        /// <summary>
        /// Every payload byte is one entry: the low seven bits hold a value in 500 kbps units and
        /// the top bit marks a basic rate. The loop runs over Length, so any payload size is
        /// accepted, unlike the fixed-offset parsers.
        /// </summary>
        private string ParseSuppRates(InfoElementField field, List<string> notes)
        {
            List<string> suppRateDescriptions = new List<string>() { };
            List<string> bssMembershipDescriptions = new List<string>() { };

            for (int i = 0; i < Length; i++) {
                const int basicRateMask = 128;
                bool isBasicRate;
                double rate;
                // For example, 0x96 gives selector 22 with the basic bit set. It is shown as 11
                // Mbps (HR-DSSS) (BSS Basic Rate) and noted as "11(B)".
                int selector = Data[i] & 127;
                isBasicRate = (Data[i] & basicRateMask) > 0;

                // BSS membership selector
                if (selector >= 121 && isBasicRate == true) {
                    // Only bytes with both the top bit set and a value of 121 or more are read as
                    // selectors; for example, 0xFF gives selector 127, "HT PHY". The same value
                    // without the top bit falls through and is treated as an ordinary rate.
                    switch (selector) {
                        case 121:
                            bssMembershipDescriptions.Add("EHT PHY");
                            break;
                        case 122:
                            bssMembershipDescriptions.Add("HE PHY");
                            break;
                        case 123:
                            bssMembershipDescriptions.Add("SAE Hash to Element Only");
                            break;
                        case 124:
                            bssMembershipDescriptions.Add("EPD");
                            break;
                        case 125:
                            bssMembershipDescriptions.Add("GLK");
                            break;
                        case 126:
                            bssMembershipDescriptions.Add("VHT PHY");
                            break;
                        case 127:
                            bssMembershipDescriptions.Add("HT PHY");
                            break;
                        default:
                            bssMembershipDescriptions.Add("Unknown Selector");
                            break;

                    }

                    // Last() is the description just added in the switch, so each selector row
                    // pairs with its own label. The continue keeps selectors out of the rate list
                    // and notes.
                    field.AddSubfield("BSS Membership Selector", bssMembershipDescriptions.Last(), $"({selector})", null, null, InfoElementFieldOption.None);

                    continue;
                }

                // Halving converts 500 kbps units to Mbps: selector 12 gives 6 and selector 11
                // gives 5.5. The protocol checks below compare exact doubles, which halves of
                // small integers always are.
                rate = selector / 2.0;

                string rateProtocol = null;
                if (rate == 1 || rate == 2) {
                    rateProtocol = "DSSS";
                }
                else if (rate == 5.5 || rate == 11) {
                    rateProtocol = "HR-DSSS";
                }
                else if (rate == 22 || rate == 33) {
                    rateProtocol = "PBCC";
                }
                else if (rate == 6 || rate == 9 || rate == 12 || rate == 18 || rate == 24 || rate == 36 || rate == 48 || rate == 54) {
                    rateProtocol = "OFDM";
                }

                // Each rate row is added with the Sort option. The unit text carries the protocol
                // label and the basic-rate marker, for example "Mbps (OFDM) (BSS Basic Rate)" for
                // byte 0x8C.
                field.AddSubfield("Supported Rate", rate.ToString(), $"Mbps{(rateProtocol != null ? $" ({rateProtocol})" : "")}{(isBasicRate == true ? " (BSS Basic Rate)" : "")}", "dot11.supported_rates.supported_rate", null, InfoElementFieldOption.Sort);

                suppRateDescriptions.Add($"{rate}{(isBasicRate == true ? "(B)" : "")}");
            }

            // Each summary is omitted when its list is empty, so an element made only of selectors
            // adds just the selector note.
            string suppRatesText = ((suppRateDescriptions.Count > 0) ? $"{string.Join(", ", suppRateDescriptions)} Mbps" : null);
            string bssRatesText = ((bssMembershipDescriptions.Count > 0) ? $"BSS Membership Selectors: {string.Join(", ", bssMembershipDescriptions)}" : null);

            if (suppRatesText != null) {
                notes.Add(suppRatesText);
            }

            if (bssRatesText != null) {
                notes.Add(bssRatesText);
            }

            return "dot11.supported_rates";
        }

        /// <summary>
        /// Reads only the first payload byte as the current channel and ignores any further bytes.
        /// An empty payload never gets here, because ParseInfoElement skips zero-length elements.
        /// </summary>
        private string ParseDsssParameterSet(InfoElementField field, List<string> notes)
        {
            int channel = Data[0] & 0xFF;
            field.AddSubfield("Current Channel", channel, "", "dot11.dsss_parameter_set.current_channel", null, InfoElementFieldOption.None);

            notes.Add($"Current channel: {channel}");

            return "dot11.dsss_parameter_set";
        }

        /// <summary>
        /// Reads three fixed bytes (DTIM count, DTIM period and bitmap control), then treats the
        /// rest of the payload as the partial virtual bitmap and adds one Association ID row per
        /// set bit. A payload shorter than three bytes throws on these reads and ends in the
        /// caller's error path.
        /// </summary>
        private string ParseTimId(InfoElementField field, List<string> notes)
        {
            int index = 0;

            // The index is post-incremented after each read, so it is 3 when the bitmap loop
            // starts.
            byte dtimCount = Data[index++];
            byte dtimPeriod = Data[index++];
            byte dtimBitmapControl = Data[index++];

            field.AddSubfield("DTIM Count", dtimCount, "", "dot11.tim.dtim_count", null, InfoElementFieldOption.None);
            notes.Add($"DTIM Count: {dtimCount}");

            field.AddSubfield("DTIM Period", dtimPeriod, "", "dot11.tim.dtim_period", null, InfoElementFieldOption.None);
            notes.Add($"DTIM Period: {dtimPeriod}");

            // The control byte is shown in hex and split by the IeFields masks into its multicast
            // bit and its offset bits.
            var bitmapControlField = field.AddSubfield("Bitmap Control", $"0x{dtimBitmapControl:X2}", "", null, null, InfoElementFieldOption.None);
            bitmapControlField.AddBitfieldWith8BitMask(
                name: "Multicast", mask: IeFields.TimMulticastMask, dtimBitmapControl, "", "dot11.tim.multicast"
            );
            bitmapControlField.AddBitfieldWith8BitMask(
                name: "Bitmap Offset", mask: IeFields.TimBitmapOffsetMask, dtimBitmapControl, "", "dot11.tim.bitmap_offset"
            );

            // The bitmap is everything after the three fixed bytes. With exactly three bytes this
            // is 0 and the bitmap section is skipped.
            uint shortlength = (uint)(Length - 3);
            // The masked control value is used unshifted as a byte offset into the full bitmap, so
            // each unit shifts every decoded ID by 8.
            int offset = dtimBitmapControl & IeFields.TimBitmapOffsetMask;

            if (shortlength > 0) {
                // The whole bitmap is also shown as one hex string without separators; for
                // example, bytes 06 01 give "0601".
                field.AddSubfield("Partial Virtual Bitmap", BitConverter.ToString(Data, index, (int)shortlength).Replace("-", ""), "", null, null, InfoElementFieldOption.None);

                List<int> associationIDs = new List<int>();

                for (int i = 0; i < shortlength; i++) {
                    int bitmapByte = Data[index++];

                    for (int j = 0; j < 8; j++) {
                        if ((bitmapByte & (1 << j)) != 0) {
                            // Bit j of bitmap byte i stands for ID 8*offset + 8*i + j. For
                            // example, with offset 0, bytes 06 01 set bits 1 and 2 of byte 0 and
                            // bit 0 of byte 1, giving IDs 1, 2 and 8.
                            int associationID = ((8 * offset) + (8 * i) + j);
                            field.AddSubfield("Association ID", associationID, $"(0x{associationID:X2})", "dot11.tim.aid", null, InfoElementFieldOption.None);
                            associationIDs.Add(associationID);
                            continue;
                        }

                    }
                }

                if (associationIDs.Count > 0) {
                    // The multicast or unicast note is added only when at least one ID bit is set,
                    // and it is taken from the multicast bit of bitmap control.
                    notes.Add(((dtimBitmapControl & IeFields.TimMulticastMask) != 0) ? "Multicast" : "Unicast");
                    notes.Add($"Association ID{((associationIDs.Count > 1) ? "s" : "")}: {string.Join(", ", associationIDs)}");
                }
            }

            return "dot11.tim";
        }

        /// <summary>
        /// Reads the two-byte ATIM window from the start of the payload. BitConverter reads in the
        /// machine's byte order, and a one-byte payload throws into the caller's catch.
        /// </summary>
        private string ParseIbssParameterSet(InfoElementField field, List<string> notes)
        {
            int index = 0;

            UInt16 atimWindow = BitConverter.ToUInt16(Data, index);
            field.AddSubfield("ATIM Window", atimWindow, "TU", "dot11.ibss_parameter_set.atim_window", null, InfoElementFieldOption.None);

            index += 2;

            return "dot11.ibss_parameter_set";
        }

        /// <summary>
        /// The payload holds two ASCII country letters, one environment byte, then three-byte
        /// triplets. Each triplet is decoded as either a subband triplet (channel range with a
        /// power limit) or a regulatory one (operating class). The note is the country code, plus
        /// the environment text when that byte is known.
        /// </summary>
        private string ParseCountry(InfoElementField field, List<string> notes)
        {
            int index = 0;

            // Upper-casing lets a lower-case code still match "US" in the operating-class lookup
            // below.
            string countryCode = System.Text.Encoding.ASCII.GetString(Data, 0, 2).ToUpper();
            index += 2;

            field.AddSubfield("Country Code", countryCode, "", "dot11.country.country_code", null, InfoElementFieldOption.None);

            byte environmentByte = this.Data[index];
            index += 1;

            // Keys mix character codes and small integers because the environment byte holds
            // either a letter or a table number. A char key such as ' ' is stored as its code,
            // 0x20.
            Dictionary<int, string> environmentStrings = new Dictionary<int, string>()
            {
                {' ', "All"},
                {'O', "Outdoor Only"},
                {'I', "Indoor Only"},
                {'X', "Noncountry Entity"},
                {1, "Operating Classes in the United States"},
                {2, "Operating Classes in Europe"},
                {3, "Operating Classes in Japan"},
                {4, "Global Operating Classes"},
                {5, "S1G Operating Classes"},
                {6, "Operating Classes in China"}
            };

            string? environmentString = null;
            string? environmentStringSlug = string.Empty;
            // knownEnvironmentString stays null for an unknown byte, so the note below leaves the
            // environment out.
            string? knownEnvironmentString = null;
            // An unknown byte is shown as "Unknown" with its hex value in the unit text; for
            // example, 0x07 gives "(0x07)".
            if (!environmentStrings.TryGetValue(environmentByte, out environmentString))
            {
                environmentString = "Unknown";
                environmentStringSlug = $"(0x{environmentByte:X2})";
            }
            else
            {
                knownEnvironmentString = environmentString;
            }

            field.AddSubfield("Environment", environmentString, $"{environmentStringSlug}", "dot11.country.environment", null, InfoElementFieldOption.None);

            // Integer division drops a trailing partial triplet: Length 10 gives (10-3)/3 = 2
            // triplets, and the last byte is never read.
            int subbandTripletCount = (Length - 3) / 3;

            // i only counts iterations; index advances by three per triplet inside each branch.
            for (int i = subbandTripletCount; i > 0; i--)
            {
                // A first byte of 200 or less is read as a channel number, and a larger one as an
                // operating extension identifier. On the 6 GHz band every triplet takes the
                // regulatory branch regardless of that byte.
                if (Data[index] <= 200 && Band != Band.Band6GHz)
                {
                    // This is a subband triplet
                    byte firstChannelNumber = Data[index++];
                    byte numberOfChannels = Data[index++];
                    byte maximumTransmitPowerLevel = Data[index++];

                    string subbandTripletTitle = $"Channel {firstChannelNumber}: {maximumTransmitPowerLevel}";

                    // A count of 0 or 1 keeps the single-channel title "Channel n: power".
                    if (numberOfChannels > 1)
                    {
                        int lastChannel;

                        // Channels up to 14 are numbered consecutively, and higher ones in steps
                        // of 4. For example, first 1 with count 13 gives "Channels 1 to 13", while
                        // first 36 with count 4 gives 36 + 3*4 = "Channels 36 to 48".
                        if (firstChannelNumber <= 14)
                        {
                            lastChannel = firstChannelNumber + numberOfChannels - 1;
                        }
                        else
                        {
                            lastChannel = firstChannelNumber + ((numberOfChannels - 1) * 4);
                        }

                        subbandTripletTitle = $"Channels {firstChannelNumber} to {lastChannel}: {maximumTransmitPowerLevel}";
                    }

                    // The unit is dBm for the whole row because its title ends with the power
                    // level.
                    var subbandTripletSubfield = field.AddSubfield("Country Info", subbandTripletTitle, "dBm", null, null, InfoElementFieldOption.None);
                    subbandTripletSubfield.AddSubfield("First Channel Number", firstChannelNumber, "", null, null, InfoElementFieldOption.None);
                    subbandTripletSubfield.AddSubfield("Number of Channels", numberOfChannels, "", null, null, InfoElementFieldOption.None);
                    subbandTripletSubfield.AddSubfield("Maximum Transmit Power Level", maximumTransmitPowerLevel, "dBm", null, null, InfoElementFieldOption.None);
                }
                else
                {
                    // This is a regulatory triplet
                    byte operatingExtensionIdentifier = Data[index++];
                    byte operatingClass = Data[index++];
                    byte coverageClass = Data[index++];

                    // A table listing interpretations of Operating Class Number is found in Annex E.
                    string? triplet_operating_class_description = null;
                    // The class table is consulted only for country US with environment byte 4. In
                    // every other case, or for a class missing from the table, the description
                    // stays null and the row's unit text is empty.
                    if (countryCode.Equals("US") && environmentByte == 4)
                    {
                        // These are the only values based on the chart in Annex E
                        Dictionary<int, String> operatingClassDescription = new Dictionary<int, String>()
                        {
                            {125, "5 GHz, Channel Center Frequency Index: 149-177 (20 MHz)"},
                            {126, "5 GHz, Channel Center Frequency Index: 149-173 (40 MHz)"},
                            {127, "5 GHz, Channel Center Frequency Index: 153-171 (40 MHz)"},
                            {128, "5 GHz, Channel Center Frequency Index: 42, 58, 106, 122, 138, 155, 171 (80 MHz)"},
                            {129, "5 GHz, Channel Center Frequency Index: 50, 114, 163 (160 MHz)"},
                            {130, "5 GHz, Channel Center Frequency Index: 42, 58, 106, 122, 138, 155, 171 (80+ MHz)"},
                            {131, "5.950 GHz, Channel Center Frequency Index: 1-233 (20 MHz)"},
                            {132, "5.950 GHz, Channel Center Frequency Index: 3-227 (40 MHz)"},
                            {133, "5.950 GHz, Channel Center Frequency Index: 7-215 (80 MHz)"},
                            {134, "5.950 GHz, Channel Center Frequency Index: 15-207 (160 MHz)"},
                            {135, "5.950 GHz, Channel Center Frequency Index: 7-215 (80+ MHz)"},
                            {136, "5.950 GHz, Channel Center Frequency Index: 2 (20 MHz)"},
                            {137, "5.950 GHz, Channel Center Frequency Index: 31-191 (320 MHz)"}
                        };

                        operatingClassDescription.TryGetValue(operatingClass, out triplet_operating_class_description);
                    }

                    var regulatoryTripletSubfield = field.AddSubfield("Country Info", $"Operating Class {operatingClass}", $"{triplet_operating_class_description}", null, null, InfoElementFieldOption.None);
                    regulatoryTripletSubfield.AddSubfield("Operating Extension Identifier", operatingExtensionIdentifier, "", null, null, InfoElementFieldOption.None);
                    regulatoryTripletSubfield.AddSubfield("Operating Class", operatingClass, "", null, null, InfoElementFieldOption.None);
                    regulatoryTripletSubfield.AddSubfield("Coverage Class", coverageClass, "", null, null, InfoElementFieldOption.None);
                }
            }

            // For example, this gives "US (All)" for environment byte ' ', or just "US" when the
            // environment byte is unknown.
            notes.Add($"{countryCode}{((knownEnvironmentString != null) ? $" ({knownEnvironmentString})" : "")}");

            return "dot11.country";
        }

        /// <summary>
        /// Reads a 16-bit station count at offset 0, a one-byte channel utilization at offset 2 and
        /// a 16-bit admission capacity at offset 3. A payload shorter than five bytes throws and
        /// takes the caller's error path.
        /// </summary>
        private string ParseBssLoad(InfoElementField field, List<string> notes)
        {
            int index = 0;

            UInt16 stationCount = BitConverter.ToUInt16(Data, index);
            index += 2;

            byte channelUtilization = Data[index];
            index += 1;

            UInt16 availableAdmissionCapacity = BitConverter.ToUInt16(Data, index);
            index += 2;

            field.AddSubfield("Station Count", stationCount, "", "dot11.bss_load.station_count", null, InfoElementFieldOption.None);
            // Utilization is scaled from 0 to 255 into a whole percentage with integer division,
            // so 128 gives 12800/255 = 50% and 255 gives 100%. The raw byte is kept in the unit
            // text.
            field.AddSubfield("Channel Utilization", $"{channelUtilization * 100 / 255}%", $"({channelUtilization})", "dot11.bss_load.channel_utilization", null, InfoElementFieldOption.None);
            field.AddSubfield("Available Admission Capacity", availableAdmissionCapacity, "", "dot11.bss_load.admission_capacity", null, InfoElementFieldOption.None);

            notes.Add($"Station Count: {stationCount}, Channel Utilization: {channelUtilization * 100 / 255}%");

            return "dot11.bss_load";
        }

        /// <summary>
        /// Only the first payload byte is read, and it is both shown and noted in dB.
        /// </summary>
        private string ParsePowerConstraint(InfoElementField field, List<string> notes)
        {
            int localPowerConstraint = this.Data[0];
            field.AddSubfield("Local Power Constraint", localPowerConstraint, "dB", "dot11.power_constraint.local_power_constraint", null, InfoElementFieldOption.None);

            notes.Add($"{localPowerConstraint} dB");

            return "dot11.power_constraint";
        }

        /// <summary>
        /// Reads and shows two consecutive bytes but adds no note, so the element's summary is
        /// empty.
        /// </summary>
        private string ParsePowerCapability(InfoElementField field, List<string> notes)
        {
            int index = 0;

            byte minTxPowerCap = Data[index++];
            byte maxTxPowerCap = Data[index++];

            field.AddSubfield("Minimum Transmit Power Capability", minTxPowerCap, "dB", "dot11.power_capability.min_tx_power_cap", null, InfoElementFieldOption.None);
            field.AddSubfield("Maximum Transmit Power Capability", maxTxPowerCap, "dB", "dot11.power_capability.max_tx_power_cap", null, InfoElementFieldOption.None);

            return "dot11.power_capability";
        }

        /// <summary>
        /// The power byte is reinterpreted as signed, so 0xFE shows as -2 dBm rather than 254. The
        /// second byte is shown raw in hex.
        /// </summary>
        private string ParseTpcReport(InfoElementField field, List<string> notes)
        {
            int index = 0;

            sbyte transmitPower = (sbyte)Data[index++];
            field.AddSubfield("Transmit Power", transmitPower, "dBm", "dot11.tpc_report.transmit_power", null, InfoElementFieldOption.None);

            notes.Add($"Transmit Power: {transmitPower} dBm");

            byte reservedField = Data[index++];
            field.AddSubfield("Reserved", $"0x{reservedField:X2}", "", null, null, InfoElementFieldOption.None);

            return "dot11.tpc_report";
        }

        /// <summary>
        /// Reads the mode, the new channel and the count as three consecutive bytes. Only the new
        /// channel goes into the note.
        /// </summary>
        private string ParseChannelSwitchAnnouncement(InfoElementField field, List<string> notes)
        {
            int index = 0;

            byte chSwitchMode = Data[index++];
            field.AddSubfield("Channel Switch Mode", chSwitchMode, "", "dot11.ch_switch_announcement.ch_switch_mode", null, InfoElementFieldOption.None);

            byte newChannelNumber = Data[index++];
            field.AddSubfield("New Channel Number", newChannelNumber, "", "dot11.ch_switch_announcement.new_channel_number", null, InfoElementFieldOption.None);

            notes.Add($"New Channel Number: {newChannelNumber}");

            byte chSwitchCount = Data[index++];
            field.AddSubfield("Channel Switch Count", chSwitchCount, "TBTT", "dot11.ch_switch_announcement.ch_switch_count", null, InfoElementFieldOption.None);

            return "dot11.ch_switch_announcement";
        }

        /// <summary>
        /// Decodes the first payload byte as flags. The subfields come from the IeFields masks,
        /// while the notes test bits 0, 1 and 2 directly. For example, 0x03 notes "Non-ERP Stations
        /// Present" and "Use Protection Set".
        /// </summary>
        private string ParseErp(InfoElementField field, List<string> notes)
        {
            byte erpInfo = Data[0];

            var erpInfoField = field.AddSubfield("ERP Flags", $"0x{erpInfo:X2}", "", null, null, InfoElementFieldOption.None);

            erpInfoField.AddBoolBitfieldWith8BitMask(
                name: "Non ERP Present", mask: IeFields.ErpNonErpPresentMask, erpInfo, trueString: "A non-ERP station is associated to the BSS",
                falseString: "Not set", "dot11.erp.non_erp_present", "", ""
            );
            if (((erpInfo >> 0) & 0x01) != 0) notes.Add("Non-ERP Stations Present");

            erpInfoField.AddBoolBitfieldWith8BitMask(
                name: "Use Protection", mask: IeFields.ErpUseProtectionMask, erpInfo, trueString: "Set",
                falseString: "Not set", "dot11.erp.use_protection", "", ""
            );
            if (((erpInfo >> 1) & 0x01) != 0) notes.Add("Use Protection Set");

            erpInfoField.AddBoolBitfieldWith8BitMask(
                name: "Barker Preamble Mode", mask: IeFields.ErpBarkerPreambleModeMask, erpInfo, trueString: "At least one associated non-ERP station is not capable of using short preamble",
                falseString: "Not set", "dot11.erp.barker_preamble_mode", "Set", "Not set"
            );
            if (((erpInfo >> 2) & 0x01) != 0) notes.Add("Barker Preamble Mode Set");

            // Whatever bits the reserved mask covers are shown too, so unexpected set bits remain
            // visible.
            erpInfoField.AddBitfieldWith8BitMask(name: "Reserved", mask: IeFields.ErpReservedMask, erpInfo, "", null, options: InfoElementFieldOption.None);

            return "dot11.erp";
        }

        #endregion

        #endregion
    }
}
