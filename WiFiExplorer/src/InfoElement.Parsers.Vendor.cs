/*
 * Decodes the body of vendor specific information elements into InfoElementField subfields plus
 * short text notes. ParseVendorSpecific reads the three-byte OUI and then branches on the OUI and
 * the type byte at offset 3. Depending on the match, it hands off to the WMM, WPS or Hotspot 2.0
 * parsers here, or to ParseRsne/ParseRsnxe starting at offset 4. For other OUIs it asks
 * TryGetApName, which uses FindRecord for record-based layouts, and then falls back to
 * ParseGeneric. Every parser reads the shared Data buffer and Length with its own running offset
 * and returns the field id prefix it used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WiFiExplorer.Extensions;

namespace WiFiExplorer
{
    public partial class InfoElement
    {
        /// <summary>
        /// A vendor specific element starts with the vendor's OUI. Microsoft's (WPA, WMM, WPS) and
        /// the Wi-Fi Alliance's (Hotspot 2.0, RSNE and RSNXE Overrides) elements are told apart by
        /// the type byte after it and decoded; for the vendors whose elements carry the access
        /// point name, the name is shown (the layouts Network reads the device name from). Other
        /// elements are shown raw after the OUI.
        /// </summary>
        private string ParseVendorSpecific(InfoElementField field, List<string> notes)
        {
            // The prefix of every subfield key built here; it is also what ParseGeneric receives
            // when nothing more specific matched.
            const string id = "dot11.vendor_specific";

            // The code treats null as an unknown vendor: the OUI subfield then gets an empty label
            // and no vendor note is added below.
            string vendor = ParseVendor(Data);
            // Formats the first three bytes as colon-separated hex; for example, bytes 12 AB 34
            // give "12:AB:34".
            field.AddSubfield("OUI", BitConverter.ToString(Data, 0, 3).Replace("-", ":"), vendor ?? "", $"{id}.oui");

            // Length > 3 guarantees the type byte at offset 3 exists before it is read. A type not
            // listed in the switch leaves the branch without returning and ends in the generic
            // display at the bottom.
            if (Length > 3 && HasOui(0, Constants.MicrosoftVendorId))
            {
                byte type = Data[3];

                switch (type)
                {
                    case 1:
                        field.AddSubfield("OUI Type", type, "WPA", $"{id}.oui_type");
                        notes.Add("WPA");
                        // The WPA body uses the RSNE layout, so ParseRsne is reused from offset 4
                        // with a WPA-specific key prefix.
                        return ParseRsne(field, notes, 4, $"{id}.wpa");
                    case 2:
                        field.AddSubfield("OUI Type", type, "WMM/WME", $"{id}.oui_type");
                        return ParseVendorSpecificWmm(field, notes);
                    case 4:
                        field.AddSubfield("OUI Type", type, "WPS", $"{id}.oui_type");
                        return ParseVendorSpecificWps(field, notes);
                }
            }
            else if (Length > 3 && HasOui(0, Constants.WiFiAllianceVendorId))
            {
                // Same guard as above: offset 3 must exist before the type is read.
                byte type = Data[3];

                switch (type)
                {
                    case 16:
                        field.AddSubfield("OUI Type", type, "Hotspot 2.0 Indication", $"{id}.oui_type");
                        return ParseVendorSpecificHotspot20(field, notes);
                    case 41:
                        field.AddSubfield("OUI Type", type, "RSNE Override", $"{id}.oui_type");
                        notes.Add("RSNE Override");
                        // Each override has the RSNE layout after the type byte, so only the note
                        // and the key prefix differ between the two override cases.
                        return ParseRsne(field, notes, 4, $"{id}.rsne_override");
                    case 42:
                        field.AddSubfield("OUI Type", type, "RSNE Override 2", $"{id}.oui_type");
                        notes.Add("RSNE Override 2");
                        return ParseRsne(field, notes, 4, $"{id}.rsne_override_2");
                    case 43:
                        field.AddSubfield("OUI Type", type, "RSNXE Override", $"{id}.oui_type");
                        notes.Add("RSNXE Override");
                        // The RSNXE override is decoded by ParseRsnxe from offset 4, right after
                        // the type byte.
                        return ParseRsnxe(field, notes, 4, $"{id}.rsnxe_override");
                }
            }
            else if (TryGetApName(out int nameOffset, out int nameLength))
            {
                // Trailing NUL padding is trimmed first, so padding bytes are dropped rather than
                // passed to the non-printable replacement.
                string apName = Data.Decode(nameOffset, nameLength).TrimEnd('\0').ReplaceNonPrintableCharacters();
                field.AddSubfield("AP Name", apName, "", $"{id}.ap_name");
                notes.Add(apName);
            }

            // The vendor name is only a fallback note: it is added when nothing has been noted
            // yet, for example no AP name.
            if (vendor != null && notes.Count == 0)
                notes.Add(vendor);

            // Starting at offset 3 shows everything after the OUI, including the type byte, as raw
            // data.
            return ParseGeneric(field, id, 3);
        }

        /// <summary>
        /// Finds the access point name in the element of a vendor that puts one there, in the
        /// layouts Network reads it from: at a fixed offset after a matching type (and header),
        /// after a skipped length-prefixed field (Alta), or in record 1 of a list of (id, length,
        /// value) records (Fortinet, MikroTik, whose name starts 10 bytes into the record). Gives
        /// false when the OUI has no known layout, the element does not match it, or the name would
        /// run past the element.
        /// </summary>
        private bool TryGetApName(out int offset, out int length)
        {
            // -1 means "not found" for offset and "run to the end of the element" for length;
            // branches that know the name's length overwrite it.
            offset = -1;
            length = -1;

            // Every layout below needs the type byte at offset 3.
            if (Length < 4)
                return false;

            byte type = Data[3];

            if ((HasOui(0, Constants.AlcatelVendorId) && type == 1) || (HasOui(0, Constants.BeldenVendorId) && type == 1)
                || (HasOui(0, Constants.CiscoVendorId) && type == 47) || (HasOui(0, Constants.MeterVendorId) && type == 0)
                || (HasOui(0, Constants.MistVendorId) && type == 1) || (HasOui(0, Constants.RuckusVendorId) && type == 3)
                || (HasOui(0, Constants.TelecomVendorId) && type == 2) || (HasOui(0, Constants.UbiquitiVendorId) && type == 1))
            {
                // For this group, the name fills the element from right after the type byte. For
                // example, Length 12 gives offset 4 and, below, a name length of 8.
                offset = 4;
            }
            else if (HasOui(0, Constants.NokiaVendorId) && type == 4)
            {
                offset = 5;
            }
            else if (HasOui(0, Constants.ExtremeVendorId) && type == 33)
            {
                offset = 7;
            }
            else if (Length >= 6 && HasOui(0, Constants.AristaVendorId) && type == 0 && BitConverter.ToUInt16(Data, 4) == 6)
            {
                offset = 6;
            }
            else if (Length >= 6 && HasOui(0, Constants.HuaweiVendorId) && type == 1 && BitConverter.ToUInt16(Data, 4) == 1)
            {
                offset = 6;
            }
            else if (Length >= 6 && HasOui(0, Constants.ArubaVendorId) && type == 1 && Data[4] == 3 && Data[5] == 0)
            {
                // Both bytes 4 and 5 must match exactly, and the name follows them at offset 6.
                offset = 6;
            }
            else if (Length >= 13 && HasOui(0, Constants.ZebraVendorId) && type == 1 && Data[4] == 3)
            {
                // Length >= 13 leaves at least one byte at offset 12 for the name.
                offset = 12;
            }
            else if (Length >= 5 && HasOui(0, Constants.AltaVendorId) && type == 1)
            {
                // Skips the length byte at 4, the Data[4] bytes it counts, then one byte and six
                // bytes, landing on the name's own length byte. For example, Data[4] = 5 gives
                // scan 17, a name length of Data[17] and a name starting at 18.
                int scan = 4 + 1 + Data[4] + 1 + 6;

                // If scan falls at or past the end, offset stays -1 and the method returns false.
                if (scan < Length)
                {
                    length = Data[scan];
                    offset = scan + 1;
                }
            }
            else if (HasOui(0, Constants.FortinetVendorId) && type == 10)
            {
                // Records start at offset 5 here. When record 1 is absent, FindRecord returns -1,
                // which fails the offset check below.
                offset = FindRecord(5, 1, out length);
            }
            else if (HasOui(0, Constants.MikrotikVendorId))
            {
                // Matches any type byte under this OUI; records start at offset 4, right after the
                // type byte.
                int record = FindRecord(4, 1, out int recordLength);

                if (record >= 0)
                {
                    // A record whose value starts at 8 with length 20 gives a name at 18 of length
                    // 10. A record shorter than 10 bytes gives a length of zero or less, which the
                    // final check rejects.
                    offset = record + 10;
                    length = recordLength - 10;
                }
            }

            if (offset < 0)
                return false;

            // For example, Length 20 and offset 4 take the name as 16 bytes.
            if (length < 0)
                length = Length - offset;

            // Rejects empty names and names that would end past the element.
            return length > 0 && offset + length <= Length;
        }

        /// <summary>
        /// Walks (id, length, value) records from start and gives the offset of the value of the
        /// first record with recordId, or -1.
        /// </summary>
        private int FindRecord(int start, byte recordId, out int length)
        {
            // Each step skips the 2-byte header plus the value length stored at i + 1; a record at
            // 5 with length 4 puts the next header at 11. The condition keeps the header inside
            // the element, but a value may still reach past it, which TryGetApName's final bound
            // check rejects.
            for (int i = start; i + 2 <= Length; i += 2 + Data[i + 1])
            {
                if (Data[i] == recordId)
                {
                    // Only the first match counts; later records with the same id are ignored.
                    length = Data[i + 1];
                    return i + 2;
                }
            }

            length = -1;
            return -1;
        }

        /// <summary>
        /// After the OUI and type come the subtype (0 information element, 1 parameter element)
        /// and the version. Both carry the QoS Info octet; the parameter element then has a
        /// reserved octet and four 4-byte AC parameter records. Anything else is shown raw.
        /// </summary>
        private string ParseVendorSpecificWmm(InfoElementField field, List<string> notes)
        {
            const string id = "dot11.vendor_specific.wmm";
            // Offsets 0 to 3 hold the OUI and type already read by ParseVendorSpecific, so the
            // subtype is at 4 and the version at 5.
            int i = 4;

            Dictionary<int, string> subtypes = new Dictionary<int, string>()
            {
                { 0, "Information Element" }, { 1, "Parameter Element" }, { 2, "TSPEC Element" },
            };

            byte subtype = Data[i++];
            // An unknown subtype leaves subtypeName null, so it is shown as "Unknown" and noted as
            // "Subtype n". The TSPEC subtype (2) is named, but its body is not decoded and ends in
            // the raw Data subfield below.
            subtypes.TryGetValue(subtype, out string? subtypeName);
            field.AddSubfield("OUI Subtype", subtype, subtypeName ?? "Unknown", $"{id}.subtype");
            notes.Add(subtypeName ?? $"Subtype {subtype}");

            field.AddSubfield("Version", Data[i++], "", $"{id}.version");

            // Both decoded subtypes carry the QoS Info octet at offset 6.
            if (subtype == 0 || subtype == 1)
            {
                byte qosInfo = Data[i++];

                InfoElementField qosField = field.AddSubfield("QoS Info", $"0x{qosInfo:x2}");
                qosField.AddDecimalBitfieldWith8BitMask(IeFields.WmmQosInfoApParameterSetCountDesc, IeFields.WmmQosInfoApParameterSetCountMask, qosInfo, $"{id}.qos_info.parameter_set_count");
                qosField.AddBitfieldWith8BitMask(IeFields.WmmQosInfoApReservedDesc, IeFields.WmmQosInfoApReservedMask, qosInfo);
                qosField.AddBoolBitfieldWith8BitMask(IeFields.WmmQosInfoApUApsdDesc, IeFields.WmmQosInfoApUApsdMask, qosInfo, $"{id}.qos_info.uapsd");

                // The U-APSD flag is noted only when it is set.
                if ((qosInfo & IeFields.WmmQosInfoApUApsdMask) != 0)
                    notes.Add(IeFields.WmmQosInfoApUApsdDesc);
            }

            // The reserved octet is at 7 and the four AC records at 8 through 23, so a complete
            // parameter element is 24 bytes long.
            if (subtype == 1)
            {
                field.AddSubfield("Reserved", Data, i, 1);
                i += 1;

                string[] acs = { "be", "bk", "vi", "vo" };

                for (int n = 0; n < 4; n++)
                {
                    byte aciAifsn = Data[i];
                    byte ecw = Data[i + 1];
                    // Read with BitConverter in the machine's byte order. The unit is 32 µs, so a
                    // value of 94 means 3008 µs.
                    ushort txopLimit = BitConverter.ToUInt16(Data, i + 2);
                    i += 4;

                    // The access category comes from the record's own bits, not from the loop
                    // position, so each record is labelled by the category it declares. The
                    // shifted value indexes both acs and AccessCategories.
                    int aci = (aciAifsn & IeFields.WmmAcpAciMask) >> 5;
                    string acId = $"{id}.ac_{acs[aci]}";

                    InfoElementField acField = field.AddSubfield("AC Parameters", AccessCategories[aci]);
                    AddAciAifsnAndEcw(acField, aciAifsn, ecw, acId);
                    acField.AddSubfield("TXOP Limit", txopLimit, "× 32 µs", $"{acId}.txop_limit");
                }
            }

            // Anything left after the decoded part is shown raw, which covers TSPEC, unknown
            // subtypes and trailing bytes.
            if (i < Length)
            {
                field.AddSubfield("Data", Data, i);
            }

            return id;
        }

        /// <summary>
        /// A list of attributes in big-endian (type, length, value) form after the OUI and type.
        /// The attributes that IeFields names are decoded; others are shown raw by type.
        /// </summary>
        private string ParseVendorSpecificWps(InfoElementField field, List<string> notes)
        {
            const string id = "dot11.vendor_specific.wps";
            // The attributes begin right after the OUI and type byte.
            int i = 4;

            // A full 4-byte header must fit before an attribute is read.
            while (i + 4 <= Length)
            {
                // Type and length are big-endian. For example, bytes 12 34 00 05 give type 0x1234
                // and length 5, so end lies 5 bytes past the header.
                ushort type = (ushort)(Data[i] << 8 | Data[i + 1]);
                int length = Data[i + 2] << 8 | Data[i + 3];
                i += 4;
                int end = i + length;

                switch (type)
                {
                    case IeFields.WpsTypeVersion:
                        // The high nibble is the major and the low nibble the minor version, so
                        // 0x20 shows as "2.0".
                        field.AddSubfield("Version", $"{Data[i] >> 4}.{Data[i] & 0x0F}", "", $"{id}.version");
                        break;

                    case IeFields.WpsTypeWiFiProtectedSetupState:
                        {
                            // Only 1 and 2 have names; any other value is shown and noted as
                            // "Unknown".
                            string state = Data[i] == 1 ? "Not configured" : Data[i] == 2 ? "Configured" : "Unknown";
                            field.AddSubfield("Wi-Fi Protected Setup State", Data[i], state, $"{id}.wps_state");
                            notes.Add(state);
                            break;
                        }

                    case IeFields.WpsTypeApSetupLocked:
                        field.AddSubfield("AP Setup Locked", Data[i] != 0 ? "Yes" : "No", "", $"{id}.ap_setup_locked");
                        break;

                    case IeFields.WpsTypeResponseType:
                        {
                            string[] responseTypes = { "Enrollee, Info Only", "Enrollee, Open 802.1X", "Registrar", "AP" };
                            // Values 0 to 3 pick a name from the four entries; larger values show
                            // "Unknown".
                            field.AddSubfield("Response Type", Data[i], Data[i] < responseTypes.Length ? responseTypes[Data[i]] : "Unknown", $"{id}.response_type");
                            break;
                        }

                    case IeFields.WpsTypeUuidE:
                        field.AddSubfield("UUID-E", Data, i, length, $"{id}.uuid_e");
                        break;

                    case IeFields.WpsTypeManufacturer:
                        field.AddSubfield("Manufacturer", Data.Decode(i, length).ReplaceNonPrintableCharacters(), "", $"{id}.manufacturer");
                        break;

                    case IeFields.WpsTypeModelName:
                        field.AddSubfield("Model Name", Data.Decode(i, length).ReplaceNonPrintableCharacters(), "", $"{id}.model_name");
                        break;

                    case IeFields.WpsTypeModelNumber:
                        field.AddSubfield("Model Number", Data.Decode(i, length).ReplaceNonPrintableCharacters(), "", $"{id}.model_number");
                        break;

                    case IeFields.WpsTypeSerialNumber:
                        field.AddSubfield("Serial Number", Data.Decode(i, length).ReplaceNonPrintableCharacters(), "", $"{id}.serial_number");
                        break;

                    case IeFields.WpsTypeDeviceName:
                        {
                            string deviceName = Data.Decode(i, length).ReplaceNonPrintableCharacters();
                            field.AddSubfield("Device Name", deviceName, "", $"{id}.device_name");
                            notes.Add(deviceName);
                            break;
                        }

                    case IeFields.WpsTypePrimaryDeviceType:
                        {
                            // Category (2), OUI (4) and subcategory (2), shown as
                            // "category-OUI-subcategory".
                            string[] categories = { "", "Computer", "Input Device", "Printer, Scanner, Fax or Copier", "Camera", "Storage", "Network Infrastructure",
                                "Display", "Multimedia Device", "Gaming Device", "Telephone", "Audio Device" };
                            // Entry 0 of categories is empty, so category 0, like any value past
                            // the table, gets no label; category 6 gives "Network Infrastructure".
                            int category = Data[i] << 8 | Data[i + 1];
                            int subcategory = Data[i + 6] << 8 | Data[i + 7];
                            // The four OUI bytes are printed as hex without separators; for
                            // example, category 6, bytes 00 11 22 33 and subcategory 1 give
                            // "6-00112233-1".
                            field.AddSubfield("Primary Device Type", $"{category}-{BitConverter.ToString(Data, i + 2, 4).Replace("-", "")}-{subcategory}",
                                category > 0 && category < categories.Length ? categories[category] : "", $"{id}.primary_device_type");
                            break;
                        }

                    case IeFields.WpsTypeConfigMethods:
                        {
                            // Every flag below is tested against this same big-endian 16-bit value
                            // with a mask from IeFields.
                            ushort methods = (ushort)(Data[i] << 8 | Data[i + 1]);
                            InfoElementField methodsField = field.AddSubfield("Config Methods", $"0x{methods:x4}", "", $"{id}.config_methods");
                            methodsField.AddBoolBitfieldWith16BitMask("USBA (Flash Drive)", IeFields.EapWpsConfMethodUsbA, methods, "Yes", "No");
                            methodsField.AddBoolBitfieldWith16BitMask("Ethernet", IeFields.EapWpsConfMethodEthernet, methods, "Yes", "No");
                            methodsField.AddBoolBitfieldWith16BitMask("Label", IeFields.EapWpsConfMethodLabel, methods, "Yes", "No");
                            methodsField.AddBoolBitfieldWith16BitMask("Display", IeFields.EapWpsConfMethodDisplay, methods, "Yes", "No");
                            methodsField.AddBoolBitfieldWith16BitMask("External NFC Token", IeFields.EapWpsConfMethodNfcExt, methods, "Yes", "No");
                            methodsField.AddBoolBitfieldWith16BitMask("Integrated NFC Token", IeFields.EapWpsConfMethodNfcInt, methods, "Yes", "No");
                            methodsField.AddBoolBitfieldWith16BitMask("NFC Interface", IeFields.EapWpsConfMethodNfcInf, methods, "Yes", "No");
                            methodsField.AddBoolBitfieldWith16BitMask("Push Button", IeFields.EapWpsConfMethodPushButton, methods, "Yes", "No");
                            methodsField.AddBoolBitfieldWith16BitMask("Keypad", IeFields.EapWpsConfMethodKeypad, methods, "Yes", "No");
                            methodsField.AddBoolBitfieldWith16BitMask("Virtual Push Button", IeFields.EapWpsConfMethodVirtPushButton, methods, "Yes", "No");
                            methodsField.AddBoolBitfieldWith16BitMask("Physical Push Button", IeFields.EapWpsConfMethodPhyPushButton, methods, "Yes", "No");
                            methodsField.AddBoolBitfieldWith16BitMask("Virtual Display PIN", IeFields.EapWpsConfMethodVirtDisplay, methods, "Yes", "No");
                            methodsField.AddBoolBitfieldWith16BitMask("Physical Display PIN", IeFields.EapWpsConfMethodPhyDisplay, methods, "Yes", "No");
                            break;
                        }

                    case IeFields.WpsTypeRfBands:
                        {
                            // Only the low three bits are decoded; any other set bits appear just
                            // in the hex value.
                            byte bands = Data[i];
                            InfoElementField bandsField = field.AddSubfield("RF Bands", $"0x{bands:x2}", "", $"{id}.rf_bands");
                            bandsField.AddBoolBitfieldWith8BitMask("2.4 GHz", 0x01, bands, "Yes", "No");
                            bandsField.AddBoolBitfieldWith8BitMask("5 GHz", 0x02, bands, "Yes", "No");
                            bandsField.AddBoolBitfieldWith8BitMask("60 GHz", 0x04, bands, "Yes", "No");
                            break;
                        }

                    case IeFields.WpsTypeVendorExtension:
                        {
                            InfoElementField extensionField = field.AddSubfield("Vendor Extension", Data, i, length);

                            // The Wi-Fi Alliance extension (00:37:2A) holds (id, length, value)
                            // subelements; subelement 0 is Version2.
                            if (length >= 3 && Data[i] == 0x00 && Data[i + 1] == 0x37 && Data[i + 2] == 0x2A)
                            {
                                // The subelement walk is bounded by the attribute's end, not the
                                // element's. Each step skips a 2-byte header plus the length at j
                                // + 1.
                                for (int j = i + 3; j + 2 <= end; j += 2 + Data[j + 1])
                                {
                                    // Version2 needs a length of at least 1 so that its value byte
                                    // at j + 2 is present. A value of 0x20 is noted as "WPS 2.0".
                                    if (Data[j] == 0 && Data[j + 1] >= 1)
                                    {
                                        extensionField.AddSubfield("Version2", $"{Data[j + 2] >> 4}.{Data[j + 2] & 0x0F}", "", $"{id}.version2");
                                        notes.Add($"WPS {Data[j + 2] >> 4}.{Data[j + 2] & 0x0F}");
                                    }
                                }
                            }
                            break;
                        }

                    default:
                        // Unknown attributes with zero length are skipped without a subfield.
                        if (length > 0)
                            field.AddSubfield($"Attribute 0x{type:x4}", Data, i, length);
                        break;
                }

                // Jumping to end, rather than past the bytes a case read, keeps the walk aligned
                // with the declared lengths whether or not a case used its whole value.
                i = end;
            }

            return id;
        }

        /// <summary>
        /// The Hotspot Configuration octet, then the PPS MO ID and the ANQP Domain ID, each 2 bytes
        /// and present when its flag is set.
        /// </summary>
        private string ParseVendorSpecificHotspot20(InfoElementField field, List<string> notes)
        {
            const string id = "dot11.vendor_specific.hs20";
            int i = 4;

            // The configuration octet is at 4, so the optional fields start at 5.
            byte config = Data[i++];

            Dictionary<int, string> releases = new Dictionary<int, string>()
            {
                { 0, "Release 1" }, { 1, "Release 2" }, { 2, "Release 3" },
            };

            InfoElementField configField = field.AddSubfield("Hotspot Configuration", $"0x{config:x2}");
            configField.AddBoolBitfieldWith8BitMask(IeFields.Hs20IndicationConfigDgafDisabledDesc, IeFields.Hs20IndicationConfigDgafDisabledMask, config, "Yes", "No", $"{id}.dgaf_disabled");
            configField.AddBoolBitfieldWith8BitMask(IeFields.Hs20IndicationConfigPpsMoIdPresentDesc, IeFields.Hs20IndicationConfigPpsMoIdPresentMask, config, "Yes", "No", $"{id}.pps_mo_id_present");
            configField.AddBoolBitfieldWith8BitMask(IeFields.Hs20IndicationConfigAnqpDomainIdPresentDesc, IeFields.Hs20IndicationConfigAnqpDomainIdPresentMask, config, "Yes", "No", $"{id}.anqp_domain_id_present");
            configField.AddBitfieldWith8BitMask(IeFields.Hs20IndicationConfigReservedDesc, IeFields.Hs20IndicationConfigReservedMask, config);
            // release stays null when the version number is not in the dictionary, which the note
            // below shows as an unknown release.
            configField.AddValueBitfieldWith8BitMask(IeFields.Hs20IndicationConfigVersionNumberDesc, IeFields.Hs20IndicationConfigVersionNumberMask, config, releases, out string release, $"{id}.version");

            notes.Add($"Hotspot 2.0 {release ?? "(Unknown Release)"}");

            // Order matters: the PPS MO ID precedes the ANQP Domain ID. With both flags set they
            // sit at 5 and 7; with only the ANQP flag set, the ANQP Domain ID sits at 5.
            if ((config & IeFields.Hs20IndicationConfigPpsMoIdPresentMask) != 0)
            {
                field.AddSubfield("PPS MO ID", BitConverter.ToUInt16(Data, i), "", $"{id}.pps_mo_id");
                i += 2;
            }

            if ((config & IeFields.Hs20IndicationConfigAnqpDomainIdPresentMask) != 0)
            {
                field.AddSubfield("ANQP Domain ID", BitConverter.ToUInt16(Data, i), "", $"{id}.anqp_domain_id");
                i += 2;
            }

            // This note comes after the release note, so the release is always the first note this
            // element adds.
            if ((config & IeFields.Hs20IndicationConfigDgafDisabledMask) != 0)
                notes.Add(IeFields.Hs20IndicationConfigDgafDisabledDesc);

            // The same id is returned whichever flags are set.
            return id;
        }
    }
}
