/*
 * Decodes an 802.11 supported MCS set into a tree of named subfields, and maps cipher,
 * authentication and venue codes to display text. ParseMCSSet reads little-endian words at a
 * running offset. It first derives a spatial-stream summary from the first four bytes, then
 * expands each summarized stream into per-MCS rows and emits raw bitfields for the remaining bits.
 * Last, it decodes the Tx flag byte and returns the offset just past the set. The lookups are
 * stateless switches that return fixed text or a freshly built dictionary.
 */
namespace WiFiExplorer;

public partial class InfoElement {
	private int ParseMCSSet(InfoElementField field, byte[] data, int offset, bool basic, List<string> notes) {
		// Keys are the stream-count codes computed below, and key 4 also serves the Tx
		// maximum-streams field at the end; code 8 has no entry, so an all-zero mask yields no
		// summary text.
		Dictionary<int, string> maximums = new() {
				{ 0, "1 spatial stream" },
				{ 1, "2 spatial streams" },
				{ 2, "3 spatial streams" },
				{ 3, "4 spatial streams" },
				{ 4, "Tx MCS set not defined" }
			};

		// Populate the maximum value
		uint bitmask = BitConverter.ToUInt32(data, offset);
		int max = 8;
		// A zero mask keeps 8, and otherwise the highest nonzero byte picks the count: 0x0000FFFF
		// is nonzero under 0xffffff00 but zero under 0xffff0000, so max becomes 1, shown as "2
		// Spatial Streams".
		if (bitmask != 0) {
			if ((bitmask & 0xffffff00) == 0)
				max = 0;
			else if ((bitmask & 0xffff0000) == 0)
				max = 1;
			else if ((bitmask & 0xff000000) == 0)
				max = 2;
			else
				max = 3;
		}

		// TryGetValue leaves mcsString null for code 8, which drops both the parenthesized suffix
		// and the note added before returning.
		_ = maximums.TryGetValue(max, out string mcsString);
		if (mcsString != null)
			mcsString = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(mcsString);

		// Supported MCS Table
		InfoElementField supported = field.AddSubfield("Rx Supported MCS Set", $"{(basic ? "Basic MCS Set" : "MCS Set")}{(mcsString != null ? $" ({mcsString})" : string.Empty)}");
		// Reads Rx MCS bits 0-31 from Data and only now advances past them.
		bitmask = BitConverter.ToUInt32(Data, offset);
		offset += 4;

		// Modulation and coding-rate labels for the eight MCS indices of one stream; index 8n+k
		// uses entry k.
		Dictionary<int, string> streamInfo = new() {
				{ 0, "BPSK 1/2" },
				{ 1, "QPSK 1/2" },
				{ 2, "QPSK 3/4" },
				{ 3, "16-QAM 1/2" },
				{ 4, "16-QAM 3/4" },
				{ 5, "64-QAM 2/3" },
				{ 6, "64-QAM 3/4" },
				{ 7, "64-QAM 5/6" }
			};
		InfoElementField rx = supported.AddSubfield(basic ? "Rx Basic MCS Set" : "Rx MCS Set", string.Empty);
		// Streams up to the summarized count get one row per MCS index; the rest get a single raw
		// bitfield row, and all four do when max is 8.
		for (int stream = 0; stream < 4; stream++) {
			if (max < 4 && max >= stream) {
				InfoElementField stream_field;
				switch (stream) {
					case 0:
						stream_field = rx.AddSubfield("One Spatial Stream", $"0x{bitmask & IeFields.McsSetRxBitmask00To07Mask:x8}");
						break;

					case 1:
						stream_field = rx.AddSubfield("Two Spatial Streams", $"0x{bitmask & IeFields.McsSetRxBitmask08To15Mask:x8}");
						break;

					case 2:
						stream_field = rx.AddSubfield("Three Spatial Streams", $"0x{bitmask & IeFields.McsSetRxBitmask16To23Mask:x8}");
						break;

					default:
						stream_field = rx.AddSubfield("Four Spatial Streams", $"0x{bitmask & IeFields.McsSetRxBitmask24To31Mask:x8}");
						break;
				}

				// Brings the stream's byte down to bits 0-7; for stream 2 this takes bits 16-23
				// and labels them MCS Index 16 to 23.
				uint mask = (bitmask >> (stream * 8)) & 0xff;
				for (int mcs = 0; mcs < 8; mcs++) {
					uint value = (uint)1 << mcs;
					stream_field.AddSubfield($"MCS Index {mcs + (stream * 8)}", (mask & value) != 0 ? "Supported" : "Not supported", $"({streamInfo[mcs % 8]})");
				}
			} else if (stream == 0) {
				rx.AddBitfieldWith32BitMask("Rx MCS Bitmask Bits 0-7", IeFields.McsSetRxBitmask00To07Mask, bitmask);
			} else if (stream == 1) {
				rx.AddBitfieldWith32BitMask("Rx MCS Bitmask Bits 8-15", IeFields.McsSetRxBitmask08To15Mask, bitmask);
			} else if (stream == 2) {
				rx.AddBitfieldWith32BitMask("Rx MCS Bitmask Bits 16-23", IeFields.McsSetRxBitmask16To23Mask, bitmask);
			} else {
				rx.AddBitfieldWith32BitMask("Rx MCS Bitmask Bits 24-31", IeFields.McsSetRxBitmask24To31Mask, bitmask);
			}
		}

		uint upperBitmask = BitConverter.ToUInt32(Data, offset);
		if ((upperBitmask & 0x1ffffe) != 0) {
			if ((upperBitmask & IeFields.McsSetRxBitmask39To52Mask) == 0)
				max = Math.Max(1, max);
			else
				max = Math.Max(2, max);
		}

		// Read as 32 bits so the 0x1fff80 row sees bits 39-52; the offset moves by 2 only.
		bitmask = BitConverter.ToUInt32(Data, offset);
		offset += 2;

		// All three rows mask the same 32-bit read, each showing its own slice of bits 32-52.
		rx.AddBitfieldWith32BitMask("Rx MCS Bitmask Bit 32", IeFields.McsSetRxBitmask32Mask, bitmask);
		rx.AddBitfieldWith32BitMask("Rx MCS Bitmask Bits 33-38", IeFields.McsSetRxBitmask33To38Mask, bitmask);
		rx.AddBitfieldWith32BitMask("Rx MCS Bitmask Bits 39-52", IeFields.McsSetRxBitmask39To52Mask, bitmask);

		if ((BitConverter.ToUInt32(Data, offset) & IeFields.McsSetRxBitmask53To76Mask) != 0)
			max = Math.Max(3, max);

		// This read starts at byte 6 of the set (bit 48), so the 53-76 mask falls within bytes
		// 6-9, and four bytes are consumed.
		bitmask = BitConverter.ToUInt32(Data, offset);
		offset += 4;

		rx.AddBitfieldWith32BitMask("Rx MCS Bitmask Bits 53-76", IeFields.McsSetRxBitmask53To76Mask, bitmask);

		// Bytes 10-11 carry the highest supported data rate, decoded through a 16-bit mask.
		ushort word = BitConverter.ToUInt16(Data, offset);
		offset += 2;

		rx.AddDecimalBitfieldWith16BitMask("Rx Highest Supported Data Rate", IeFields.McsSetHighestDataRateMask, word);

		// Tx Supported MCS Set
		word = Data[offset];
		// Only byte 12 holds the Tx flags; it is widened into word so the 16-bit-mask helpers can
		// decode it.
		offset++;

		supported.AddBoolBitfieldWith16BitMask("Tx MCS Set Defined", IeFields.McsSetTxMcsSetDefinedMask, word, "Defined", "Not defined");
		supported.AddBoolBitfieldWith16BitMask("Tx Rx MCS Set Not Equal", IeFields.McsSetTxRxMcsSetNotEqualMask, word, "Not equal", "Equal");
		// The extracted value is named through the same maximums table used for the Rx summary.
		supported.AddValueBitfieldWith16BitMask("Tx Maximum Number of Spatial Streams Supported", IeFields.McsSetMaxSpatialStreamsMask, word, maximums);
		supported.AddBoolBitfieldWith16BitMask("Tx Unequal Modulation Supported", IeFields.McsSetUnequalModulationMask, word, "Supported", "Not supported");
		offset += 3; // Skip 3 bytes of tx information

		if (mcsString != null) notes.Add(mcsString);
		// The offset ends 16 bytes past where it began: 4 + 2 + 4 + 2 + 1 + 3.
		return offset;
	}

	/// <summary>
	/// Codes outside 0-13 give "Unknown".
	/// </summary>
	static string StringForCipherType(int type) {
		return type switch {
			0 => "None",
			1 => "WEP-40",
			2 => "TKIP",
			3 => "Reserved",
			4 => "CCMP-128",
			5 => "WEP-104",
			6 => "BIP-CMAC-128",
			7 => "Group addressed traffic not allowed",
			8 => "GCMP-128",
			9 => "GCMP-256",
			10 => "CCMP-256",
			11 => "BIP-GMAC-128",
			12 => "BIP-GMAC-256",
			13 => "BIP-CMAC-256",
			_ => "Unknown",
		};
	}

	/// <summary>
	/// Codes 14-17 and anything above 25 fall through to "Unknown".
	/// </summary>
	static string StringForAuthType(int type) {
		return type switch {
			0 => "None",
			1 => "802.1X",
			2 => "PSK",
			3 => "FT-802.1X",
			4 => "FT-PSK",
			5 => "802.1X (SHA-256)",
			6 => "PSK (SHA-256)",
			7 => "TDLS",
			8 => "SAE",
			9 => "FT-SAE",
			10 => "APPeerKey (SHA-256)",
			11 => "802.1X (SHA-256, Suite B)",
			12 => "802.1X (SHA-384, CNSA)",
			13 => "FT-802.1X (SHA-384)",
			18 => "OWE",
			19 => "FT-PSK (SHA-384)",
			20 => "PSK (SHA-384)",
			21 => "PASN",
			22 => "FT-802.1X (SHA-384)",
			23 => "802.1X (SHA-384)",
			24 => "SAE (GDH)",
			25 => "FT-SAE (GDH)",
			_ => "Unknown",
		};
	}

	/// <summary>
	/// Builds a new map on every call; groups outside 0-12 return null, so a caller must check
	/// before looking up a type.
	/// </summary>
	static Dictionary<int, string> VenueTypesForVenueGroup(int group) {
		switch (group) {
			case 0:
				return new() {
						{ 0, "Unspecified" }
					};

			case 1:
				return new() {
						{ 0, "Unspecified Assembly" },
						{ 1, "Arena" },
						{ 2, "Stadium" },
						{ 3, "Passenger Terminal" },
						{ 4, "Amphitheater" },
						{ 5, "Amusement Park" },
						{ 6, "Place of Workship" },
						{ 7, "Convention Center" },
						{ 8, "Library" },
						{ 9, "Museum" },
						{ 10, "Restaurant" },
						{ 11, "Theater" },
						{ 12, "Bar" },
						{ 13, "Coffee Shop" },
						{ 14, "Zoo or Aquarium" },
						{ 15, "Emergency Coordination Center" }
					};

			case 2:
				return new() {
						{ 0, "Unspecified Business" },
						{ 1, "Doctor or Dentist Office" },
						{ 2, "Bank" },
						{ 3, "Fire Station" },
						{ 4, "Police Station" },
						{ 5, "Post Office" },
						{ 6, "Professional Office" },
						{ 7, "Research and Development Facility" },
						{ 8, "Attorney Office" }
					};

			case 3:
				return new() {
						{ 0, "Unspecified Educational" },
						{ 1, "School, Primary" },
						{ 2, "School, Secondary" },
						{ 3, "University or College" }
					};

			case 4:
				return new() {
						{ 0, "Unspeficied Factory and Industrial" },
						{ 1, "Factory" }
					};

			case 5:
				return new() {
						{ 0, "Unspecified Institutional" },
						{ 1, "Hospital" },
						{ 2, "Long-Term Care Facility" },
						{ 3, "Alcohol and Drug Re-habilitation Center" },
						{ 4, "Group Home" },
						{ 5, "Prison or Jail" }
					};

			case 6:
				return new() {
						{ 0, "Unspecified Mercantile" },
						{ 1, "Retail Store" },
						{ 2, "Grocery Market" },
						{ 3, "Automotive Service Station" },
						{ 4, "Shopping Mall" },
						{ 5, "Gas Station" }
					};

			case 7:
				return new() {
						{ 0, "Unspecified Residential" },
						{ 1, "Private Residence" },
						{ 2, "Hotel or Motel" },
						{ 3, "Dormitory" },
						{ 4, "Boarding House" }
					};

			case 8:
				return new() {
						{ 0, "Unspecified Storage" }
					};

			case 9:
				return new() {
						{ 0, "Unspecified Utility and Miscellaneous" }
					};

			case 10:
				return new() {
						{ 0, "Unspecified Vehicular" },
						{ 1, "Automobile or Truck" },
						{ 2, "Airplane" },
						{ 3, "Bus" },
						{ 4, "Ferry" },
						{ 5, "Ship or Boat" },
						{ 6, "Train" },
						{ 7, "Motor Bike" }
					};

			case 11:
				return new() {
						{ 0, "Unspecified Outdoor" },
						{ 1, "Muni-mesh Network" },
						{ 2, "City Park" },
						{ 3, "Rest Area" },
						{ 4, "Traffic Control" },
						{ 5, "Bus Stop" },
						{ 6, "Kiosk" }
					};

			case 12:
				return new() {
						{ 0, "Unspecified Miscellaneous Entities" },
						{ 1, "Service Provder" },
						{ 2, "Cloud Provider" },
						{ 3, "Cable Industry" },
						{ 4, "Government" },
						{ 5, "Social Media Provider" },
					};

			default:
				return null;
		}
	}
}
