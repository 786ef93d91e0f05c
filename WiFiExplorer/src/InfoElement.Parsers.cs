/*
 * Decodes the bodies of 802.11 information elements into a tree of InfoElementField rows, plus a
 * list of short notes that sum each element up. There is one private parser per element kind. Each
 * parser walks Data with an index it advances field by field and returns the identifier prefix it
 * used to name its rows. Shared helpers turn suite selectors, MAC addresses, flag octets and
 * VHT-MCS maps into rows, so that the parsers build rows the same way. ParseRsne and ParseRsnxe
 * take a start offset and an identifier so that wrapper elements can reuse them. Optional trailing
 * fields are read only after an i < Length test, while fixed fields are read directly, so a body
 * too short for them throws from the array index or from BitConverter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WiFiExplorer.Extensions;

namespace WiFiExplorer
{
    public partial class InfoElement
    {
        #region Shared helpers

        /// <summary>
        /// Shows the body from offset as one hex row. The row is named identifier + ".data", so a
        /// filter can match raw bytes; an empty identifier (the dump of a failed element) gives it
        /// none. A body with nothing past offset adds no row.
        /// </summary>
        private string ParseGeneric(InfoElementField field, string identifier, int offset = 0)
        {
            // The test compares offset with Length, not with the number of bytes left. A caller
            // that passes offset 3, as ParseSymbolProprietary does, gets a row only when the body
            // is at least four bytes long.
            if (offset < Length)
            {
                // The row covers Data from offset on. The ".data" suffix is built only when an
                // identifier is given, so a null or empty identifier leaves the row without a
                // name.
                field.AddSubfield("Data", Data, offset, string.IsNullOrEmpty(identifier) ? null : $"{identifier}.data");
            }

            // The identifier comes back unchanged, so a caller can return ParseGeneric's result as
            // its own, as ParseSymbolProprietary does.
            return identifier;
        }

        /// <summary>
        /// Compares the three bytes at offset with the first three bytes of oui, so both OUIs and
        /// 4-byte suite selectors can be passed.
        /// </summary>
        private bool HasOui(int offset, byte[] oui)
        {
            // Precondition: offset + 2 must lie inside Data. Indexing past the end throws, which
            // in the RSN parser makes a cut-off suite list fail the whole element. The &&
            // operators stop at the first byte that differs.
            return Data[offset] == oui[0] && Data[offset + 1] == oui[1] && Data[offset + 2] == oui[2];
        }

        /// <summary>
        /// Formats six bytes as "AA:BB:CC:DD:EE:FF", the form the scan engines give BSSIDs in.
        /// </summary>
        private string MacAddressAt(int offset)
        {
            // BitConverter.ToString gives upper-case hex pairs joined by dashes, and swapping the
            // dashes for colons gives the BSSID form. Fewer than six bytes from offset makes
            // BitConverter throw.
            return BitConverter.ToString(Data, offset, 6).Replace("-", ":");
        }

        /// <summary>
        /// Names a 4-byte cipher or AKM suite selector. RSN (00-0F-AC) and WPA (00-50-F2) suites
        /// number their types alike; any other OUI is a vendor's own suite.
        /// </summary>
        private string SuiteName(int offset, bool akm)
        {
            // Only the first three bytes of each constant are compared, so 4-byte suite constants
            // can be passed. A selector whose OUI matches neither constant gets the vendor label,
            // and its type byte is not looked at.
            if (!HasOui(offset, Constants.RsnAkmNone) && !HasOui(offset, Constants.MicrosoftVendorId))
            {
                return "Vendor Specific";
            }

            // The fourth byte is the suite type. The akm flag picks the AKM lookup over the cipher
            // lookup, because cipher and AKM lists share one selector format but number their
            // types separately.
            return akm ? StringForAuthType(Data[offset + 3]) : StringForCipherType(Data[offset + 3]);
        }

        /// <summary>
        /// Renders a selector as "(OO-OO-OO:T)", with the OUI in two-digit upper-case hex and the
        /// type in decimal. The bytes 00 0F AC 04 give "(00-0F-AC:4)". It is shown beside the name
        /// that SuiteName gives for the same offset.
        /// </summary>
        private string SuiteSelector(int offset)
        {
            // Reads four bytes without a length check. Callers call it at the same index as
            // SuiteName, before they advance i by 4.
            return $"({Data[offset]:X2}-{Data[offset + 1]:X2}-{Data[offset + 2]:X2}:{Data[offset + 3]})";
        }

        /// <summary>
        /// Adds one row per bit of an octet. Entries with a null identifier are reserved bits and
        /// show only their bits; the others read Supported or Not supported, and the labels of the
        /// set ones are added to setLabels when it is given.
        /// </summary>
        private static void AddFlagBitfields(InfoElementField field, byte value, (byte Mask, string Desc, string? Id)[] bits, List<string>? setLabels = null)
        {
            // Entries are handled in array order. The rows appear in the order the caller lists
            // them, and setLabels keeps that same order.
            foreach (var bit in bits)
            {
                // A null Id marks a reserved or multi-bit range. It gets a plain bitfield row and
                // is left out of setLabels even when its bits are set.
                if (bit.Id == null)
                {
                    field.AddBitfieldWith8BitMask(bit.Desc, bit.Mask, value);
                    // continue skips the bool row and the label step below, so a reserved entry
                    // adds exactly one row.
                    continue;
                }

                // Rows with an Id use the default set and clear wording and are named with that
                // Id, so filters can match each flag on its own.
                field.AddBoolBitfieldWith8BitMask(bit.Desc, bit.Mask, value, bit.Id);

                // A flag counts as set when any bit under its mask is 1. A multi-bit mask that has
                // an Id is therefore noted as soon as one of its bits is set.
                if ((value & bit.Mask) != 0)
                {
                    // The null-conditional call lets a caller pass no list when an octet should
                    // not feed the notes. The RM Enabled Capabilities parser does this for its
                    // later octets.
                    setLabels?.Add(bit.Desc);
                }
            }
        }

        /// <summary>
        /// Elements nested in another element (the profiles of a Multiple BSSID element) are shown
        /// decoded, but their identifiers are dropped, so they do not mix with the network's own
        /// fields in filters and columns.
        /// </summary>
        private static void ClearIdentifiers(InfoElementField field)
        {
            // The node is cleared before its children. Every subfield at every depth of the nested
            // element loses its name, while rows, values and the tree shape stay as they were.
            field.Identifier = null;

            // The recursion walks Subfields as they stand, so it has to run after the nested
            // element's whole field tree has been built.
            foreach (InfoElementField subfield in field.Subfields)
            {
                // Depth-first recursion. A profile holding elements with nested bitfield rows is
                // cleared down to the deepest bit row.
                ClearIdentifiers(subfield);
            }
        }

        #endregion

        #region RSN

        /// <summary>
        /// Reads an RSNE body from offset: version, group cipher, pairwise and AKM suite lists,
        /// capabilities, PMKID list and group management cipher. Every field after the version is
        /// optional and, when absent, so are all that follow, so each is read only while bytes
        /// remain; a field cut short throws. The WPA element and the Wi-Fi Alliance RSNE Override
        /// carry the same layout after their OUI and type, so they pass offset 4 and their own
        /// identifier.
        /// </summary>
        private string ParseRsne(InfoElementField field, List<string> notes, int offset, string identifier = "dot11.rsn")
        {
            // i starts at offset and, after each block, points at the next field. Each i < Length
            // test below therefore decides whether a field is present purely from what has been
            // consumed. With offset 4 and a 6-byte body, only the version is read.
            int i = offset;

            // The version is read without a test. Fewer than two bytes at offset makes
            // BitConverter throw before any row is added.
            ushort version = BitConverter.ToUInt16(Data, i);
            i += 2;
            // Every row name starts with identifier, so the WPA and override forms produce rows
            // under their own prefix rather than under dot11.rsn.
            field.AddSubfield("Version", version, "", $"{identifier}.version");

            // An RSNE that ends after its version is valid. Every block from here on is skipped,
            // and no notes are added.
            if (i < Length)
            {
                // The name and the selector text are both taken at i, and then i moves past the
                // 4-byte selector.
                field.AddSubfield("Group Cipher Suite", SuiteName(i, false), SuiteSelector(i), $"{identifier}.group_cipher");
                i += 4;
            }

            // The pairwise list is present only when bytes remain after the group cipher. Its
            // count and suites form one block.
            if (i < Length)
            {
                // The count drives the loop directly. A count of 0 adds the count row with no
                // children and no note. A count larger than the bytes left makes SuiteName index
                // past Data and throw.
                ushort pairwiseCount = BitConverter.ToUInt16(Data, i);
                i += 2;

                List<string> pairwiseNames = new List<string>();
                // The count row is kept so that each suite can be hung under it as a child, rather
                // than beside it.
                InfoElementField pairwiseField = field.AddSubfield("Pairwise Cipher Suite Count", pairwiseCount, "", $"{identifier}.pairwise_cipher_count");

                // Each suite is 4 bytes. With a count of 2, suites are read at i and i + 4, and i
                // ends 8 bytes further on.
                for (int n = 0; n < pairwiseCount; n++)
                {
                    string name = SuiteName(i, false);
                    // Every suite row shares one identifier, so a filter on the pairwise cipher
                    // matches any suite in the list. The Unique option is passed with it.
                    pairwiseField.AddSubfield("Pairwise Cipher Suite", name, SuiteSelector(i), $"{identifier}.pairwise_cipher", null, InfoElementFieldOption.Unique);
                    pairwiseNames.Add(name);
                    i += 4;
                }

                // Names are joined with "/", so two suites note as "Ciphers: first/second". An
                // empty list adds no note.
                if (pairwiseNames.Count > 0)
                    notes.Add("Ciphers: " + string.Join("/", pairwiseNames));
            }

            // The AKM block has the same count-plus-suites layout as the pairwise block. It is
            // tried only once that block has consumed its bytes.
            if (i < Length)
            {
                // As with the pairwise count, nothing limits akmCount to the bytes left. A count
                // past the end throws inside SuiteName.
                ushort akmCount = BitConverter.ToUInt16(Data, i);
                i += 2;

                List<string> akmNames = new List<string>();
                InfoElementField akmField = field.AddSubfield("AKM Suite Count", akmCount, "", $"{identifier}.akm_count");

                // SuiteName is called with akm set to true, so the type byte is named from the AKM
                // table, not the cipher table.
                for (int n = 0; n < akmCount; n++)
                {
                    string name = SuiteName(i, true);
                    akmField.AddSubfield("AKM Suite", name, SuiteSelector(i), $"{identifier}.akm", null, InfoElementFieldOption.Unique);
                    akmNames.Add(name);
                    i += 4;
                }

                // The AKM note follows the cipher note in notes, in the order the blocks appear in
                // the element.
                if (akmNames.Count > 0)
                    notes.Add("AKMs: " + string.Join("/", akmNames));
            }

            // The capabilities word is optional. Once it is read, the PMKID list and the group
            // management cipher may still follow.
            if (i < Length)
            {
                // capabilities stays in scope for the MFP note that follows the rows.
                ushort capabilities = BitConverter.ToUInt16(Data, i);
                i += 2;

                // The two counters give the number of replay counters per security association.
                Dictionary<int, string> replayCounters = new Dictionary<int, string>()
                {
                    { 0, "1 replay counter" }, { 1, "2 replay counters" }, { 2, "4 replay counters" }, { 3, "16 replay counters" },
                };

                // The row shows the word as four lower-case hex digits. Each row below is cut from
                // it with its own mask, from bit 0 upwards.
                InfoElementField capField = field.AddSubfield("RSN Capabilities", $"0x{capabilities:x4}");
                // Set and clear read "Yes" and "No" here, and the row is named so a filter can
                // match pre-authentication support.
                capField.AddBoolBitfieldWith16BitMask(IeFields.RsnePreAuthDesc, IeFields.RsnePreAuthMask, capabilities, "Yes", "No", $"{identifier}.capabilities.preauth");
                capField.AddBitfieldWith16BitMask(IeFields.RsneReservedB1Desc, IeFields.RsneReservedB1Mask, capabilities);
                // One table serves both replay counter fields. A 2-bit code of 2 reads "4 replay
                // counters", and 3 reads "16 replay counters".
                capField.AddValueBitfieldWith16BitMask(IeFields.RsnePtksaReplayCounterDesc, IeFields.RsnePtksaReplayCounterMask, capabilities, replayCounters, $"{identifier}.capabilities.ptksa_replay_counter");
                capField.AddValueBitfieldWith16BitMask(IeFields.RsneGtksaReplayCounterDesc, IeFields.RsneGtksaReplayCounterMask, capabilities, replayCounters, $"{identifier}.capabilities.gtksa_replay_counter");
                // MFPR and MFPC get rows of their own, although the note after the rows keeps only
                // the stronger of the two.
                capField.AddBoolBitfieldWith16BitMask(IeFields.RsneMfprDesc, IeFields.RsneMfprMask, capabilities, "Yes", "No", $"{identifier}.capabilities.mfpr");
                capField.AddBoolBitfieldWith16BitMask(IeFields.RsneMfpcDesc, IeFields.RsneMfpcMask, capabilities, "Yes", "No", $"{identifier}.capabilities.mfpc");
                capField.AddBoolBitfieldWith16BitMask(IeFields.RsneJmrDesc, IeFields.RsneJmrMask, capabilities, "Yes", "No", $"{identifier}.capabilities.jmr");
                capField.AddBoolBitfieldWith16BitMask(IeFields.RsnePeerKeyDesc, IeFields.RsnePeerKeyMask, capabilities, "Yes", "No", $"{identifier}.capabilities.peerkey");
                // Reserved bits show their value but take no identifier, so they do not reach
                // filters or columns.
                capField.AddBitfieldWith16BitMask(IeFields.RsneReservedB10Desc, IeFields.RsneReservedB10Mask, capabilities);
                capField.AddBitfieldWith16BitMask(IeFields.RsneReservedB11Desc, IeFields.RsneReservedB11Mask, capabilities);
                capField.AddBoolBitfieldWith16BitMask(IeFields.RsneBipCompactEncapDesc, IeFields.RsneBipCompactEncapMask, capabilities, "Yes", "No", $"{identifier}.capabilities.bip_compact_encap");
                capField.AddBoolBitfieldWith16BitMask(IeFields.RsneExtKeyIdDesc, IeFields.RsneExtKeyIdMask, capabilities, "Yes", "No", $"{identifier}.capabilities.ext_key_id");
                capField.AddBoolBitfieldWith16BitMask(IeFields.RsneOcvcDesc, IeFields.RsneOcvcMask, capabilities, "Yes", "No", $"{identifier}.capabilities.ocvc");
                capField.AddBitfieldWith16BitMask(IeFields.RsneReservedB15Desc, IeFields.RsneReservedB15Mask, capabilities);

                // Required implies capable, so only the stronger of the two is noted.
                if ((capabilities & IeFields.RsneMfprMask) != 0)
                    notes.Add("MFP Required");
                else if ((capabilities & IeFields.RsneMfpcMask) != 0)
                    notes.Add("MFP Capable");
            }

            // The PMKID list is tried only after the capabilities word has been consumed, because
            // the element carries its optional fields in a fixed order.
            if (i < Length)
            {
                // A count of 0 adds only the count row. A nonzero count reads 16 bytes per PMKID
                // and is not checked against the bytes left.
                ushort pmkidCount = BitConverter.ToUInt16(Data, i);
                i += 2;

                InfoElementField pmkidField = field.AddSubfield("PMKID Count", pmkidCount, "", $"{identifier}.pmkid_count");

                // With a count of 2, the loop shows bytes i to i + 15 and i + 16 to i + 31, and
                // leaves i 32 bytes further on.
                for (int n = 0; n < pmkidCount; n++)
                {
                    // Each PMKID is shown as its 16 raw bytes, all under one identifier.
                    pmkidField.AddSubfield("PMKID", Data, i, 16, $"{identifier}.pmkid");
                    i += 16;
                }
            }

            // This is the last field that is decoded. Any bytes after the group management cipher
            // are ignored and get no row.
            if (i < Length)
            {
                field.AddSubfield("Group Management Cipher Suite", SuiteName(i, false), SuiteSelector(i), $"{identifier}.group_mgmt_cipher");
                i += 4;
            }

            // The identifier it was given is returned, so a wrapper that passes its own prefix
            // gets that prefix back as its result.
            return identifier;
        }

        /// <summary>
        /// Reads the Extended RSN Capabilities from offset. The low nibble of the first octet is the
        /// field length minus one; the flags of the first three octets are decoded and any further
        /// octets are shown as reserved. The Wi-Fi Alliance RSNXE Override passes offset 4 and its
        /// own identifier.
        /// </summary>
        private string ParseRsnxe(InfoElementField field, List<string> notes, int offset, string identifier = "dot11.rsnxe")
        {
            // i starts at offset, which is 0 for the element itself and 4 for the override that
            // follows an OUI and type.
            int i = offset;
            // One label list gathers the set flags of all three decoded octets, so a single note
            // lists them across octets.
            List<string> setLabels = new List<string>();

            // The first octet is read without a test. An empty body, or one that ends at offset,
            // throws here.
            byte octet0 = Data[i++];
            InfoElementField octet0Field = field.AddSubfield("Extended RSN Capabilities (Octet 1)", $"0x{octet0:x2}");
            // The low-nibble field length is only displayed. The octets that follow are bounded by
            // Length, not by this value.
            octet0Field.AddDecimalBitfieldWith8BitMask(IeFields.RsnxeLengthDesc, IeFields.RsnxeLengthMask, octet0, $"{identifier}.field_length");
            // Octet 1 has no null-Id entries, so each of its four flags can reach the note when
            // set.
            AddFlagBitfields(octet0Field, octet0, new (byte, string, string?)[]
            {
                (IeFields.RsnxeProtectedTwtOperationsSupportMask, IeFields.RsnxeProtectedTwtOperationsSupportDesc, $"{identifier}.protected_twt"),
                (IeFields.RsnxeSaeHashToElementMask, IeFields.RsnxeSaeHashToElementDesc, $"{identifier}.sae_h2e"),
                (IeFields.RsnxeSaePkMask, IeFields.RsnxeSaePkDesc, $"{identifier}.sae_pk"),
                (IeFields.RsnxeProtectedWurFrameSupportMask, IeFields.RsnxeProtectedWurFrameSupportDesc, $"{identifier}.protected_wur"),
            }, setLabels);

            // Octets 2 and 3 are each read only while bytes remain. A 1-byte RSNXE shows only
            // octet 1.
            if (i < Length)
            {
                // i is advanced as the byte is read, so the next test sees exactly the bytes left
                // after this octet.
                byte octet1 = Data[i++];
                InfoElementField octet1Field = field.AddSubfield("Extended RSN Capabilities (Octet 2)", $"0x{octet1:x2}");
                // Each of the eight bits of octet 2 is listed with an Id, so any of them can
                // appear in the note.
                AddFlagBitfields(octet1Field, octet1, new (byte, string, string?)[]
                {
                    (IeFields.RsnxeSecureHeLftSupportMask, IeFields.RsnxeSecureHeLftSupportDesc, $"{identifier}.secure_he_ltf"),
                    (IeFields.RsnxeSecureRttSupportMask, IeFields.RsnxeSecureRttSupportDesc, $"{identifier}.secure_rtt"),
                    (IeFields.RsnxeUrnmMfprX20Mask, IeFields.RsnxeUrnmMfprX20Desc, $"{identifier}.urnm_mfpr_x20"),
                    (IeFields.RsnxeProtectedAnnounceSupportMask, IeFields.RsnxeProtectedAnnounceSupportDesc, $"{identifier}.protected_announce"),
                    (IeFields.RsnxePbacMask, IeFields.RsnxePbacDesc, $"{identifier}.pbac"),
                    (IeFields.RsnxeExtendedS1GActionProtectionMask, IeFields.RsnxeExtendedS1GActionProtectionDesc, $"{identifier}.ext_s1g_action_protection"),
                    (IeFields.RsnxeSppAmsduCapableMask, IeFields.RsnxeSppAmsduCapableDesc, $"{identifier}.spp_amsdu_capable"),
                    (IeFields.RsnxeUrnmMfprMask, IeFields.RsnxeUrnmMfprDesc, $"{identifier}.urnm_mfpr"),
                }, setLabels);
            }

            // The third octet is tried only when a second one was there, because i has moved past
            // it.
            if (i < Length)
            {
                byte octet2 = Data[i++];
                InfoElementField octet2Field = field.AddSubfield("Extended RSN Capabilities (Octet 3)", $"0x{octet2:x2}");
                // The reserved ranges of octet 3 have null Ids. They show their bits but do not
                // reach setLabels, so only SSID protection and the QMF bit can add labels from
                // this octet.
                AddFlagBitfields(octet2Field, octet2, new (byte, string, string?)[]
                {
                    (IeFields.RsnxeReservedB16B19Mask, IeFields.RsnxeReservedB16B19Desc, null),
                    (IeFields.RsnxeReservedB20Mask, IeFields.RsnxeReservedB20Desc, null),
                    (IeFields.RsnxeSsidProtectionMask, IeFields.RsnxeSsidProtectionDesc, $"{identifier}.ssid_protection"),
                    (IeFields.RsnxeQmfAciUnmaskSupportMask, IeFields.RsnxeQmfAciUnmaskSupportDesc, $"{identifier}.qmf_aci_mask_support"),
                    (IeFields.RsnxeReservedB23Mask, IeFields.RsnxeReservedB23Desc, null),
                }, setLabels);
            }

            // Everything after the third octet goes into one Reserved row, however many bytes
            // remain.
            if (i < Length)
            {
                field.AddSubfield("Reserved", Data, i);
            }

            // Labels are joined with ", " in octet and bit order. With no flag set, no note is
            // added.
            if (setLabels.Count > 0)
                notes.Add(string.Join(", ", setLabels));

            return identifier;
        }

        #endregion

        #region Channels and regulatory

        /// <summary>
        /// Reads an AP Channel Report. The first byte is the operating class and each following
        /// byte is one channel number. Each channel gets its own row, and one note holds the class
        /// with its channels.
        /// </summary>
        private string ParseApChannelReport(InfoElementField field, List<string> notes)
        {
            int i = 0;

            // The operating class is read without a test, so an empty body throws before any row
            // is added.
            byte operatingClass = Data[i++];
            // The class row comes first, so the channel rows follow it as siblings under the
            // element.
            field.AddSubfield("Operating Class", operatingClass, "", "dot11.ap_channel_report.operating_class");

            List<int> channels = new List<int>();

            // The loop continues from index 1. A 1-byte body adds no channel rows, and the note is
            // the class alone.
            for (; i < Length; i++)
            {
                // Channel rows carry the Sort and Unique options. The note list below keeps every
                // byte in element order, duplicates included.
                field.AddSubfield("Channel", Data[i], "", "dot11.ap_channel_report.channel", null, InfoElementFieldOption.Sort | InfoElementFieldOption.Unique);
                channels.Add(Data[i]);
            }

            // Bytes 81, 1, 6, 11 note as "Operating Class 81: 1, 6, 11". A body holding only the
            // class notes as "Operating Class 81".
            notes.Add($"Operating Class {operatingClass}{(channels.Count > 0 ? ": " + string.Join(", ", channels) : "")}");

            return "dot11.ap_channel_report";
        }

        /// <summary>
        /// The current class is followed by the supported classes up to a delimiter: 130 starts
        /// the Current Operating Class Extension Sequence and 0 the Operating Class Duple Sequence.
        /// Whatever follows a delimiter is shown raw.
        /// </summary>
        private string ParseSupportedOperatingClasses(InfoElementField field, List<string> notes)
        {
            // i is shared by the current class, the class list and the delimiter, so each step
            // starts where the previous one stopped.
            int i = 0;

            // The current class is read without a test. It is also noted, and is the only note
            // this parser adds.
            byte currentClass = Data[i++];
            field.AddSubfield("Current Operating Class", currentClass, "", "dot11.supported_operating_classes.current_operating_class");
            notes.Add($"Current Operating Class: {currentClass}");

            // The parent row has an empty value and only groups the supported classes.
            InfoElementField classesField = field.AddSubfield("Operating Classes", string.Empty);

            // The loop stops at the end of the body or at the first delimiter byte. Bytes 81, 115,
            // 118, 130, 80 give current class 81, supported classes 115 and 118, and then stop at
            // 130.
            while (i < Length && Data[i] != 130 && Data[i] != 0)
            {
                classesField.AddSubfield("Operating Class", Data[i], "", "dot11.supported_operating_classes.operating_class", null, InfoElementFieldOption.Sort | InfoElementFieldOption.Unique);
                i++;
            }

            // With bytes left, the loop must have stopped on a delimiter, so the byte at i is
            // either 130 or 0.
            if (i < Length)
            {
                // Only the delimiter byte decides the label. 130 picks the extension sequence, and
                // 0 picks the duple sequence.
                string sequence = Data[i] == 130 ? "Current Operating Class Extension Sequence" : "Operating Class Duple Sequence";
                // The delimiter itself is skipped, so the raw row starts with the first byte after
                // it.
                i++;

                // A delimiter that is the last byte of the body adds no raw row. In the example
                // above, the byte 80 after 130 becomes the raw extension row.
                if (i < Length)
                    field.AddSubfield(sequence, Data, i);
            }

            return "dot11.supported_operating_classes";
        }

        /// <summary>
        /// Reads the single-byte Secondary Channel Offset and labels it from a three-entry table.
        /// Any byte missing from the table, including values above 3, is shown as Reserved.
        /// </summary>
        private string ParseSecondaryChannelOffset(InfoElementField field, List<string> notes)
        {
            // Only the first byte is read. An empty body throws, and bytes after the first are
            // ignored.
            byte offset = Data[0];

            Dictionary<int, string> offsets = new Dictionary<int, string>()
            {
                { 0, "No secondary channel" }, { 1, "Secondary channel above" }, { 3, "Secondary channel below" },
            };

            // Value 2 is reserved, so it has no label and adds no note.
            offsets.TryGetValue(offset, out string? description);
            // The row keeps the raw number with its label beside it, so a value outside the table
            // is still visible.
            field.AddSubfield("Secondary Channel Offset", offset, description ?? "Reserved", "dot11.secondary_channel_offset.offset");

            // Only labelled values are noted. 0 notes "No secondary channel", while 2 or 7 notes
            // nothing.
            if (description != null)
                notes.Add(description);

            return "dot11.secondary_channel_offset";
        }

        /// <summary>
        /// Values are signed, in 0.5 dB steps. A local or regulatory EIRP gives one value per
        /// bandwidth (20, 40, 80, 160 MHz), count + 1 in all; a PSD gives one value when the count
        /// is 0 and 2^(count-1) per-20 MHz values otherwise. Bytes left over are the extension for
        /// wider bandwidths and are shown raw.
        /// </summary>
        private string ParseTransmitPowerEnvelope(InfoElementField field, List<string> notes)
        {
            // i reaches 1 after the information octet and then moves one byte per power value.
            int i = 0;

            // The information octet holds the count, the interpretation and the category. Each of
            // the three is cut out by its own mask below.
            byte info = Data[i++];

            // Codes 1 and 3 are the PSD forms. The psd flag below is derived from the same code.
            Dictionary<int, string> interpretations = new Dictionary<int, string>()
            {
                { 0, "Local EIRP" }, { 1, "Local EIRP PSD" }, { 2, "Regulatory Client EIRP" }, { 3, "Regulatory Client EIRP PSD" },
            };
            Dictionary<int, string> categories = new Dictionary<int, string>()
            {
                { 0, "Default" }, { 1, "Subordinate Device" },
            };

            // The octet row shows the raw byte in two hex digits. The three bitfields under it
            // show the parts.
            InfoElementField infoField = field.AddSubfield("Transmit Power Information", $"0x{info:x2}");
            infoField.AddDecimalBitfieldWith8BitMask(IeFields.TxPowerEnvelopCountDesc, IeFields.TxPowerEnvelopCountMask, info, "dot11.transmit_power_envelope.max_tx_power_count");
            // The out value is the interpretation label kept for the note. The note falls back to
            // "Unknown" if it is null.
            infoField.AddValueBitfieldWith8BitMask(IeFields.TxPowerEnvelopUnitDesc, IeFields.TxPowerEnvelopUnitMask, info, interpretations, out string interpretation, "dot11.transmit_power_envelope.max_tx_power_interpretation");
            infoField.AddValueBitfieldWith8BitMask(IeFields.TxPowerEnvelopCategoryDesc, IeFields.TxPowerEnvelopCategoryMask, info, categories, "dot11.transmit_power_envelope.max_tx_power_category");

            // count is taken with the same mask as the count row, so the row and the loop bound
            // agree.
            int count = info & IeFields.TxPowerEnvelopCountMask;
            // Shifting right by 3 turns the masked interpretation bits into the 0 to 3 code that
            // the interpretations table uses.
            int unit = (info & IeFields.TxPowerEnvelopUnitMask) >> 3;
            // psd selects both the count rule and the units, dBm/MHz or dBm, for the rows and the
            // note.
            bool psd = unit == 1 || unit == 3;
            // EIRP with a count of 3 reads 4 values for 20, 40, 80 and 160 MHz. PSD with a count
            // of 0 reads 1 value, and PSD with a count of 3 reads 1 << 2 = 4 values.
            int valueCount = psd ? (count == 0 ? 1 : 1 << (count - 1)) : count + 1;
            string[] bandwidths = { "20 MHz", "40 MHz", "80 MHz", "160 MHz" };
            List<string> values = new List<string>();

            // Values are read without a length test. A body shorter than 1 + valueCount bytes
            // throws partway through the rows.
            for (int n = 0; n < valueCount; n++)
            {
                // The byte is taken as signed before it is halved. 0xFE gives -1.0 and 0x28 gives
                // 20.0.
                double power = (sbyte)Data[i++] / 2.0;
                // EIRP rows name their bandwidth for the first four values. A higher index falls
                // back to its 1-based number, such as "(5)".
                string name = psd ? $"Maximum Transmit PSD {n + 1}" : $"Maximum Transmit Power ({(n < bandwidths.Length ? bandwidths[n] : $"{n + 1}")})";

                // The PSD and EIRP rows get different identifiers, so the two kinds of limit
                // filter separately.
                field.AddSubfield(name, power, psd ? "dBm/MHz" : "dBm", psd ? "dot11.transmit_power_envelope.max_tx_psd" : "dot11.transmit_power_envelope.max_tx_power");
                // double.ToString uses the current culture, so the decimal separator in the note
                // follows it.
                values.Add(power.ToString());
            }

            // i now points just past the last value the count called for. Any bytes still left
            // form the raw extension row.
            if (i < Length)
            {
                field.AddSubfield("Extension of Maximum Transmit Power", Data, i);
            }

            // Local EIRP with the values 20 and 23.5 notes as "Local EIRP: 20, 23.5 dBm".
            notes.Add($"{interpretation ?? "Unknown"}: {string.Join(", ", values)} {(psd ? "dBm/MHz" : "dBm")}");

            return "dot11.transmit_power_envelope";
        }

        #endregion

        #region HT

        /// <summary>
        /// Reads the fixed HT Capabilities layout in order. It covers the capability information
        /// word, the A-MPDU parameters octet, the supported MCS set through ParseMCSSet, the
        /// extended capabilities word, the beamforming word and the ASEL octet. Each field is read
        /// without a length test, so a short body throws at the first missing byte.
        /// </summary>
        private string ParseHtCapabilities(InfoElementField field, List<string> notes)
        {
            int i = 0;

            //HT Capability Information
            ushort capInfo = BitConverter.ToUInt16(Data, i);
            i += 2;

            // The parent row shows the 16-bit word in hex. Each row below is cut from capInfo with
            // its own mask.
            InfoElementField capInfoField = field.AddSubfield("HT Capability Information", $"0x{capInfo:x4}");
            // Calls with two strings pass the texts for a set and a clear bit. Calls without them
            // keep the method's own wording.
            capInfoField.AddBoolBitfieldWith16BitMask(IeFields.HtCapLdpcCodingDesc, IeFields.HtCapLdpcCodingMask, capInfo, "dot11.ht_capabilities.cap_info.ldpc_coding");
            capInfoField.AddBoolBitfieldWith16BitMask(IeFields.HtCapChanWidthDesc, IeFields.HtCapChanWidthMask, capInfo, "20 MHz and 40 MHz", "20 MHz only", "dot11.ht_capabilities.cap_info.channel_width_set");
            // SM power save is a 2-bit code. The table keeps code 2 as "Reserved", so every code
            // has a label.
            capInfoField.AddValueBitfieldWith16BitMask(IeFields.HtCapSmPwSaveDesc, IeFields.HtCapSmPwSaveMask, capInfo, new Dictionary<int, string>
            {
                { 0, "Static" }, { 1, "Dynamic" }, { 2, "Reserved" }, { 3, "Disabled" }
            }, "dot11.ht_capabilities.cap_info.sm_power_save");
            capInfoField.AddBoolBitfieldWith16BitMask(IeFields.HtCapGreenDesc, IeFields.HtCapGreenMask, capInfo, "dot11.ht_capabilities.cap_info.greenfield");
            capInfoField.AddBoolBitfieldWith16BitMask(IeFields.HtCapShort20Desc, IeFields.HtCapShort20Mask, capInfo, "dot11.ht_capabilities.cap_info.short_gi_20");
            capInfoField.AddBoolBitfieldWith16BitMask(IeFields.HtCapShort40Desc, IeFields.HtCapShort40Mask, capInfo, "dot11.ht_capabilities.cap_info.short_gi_40");
            capInfoField.AddBoolBitfieldWith16BitMask(IeFields.HtCapTxStbcDesc, IeFields.HtCapTxStbcMask, capInfo, "dot11.ht_capabilities.cap_info.tx_stbc");
            capInfoField.AddValueBitfieldWith16BitMask(IeFields.HtCapRxStbcDesc, IeFields.HtCapRxStbcMask, capInfo, new Dictionary<int, string>
            {
                { 0, "Not supported" }, { 1, "1 spatial stream" }, { 2, "1 and 2 spatial streams" }, { 3, "1, 2 and 3 spatial streams" }
            }, "dot11.ht_capabilities.cap_info.rx_stbc");
            capInfoField.AddBitfieldWith16BitMask(IeFields.HtCapBit10Desc, IeFields.HtCapBit10Mask, capInfo);
            // One bit chooses between the two A-MSDU limits. Set reads 7935 bytes and clear reads
            // 3839 bytes.
            capInfoField.AddBoolBitfieldWith16BitMask(IeFields.HtCapMaxAmsduDesc, IeFields.HtCapMaxAmsduMask, capInfo, "7935 bytes", "3839 bytes", "dot11.ht_capabilities.cap_info.max_amsdu_length");
            capInfoField.AddBoolBitfieldWith16BitMask(IeFields.HtCapDssCck40Desc, IeFields.HtCapDssCck40Mask, capInfo, "dot11.ht_capabilities.cap_info.dsss_cck_40");
            capInfoField.AddBitfieldWith16BitMask(IeFields.HtCapBit13Desc, IeFields.HtCapBit13Mask, capInfo);
            capInfoField.AddBoolBitfieldWith16BitMask(IeFields.HtCap40MHzIntolerantDesc, IeFields.HtCap40MHzIntolerantMask, capInfo, "Yes", "No", "dot11.ht_capabilities.cap_info.forty_mhz_intolerant");
            capInfoField.AddBitfieldWith16BitMask(IeFields.HtCapBit15Desc, IeFields.HtCapBit15Mask, capInfo);

            //A-MPDU Parameters
            byte ampduParams = Data[i++];

            // The A-MPDU octet is read at i, which is 2 after the capability information word.
            InfoElementField ampduField = field.AddSubfield("A-MPDU Parameters", $"0x{ampduParams:x2}");
            // The table follows 2^(13 + code) - 1. Code 0 gives 8191 bytes and code 3 gives 65535
            // bytes.
            ampduField.AddValueBitfieldWith8BitMask(IeFields.AmpduParamMpduDesc, IeFields.AmpduParamMpduMask, ampduParams, new Dictionary<int, string>
            {
                { 0, "8191 bytes" }, { 1, "16383 bytes" }, { 2, "32767 bytes" }, { 3, "65535 bytes" }
            }, "dot11.ht_capabilities.ampdu_params.max_ampdu_length_exponent");
            // The 3-bit start spacing codes run from "No restriction" at 0, doubling from 1/4 µs
            // up to 16 µs at 7.
            ampduField.AddValueBitfieldWith8BitMask(IeFields.AmpduParamMpduStartSpacingDesc, IeFields.AmpduParamMpduStartSpacingMask, ampduParams, new Dictionary<int, string>
            {
                { 0, "No restriction" }, { 1, "1/4 µs" }, { 2, "1/2 µs" }, { 3, "1 µs" }, { 4, "2 µs" }, { 5, "4 µs" }, { 6, "8 µs" }, { 7, "16 µs" },
            }, "dot11.ht_capabilities.ampdu_params.min_mpdu_start_spacing");
            // The reserved bits of the octet are shown but not named.
            ampduField.AddBitfieldWith8BitMask(IeFields.AmpduParamReservedDesc, IeFields.AmpduParamReservedMask, ampduParams);

            //Supported MCS Set
            i = ParseMCSSet(field, Data, i, false, notes);

            //HT Extended Capabilities
            ushort extCap = BitConverter.ToUInt16(Data, i);
            // extCap is read at the index that ParseMCSSet returned. If that method advanced by a
            // different amount, every field from here to the ASEL octet would shift with it.
            i += 2;

            // The same four codes describe MCS feedback here and link adaptation in VHT.
            Dictionary<int, string> feedback = new Dictionary<int, string>()
            {
                { 0, "No feedback" }, { 1, "Reserved" }, { 2, "Unsolicited" }, { 3, "Both" },
            };

            // The bits this parser does not decode show up as two reserved ranges, so the whole
            // word still appears as rows.
            InfoElementField extCapField = field.AddSubfield("HT Extended Capabilities", $"0x{extCap:x4}");
            extCapField.AddBitfieldWith16BitMask(IeFields.HtCapExtBits0to7Desc, IeFields.HtCapExtBits0to7Mask, extCap);
            // Code 1 is labelled "Reserved", so every 2-bit feedback code still gets a label.
            extCapField.AddValueBitfieldWith16BitMask(IeFields.HtCapExtMcsDesc, IeFields.HtCapExtMcsMask, extCap, feedback, "dot11.ht_capabilities.ext_cap.mcs_feedback");
            extCapField.AddBoolBitfieldWith16BitMask(IeFields.HtCapExtHtcSupportDesc, IeFields.HtCapExtHtcSupportMask, extCap, "dot11.ht_capabilities.ext_cap.htc_ht_support");
            extCapField.AddBoolBitfieldWith16BitMask(IeFields.HtCapExtRdResponderDesc, IeFields.HtCapExtRdResponderMask, extCap, "dot11.ht_capabilities.ext_cap.rd_responder");
            extCapField.AddBitfieldWith16BitMask(IeFields.HtCapExtBits12to15Desc, IeFields.HtCapExtBits12to15Mask, extCap);

            //Transmit Beamforming Capabilities
            uint txBf = BitConverter.ToUInt32(Data, i);
            // The beamforming field is a 32-bit word, and all its subfields are cut from txBf with
            // 32-bit masks.
            i += 4;

            // One table serves the explicit CSI feedback field and the two steering feedback
            // fields, since all three use the same four codes.
            Dictionary<int, string> bfFeedback = new Dictionary<int, string>()
            {
                { 0, "Not supported" }, { 1, "Delayed" }, { 2, "Immediate" }, { 3, "Delayed and immediate" },
            };
            // Antenna, row and stream counts are coded as the number minus one.
            Dictionary<int, string> antennas = new Dictionary<int, string>()
            {
                { 0, "1 antenna" }, { 1, "2 antennas" }, { 2, "3 antennas" }, { 3, "4 antennas" },
            };

            // The parent row shows all eight hex digits, so the raw word can be checked against
            // the decoded rows.
            InfoElementField txBfField = field.AddSubfield("Transmit Beamforming Capabilities", $"0x{txBf:x8}");
            txBfField.AddBoolBitfieldWith32BitMask(IeFields.HtCapTxBfCapDesc, IeFields.HtCapTxBfCapMask, txBf, "dot11.ht_capabilities.txbf.implicit_txbf_rx");
            txBfField.AddBoolBitfieldWith32BitMask(IeFields.HtCapTxBfRxSscDesc, IeFields.HtCapTxBfRxSscMask, txBf, "dot11.ht_capabilities.txbf.rx_staggered_sounding");
            txBfField.AddBoolBitfieldWith32BitMask(IeFields.HtCapTxBfTxSscDesc, IeFields.HtCapTxBfTxSscMask, txBf, "dot11.ht_capabilities.txbf.tx_staggered_sounding");
            txBfField.AddBoolBitfieldWith32BitMask(IeFields.HtCapTxBfRxNdpDesc, IeFields.HtCapTxBfRxNdpMask, txBf, "dot11.ht_capabilities.txbf.rx_ndp");
            txBfField.AddBoolBitfieldWith32BitMask(IeFields.HtCapTxBfTxNdpDesc, IeFields.HtCapTxBfTxNdpMask, txBf, "dot11.ht_capabilities.txbf.tx_ndp");
            txBfField.AddBoolBitfieldWith32BitMask(IeFields.HtCapTxBfImplTxBfDesc, IeFields.HtCapTxBfImplTxBfMask, txBf, "dot11.ht_capabilities.txbf.implicit_txbf");
            // Calibration code 2 is reserved and is labelled so.
            txBfField.AddValueBitfieldWith32BitMask(IeFields.HtCapTxBfCalibDesc, IeFields.HtCapTxBfCalibMask, txBf, new Dictionary<int, string>
            {
                { 0, "Not supported" }, { 1, "Can respond to a calibration request" }, { 2, "Reserved" }, { 3, "Can initiate and respond to a calibration request" }
            }, "dot11.ht_capabilities.txbf.calibration");
            txBfField.AddBoolBitfieldWith32BitMask(IeFields.HtCapTxBfExplCsiDesc, IeFields.HtCapTxBfExplCsiMask, txBf, "dot11.ht_capabilities.txbf.explicit_csi_txbf");
            txBfField.AddBoolBitfieldWith32BitMask(IeFields.HtCapTxBfExplUncompFmDesc, IeFields.HtCapTxBfExplUncompFmMask, txBf, "dot11.ht_capabilities.txbf.explicit_noncompressed_steering");
            txBfField.AddBoolBitfieldWith32BitMask(IeFields.HtCapTxBfExplCompFmDesc, IeFields.HtCapTxBfExplCompFmMask, txBf, "dot11.ht_capabilities.txbf.explicit_compressed_steering");
            txBfField.AddValueBitfieldWith32BitMask(IeFields.HtCapTxBfExplBfCsiDesc, IeFields.HtCapTxBfExplBfCsiMask, txBf, bfFeedback, "dot11.ht_capabilities.txbf.explicit_csi_feedback");
            txBfField.AddValueBitfieldWith32BitMask(IeFields.HtCapTxBfExplUncompFmFeedDesc, IeFields.HtCapTxBfExplUncompFmFeedMask, txBf, bfFeedback, "dot11.ht_capabilities.txbf.explicit_noncompressed_feedback");
            txBfField.AddValueBitfieldWith32BitMask(IeFields.HtCapTxBfExplCompFmFeedDesc, IeFields.HtCapTxBfExplCompFmFeedMask, txBf, bfFeedback, "dot11.ht_capabilities.txbf.explicit_compressed_feedback");
            txBfField.AddValueBitfieldWith32BitMask(IeFields.HtCapTxBfMinGroupDesc, IeFields.HtCapTxBfMinGroupMask, txBf, new Dictionary<int, string>
            {
                { 0, "No grouping" }, { 1, "Groups of 1, 2" }, { 2, "Groups of 1, 4" }, { 3, "Groups of 1, 2, 4" }
            }, "dot11.ht_capabilities.txbf.minimal_grouping");
            // One antennas table serves the three beamformer antenna counts. Code 3 reads "4
            // antennas".
            txBfField.AddValueBitfieldWith32BitMask(IeFields.HtCapTxBfCsiNumBfAntDesc, IeFields.HtCapTxBfCsiNumBfAntMask, txBf, antennas, "dot11.ht_capabilities.txbf.csi_beamformer_antennas");
            txBfField.AddValueBitfieldWith32BitMask(IeFields.HtCapTxBfUncompSmBfAntDesc, IeFields.HtCapTxBfUncompSmBfAntMask, txBf, antennas, "dot11.ht_capabilities.txbf.noncompressed_beamformer_antennas");
            txBfField.AddValueBitfieldWith32BitMask(IeFields.HtCapTxBfCompSmBfAntDesc, IeFields.HtCapTxBfCompSmBfAntMask, txBf, antennas, "dot11.ht_capabilities.txbf.compressed_beamformer_antennas");
            txBfField.AddValueBitfieldWith32BitMask(IeFields.HtCapTxBfCsiMaxRowsBfDesc, IeFields.HtCapTxBfCsiMaxRowsBfMask, txBf, new Dictionary<int, string>
            {
                { 0, "1 row" }, { 1, "2 rows" }, { 2, "3 rows" }, { 3, "4 rows" }
            }, "dot11.ht_capabilities.txbf.csi_max_rows");
            txBfField.AddValueBitfieldWith32BitMask(IeFields.HtCapTxBfChanEstDesc, IeFields.HtCapTxBfChanEstMask, txBf, new Dictionary<int, string>
            {
                { 0, "1 space-time stream" }, { 1, "2 space-time streams" }, { 2, "3 space-time streams" }, { 3, "4 space-time streams" }
            }, "dot11.ht_capabilities.txbf.channel_estimation");
            // The reserved high bits of the word are shown but not named.
            txBfField.AddBitfieldWith32BitMask(IeFields.HtCapTxBfReservedDesc, IeFields.HtCapTxBfReservedMask, txBf);

            //ASEL Capabilities
            byte asel = Data[i++];

            // The ASEL octet is the last fixed field. Any bytes after it get no row.
            InfoElementField aselField = field.AddSubfield("ASEL Capabilities", $"0x{asel:x2}");
            // No label list is passed, so ASEL flags never reach the notes. The eighth entry has a
            // null Id and shows only its bit.
            AddFlagBitfields(aselField, asel, new (byte, string, string?)[]
            {
                (IeFields.HtCapAselB0Mask, IeFields.HtCapAselB0Desc, "dot11.ht_capabilities.asel.antenna_selection"),
                (IeFields.HtCapAselB1Mask, IeFields.HtCapAselB1Desc, "dot11.ht_capabilities.asel.explicit_csi_feedback_tx_asel"),
                (IeFields.HtCapAselB2Mask, IeFields.HtCapAselB2Desc, "dot11.ht_capabilities.asel.antenna_indices_feedback_tx_asel"),
                (IeFields.HtCapAselB3Mask, IeFields.HtCapAselB3Desc, "dot11.ht_capabilities.asel.explicit_csi_feedback"),
                (IeFields.HtCapAselB4Mask, IeFields.HtCapAselB4Desc, "dot11.ht_capabilities.asel.antenna_indices_feedback"),
                (IeFields.HtCapAselB5Mask, IeFields.HtCapAselB5Desc, "dot11.ht_capabilities.asel.rx_asel"),
                (IeFields.HtCapAselB6Mask, IeFields.HtCapAselB6Desc, "dot11.ht_capabilities.asel.tx_sounding_ppdus"),
                (IeFields.HtCapAselB7Mask, IeFields.HtCapAselB7Desc, null),
            });

            // Only the channel width set bit adds a note from this method. ParseMCSSet was also
            // given notes and may have added its own notes before this one.
            if ((capInfo & IeFields.HtCapChanWidthMask) != 0)
                notes.Add("20/40 MHz");

            return "dot11.ht_capabilities";
        }

        /// <summary>
        /// Reads HT Operation. It covers the primary channel, the HT Operation Information octets
        /// split as 1, 2 and 2, and then the basic HT-MCS set through ParseMCSSet. Notes get the
        /// primary channel, a secondary channel offset when there is one, and whatever ParseMCSSet
        /// adds.
        /// </summary>
        private string ParseHtOperation(InfoElementField field, List<string> notes)
        {
            int i = 0;

            byte primaryChannel = Data[i++];
            field.AddSubfield("Primary Channel", primaryChannel, "", "dot11.ht_operation.primary_channel");
            // The primary channel is noted before anything else, so it comes first among this
            // element's notes.
            notes.Add($"Primary Channel: {primaryChannel}");

            //HT Operation Information, first octet
            byte info1 = Data[i++];

            InfoElementField info1Field = field.AddSubfield("HT Operation Information (Octet 1)", $"0x{info1:x2}");
            // The out value is the label of the 2-bit offset code and feeds the note that follows
            // these rows.
            info1Field.AddValueBitfieldWith8BitMask(IeFields.HtOperSecondaryChannelOffsetDesc, IeFields.HtOperSecondaryChannelOffsetMask, info1, new Dictionary<int, string>
            {
                { 0, "No secondary channel" }, { 1, "Secondary channel above" }, { 2, "Reserved" }, { 3, "Secondary channel below" }
            }, out string secondaryOffset, "dot11.ht_operation.info.secondary_channel_offset");
            // The two texts read "Any channel width" when the bit is set and "20 MHz" when it is
            // clear.
            info1Field.AddBoolBitfieldWith8BitMask(IeFields.HtOperChannelWidthDesc, IeFields.HtOperChannelWidthMask, info1, "Any channel width", "20 MHz", "dot11.ht_operation.info.sta_channel_width");
            info1Field.AddBoolBitfieldWith8BitMask(IeFields.HtOperRifsModeDesc, IeFields.HtOperRifsModeMask, info1, "Permitted", "Prohibited", "dot11.ht_operation.info.rifs_mode");
            info1Field.AddBitfieldWith8BitMask(IeFields.HtOperReservedB4B7Desc, IeFields.HtOperReservedB4B7Mask, info1);

            // Offset 0 is the common case and is left out of the notes.
            if ((info1 & IeFields.HtOperSecondaryChannelOffsetMask) != 0 && secondaryOffset != null)
                notes.Add(secondaryOffset);

            //HT Operation Information, octets 2 and 3
            ushort info2 = BitConverter.ToUInt16(Data, i);
            // The bytes after the first octet are read as two 16-bit words. Each mask below
            // applies to its own word, not to one 40-bit value.
            i += 2;

            InfoElementField info2Field = field.AddSubfield("HT Operation Information (Octets 2-3)", $"0x{info2:x4}");
            // The 2-bit protection mode has a label for each of its four codes.
            info2Field.AddValueBitfieldWith16BitMask(IeFields.HtOperOperatingModeDesc, IeFields.HtOperOperatingModeMask, info2, new Dictionary<int, string>
            {
                { 0, "No protection" }, { 1, "Nonmember protection" }, { 2, "20 MHz protection" }, { 3, "Non-HT mixed" }
            }, "dot11.ht_operation.info.ht_protection");
            info2Field.AddBoolBitfieldWith16BitMask(IeFields.HtOperNonGreenfieldStaPresentDesc, IeFields.HtOperNonGreenfieldStaPresentMask, info2, "Yes", "No", "dot11.ht_operation.info.nongreenfield_sta_present");
            info2Field.AddBitfieldWith16BitMask(IeFields.HtOperReservedB11Desc, IeFields.HtOperReservedB11Mask, info2);
            info2Field.AddBoolBitfieldWith16BitMask(IeFields.HtOperObssNonHtStasPresentDesc, IeFields.HtOperObssNonHtStasPresentMask, info2, "Yes", "No", "dot11.ht_operation.info.obss_non_ht_sta_present");
            // Channel center frequency segment 2 is cut out of this word and shown as a plain
            // decimal.
            info2Field.AddDecimalBitfieldWith16BitMask(IeFields.HtOperChannelCenterFreqSeg2Desc, IeFields.HtOperChannelCenterFreqSeg2Mask, info2, "dot11.ht_operation.info.ch_center_freq_segment_2");
            info2Field.AddBitfieldWith16BitMask(IeFields.HtOperReservedB21B23Desc, IeFields.HtOperReservedB21B23Mask, info2);

            //HT Operation Information, octets 4 and 5
            ushort info3 = BitConverter.ToUInt16(Data, i);
            // The second word holds only three named flags between its reserved ranges.
            i += 2;

            InfoElementField info3Field = field.AddSubfield("HT Operation Information (Octets 4-5)", $"0x{info3:x4}");
            // The reserved ranges are shown as rows without names.
            info3Field.AddBitfieldWith16BitMask(IeFields.HtOperReservedBits24to29Desc, IeFields.HtOperReservedBits24to29Mask, info3);
            info3Field.AddBoolBitfieldWith16BitMask(IeFields.HtOperDualBeaconDesc, IeFields.HtOperDualBeaconMask, info3, "Yes", "No", "dot11.ht_operation.info.dual_beacon");
            info3Field.AddBoolBitfieldWith16BitMask(IeFields.HtOperDualCtsProtectionDesc, IeFields.HtOperDualCtsProtectionMask, info3, "Yes", "No", "dot11.ht_operation.info.dual_cts_protection");
            info3Field.AddBoolBitfieldWith16BitMask(IeFields.HtOperSecondaryBeaconDesc, IeFields.HtOperSecondaryBeaconMask, info3, "Yes", "No", "dot11.ht_operation.info.stbc_beacon");
            info3Field.AddBitfieldWith16BitMask(IeFields.HtOperReservedBits33to39Desc, IeFields.HtOperReservedBits33to39Mask, info3);

            //Basic HT-MCS Set
            i = ParseMCSSet(field, Data, i, true, notes);

            // ParseMCSSet is called with true for the basic set, where HT Capabilities passes
            // false. The index it returns is stored but not read again here.
            return "dot11.ht_operation";
        }

        #endregion

        #region VHT

        /// <summary>
        /// Reads VHT Capabilities, which is a 32-bit information word followed by the 8-byte
        /// Supported VHT-MCS and NSS Set. That set holds the Rx map, the Rx highest rate, the Tx
        /// map and the Tx highest rate. Notes get the stream count worked out from the Rx map and
        /// the channel width set when it goes beyond 80 MHz.
        /// </summary>
        private string ParseVhtCapabilities(InfoElementField field, List<string> notes)
        {
            int i = 0;

            //VHT Capabilities Information
            uint capInfo = BitConverter.ToUInt32(Data, i);
            i += 4;

            // Space-time stream and sounding dimension counts are coded as the number minus one.
            Dictionary<int, string> counts = Enumerable.Range(0, 8).ToDictionary(n => n, n => $"{n + 1}");

            // Every bitfield below is cut from the one 32-bit word, so their order in the code
            // sets only the row order.
            InfoElementField capInfoField = field.AddSubfield("VHT Capabilities Information", $"0x{capInfo:x8}");
            // Code 3 of the MPDU length is labelled "Reserved". The other codes give 3895, 7991 or
            // 11454 bytes.
            capInfoField.AddValueBitfieldWith32BitMask(IeFields.VhtCapMaxMpduLengthDesc, IeFields.VhtCapMaxMpduLengthMask, capInfo, new Dictionary<int, string>
            {
                { 0, "3895 bytes" }, { 1, "7991 bytes" }, { 2, "11454 bytes" }, { 3, "Reserved" }
            }, "dot11.vht_capabilities.cap_info.max_mpdu_length");
            // widths receives the label of the width set code, which is used for the note at the
            // end.
            capInfoField.AddValueBitfieldWith32BitMask(IeFields.VhtCapSuppChannelWidthSetDesc, IeFields.VhtCapSuppChannelWidthSetMask, capInfo, new Dictionary<int, string>
            {
                { 0, "Neither 160 MHz nor 80+80 MHz" }, { 1, "160 MHz" }, { 2, "160 MHz and 80+80 MHz" }, { 3, "Reserved" }
            }, out string widths, "dot11.vht_capabilities.cap_info.supported_channel_width_set");
            capInfoField.AddBoolBitfieldWith32BitMask(IeFields.VhtCapRxLdpcDesc, IeFields.VhtCapRxLdpcMask, capInfo, "dot11.vht_capabilities.cap_info.rx_ldpc");
            capInfoField.AddBoolBitfieldWith32BitMask(IeFields.VhtCapShortGiFor80Desc, IeFields.VhtCapShortGiFor80Mask, capInfo, "dot11.vht_capabilities.cap_info.short_gi_80");
            capInfoField.AddBoolBitfieldWith32BitMask(IeFields.VhtCapShortGiFor160Desc, IeFields.VhtCapShortGiFor160Mask, capInfo, "dot11.vht_capabilities.cap_info.short_gi_160");
            capInfoField.AddBoolBitfieldWith32BitMask(IeFields.VhtCapTxStbcDesc, IeFields.VhtCapTxStbcMask, capInfo, "dot11.vht_capabilities.cap_info.tx_stbc");
            capInfoField.AddValueBitfieldWith32BitMask(IeFields.VhtCapRxStbcDesc, IeFields.VhtCapRxStbcMask, capInfo, new Dictionary<int, string>
            {
                { 0, "Not supported" }, { 1, "1 spatial stream" }, { 2, "Up to 2 spatial streams" }, { 3, "Up to 3 spatial streams" }, { 4, "Up to 4 spatial streams" }, { 5, "Reserved" }, { 6, "Reserved" }, { 7, "Reserved" }
            }, "dot11.vht_capabilities.cap_info.rx_stbc");
            capInfoField.AddBoolBitfieldWith32BitMask(IeFields.VhtCapSuBeamformerCapDesc, IeFields.VhtCapSuBeamformerCapMask, capInfo, "dot11.vht_capabilities.cap_info.su_beamformer");
            capInfoField.AddBoolBitfieldWith32BitMask(IeFields.VhtCapSuBeamformeeCapDesc, IeFields.VhtCapSuBeamformeeCapMask, capInfo, "dot11.vht_capabilities.cap_info.su_beamformee");
            // counts maps code n to n + 1, so a code of 3 reads "4". The same table serves the
            // beamformee STS and sounding dimensions fields.
            capInfoField.AddValueBitfieldWith32BitMask(IeFields.VhtCapBeamformeeStsCapDesc, IeFields.VhtCapBeamformeeStsCapMask, capInfo, counts, "dot11.vht_capabilities.cap_info.beamformee_sts");
            capInfoField.AddValueBitfieldWith32BitMask(IeFields.VhtCapSoundingDimensionsDesc, IeFields.VhtCapSoundingDimensionsMask, capInfo, counts, "dot11.vht_capabilities.cap_info.sounding_dimensions");
            capInfoField.AddBoolBitfieldWith32BitMask(IeFields.VhtCapMuBeamformerCapDesc, IeFields.VhtCapMuBeamformerCapMask, capInfo, "dot11.vht_capabilities.cap_info.mu_beamformer");
            capInfoField.AddBoolBitfieldWith32BitMask(IeFields.VhtCapMuBeamformeeCapDesc, IeFields.VhtCapMuBeamformeeCapMask, capInfo, "dot11.vht_capabilities.cap_info.mu_beamformee");
            capInfoField.AddBoolBitfieldWith32BitMask(IeFields.VhtCapTxOpPsDesc, IeFields.VhtCapTxOpPsMask, capInfo, "dot11.vht_capabilities.cap_info.txop_ps");
            capInfoField.AddBoolBitfieldWith32BitMask(IeFields.VhtCapVarHtcFieldDesc, IeFields.VhtCapVarHtcFieldMask, capInfo, "dot11.vht_capabilities.cap_info.htc_vht");
            // The maximum A-MPDU length is 2^(13 + exponent) - 1 bytes.
            capInfoField.AddValueBitfieldWith32BitMask(IeFields.VhtCapMaxAmpduDesc, IeFields.VhtCapMaxAmpduMask, capInfo,
                Enumerable.Range(0, 8).ToDictionary(n => n, n => $"{(1 << (13 + n)) - 1} bytes"), "dot11.vht_capabilities.cap_info.max_ampdu_length_exponent");
            // This table has the same four labels as the HT feedback table.
            capInfoField.AddValueBitfieldWith32BitMask(IeFields.VhtCapLinkAdaptationDesc, IeFields.VhtCapLinkAdaptationMask, capInfo, new Dictionary<int, string>
            {
                { 0, "No feedback" }, { 1, "Reserved" }, { 2, "Unsolicited" }, { 3, "Both" }
            }, "dot11.vht_capabilities.cap_info.link_adaptation");
            capInfoField.AddBoolBitfieldWith32BitMask(IeFields.VhtCapRxPatternDesc, IeFields.VhtCapRxPatternMask, capInfo, "dot11.vht_capabilities.cap_info.rx_antenna_pattern_consistency");
            capInfoField.AddBoolBitfieldWith32BitMask(IeFields.VhtCapTxPatternDesc, IeFields.VhtCapTxPatternMask, capInfo, "dot11.vht_capabilities.cap_info.tx_antenna_pattern_consistency");
            // The extended NSS bandwidth support code is shown as its own number, 0 to 3, with no
            // wording.
            capInfoField.AddValueBitfieldWith32BitMask(IeFields.VhtCapExtendedNssBwSupportDesc, IeFields.VhtCapExtendedNssBwSupportMask, capInfo,
                Enumerable.Range(0, 4).ToDictionary(n => n, n => $"{n}"), "dot11.vht_capabilities.cap_info.ext_nss_bw_support");

            //Supported VHT-MCS and NSS Set
            ushort rxMap = BitConverter.ToUInt16(Data, i);
            // The four words are read one after another from index 4, so the set takes bytes 4 to
            // 11. A body shorter than 12 bytes throws here.
            i += 2;
            ushort rxHighest = BitConverter.ToUInt16(Data, i);
            i += 2;
            ushort txMap = BitConverter.ToUInt16(Data, i);
            i += 2;
            ushort txHighest = BitConverter.ToUInt16(Data, i);
            i += 2;

            // The group row has an empty value. Its four children mirror the four words just read.
            InfoElementField mcsField = field.AddSubfield("Supported VHT-MCS and NSS Set", string.Empty);
            InfoElementField rxMapField = mcsField.AddSubfield("Rx VHT-MCS Map", $"0x{rxMap:x4}", "", "dot11.vht_capabilities.mcs_nss.rx_mcs_map");
            // No identifier is passed, so the per-stream rows of the Rx and Tx maps are unnamed,
            // and only the map row itself can be matched.
            AddVhtMcsMap(rxMapField, rxMap, new[] { IeFields.VhtCapRxMcsSetMaxMcsFor1SSDesc, IeFields.VhtCapRxMcsSetMaxMcsFor2SSDesc, IeFields.VhtCapRxMcsSetMaxMcsFor3SSDesc, IeFields.VhtCapRxMcsSetMaxMcsFor4SSDesc,
                IeFields.VhtCapRxMcsSetMaxMcsFor5SSDesc, IeFields.VhtCapRxMcsSetMaxMcsFor6SSDesc, IeFields.VhtCapRxMcsSetMaxMcsFor7SSDesc, IeFields.VhtCapRxMcsSetMaxMcsFor8SSDesc });

            // The highest rate and the maximum NSTS total are both cut from rxHighest with
            // different masks.
            InfoElementField rxHighestField = mcsField.AddSubfield("Rx Highest Supported Long GI Data Rate", $"0x{rxHighest:x4}");
            rxHighestField.AddDecimalBitfieldWith16BitMask(IeFields.VhtCapRxMcsSetHighestLongGiDataRateDesc, IeFields.VhtCapRxMcsSetHighestLongGiDataRateMask, rxHighest, "dot11.vht_capabilities.mcs_nss.rx_highest_long_gi_data_rate");
            rxHighestField.AddDecimalBitfieldWith16BitMask(IeFields.VhtCapRxMcsSetMaxNstsTotalDesc, IeFields.VhtCapRxMcsSetMaxNstsTotalMask, rxHighest, "dot11.vht_capabilities.mcs_nss.max_nsts_total");

            InfoElementField txMapField = mcsField.AddSubfield("Tx VHT-MCS Map", $"0x{txMap:x4}", "", "dot11.vht_capabilities.mcs_nss.tx_mcs_map");
            AddVhtMcsMap(txMapField, txMap, new[] { IeFields.VhtCapTxMcsSetMaxMcsFor1SSDesc, IeFields.VhtCapTxMcsSetMaxMcsFor2SSDesc, IeFields.VhtCapTxMcsSetMaxMcsFor3SSDesc, IeFields.VhtCapTxMcsSetMaxMcsFor4SSDesc,
                IeFields.VhtCapTxMcsSetMaxMcsFor5SSDesc, IeFields.VhtCapTxMcsSetMaxMcsFor6SSDesc, IeFields.VhtCapTxMcsSetMaxMcsFor7SSDesc, IeFields.VhtCapTxMcsSetMaxMcsFor8SSDesc });

            InfoElementField txHighestField = mcsField.AddSubfield("Tx Highest Supported Long GI Data Rate", $"0x{txHighest:x4}");
            txHighestField.AddDecimalBitfieldWith16BitMask(IeFields.VhtCapTxMcsSetHighestLongGiDataRateDesc, IeFields.VhtCapTxMcsSetHighestLongGiDataRateMask, txHighest, "dot11.vht_capabilities.mcs_nss.tx_highest_long_gi_data_rate");
            txHighestField.AddBoolBitfieldWith16BitMask(IeFields.VhtCapTxMcsSetVhtExtNssBwCapDesc, IeFields.VhtCapTxMcsSetVhtExtNssBwCapMask, txHighest, "Yes", "No", "dot11.vht_capabilities.mcs_nss.ext_nss_bw_capable");
            txHighestField.AddBitfieldWith16BitMask(IeFields.VhtCapTxMcsSetReservedDesc, IeFields.VhtCapTxMcsSetReservedMask, txHighest);

            // Streams are counted from the Rx map only. A map of 0xFFFC notes "1 Spatial Stream",
            // and a map of 0xFFFF adds no note.
            int streams = StreamsInMcsMap(rxMap);
            if (streams > 0)
                notes.Add($"{streams} Spatial Stream{(streams > 1 ? "s" : "")}");
            // Width set code 0 adds no note. Codes 1 to 3 add their label, so code 1 adds "160
            // MHz".
            if ((capInfo & IeFields.VhtCapSuppChannelWidthSetMask) != 0 && widths != null)
                notes.Add(widths);

            return "dot11.vht_capabilities";
        }

        /// <summary>
        /// Adds the eight 2-bit per-stream entries of a VHT-MCS map (1 SS in the low bits).
        /// </summary>
        private static void AddVhtMcsMap(InfoElementField field, ushort map, string[] labels, string identifier = null)
        {
            // Code 3 means the stream is not supported. StreamsInMcsMap counts a stream using the
            // same rule.
            Dictionary<int, string> maxMcs = new Dictionary<int, string>()
            {
                { 0, "VHT-MCS 0-7" }, { 1, "VHT-MCS 0-8" }, { 2, "VHT-MCS 0-9" }, { 3, "Not supported" },
            };

            // Stream ss uses mask 0x0003 << 2·ss. Stream 1 uses bits 0 and 1, and stream 8 uses
            // bits 14 and 15. labels must hold at least eight entries.
            for (int ss = 0; ss < 8; ss++)
            {
                // With an identifier, the rows are named identifier + ".1ss" to ".8ss". Without
                // one, they are unnamed.
                field.AddValueBitfieldWith16BitMask(labels[ss], (ushort)(0x0003 << (2 * ss)), map, maxMcs, identifier != null ? $"{identifier}.{ss + 1}ss" : null);
            }
        }

        /// <summary>
        /// The number of streams of a VHT or HE MCS map: the highest stream whose 2-bit code is not
        /// 3 (not supported). 0xFFFA gives 2.
        /// </summary>
        private static int StreamsInMcsMap(ushort map)
        {
            // streams stays 0 when all eight codes are 3, which callers treat as nothing to note.
            int streams = 0;

            // All eight streams are scanned and the last supported one is kept, so a gap does not
            // cut the count short.
            for (int ss = 0; ss < 8; ss++)
            {
                // 0xFFF3 has code 3 for stream 1 and code 0 for stream 2, and still gives 2.
                if (((map >> (2 * ss)) & 0x3) != 3)
                    streams = ss + 1;
            }

            return streams;
        }

        /// <summary>
        /// Reads VHT Operation: a channel width byte, two center frequency segment bytes and the
        /// basic VHT-MCS map. The note gives the BSS width, worked out from the width code and the
        /// two segments.
        /// </summary>
        private string ParseVhtOperation(InfoElementField field, List<string> notes)
        {
            int i = 0;

            // The three leading bytes are read up front. The 2-byte basic MCS map follows at index
            // 3, so a body of fewer than five bytes throws once the three rows are added.
            byte chWidth = Data[i++];
            byte ccf0 = Data[i++];
            byte ccf1 = Data[i++];

            Dictionary<int, string> channelWidths = new Dictionary<int, string>() {
                { 0, "20 MHz or 40 MHz BSS Bandwidth" },
                { 1, "80 MHz, 160 MHz or 80+80 MHz BSS Bandwidth" },
                { 2, "160 MHz BSS Bandwidth (deprecated)" },
                { 3, "80+80 MHz BSS Bandwidth (deprecated)" },
            };

            // Width codes from 4 upwards are missing from the table and are shown as "Reserved".
            channelWidths.TryGetValue(chWidth, out string? widthDescription);
            field.AddSubfield("Channel Width", chWidth, widthDescription ?? "Reserved", "dot11.vht_operation.ch_width");
            field.AddSubfield("Channel Center Frequency Segment 0", ccf0, "", "dot11.vht_operation.ch_center_freq_segment_0");
            field.AddSubfield("Channel Center Frequency Segment 1", ccf1, "", "dot11.vht_operation.ch_center_freq_segment_1");

            ushort basicMcs = BitConverter.ToUInt16(Data, i);
            i += 2;

            InfoElementField basicMcsField = field.AddSubfield("Basic VHT-MCS and NSS Set", $"0x{basicMcs:x4}", "", "dot11.vht_operation.basic_mcs_map");
            // Unlike the capabilities maps, this map passes an identifier, so each stream's basic
            // MCS row is named.
            AddVhtMcsMap(basicMcsField, basicMcs, new[] { IeFields.VhtOperBasicMcs1SSDesc, IeFields.VhtOperBasicMcs2SSDesc, IeFields.VhtOperBasicMcs3SSDesc, IeFields.VhtOperBasicMcs4SSDesc,
                IeFields.VhtOperBasicMcs5SSDesc, IeFields.VhtOperBasicMcs6SSDesc, IeFields.VhtOperBasicMcs7SSDesc, IeFields.VhtOperBasicMcs8SSDesc }, "dot11.vht_operation.basic_mcs_map");

            // Width 1 covers 80, 160 and 80+80 MHz: segment 1 is zero for 80 MHz, 8 channels from
            // segment 0 for 160 MHz, and farther for 80+80 MHz. Width 0 leaves the width to the HT
            // Operation element.
            string? width = null;
            // With ccf0 42, a ccf1 of 0 gives 80 MHz, a ccf1 of 50 gives 160 MHz because the two
            // differ by 8, and a ccf1 of 155 gives 80+80 MHz. Math.Abs makes the order of the two
            // segments irrelevant.
            if (chWidth == 1)
                width = ccf1 == 0 ? "80 MHz" : (Math.Abs(ccf1 - ccf0) == 8 ? "160 MHz" : "80+80 MHz");
            else if (chWidth == 2)
                width = "160 MHz";
            else if (chWidth == 3)
                width = "80+80 MHz";

            // Width 0 and the reserved codes leave width null, and then not even the center
            // segment is noted.
            if (width != null)
            {
                notes.Add(width);
                notes.Add($"Channel Center Frequency Segment 0: {ccf0}");
            }

            return "dot11.vht_operation";
        }

        /// <summary>
        /// Decodes the one-byte operating mode into rows for the channel width, 160/80+80, no LDPC,
        /// Rx NSS and Rx NSS type. The width and the stream count are noted together.
        /// </summary>
        private string ParseOperatingModeNotification(InfoElementField field, List<string> notes)
        {
            byte operatingMode = Data[0];

            Dictionary<int, string> widths = new Dictionary<int, string>()
            {
                { 0, "20 MHz" }, { 1, "40 MHz" }, { 2, "80 MHz" }, { 3, "160 MHz or 80+80 MHz" },
            };
            // The stream count is coded as the number minus one.
            Dictionary<int, string> streams = Enumerable.Range(0, 8).ToDictionary(n => n, n => $"{n + 1} spatial stream{(n > 0 ? "s" : "")}");

            InfoElementField modeField = field.AddSubfield("Operating Mode", $"0x{operatingMode:x2}");
            // width receives the label of the 2-bit width code, and all four codes have one.
            modeField.AddValueBitfieldWith8BitMask(IeFields.OperModeNotifChannelWidthDesc, IeFields.OperModeNotifChannelWidthMask, operatingMode, widths, out string width, "dot11.operating_mode_notification.channel_width");
            modeField.AddBoolBitfieldWith8BitMask(IeFields.OperModeNotif160And80Plus80BwDesc, IeFields.OperModeNotif160And80Plus80BwMask, operatingMode, "Yes", "No", "dot11.operating_mode_notification.160_80p80_bw");
            modeField.AddBoolBitfieldWith8BitMask(IeFields.OperModeNotifNoLdpcDesc, IeFields.OperModeNotifNoLdpcMask, operatingMode, "Yes", "No", "dot11.operating_mode_notification.no_ldpc");
            // nss receives a label such as "2 spatial streams". Code 0 reads "1 spatial stream"
            // without the plural.
            modeField.AddValueBitfieldWith8BitMask(IeFields.OperModeNotifRxNssDesc, IeFields.OperModeNotifRxNssMask, operatingMode, streams, out string nss, "dot11.operating_mode_notification.rx_nss");
            modeField.AddBoolBitfieldWith8BitMask(IeFields.OperModeNotifRxNssTypeDesc, IeFields.OperModeNotifRxNssTypeMask, operatingMode, "Beamforming", "Max Rx NSS", "dot11.operating_mode_notification.rx_nss_type");

            // Width code 2 with Rx NSS code 1 notes as "80 MHz, 2 spatial streams".
            notes.Add($"{width}, {nss}");

            return "dot11.operating_mode_notification";
        }

        #endregion

        #region BSS and network

        /// <summary>
        /// Reads the 2-byte MDID and the FT capability and policy octet. Both end up in the notes,
        /// so each element adds exactly two notes.
        /// </summary>
        private string ParseMobilityDomain(InfoElementField field, List<string> notes)
        {
            int i = 0;

            ushort mdid = BitConverter.ToUInt16(Data, i);
            i += 2;
            // The MDID is shown as four hex digits, which is the same text the note uses.
            field.AddSubfield("Mobility Domain Identifier", $"0x{mdid:x4}", "", "dot11.mobility_domain.mdid");

            byte ftPolicy = Data[i++];

            InfoElementField policyField = field.AddSubfield("FT Capability and Policy", $"0x{ftPolicy:x2}");
            policyField.AddBoolBitfieldWith8BitMask(IeFields.MdFtOverDsDesc, IeFields.MdFtOverDsMask, ftPolicy, "dot11.mobility_domain.ft_over_ds");
            policyField.AddBoolBitfieldWith8BitMask(IeFields.MdResourceReqDesc, IeFields.MdResourceReqMask, ftPolicy, "dot11.mobility_domain.resource_request_protocol");
            policyField.AddBitfieldWith8BitMask(IeFields.MdReservedDesc, IeFields.MdReservedMask, ftPolicy);

            notes.Add($"MDID: 0x{mdid:x4}");
            // The FT over DS bit chooses between the two note texts, so one of them is added for
            // every element that gets this far.
            notes.Add((ftPolicy & IeFields.MdFtOverDsMask) != 0 ? "FT over DS" : "FT over the Air");

            return "dot11.mobility_domain";
        }

        /// <summary>
        /// Timing Capabilities 2 (UTC) carries a 10-byte time value; 1 and 2 carry a 5-byte time
        /// error; an update counter may follow. Each optional field is read only while bytes
        /// remain.
        /// </summary>
        private string ParseTimeAdvertisement(InfoElementField field, List<string> notes)
        {
            // i passes the one-byte capability field and then each optional block in the order the
            // checks below run.
            int i = 0;

            byte timingCapabilities = Data[i++];

            Dictionary<int, string> capabilities = new Dictionary<int, string>()
            {
                { 0, "No standardized external time source" }, { 1, "Timestamp offset based on UTC" }, { 2, "UTC time at which the TSF timer is 0" },
            };
            // Capability codes from 3 upwards have no label and read "Reserved".
            capabilities.TryGetValue(timingCapabilities, out string? capabilitiesDescription);
            field.AddSubfield("Timing Capabilities", timingCapabilities, capabilitiesDescription ?? "Reserved", "dot11.time_advertisement.timing_capabilities");

            // The UTC time value needs its full 10 bytes. If fewer remain, it is skipped and i is
            // not advanced.
            if (timingCapabilities == 2 && i + 10 <= Length)
            {
                // Year (2), month, day, hours, minutes, seconds, milliseconds (2), reserved.
                ushort year = BitConverter.ToUInt16(Data, i);
                // The milliseconds sit at bytes 7 and 8 of the value. The year is taken from bytes
                // 0 and 1, and the single bytes between them are formatted directly.
                ushort milliseconds = BitConverter.ToUInt16(Data, i + 7);
                string timeValue = $"{year:D4}-{Data[i + 2]:D2}-{Data[i + 3]:D2} {Data[i + 4]:D2}:{Data[i + 5]:D2}:{Data[i + 6]:D2}.{milliseconds:D3}";
                field.AddSubfield("Time Value", timeValue, "UTC", "dot11.time_advertisement.time_value");
                notes.Add(timeValue + " UTC");
                i += 10;
            }

            // The time error is read for codes 1 and 2, after the time value when there is one. A
            // code 1 body of 7 bytes has the time error at bytes 1 to 5 and the update counter at
            // byte 6.
            if ((timingCapabilities == 1 || timingCapabilities == 2) && i + 5 <= Length)
            {
                field.AddSubfield("Time Error", Data, i, 5, "dot11.time_advertisement.time_error");
                i += 5;
            }

            if (i < Length)
            {
                // Only one byte is read for the counter. Any bytes after it are ignored.
                field.AddSubfield("Time Update Counter", Data[i++], "", "dot11.time_advertisement.time_update_counter");
            }

            // The label is inserted at index 0, so it comes before the UTC time note added above.
            if (capabilitiesDescription != null)
                notes.Insert(0, capabilitiesDescription);

            return "dot11.time_advertisement";
        }

        /// <summary>
        /// Decodes the five RM Enabled Capabilities octets into flag rows and small decimal fields.
        /// All five bytes are read by fixed index, so a body shorter than five bytes throws.
        /// </summary>
        private string ParseRmEnabledCapabilities(InfoElementField field, List<string> notes)
        {
            // Only the capabilities of the first octet, the ones clients look for, go into the
            // notes.
            List<string> setLabels = new List<string>();

            // Each octet is read at its fixed index rather than through a running i, so the rows
            // do not depend on one another.
            byte octet0 = Data[0];
            InfoElementField octet0Field = field.AddSubfield("RM Enabled Capabilities (Octet 1)", $"0x{octet0:x2}");
            AddFlagBitfields(octet0Field, octet0, new (byte, string, string?)[]
            {
                (IeFields.RmEnabledCapB0Mask, IeFields.RmEnabledCapB0Desc, "dot11.rm_enabled_capabilities.link_measurement"),
                (IeFields.RmEnabledCapB1Mask, IeFields.RmEnabledCapB1Desc, "dot11.rm_enabled_capabilities.neighbor_report"),
                (IeFields.RmEnabledCapB2Mask, IeFields.RmEnabledCapB2Desc, "dot11.rm_enabled_capabilities.parallel_measurements"),
                (IeFields.RmEnabledCapB3Mask, IeFields.RmEnabledCapB3Desc, "dot11.rm_enabled_capabilities.repeated_measurements"),
                (IeFields.RmEnabledCapB4Mask, IeFields.RmEnabledCapB4Desc, "dot11.rm_enabled_capabilities.beacon_passive_measurement"),
                (IeFields.RmEnabledCapB5Mask, IeFields.RmEnabledCapB5Desc, "dot11.rm_enabled_capabilities.beacon_active_measurement"),
                (IeFields.RmEnabledCapB6Mask, IeFields.RmEnabledCapB6Desc, "dot11.rm_enabled_capabilities.beacon_table_measurement"),
                (IeFields.RmEnabledCapB7Mask, IeFields.RmEnabledCapB7Desc, "dot11.rm_enabled_capabilities.beacon_measurement_reporting_conditions"),
            }, setLabels);

            // This octet passes no label list, so its flags add rows but no notes.
            byte octet1 = Data[1];
            InfoElementField octet1Field = field.AddSubfield("RM Enabled Capabilities (Octet 2)", $"0x{octet1:x2}");
            // Octets 2 to 5 make the same call without setLabels, which keeps the notes to the
            // first octet.
            AddFlagBitfields(octet1Field, octet1, new (byte, string, string?)[]
            {
                (IeFields.RmEnabledCapB8Mask, IeFields.RmEnabledCapB8Desc, "dot11.rm_enabled_capabilities.frame_measurement"),
                (IeFields.RmEnabledCapB9Mask, IeFields.RmEnabledCapB9Desc, "dot11.rm_enabled_capabilities.channel_load_measurement"),
                (IeFields.RmEnabledCapB10Mask, IeFields.RmEnabledCapB10Desc, "dot11.rm_enabled_capabilities.noise_histogram_measurement"),
                (IeFields.RmEnabledCapB11Mask, IeFields.RmEnabledCapB11Desc, "dot11.rm_enabled_capabilities.statistics_measurement"),
                (IeFields.RmEnabledCapB12Mask, IeFields.RmEnabledCapB12Desc, "dot11.rm_enabled_capabilities.lci_measurement"),
                (IeFields.RmEnabledCapB13Mask, IeFields.RmEnabledCapB13Desc, "dot11.rm_enabled_capabilities.lci_azimuth"),
                (IeFields.RmEnabledCapB14Mask, IeFields.RmEnabledCapB14Desc, "dot11.rm_enabled_capabilities.transmit_stream_measurement"),
                (IeFields.RmEnabledCapB15Mask, IeFields.RmEnabledCapB15Desc, "dot11.rm_enabled_capabilities.triggered_transmit_stream_measurement"),
            });

            byte octet2 = Data[2];
            InfoElementField octet2Field = field.AddSubfield("RM Enabled Capabilities (Octet 3)", $"0x{octet2:x2}");
            AddFlagBitfields(octet2Field, octet2, new (byte, string, string?)[]
            {
                (IeFields.RmEnabledCapB16Mask, IeFields.RmEnabledCapB16Desc, "dot11.rm_enabled_capabilities.ap_channel_report"),
                (IeFields.RmEnabledCapB17Mask, IeFields.RmEnabledCapB17Desc, "dot11.rm_enabled_capabilities.rm_mib"),
            });
            // Bits 18 to 20 and 21 to 23 are 3-bit durations shown as decimals, after the two flag
            // rows of the same octet.
            octet2Field.AddDecimalBitfieldWith8BitMask(IeFields.RmEnabledCapB18To20Desc, IeFields.RmEnabledCapB18To20Mask, octet2, "dot11.rm_enabled_capabilities.operating_channel_max_measurement_duration");
            octet2Field.AddDecimalBitfieldWith8BitMask(IeFields.RmEnabledCapB21To23Desc, IeFields.RmEnabledCapB21To23Mask, octet2, "dot11.rm_enabled_capabilities.nonoperating_channel_max_measurement_duration");

            byte octet3 = Data[3];
            InfoElementField octet3Field = field.AddSubfield("RM Enabled Capabilities (Octet 4)", $"0x{octet3:x2}");
            // The measurement pilot field in bits 24 to 26 is a decimal row placed before the
            // flags of this octet.
            octet3Field.AddDecimalBitfieldWith8BitMask(IeFields.RmEnabledCapB24To26Desc, IeFields.RmEnabledCapB24To26Mask, octet3, "dot11.rm_enabled_capabilities.measurement_pilot");
            AddFlagBitfields(octet3Field, octet3, new (byte, string, string?)[]
            {
                (IeFields.RmEnabledCapB27Mask, IeFields.RmEnabledCapB27Desc, "dot11.rm_enabled_capabilities.measurement_pilot_transmission_info"),
                (IeFields.RmEnabledCapB28Mask, IeFields.RmEnabledCapB28Desc, "dot11.rm_enabled_capabilities.neighbor_report_tsf_offset"),
                (IeFields.RmEnabledCapB29Mask, IeFields.RmEnabledCapB29Desc, "dot11.rm_enabled_capabilities.rcpi_measurement"),
                (IeFields.RmEnabledCapB30Mask, IeFields.RmEnabledCapB30Desc, "dot11.rm_enabled_capabilities.rsni_measurement"),
                (IeFields.RmEnabledCapB31Mask, IeFields.RmEnabledCapB31Desc, "dot11.rm_enabled_capabilities.bss_average_access_delay"),
            });

            byte octet4 = Data[4];
            InfoElementField octet4Field = field.AddSubfield("RM Enabled Capabilities (Octet 5)", $"0x{octet4:x2}");
            // Bits 36 to 39 share one reserved entry with a null Id. Any bytes after the fifth
            // octet get no row.
            AddFlagBitfields(octet4Field, octet4, new (byte, string, string?)[]
            {
                (IeFields.RmEnabledCapB32Mask, IeFields.RmEnabledCapB32Desc, "dot11.rm_enabled_capabilities.bss_available_admission_capacity"),
                (IeFields.RmEnabledCapB33Mask, IeFields.RmEnabledCapB33Desc, "dot11.rm_enabled_capabilities.antenna"),
                (IeFields.RmEnabledCapB34Mask, IeFields.RmEnabledCapB34Desc, "dot11.rm_enabled_capabilities.ftm_range_report"),
                (IeFields.RmEnabledCapB35Mask, IeFields.RmEnabledCapB35Desc, "dot11.rm_enabled_capabilities.civic_location_measurement"),
                (IeFields.RmEnabledCapB36To39Mask, IeFields.RmEnabledCapB36To39Desc, null),
            });

            // The note lists the set flags of octet 1 joined with ", ". With none set, nothing is
            // added.
            if (setLabels.Count > 0)
                notes.Add(string.Join(", ", setLabels));

            return "dot11.rm_enabled_capabilities";
        }

        /// <summary>
        /// Reads a Management MIC element: a 2-byte key ID, a 6-byte IPN, and everything left as
        /// the MIC. The size of the MIC row follows the body length.
        /// </summary>
        private string ParseManagementMic(InfoElementField field, List<string> notes)
        {
            int i = 0;

            ushort keyId = BitConverter.ToUInt16(Data, i);
            i += 2;
            field.AddSubfield("Key ID", keyId, "", "dot11.management_mic.key_id");

            // The IPN is shown as its six raw bytes, not as a number. A body shorter than eight
            // bytes fails here or at the key ID.
            field.AddSubfield("IPN", Data, i, 6, "dot11.management_mic.ipn");
            i += 6;

            // The MIC is 8 bytes for BIP-CMAC-128 and 16 bytes for the other BIP ciphers.
            field.AddSubfield("MIC", Data, i, "dot11.management_mic.mic");

            return "dot11.management_mic";
        }

        /// <summary>
        /// The MaxBSSID Indicator is followed by subelements. Each Nontransmitted BSSID Profile
        /// (subelement 0) holds whole elements, which are decoded as elements of their own under
        /// the profile, without identifiers (see ClearIdentifiers).
        /// </summary>
        private string ParseMultipleBSSID(InfoElementField field, List<string> notes)
        {
            // i moves through the MaxBSSID byte and then through each subelement in turn.
            int i = 0;

            byte maxBssidIndicator = Data[i++];
            // 1 << indicator gives the BSSID limit. An indicator of 4 reads "(up to 16 BSSIDs)".
            field.AddSubfield("MaxBSSID Indicator", maxBssidIndicator, $"(up to {1 << maxBssidIndicator} BSSIDs)", "dot11.multiple_bssid.max_bssid_indicator");
            notes.Add($"MaxBSSID Indicator: {maxBssidIndicator}");

            int profiles = 0;

            // Each pass reads one subelement ID and length, and ends by setting i to that
            // subelement's end, whatever was decoded inside it.
            while (i < Length)
            {
                byte subelementId = Data[i++];
                // A body that ends right after a subelement ID throws here, because the length
                // byte is missing.
                byte subelementLength = Data[i++];
                // end comes from the declared length before any content is read. It can lie beyond
                // the body, in which case the outer loop stops after this subelement.
                int end = i + subelementLength;

                // Only subelement 0 is decoded into nested elements. Every other ID is shown raw.
                if (subelementId == 0)
                {
                    // The profile row's value is the subelement length, with "bytes" beside it.
                    InfoElementField profileField = field.AddSubfield("Nontransmitted BSSID Profile", subelementLength, "bytes");
                    profiles++;

                    // Nested elements are read while a tag and a length still fit before end. A
                    // single leftover byte inside the profile is passed over by the jump to end.
                    while (i + 2 <= end)
                    {
                        byte tag = Data[i];
                        byte length = Data[i + 1];
                        // A length running past the profile throws here, so the outer element is
                        // shown as failed rather than half read.
                        byte[] body = Data[(i + 2)..(i + 2 + length)];

                        // The nested element is built with this element's Band and Bssid. Its
                        // field tree is then stripped of identifiers and hung under the profile
                        // row.
                        InfoElement element = new InfoElement(tag, body, Band, Bssid);
                        ClearIdentifiers(element.Field);
                        // Parent is set and the field is added to Subfields by hand, so the link
                        // is recorded in both directions.
                        element.Field.Parent = profileField;
                        profileField.Subfields.Add(element.Field);

                        // The step is 2 + length, so the next nested tag is read straight after
                        // this element's body.
                        i += 2 + length;
                    }
                }
                else if (subelementLength > 0)
                {
                    // Other subelements are shown raw at their own length. 221 is labelled "Vendor
                    // Specific" and any other ID by its number. A zero-length subelement adds no
                    // row.
                    field.AddSubfield(subelementId == 221 ? "Vendor Specific" : $"Subelement {subelementId}", Data, i, subelementLength);
                }

                // Jumping to end keeps the walk aligned with the declared lengths, even when
                // nothing was decoded inside.
                i = end;
            }

            // Only profiles are counted. Vendor and other subelements do not change the note.
            if (profiles > 0)
                notes.Add($"Nontransmitted BSSID Profiles: {profiles}");

            return "dot11.multiple_bssid";
        }

        private string ParseNontransmittedBssidCapability(InfoElementField field, List<string> notes)
        {
            // The word is read from index 0 without a length test, so fewer than two bytes throws.
            ushort capability = BitConverter.ToUInt16(Data, 0);

            InfoElementField capField = field.AddSubfield("Nontransmitted BSSID Capability", $"0x{capability:x4}");
            capField.AddBoolBitfieldWith16BitMask(IeFields.CapabilityEssDesc, IeFields.CapabilityEssMask, capability, "Yes", "No", "dot11.nontransmitted_bssid_capability.ess");
            capField.AddBoolBitfieldWith16BitMask(IeFields.CapabilityIbssDesc, IeFields.CapabilityIbssMask, capability, "Yes", "No", "dot11.nontransmitted_bssid_capability.ibss");
            capField.AddBitfieldWith16BitMask(IeFields.CapabilityReservedB2Desc, IeFields.CapabilityReservedB2Mask, capability);
            capField.AddBitfieldWith16BitMask(IeFields.CapabilityReservedB3Desc, IeFields.CapabilityReservedB3Mask, capability);
            capField.AddBoolBitfieldWith16BitMask(IeFields.CapabilityPrivacyDesc, IeFields.CapabilityPrivacyMask, capability, "Yes", "No", "dot11.nontransmitted_bssid_capability.privacy");
            capField.AddBoolBitfieldWith16BitMask(IeFields.CapabilityShortPreambleDesc, IeFields.CapabilityShortPreambleMask, capability, "Yes", "No", "dot11.nontransmitted_bssid_capability.short_preamble");
            capField.AddBoolBitfieldWith16BitMask(IeFields.CapabilityCriticalUpdateFlagDesc, IeFields.CapabilityCriticalUpdateFlagMask, capability, "Yes", "No", "dot11.nontransmitted_bssid_capability.critical_update");
            capField.AddBoolBitfieldWith16BitMask(IeFields.CapabilityBssidCriticalUpdateFlagDesc, IeFields.CapabilityBssidCriticalUpdateFlagMask, capability, "Yes", "No", "dot11.nontransmitted_bssid_capability.nontransmitted_bssids_critical_update");
            capField.AddBoolBitfieldWith16BitMask(IeFields.CapabilitySpectrumManagementDesc, IeFields.CapabilitySpectrumManagementMask, capability, "Yes", "No", "dot11.nontransmitted_bssid_capability.spectrum_management");
            capField.AddBoolBitfieldWith16BitMask(IeFields.CapabilityQosDesc, IeFields.CapabilityQosMask, capability, "Yes", "No", "dot11.nontransmitted_bssid_capability.qos");
            capField.AddBoolBitfieldWith16BitMask(IeFields.CapabilityShortSlotTimeDesc, IeFields.CapabilityShortSlotTimeMask, capability, "Yes", "No", "dot11.nontransmitted_bssid_capability.short_slot_time");
            capField.AddBoolBitfieldWith16BitMask(IeFields.CapabilityApsdDesc, IeFields.CapabilityApsdMask, capability, "Yes", "No", "dot11.nontransmitted_bssid_capability.apsd");
            capField.AddBoolBitfieldWith16BitMask(IeFields.CapabilityRadioMeasurementDesc, IeFields.CapabilityRadioMeasurementMask, capability, "Yes", "No", "dot11.nontransmitted_bssid_capability.radio_measurement");
            capField.AddBoolBitfieldWith16BitMask(IeFields.CapabilityEpdDesc, IeFields.CapabilityEpdMask, capability, "Yes", "No", "dot11.nontransmitted_bssid_capability.epd");
            capField.AddBitfieldWith16BitMask(IeFields.CapabilityReservedB14Desc, IeFields.CapabilityReservedB14Mask, capability);
            capField.AddBitfieldWith16BitMask(IeFields.CapabilityReservedB15Desc, IeFields.CapabilityReservedB15Mask, capability);

            // The note is the privacy row's own description text. The other bits add no notes.
            if ((capability & IeFields.CapabilityPrivacyMask) != 0)
                notes.Add(IeFields.CapabilityPrivacyDesc);

            return "dot11.nontransmitted_bssid_capability";
        }

        /// <summary>
        /// The DTIM Period and DTIM Count follow the index only in beacons, so each is read only
        /// while bytes remain.
        /// </summary>
        private string ParseMultipleBssidIndex(InfoElementField field, List<string> notes)
        {
            // i moves past the index byte and then past each optional DTIM byte that is present.
            int i = 0;

            byte bssidIndex = Data[i++];
            field.AddSubfield("BSSID Index", bssidIndex, "", "dot11.multiple_bssid_index.bssid_index");
            notes.Add($"BSSID Index: {bssidIndex}");

            // A 1-byte body holds only the index, so no DTIM rows are added.
            if (i < Length)
            {
                field.AddSubfield("DTIM Period", Data[i++], "", "dot11.multiple_bssid_index.dtim_period");
            }

            // The DTIM count is tried only after the DTIM period has been read, because the two
            // come in this order.
            if (i < Length)
            {
                field.AddSubfield("DTIM Count", Data[i++], "", "dot11.multiple_bssid_index.dtim_count");
            }

            return "dot11.multiple_bssid_index";
        }

        /// <summary>
        /// Shows the body as text: it is decoded, and non-printable characters are replaced. The
        /// same text is added to the notes.
        /// </summary>
        private string ParseTimeZone(InfoElementField field, List<string> notes)
        {
            // A POSIX TZ string such as "EST5EDT4,M3.2.0/02:00,M11.1.0/02:00".
            string timeZone = Data.Decode().ReplaceNonPrintableCharacters();
            field.AddSubfield("Time Zone", timeZone, "", "dot11.time_zone.time_zone");
            notes.Add(timeZone);

            return "dot11.time_zone";
        }

        /// <summary>
        /// The Access Network Options octet may be followed by the Venue Info (2 bytes) and the
        /// HESSID (6 bytes); the length tells which: 3 and 9 carry the venue, 7 and 9 the HESSID.
        /// </summary>
        private string ParseInterworking(InfoElementField field, List<string> notes)
        {
            // i stays at 1 when the body holds only the options octet, so the HESSID offset below
            // depends on whether the venue block ran.
            int i = 0;

            byte options = Data[i++];

            // Network types 6 to 13 are not in this table, so they have no label here.
            Dictionary<int, string> networkTypes = new Dictionary<int, string>()
            {
                { 0, "Private network" }, { 1, "Private network with guest access" }, { 2, "Chargeable public network" }, { 3, "Free public network" },
                { 4, "Personal device network" }, { 5, "Emergency services only network" }, { 14, "Test or experimental" }, { 15, "Wildcard" },
            };

            InfoElementField optionsField = field.AddSubfield("Access Network Options", $"0x{options:x2}");
            // networkType receives the label for the note. It is added only when it is not null.
            optionsField.AddValueBitfieldWith8BitMask(IeFields.InterworkingAccessNetworkTypeDesc, IeFields.InterworkingAccessNetworkTypeMask, options, networkTypes, out string networkType, "dot11.interworking.access_network_type");
            optionsField.AddBoolBitfieldWith8BitMask(IeFields.InterworkingInternetDesc, IeFields.InterworkingInternetMask, options, "Yes", "No", "dot11.interworking.internet");
            optionsField.AddBoolBitfieldWith8BitMask(IeFields.InterworkingAsraDesc, IeFields.InterworkingAsraMask, options, "Yes", "No", "dot11.interworking.asra");
            optionsField.AddBoolBitfieldWith8BitMask(IeFields.InterworkingEsrDesc, IeFields.InterworkingEsrMask, options, "Yes", "No", "dot11.interworking.esr");
            optionsField.AddBoolBitfieldWith8BitMask(IeFields.InterworkingUesaDesc, IeFields.InterworkingUesaMask, options, "Yes", "No", "dot11.interworking.uesa");

            // The network type note comes first, before the internet note.
            if (networkType != null)
                notes.Add(networkType);
            // The internet bit adds its own description text to the notes.
            if ((options & IeFields.InterworkingInternetMask) != 0)
                notes.Add(IeFields.InterworkingInternetDesc);

            // Presence follows from the total length, not from walking the body. A 3-byte or
            // 9-byte body has the venue at bytes 1 and 2. A 7-byte or 9-byte body has the HESSID
            // after that, at bytes 3 to 8 in a 9-byte body.
            if (Length == 3 || Length == 9)
            {
                Dictionary<int, string> venueGroups = new Dictionary<int, string>()
                {
                    { 0, "Unspecified" }, { 1, "Assembly" }, { 2, "Business" }, { 3, "Educational" }, { 4, "Factory and Industrial" }, { 5, "Institutional" },
                    { 6, "Mercantile" }, { 7, "Residential" }, { 8, "Storage" }, { 9, "Utility and Miscellaneous" }, { 10, "Vehicular" }, { 11, "Outdoor" },
                    { 12, "Miscellaneous Entities" },
                };

                // The venue group and type are read only in this branch, which also moves i on to
                // where the HESSID starts.
                byte venueGroup = Data[i++];
                byte venueType = Data[i++];

                // Groups without a type table, and types missing from a table, read "Unknown".
                venueGroups.TryGetValue(venueGroup, out string? venueGroupName);
                string? venueTypeName = null;
                // VenueTypesForVenueGroup may return null. The ?. operator then skips the lookup,
                // and venueTypeName stays null.
                VenueTypesForVenueGroup(venueGroup)?.TryGetValue(venueType, out venueTypeName);

                InfoElementField venueField = field.AddSubfield("Venue Info", string.Empty);
                venueField.AddSubfield("Venue Group", venueGroup, venueGroupName ?? "Unknown", "dot11.interworking.venue_group");
                venueField.AddSubfield("Venue Type", venueType, venueTypeName ?? "Unknown", "dot11.interworking.venue_type");

                // Only a known venue type is noted. The group name is never noted on its own.
                if (venueTypeName != null)
                    notes.Add(venueTypeName);
            }

            if (Length == 7 || Length == 9)
            {
                // i is 1 for a 7-byte body and 3 for a 9-byte body, because the venue block
                // advanced it only when present.
                field.AddSubfield("HESSID", MacAddressAt(i), "", "dot11.interworking.hessid");
                i += 6;
            }

            return "dot11.interworking";
        }

        /// <summary>
        /// A list of (Query Response Info, Advertisement Protocol ID) pairs. A vendor specific
        /// protocol ID (221) is followed by a length byte and that many bytes.
        /// </summary>
        private string ParseAdvertisementProtocol(InfoElementField field, List<string> notes)
        {
            // i steps by two per tuple, plus one byte and the vendor length for vendor specific
            // entries.
            int i = 0;

            Dictionary<int, string> protocols = new Dictionary<int, string>()
            {
                { 0, "ANQP" }, { 1, "MIH Information Service" }, { 2, "MIH Command and Event Services Capability Discovery" },
                { 3, "Emergency Alert System (EAS)" }, { 4, "Registered Location Query Protocol (RLQP)" }, { 221, "Vendor Specific" },
            };

            // The loop ends when i reaches Length or moves past it. It checks no length before the
            // two bytes of a tuple are read.
            while (i < Length)
            {
                byte queryResponseInfo = Data[i++];
                byte protocolId = Data[i++];

                protocols.TryGetValue(protocolId, out string? protocolName);

                // The tuple row's value is the protocol name, or "Unknown (n)" with the raw ID.
                InfoElementField tupleField = field.AddSubfield("Advertisement Protocol", protocolName ?? $"Unknown ({protocolId})");
                tupleField.AddDecimalBitfieldWith8BitMask(IeFields.AdvProtoQueryResponseLengthLimitDesc, IeFields.AdvProtoQueryResponseLengthLimitMask, queryResponseInfo, "dot11.advertisement_protocol.query_response_length_limit");
                tupleField.AddBoolBitfieldWith8BitMask(IeFields.AdvProtoPameBiDesc, IeFields.AdvProtoPameBiMask, queryResponseInfo, "Yes", "No", "dot11.advertisement_protocol.pame_bi");
                tupleField.AddSubfield("Advertisement Protocol ID", protocolId, protocolName ?? "Unknown", "dot11.advertisement_protocol.advertisement_protocol_id");

                // For ID 221 the next byte gives the length of the vendor block, which is shown
                // raw and skipped.
                if (protocolId == 221)
                {
                    byte vendorLength = Data[i++];
                    tupleField.AddSubfield("Vendor Specific", Data, i, vendorLength);
                    i += vendorLength;
                }

                // Each tuple adds a note, in element order. The body 7F 00 notes "ANQP".
                notes.Add(protocolName ?? $"Unknown ({protocolId})");
            }

            return "dot11.advertisement_protocol";
        }

        /// <summary>
        /// After the number of OIs that the ANQP server holds come one byte with the lengths of OI
        /// #1 (low nibble) and OI #2 (high nibble), then the OIs; whatever is left is OI #3.
        /// </summary>
        private string ParseRoamingConsortium(InfoElementField field, List<string> notes)
        {
            int i = 0;

            // The count of OIs held by the server is shown but is not used to bound the OIs that
            // follow.
            byte anqpOis = Data[i++];
            field.AddSubfield("Number of ANQP OIs", anqpOis, "", "dot11.roaming_consortium.num_anqp_ois");

            byte lengths = Data[i++];
            // The lengths byte 0x53 gives OI #1 a length of 3 bytes and OI #2 a length of 5 bytes.
            int[] oiLengths = { lengths & 0x0F, (lengths & 0xF0) >> 4, 0 };
            // OI #3 takes what is left. In a 13-byte body with lengths 3 and 5, i is 2, so OI #3
            // is 13 - 2 - 3 - 5 = 3 bytes.
            oiLengths[2] = Length - i - oiLengths[0] - oiLengths[1];

            List<string> ois = new List<string>();

            for (int n = 0; n < oiLengths.Length; n++)
            {
                // Zero lengths, and a negative remainder for OI #3, add no row.
                if (oiLengths[n] <= 0)
                    continue;

                InfoElementField oiField = field.AddSubfield($"OI #{n + 1}", Data, i, oiLengths[n], "dot11.roaming_consortium.oi");
                // The note reuses the text each OI row shows as its value.
                ois.Add(oiField.Value);
                i += oiLengths[n];
            }

            if (ois.Count > 0)
                notes.Add("OIs: " + string.Join(", ", ois));

            return "dot11.roaming_consortium";
        }

        #endregion

        #region Mesh

        private string ParseMeshConfiguration(InfoElementField field, List<string> notes)
        {
            // i passes the five identifier bytes, then the formation info and the capability
            // octet, seven bytes in all.
            int i = 0;

            // 255 marks a vendor specific method in each of the five identifier fields.
            Dictionary<int, string> pathSelection = new Dictionary<int, string>() { { 0, "HWMP" }, { 255, "Vendor Specific" } };
            Dictionary<int, string> metrics = new Dictionary<int, string>() { { 0, "Airtime" }, { 255, "Vendor Specific" } };
            Dictionary<int, string> congestion = new Dictionary<int, string>() { { 0, "Not activated" }, { 1, "Congestion control signaling" }, { 255, "Vendor Specific" } };
            Dictionary<int, string> synchronization = new Dictionary<int, string>() { { 1, "Neighbor offset synchronization" }, { 255, "Vendor Specific" } };
            Dictionary<int, string> authentication = new Dictionary<int, string>() { { 0, "No authentication" }, { 1, "SAE" }, { 2, "IEEE 802.1X" }, { 255, "Vendor Specific" } };

            (string Name, Dictionary<int, string> Values, string Id)[] identifiers =
            {
                ("Active Path Selection Protocol", pathSelection, "dot11.mesh_configuration.path_selection_protocol"),
                ("Active Path Selection Metric", metrics, "dot11.mesh_configuration.path_selection_metric"),
                ("Congestion Control Mode", congestion, "dot11.mesh_configuration.congestion_control_mode"),
                ("Synchronization Method", synchronization, "dot11.mesh_configuration.synchronization_method"),
                ("Authentication Protocol", authentication, "dot11.mesh_configuration.authentication_protocol"),
            };

            // The five identifier fields are one byte each, read in the order of the array. Values
            // missing from a table read "Reserved".
            foreach (var identifierField in identifiers)
            {
                // The bytes are read without a length test, so a body shorter than seven bytes
                // throws partway through.
                byte value = Data[i++];
                identifierField.Values.TryGetValue(value, out string? description);
                field.AddSubfield(identifierField.Name, value, description ?? "Reserved", identifierField.Id);
            }

            byte formationInfo = Data[i++];

            InfoElementField formationField = field.AddSubfield("Mesh Formation Info", $"0x{formationInfo:x2}");
            formationField.AddBoolBitfieldWith8BitMask(IeFields.MeshConfigMeshFormInfoMeshGateDesc, IeFields.MeshConfigMeshFormInfoMeshGateMask, formationInfo, "Yes", "No", "dot11.mesh_configuration.connected_to_mesh_gate");
            formationField.AddDecimalBitfieldWith8BitMask(IeFields.MeshConfigMeshFormInfoPeeringsDesc, IeFields.MeshConfigMeshFormInfoPeeringsMask, formationInfo, "dot11.mesh_configuration.number_of_peerings");
            formationField.AddBoolBitfieldWith8BitMask(IeFields.MeshConfigMeshFormInfoConnectedToAsDesc, IeFields.MeshConfigMeshFormInfoConnectedToAsMask, formationInfo, "Yes", "No", "dot11.mesh_configuration.connected_to_as");

            // The masked value is shifted right by one. A masked value of 0x0A notes "Peerings:
            // 5".
            notes.Add($"Peerings: {(formationInfo & IeFields.MeshConfigMeshFormInfoPeeringsMask) >> 1}");

            byte meshCapability = Data[i++];

            InfoElementField capabilityField = field.AddSubfield("Mesh Capability", $"0x{meshCapability:x2}");
            // No label list is passed, so the mesh capability flags add no notes.
            AddFlagBitfields(capabilityField, meshCapability, new (byte, string, string?)[]
            {
                (IeFields.MeshConfigMeshCapB0Mask, IeFields.MeshConfigMeshCapB0Desc, "dot11.mesh_configuration.accepting_peerings"),
                (IeFields.MeshConfigMeshCapB1Mask, IeFields.MeshConfigMeshCapB1Desc, "dot11.mesh_configuration.mcca_supported"),
                (IeFields.MeshConfigMeshCapB2Mask, IeFields.MeshConfigMeshCapB2Desc, "dot11.mesh_configuration.mcca_enabled"),
                (IeFields.MeshConfigMeshCapB3Mask, IeFields.MeshConfigMeshCapB3Desc, "dot11.mesh_configuration.forwarding"),
                (IeFields.MeshConfigMeshCapB4Mask, IeFields.MeshConfigMeshCapB4Desc, "dot11.mesh_configuration.mbca_enabled"),
                (IeFields.MeshConfigMeshCapB5Mask, IeFields.MeshConfigMeshCapB5Desc, "dot11.mesh_configuration.tbtt_adjusting"),
                (IeFields.MeshConfigMeshCapB6Mask, IeFields.MeshConfigMeshCapB6Desc, "dot11.mesh_configuration.mesh_power_save_level"),
                (IeFields.MeshConfigMeshCapB7Mask, IeFields.MeshConfigMeshCapB7Desc, null),
            });

            return "dot11.mesh_configuration";
        }

        /// <summary>
        /// Returns the mesh ID as decoded text and as hex bytes, and notes the text.
        /// </summary>
        private string ParseMeshId(InfoElementField field, List<string> notes)
        {
            // Shown like the SSID: the text, then the bytes in hex.
            string meshId = Data.Decode().ReplaceNonPrintableCharacters();
            field.AddSubfield("Mesh ID", meshId, "", "dot11.mesh_id.mesh_id");
            // The bytes are joined with spaces, giving text such as "01 A2 FF".
            field.AddSubfield("Mesh ID Data", BitConverter.ToString(Data).Replace("-", " "), "", "dot11.mesh_id.mesh_id_data");
            notes.Add(meshId);

            return "dot11.mesh_id";
        }

        /// <summary>
        /// The Report Control octet is followed by 6-byte Beacon Timing Information tuples: the
        /// neighbor's STA ID, the low 3 bytes of its TBTT (in 32 µs units) and its beacon interval.
        /// </summary>
        private string ParseBeaconTiming(InfoElementField field, List<string> notes)
        {
            // i moves past the control octet and then in steps of six, one step per tuple.
            int i = 0;

            byte reportControl = Data[i++];

            InfoElementField controlField = field.AddSubfield("Report Control", $"0x{reportControl:x2}");
            controlField.AddBoolBitfieldWith8BitMask(IeFields.BeaconTimingMoreDesc, IeFields.BeaconTimingMoreMask, reportControl, "Yes", "No", "dot11.beacon_timing.more_beacon_timing_elements");
            controlField.AddDecimalBitfieldWith8BitMask(IeFields.BeaconTimingElementNumDesc, IeFields.BeaconTimingElementNumMask, reportControl, "dot11.beacon_timing.element_number");
            controlField.AddDecimalBitfieldWith8BitMask(IeFields.BeaconTimingStatusNumDesc, IeFields.BeaconTimingStatusNumMask, reportControl, "dot11.beacon_timing.status_number");

            int neighbors = 0;

            // Tuples are read while i < Length, without a test that six bytes remain, so a partial
            // tuple at the end throws.
            while (i < Length)
            {
                byte staId = Data[i];
                // The TBTT is put together from three bytes, low byte first. The bytes 10 27 00
                // give 0x2710 = 10000.
                int tbtt = Data[i + 1] | Data[i + 2] << 8 | Data[i + 3] << 16;
                ushort beaconInterval = BitConverter.ToUInt16(Data, i + 4);
                i += 6;

                // Each tuple's row is named by its STA ID, such as "STA 3".
                InfoElementField infoField = field.AddSubfield("Beacon Timing Information", $"STA {staId}");
                infoField.AddSubfield("Neighbor STA ID", staId, "", "dot11.beacon_timing.neighbor_sta_id");
                infoField.AddSubfield("Neighbor TBTT", tbtt, "× 32 µs", "dot11.beacon_timing.neighbor_tbtt");
                infoField.AddSubfield("Neighbor Beacon Interval", beaconInterval, "TU", "dot11.beacon_timing.neighbor_beacon_interval");
                neighbors++;
            }

            // The neighbor count is noted even when it is 0.
            notes.Add($"Neighbors: {neighbors}");

            return "dot11.beacon_timing";
        }

        #endregion

        #region Extended Capabilities

        /// <summary>
        /// One row group per octet, up to the 14 octets (bits 0 to 111) that have labels; any
        /// further octets are shown raw. Only the octets present are read, since the element is
        /// often shorter than the full field.
        /// </summary>
        private string ParseExtendedCapabilities(InfoElementField field, List<string> notes)
        {
            // The constant is both the prefix of every flag identifier and the method's return
            // value.
            const string id = "dot11.extended_capabilities";

            (byte Mask, string Desc, string? Id)[][] octets =
            {
                new (byte, string, string?)[] {
                    (IeFields.ExtCapB0Mask, IeFields.ExtCapB0Desc, $"{id}.bss_coexistence_mgmt"),
                    (IeFields.ExtCapB1Mask, IeFields.ExtCapB1Desc, $"{id}.glk"),
                    (IeFields.ExtCapB2Mask, IeFields.ExtCapB2Desc, $"{id}.ext_channel_switching"),
                    (IeFields.ExtCapB3Mask, IeFields.ExtCapB3Desc, $"{id}.glk_gcr"),
                    (IeFields.ExtCapB4Mask, IeFields.ExtCapB4Desc, null),
                    (IeFields.ExtCapB5Mask, IeFields.ExtCapB5Desc, null),
                    (IeFields.ExtCapB6Mask, IeFields.ExtCapB6Desc, null),
                    (IeFields.ExtCapB7Mask, IeFields.ExtCapB7Desc, $"{id}.event"),
                },
                new (byte, string, string?)[] {
                    (IeFields.ExtCapB8Mask, IeFields.ExtCapB8Desc, $"{id}.diagnostics"),
                    (IeFields.ExtCapB9Mask, IeFields.ExtCapB9Desc, $"{id}.multicast_diagnostics"),
                    (IeFields.ExtCapB10Mask, IeFields.ExtCapB10Desc, $"{id}.location_tracking"),
                    (IeFields.ExtCapB11Mask, IeFields.ExtCapB11Desc, $"{id}.fms"),
                    (IeFields.ExtCapB12Mask, IeFields.ExtCapB12Desc, $"{id}.proxy_arp"),
                    (IeFields.ExtCapB13Mask, IeFields.ExtCapB13Desc, $"{id}.collocated_interference_reporting"),
                    (IeFields.ExtCapB14Mask, IeFields.ExtCapB14Desc, $"{id}.civic_location"),
                    (IeFields.ExtCapB15Mask, IeFields.ExtCapB15Desc, $"{id}.geospatial_location"),
                },
                new (byte, string, string?)[] {
                    (IeFields.ExtCapB16Mask, IeFields.ExtCapB16Desc, $"{id}.tfs"),
                    (IeFields.ExtCapB17Mask, IeFields.ExtCapB17Desc, $"{id}.wnm_sleep_mode"),
                    (IeFields.ExtCapB18Mask, IeFields.ExtCapB18Desc, $"{id}.tim_broadcast"),
                    (IeFields.ExtCapB19Mask, IeFields.ExtCapB19Desc, $"{id}.bss_transition"),
                    (IeFields.ExtCapB20Mask, IeFields.ExtCapB20Desc, $"{id}.qos_traffic_capability"),
                    (IeFields.ExtCapB21Mask, IeFields.ExtCapB21Desc, $"{id}.ac_station_count"),
                    (IeFields.ExtCapB22Mask, IeFields.ExtCapB22Desc, $"{id}.multiple_bssid"),
                    (IeFields.ExtCapB23Mask, IeFields.ExtCapB23Desc, $"{id}.timing_measurement"),
                },
                new (byte, string, string?)[] {
                    (IeFields.ExtCapB24Mask, IeFields.ExtCapB24Desc, $"{id}.channel_usage"),
                    (IeFields.ExtCapB25Mask, IeFields.ExtCapB25Desc, $"{id}.ssid_list"),
                    (IeFields.ExtCapB26Mask, IeFields.ExtCapB26Desc, $"{id}.dms"),
                    (IeFields.ExtCapB27Mask, IeFields.ExtCapB27Desc, $"{id}.utc_tsf_offset"),
                    (IeFields.ExtCapB28Mask, IeFields.ExtCapB28Desc, $"{id}.tpu_buffer_sta"),
                    (IeFields.ExtCapB29Mask, IeFields.ExtCapB29Desc, $"{id}.tdls_peer_psm"),
                    (IeFields.ExtCapB30Mask, IeFields.ExtCapB30Desc, $"{id}.tdls_channel_switching"),
                    (IeFields.ExtCapB31Mask, IeFields.ExtCapB31Desc, $"{id}.interworking"),
                },
                new (byte, string, string?)[] {
                    (IeFields.ExtCapB32Mask, IeFields.ExtCapB32Desc, $"{id}.qos_map"),
                    (IeFields.ExtCapB33Mask, IeFields.ExtCapB33Desc, $"{id}.ebr"),
                    (IeFields.ExtCapB34Mask, IeFields.ExtCapB34Desc, $"{id}.sspn_interface"),
                    (IeFields.ExtCapB35Mask, IeFields.ExtCapB35Desc, null),
                    (IeFields.ExtCapB36Mask, IeFields.ExtCapB36Desc, $"{id}.msgcf"),
                    (IeFields.ExtCapB37Mask, IeFields.ExtCapB37Desc, $"{id}.tdls_support"),
                    (IeFields.ExtCapB38Mask, IeFields.ExtCapB38Desc, $"{id}.tdls_prohibited"),
                    (IeFields.ExtCapB39Mask, IeFields.ExtCapB39Desc, $"{id}.tdls_channel_switching_prohibited"),
                },
                new (byte, string, string?)[] {
                    (IeFields.ExtCapB40Mask, IeFields.ExtCapB40Desc, $"{id}.reject_unadmitted_frame"),
                    (IeFields.ExtCapB41_43Mask, IeFields.ExtCapB41_43Desc, null),
                    (IeFields.ExtCapB44Mask, IeFields.ExtCapB44Desc, $"{id}.identifier_location"),
                    (IeFields.ExtCapB45Mask, IeFields.ExtCapB45Desc, $"{id}.uapsd_coexistence"),
                    (IeFields.ExtCapB46Mask, IeFields.ExtCapB46Desc, $"{id}.wnm_notification"),
                    (IeFields.ExtCapB47Mask, IeFields.ExtCapB47Desc, $"{id}.qab"),
                },
                new (byte, string, string?)[] {
                    (IeFields.ExtCapB48Mask, IeFields.ExtCapB48Desc, $"{id}.utf8_ssid"),
                    (IeFields.ExtCapB49Mask, IeFields.ExtCapB49Desc, $"{id}.qmf_activated"),
                    (IeFields.ExtCapB50Mask, IeFields.ExtCapB50Desc, $"{id}.qmf_reconfiguration_activated"),
                    (IeFields.ExtCapB51Mask, IeFields.ExtCapB51Desc, $"{id}.robust_av_streaming"),
                    (IeFields.ExtCapB52Mask, IeFields.ExtCapB52Desc, $"{id}.advanced_gcr"),
                    (IeFields.ExtCapB53Mask, IeFields.ExtCapB53Desc, $"{id}.mesh_gcr"),
                    (IeFields.ExtCapB54Mask, IeFields.ExtCapB54Desc, $"{id}.scs"),
                    (IeFields.ExtCapB55Mask, IeFields.ExtCapB55Desc, $"{id}.qload_report"),
                },
                new (byte, string, string?)[] {
                    (IeFields.ExtCapB56Mask, IeFields.ExtCapB56Desc, $"{id}.alternate_edca"),
                    (IeFields.ExtCapB57Mask, IeFields.ExtCapB57Desc, $"{id}.unprotected_txop_negotiation"),
                    (IeFields.ExtCapB58Mask, IeFields.ExtCapB58Desc, $"{id}.protected_txop_negotiation"),
                    (IeFields.ExtCapB59Mask, IeFields.ExtCapB59Desc, null),
                    (IeFields.ExtCapB60Mask, IeFields.ExtCapB60Desc, $"{id}.protected_qload_report"),
                    (IeFields.ExtCapB61Mask, IeFields.ExtCapB61Desc, $"{id}.tdls_wider_bandwidth"),
                    (IeFields.ExtCapB62Mask, IeFields.ExtCapB62Desc, $"{id}.operating_mode_notification"),
                    (IeFields.ExtCapB63Mask, IeFields.ExtCapB63Desc, $"{id}.max_msdus_in_amsdu_b63"),
                },
                new (byte, string, string?)[] {
                    (IeFields.ExtCapB64Mask, IeFields.ExtCapB64Desc, $"{id}.max_msdus_in_amsdu_b64"),
                    (IeFields.ExtCapB65Mask, IeFields.ExtCapB65Desc, $"{id}.channel_schedule_management"),
                    (IeFields.ExtCapB66Mask, IeFields.ExtCapB66Desc, $"{id}.geodatabase_inband_enabling_signal"),
                    (IeFields.ExtCapB67Mask, IeFields.ExtCapB67Desc, $"{id}.network_channel_control"),
                    (IeFields.ExtCapB68Mask, IeFields.ExtCapB68Desc, $"{id}.white_space_map"),
                    (IeFields.ExtCapB69Mask, IeFields.ExtCapB69Desc, $"{id}.channel_availability_query"),
                    (IeFields.ExtCapB70Mask, IeFields.ExtCapB70Desc, $"{id}.ftm_responder"),
                    (IeFields.ExtCapB71Mask, IeFields.ExtCapB71Desc, $"{id}.ftm_initiator"),
                },
                new (byte, string, string?)[] {
                    (IeFields.ExtCapB72Mask, IeFields.ExtCapB72Desc, $"{id}.fils"),
                    (IeFields.ExtCapB73Mask, IeFields.ExtCapB73Desc, $"{id}.ext_spectrum_management"),
                    (IeFields.ExtCapB74Mask, IeFields.ExtCapB74Desc, $"{id}.future_channel_guidance"),
                    (IeFields.ExtCapB75Mask, IeFields.ExtCapB75Desc, $"{id}.pad"),
                    (IeFields.ExtCapB76Mask, IeFields.ExtCapB76Desc, null),
                    (IeFields.ExtCapB77Mask, IeFields.ExtCapB77Desc, $"{id}.twt_requester"),
                    (IeFields.ExtCapB78Mask, IeFields.ExtCapB78Desc, $"{id}.twt_responder"),
                    (IeFields.ExtCapB79Mask, IeFields.ExtCapB79Desc, $"{id}.obss_narrow_bw_ru_ul_ofdma_tolerance"),
                },
                new (byte, string, string?)[] {
                    (IeFields.ExtCapB80Mask, IeFields.ExtCapB80Desc, $"{id}.complete_nontxbssid_profiles"),
                    (IeFields.ExtCapB81Mask, IeFields.ExtCapB81Desc, $"{id}.sae_password_ids_in_use"),
                    (IeFields.ExtCapB82Mask, IeFields.ExtCapB82Desc, $"{id}.sae_password_ids_exclusive"),
                    (IeFields.ExtCapB83Mask, IeFields.ExtCapB83Desc, $"{id}.enhanced_multiple_bssid_advertisement"),
                    (IeFields.ExtCapB84Mask, IeFields.ExtCapB84Desc, $"{id}.beacon_protection"),
                    (IeFields.ExtCapB85Mask, IeFields.ExtCapB85Desc, $"{id}.mirrored_scs"),
                    (IeFields.ExtCapB86Mask, IeFields.ExtCapB86Desc, null),
                    (IeFields.ExtCapB87Mask, IeFields.ExtCapB87Desc, $"{id}.local_mac_address_policy"),
                },
                new (byte, string, string?)[] {
                    (IeFields.ExtCapB88Mask, IeFields.ExtCapB88Desc, $"{id}.sae_pk_exclusive"),
                    (IeFields.ExtCapB89Mask, IeFields.ExtCapB89Desc, $"{id}.twt_parameters_range"),
                    (IeFields.ExtCapB90Mask, IeFields.ExtCapB90Desc, $"{id}.non_tb_ranging_responder"),
                    (IeFields.ExtCapB91Mask, IeFields.ExtCapB91Desc, $"{id}.tb_ranging_responder"),
                    (IeFields.ExtCapB92Mask, IeFields.ExtCapB92Desc, $"{id}.passive_tb_ranging_responder"),
                    (IeFields.ExtCapB93Mask, IeFields.ExtCapB93Desc, $"{id}.passive_tb_ranging_initiator"),
                    (IeFields.ExtCapB94Mask, IeFields.ExtCapB94Desc, $"{id}.aoa_measurement"),
                    (IeFields.ExtCapB95Mask, IeFields.ExtCapB95Desc, $"{id}.phase_shift_feedback"),
                },
                new (byte, string, string?)[] {
                    (IeFields.ExtCapB96Mask, IeFields.ExtCapB96Desc, $"{id}.dmg_location_supporting_aps"),
                    (IeFields.ExtCapB97Mask, IeFields.ExtCapB97Desc, $"{id}.i2r_lmr_feedback_policy"),
                    (IeFields.ExtCapB98Mask, IeFields.ExtCapB98Desc, $"{id}.ebcs"),
                    (IeFields.ExtCapB99Mask, IeFields.ExtCapB99Desc, $"{id}.ebcs_relaying"),
                    (IeFields.ExtCapB100Mask, IeFields.ExtCapB100Desc, $"{id}.p2p_twt"),
                    (IeFields.ExtCapB101Mask, IeFields.ExtCapB101Desc, $"{id}.multiple_bssid_role_switch"),
                    (IeFields.ExtCapB102Mask, IeFields.ExtCapB102Desc, $"{id}.known_sta_identification"),
                    (IeFields.ExtCapB103Mask, IeFields.ExtCapB103Desc, $"{id}.local_mac_address_policy_b103"),
                },
                new (byte, string, string?)[] {
                    (IeFields.ExtCapB104Mask, IeFields.ExtCapB104Desc, $"{id}.capability_notification"),
                    (IeFields.ExtCapB105Mask, IeFields.ExtCapB105Desc, $"{id}.gas_query_request_fragmentation"),
                    (IeFields.ExtCapB106Mask, IeFields.ExtCapB106Desc, null),
                    (IeFields.ExtCapB107Mask, IeFields.ExtCapB107Desc, null),
                    (IeFields.ExtCapB108Mask, IeFields.ExtCapB108Desc, null),
                    (IeFields.ExtCapB109Mask, IeFields.ExtCapB109Desc, $"{id}.tdls_broadcast_twt"),
                    (IeFields.ExtCapB110Mask, IeFields.ExtCapB110Desc, $"{id}.tunneled_pasn"),
                    (IeFields.ExtCapB111Mask, IeFields.ExtCapB111Desc, null),
                },
            };

            // setLabels collects the set flags from every decoded octet. Only some of them reach
            // the note.
            List<string> setLabels = new List<string>();
            int octet = 0;

            // The loop stops at the body length or at the labelled octets, whichever comes first.
            // A 3-byte body gives 3 octet rows and no Reserved row.
            for (; octet < Length && octet < octets.Length; octet++)
            {
                InfoElementField octetField = field.AddSubfield($"Extended Capabilities (Octet {octet + 1})", $"0x{Data[octet]:x2}");
                // octets[octet] pairs the byte with its own label array, so octet n shows bits 8n
                // to 8n + 7.
                AddFlagBitfields(octetField, Data[octet], octets[octet], setLabels);
            }

            // Octet 15 onwards goes into one Reserved row.
            if (octet < Length)
            {
                field.AddSubfield("Reserved", Data, octet);
            }

            // The notes keep to the capabilities that other parts of the program look at (802.11v
            // BSS transition, 802.11u interworking) and to a few that clients commonly check.
            string[] noted = { IeFields.ExtCapB19Desc, IeFields.ExtCapB22Desc, IeFields.ExtCapB31Desc, IeFields.ExtCapB78Desc, IeFields.ExtCapB84Desc };
            // Filtering noted against setLabels keeps the order of noted. Contains compares the
            // description strings.
            List<string> notedLabels = noted.Where(setLabels.Contains).ToList();
            if (notedLabels.Count > 0)
                notes.Add(string.Join(", ", notedLabels));

            return id;
        }

        #endregion

        #region Proprietary

        /// <summary>
        /// The layout Network reads: 10 bytes not decoded, the access point name in 16 null-padded
        /// bytes, the number of associated clients, and 3 more bytes not decoded.
        /// </summary>
        private string ParseCiscoCcx1Ckip(InfoElementField field, List<string> notes)
        {
            // i walks a fixed layout: 10 raw bytes, 16 name bytes and one count byte.
            int i = 0;

            // The first ten bytes are shown raw.
            field.AddSubfield("Unknown", Data, i, 10);
            i += 10;

            // Trailing null padding is trimmed before non-printable characters are replaced, so
            // the padding is not turned into replacement characters.
            string apName = Data.Decode(i, 16).TrimEnd('\0').ReplaceNonPrintableCharacters();
            i += 16;
            field.AddSubfield("AP Name", apName, "", "dot11.cisco_ccx1_ckip.ap_name");
            notes.Add(apName);

            // Byte 26 is the client count. A body shorter than 27 bytes throws by this point.
            byte clients = Data[i++];
            field.AddSubfield("Associated Clients", clients, "", "dot11.cisco_ccx1_ckip.clients");
            notes.Add($"Clients: {clients}");

            // Any bytes after the count are shown raw.
            if (i < Length)
            {
                field.AddSubfield("Unknown", Data, i);
            }

            return "dot11.cisco_ccx1_ckip";
        }

        /// <summary>
        /// The body starts with the vendor's OUI, as the element name does (ParseName); the rest
        /// is not decoded.
        /// </summary>
        private string ParseSymbolProprietary(InfoElementField field, List<string> notes)
        {
            // ParseVendor receives the whole body. A null result leaves the OUI row without a
            // label and adds no note.
            string vendor = ParseVendor(Data);

            // The first three bytes are shown in colon form, as MacAddressAt shows six.
            field.AddSubfield("OUI", BitConverter.ToString(Data, 0, 3).Replace("-", ":"), vendor ?? "", "dot11.symbol_proprietary.oui");

            if (vendor != null)
                notes.Add(vendor);

            // Bytes after the OUI go to ParseGeneric with offset 3, which also returns the
            // identifier.
            return ParseGeneric(field, "dot11.symbol_proprietary", 3);
        }

        #endregion

        #region Reduced Neighbor Report

        /// <summary>
        /// A list of Neighbor AP Information fields: a 2-byte TBTT Information Header, the
        /// operating class and channel, then (count + 1) TBTT Information fields of the length
        /// the header gives. Which subfields a TBTT Information field holds follows from its
        /// length (Table 9-281): the TBTT offset always, the BSSID from 7 bytes, the short SSID at
        /// 5-6 and from 11, the BSS parameters at 2-4, 6, 8-10 and from 12, the 20 MHz PSD at 9-10
        /// and from 13, and the MLD parameters from 16; anything beyond is reserved.
        /// </summary>
        private string ParseReducedNeighborReport(InfoElementField field, List<string> notes)
        {
            // The constant is the prefix of every row name and the return value.
            const string id = "dot11.reduced_neighbor_report";
            int i = 0;
            List<string> channels = new List<string>();

            // Each pass reads one Neighbor AP Information field: a 4-byte header block, then its
            // TBTT Information fields.
            while (i < Length)
            {
                ushort header = BitConverter.ToUInt16(Data, i);
                i += 2;
                byte operatingClass = Data[i++];
                byte channel = Data[i++];

                // The field type decides whether the TBTT fields are decoded or shown raw.
                int fieldType = header & IeFields.RnrTbttInfoFieldTypeMask;
                // The count is stored as one less than the number of fields, hence the + 1. A
                // masked value of 0x10 gives 2 fields.
                int count = ((header & IeFields.RnrTbttInfoCountMask) >> 4) + 1;
                int length = (header & IeFields.RnrTbttInfoLengthMask) >> 8;

                // The AP row's value reads "Channel n", so the list shows the channel of each
                // neighbor.
                InfoElementField apField = field.AddSubfield("Neighbor AP Information", $"Channel {channel}");

                InfoElementField headerField = apField.AddSubfield("TBTT Information Header", $"0x{header:x4}");
                headerField.AddDecimalBitfieldWith16BitMask(IeFields.RnrTbttInfoFieldTypeDesc, IeFields.RnrTbttInfoFieldTypeMask, header, $"{id}.tbtt_info_header.field_type");
                headerField.AddBoolBitfieldWith16BitMask(IeFields.RnrTbttInfoFilteredNeighborApDesc, IeFields.RnrTbttInfoFilteredNeighborApMask, header, "Yes", "No", $"{id}.tbtt_info_header.filtered_neighbor_ap");
                headerField.AddBitfieldWith16BitMask(IeFields.RnrTbttInfoReservedDesc, IeFields.RnrTbttInfoReservedMask, header);
                headerField.AddDecimalBitfieldWith16BitMask(IeFields.RnrTbttInfoCountDesc, IeFields.RnrTbttInfoCountMask, header, $"{id}.tbtt_info_header.tbtt_info_count");
                headerField.AddDecimalBitfieldWith16BitMask(IeFields.RnrTbttInfoLengthDesc, IeFields.RnrTbttInfoLengthMask, header, $"{id}.tbtt_info_header.tbtt_info_length");

                apField.AddSubfield("Operating Class", operatingClass, "", $"{id}.operating_class");
                apField.AddSubfield("Channel Number", channel, "", $"{id}.channel");
                // The channel numbers are collected per neighbor AP field, duplicates included,
                // for the note.
                channels.Add(channel.ToString());

                // The loop runs count times at the length from the header, the same for every
                // field in the group.
                for (int n = 0; n < count; n++)
                {
                    // end is fixed before reading, so each field ends at end even when the decoded
                    // subfields use fewer bytes.
                    int end = i + length;

                    // Only field type 0 has a defined layout; others are shown raw.
                    if (fieldType != 0)
                    {
                        // A field type other than 0 shows each TBTT field as its raw bytes.
                        apField.AddSubfield("TBTT Information", Data, i, length);
                        i = end;
                        continue;
                    }

                    // The TBTT row has an empty value. Its children depend on the length.
                    InfoElementField tbttField = apField.AddSubfield("TBTT Information", string.Empty);

                    byte tbttOffset = Data[i++];
                    // 255 is shown as "(unknown)" instead of with the TU unit.
                    tbttField.AddSubfield("Neighbor AP TBTT Offset", tbttOffset, tbttOffset == 255 ? "(unknown)" : "TU", $"{id}.tbtt_info.tbtt_offset");

                    // Length 13 gives the offset (1), BSSID (6), short SSID (4), BSS parameters
                    // (1) and PSD (1), which is 13 bytes. Length 7 gives the offset and the BSSID
                    // only.
                    if (length >= 7)
                    {
                        tbttField.AddSubfield("BSSID", MacAddressAt(i), "", $"{id}.tbtt_info.bssid");
                        i += 6;
                    }

                    // The short SSID is shown as eight hex digits of a 32-bit value.
                    if (length == 5 || length == 6 || length >= 11)
                    {
                        tbttField.AddSubfield("Short SSID", $"0x{BitConverter.ToUInt32(Data, i):x8}", "", $"{id}.tbtt_info.short_ssid");
                        i += 4;
                    }

                    // The BSS parameters octet is decoded into seven flags and one reserved bit.
                    if ((length >= 2 && length <= 4) || length == 6 || (length >= 8 && length <= 10) || length >= 12)
                    {
                        byte bssParams = Data[i++];
                        InfoElementField bssParamsField = tbttField.AddSubfield("BSS Parameters", $"0x{bssParams:x2}");
                        bssParamsField.AddBoolBitfieldWith8BitMask(IeFields.RnrTbttSetBssParamOctRecommendedDesc, IeFields.RnrTbttSetBssParamOctRecommendedMask, bssParams, "Yes", "No", $"{id}.tbtt_info.bss_params.oct_recommended");
                        bssParamsField.AddBoolBitfieldWith8BitMask(IeFields.RnrTbttSetBssParamSameSsidDesc, IeFields.RnrTbttSetBssParamSameSsidMask, bssParams, "Yes", "No", $"{id}.tbtt_info.bss_params.same_ssid");
                        bssParamsField.AddBoolBitfieldWith8BitMask(IeFields.RnrTbttSetBssParamMultipleBssidDesc, IeFields.RnrTbttSetBssParamMultipleBssidMask, bssParams, "Yes", "No", $"{id}.tbtt_info.bss_params.multiple_bssid");
                        bssParamsField.AddBoolBitfieldWith8BitMask(IeFields.RnrTbttSetBssParamTransmittedBssidDesc, IeFields.RnrTbttSetBssParamTransmittedBssidMask, bssParams, "Yes", "No", $"{id}.tbtt_info.bss_params.transmitted_bssid");
                        bssParamsField.AddBoolBitfieldWith8BitMask(IeFields.RnrTbttSetBssParamMemberEssColocatedApDesc, IeFields.RnrTbttSetBssParamMemberEssColocatedApMask, bssParams, "Yes", "No", $"{id}.tbtt_info.bss_params.member_of_ess_with_colocated_ap");
                        bssParamsField.AddBoolBitfieldWith8BitMask(IeFields.RnrTbttSetBssParamUnsolicitedProbeResponsesActiveDesc, IeFields.RnrTbttSetBssParamUnsolicitedProbeResponsesActiveMask, bssParams, "Yes", "No", $"{id}.tbtt_info.bss_params.unsolicited_probe_responses_active");
                        bssParamsField.AddBoolBitfieldWith8BitMask(IeFields.RnrTbttSetBssParamCoLocatedApDesc, IeFields.RnrTbttSetBssParamCoLocatedApMask, bssParams, "Yes", "No", $"{id}.tbtt_info.bss_params.colocated_ap");
                        bssParamsField.AddBitfieldWith8BitMask(IeFields.RnrTbttSetBssParamReservedDesc, IeFields.RnrTbttSetBssParamReservedMask, bssParams);
                    }

                    if (length == 9 || length == 10 || length >= 13)
                    {
                        // Signed, in 0.5 dB steps.
                        tbttField.AddSubfield("20 MHz PSD", (sbyte)Data[i++] / 2.0, "dBm/MHz", $"{id}.tbtt_info.psd_20mhz");
                    }

                    // Length 16 adds 3 bytes of MLD parameters to the 13 of the example above.
                    if (length >= 16)
                    {
                        // The 24-bit value is built from three bytes, low byte first, and decoded
                        // with 24-bit masks.
                        uint mldParams = (uint)(Data[i] | Data[i + 1] << 8 | Data[i + 2] << 16);
                        i += 3;

                        InfoElementField mldField = tbttField.AddSubfield("MLD Parameters", $"0x{mldParams:x6}");
                        mldField.AddDecimalBitfieldWith24BitMask(IeFields.RnrTbttMldParamApMldIdDesc, IeFields.RnrTbttMldParamApMldIdMask, mldParams, $"{id}.tbtt_info.mld_params.ap_mld_id");
                        mldField.AddDecimalBitfieldWith24BitMask(IeFields.RnrTbttMldParamLinkIdDesc, IeFields.RnrTbttMldParamLinkIdMask, mldParams, $"{id}.tbtt_info.mld_params.link_id");
                        mldField.AddDecimalBitfieldWith24BitMask(IeFields.RnrTbttMldParamBssParamChangeCountDesc, IeFields.RnrTbttMldParamBssParamChangeCountMask, mldParams, $"{id}.tbtt_info.mld_params.bss_params_change_count");
                        mldField.AddBoolBitfieldWith24BitMask(IeFields.RnrTbttMldParamAllUpdatesIncludedDesc, IeFields.RnrTbttMldParamAllUpdatesIncludedMask, mldParams, "Yes", "No", $"{id}.tbtt_info.mld_params.all_updates_included");
                        mldField.AddBoolBitfieldWith24BitMask(IeFields.RnrTbttMldParamDisabledLinkIndicationDesc, IeFields.RnrTbttMldParamDisabledLinkIndicationMask, mldParams, "Yes", "No", $"{id}.tbtt_info.mld_params.disabled_link_indication");
                        mldField.AddBitfieldWith24BitMask(IeFields.RnrTbttMldParamReservedDesc, IeFields.RnrTbttMldParamReservedMask, mldParams);
                    }

                    // Bytes that the chosen subfields did not cover form one Reserved row. Length
                    // 20 leaves 4 reserved bytes.
                    if (i < end)
                    {
                        tbttField.AddSubfield("Reserved", Data, i, end - i);
                    }

                    // i is set to end even when the decoded subfields stopped short of it.
                    i = end;
                }
            }

            // Two neighbor AP fields on channels 36 and 149 note as "Channels: 36, 149". A single
            // channel uses the singular.
            notes.Add($"Channel{(channels.Count > 1 ? "s" : "")}: {string.Join(", ", channels)}");

            return id;
        }

        #endregion
    }
}
