/*
 * Keeps a list of scan snapshots and moves it to and from files: pcap and pcapng captures, and the
 * CSV exports of several scanner tools. Save and Load choose a path by file extension. Saving
 * turns each transmitted network of every snapshot into a radiotap packet, built from a fixed
 * template in a shared buffer. Loading a capture groups the parsed packets into fixed-interval
 * snapshots. CSV text is routed by its header line to one parser, and a parser that yields no rows
 * falls through to the last parser, which always accepts. Capture loading replaces the list, while
 * CSV loading appends to it.
 */
namespace WiFiExplorer
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Text.RegularExpressions;
	using CsvHelper;
	using PcapngUtils;
	using PcapngUtils.Common;
	using PcapngUtils.Pcap;
	using PcapngUtils.PcapNG;
	using PcapngUtils.PcapNG.BlockTypes;
	using PcapngUtils.PcapNG.OptionTypes;
	using WiFiExplorer.Exceptions;

	public class ScanSession
	{
		/// <summary>
		/// Serves as the pcapng snap length, the size of the scratch buffer and the cap on packet
		/// length, and is also passed into every network built from CSV rows.
		/// </summary>
		private const int MaxPacketSize = 65535;
		/// <summary>
		/// Template copied to the start of every packet before the per-network fields are written
		/// over it; the IE data is placed right after its last byte.
		/// </summary>
		private readonly byte[] PacketHeader =
		{
			0, 0, 0x0F, 0, 0x2A, 0, 0, 0, 0, 0, 0xFF, 0xFF, 0, 0xFF, 0xFF, 0x80, 0, 0,
			0, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF,
			0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0, 0, 0xFF, 0xFF, 0xFF, 0xFF,
			0xFF, 0xFF, 0, 0, 0, 0, 1, 0
		};
		/// <summary>
		/// Scratch space shared by every call to ConvertScanNetworkToRadiotapPacket; each call
		/// first overwrites it with the template, so nothing from the previous packet carries over
		/// into the template area.
		/// </summary>
		private readonly byte[] Buffer = new byte[MaxPacketSize];

		/// <summary>
		/// Written as the interface name in saved pcapng files; the parameterless constructor uses
		/// Guid.Empty.
		/// </summary>
		public Guid InterfaceId { get; }
		/// <summary>
		/// Snapshots in the order they were added; Add and the loaders append without sorting,
		/// except that LoadFromPcap clears the list first.
		/// </summary>
		public List<ScanResults> Results { get; }

		public ScanSession() : this(Guid.Empty)
		{
		}

		public ScanSession(Guid interfaceId)
		{
			InterfaceId = interfaceId;
			Results = new List<ScanResults>();
		}

		public void Add(ScanResults results)
		{
			Results.Add(results);
		}

		public void Save(string fileName)
		{
			// The switch compares the extension exactly, so an extension other than these two,
			// including a differently cased one, writes nothing.
			switch (System.IO.Path.GetExtension(fileName))
			{
				case ".pcapng":
					SaveAsPcapNg(fileName);
					break;
				case ".pcap":
					SaveAsPcap(fileName);
					break;
			}
		}

		public void Load(string fileName)
		{
			// A different extension, including a differently cased one, leaves Results unchanged.
			switch (System.IO.Path.GetExtension(fileName))
			{
				case ".pcapng":
				case ".pcap":
					LoadFromPcap(fileName);
					break;
				case ".csv":
					LoadFromCsv(fileName);
					break;
			}
		}

		public void LoadFromContents(string contents)
		{
			// Aruba text is recognised either by its header line or by a first line that starts
			// with a MAC address, such as "aa:bb:cc:dd:ee:ff,..." or "aa-bb-...".
			if (contents.StartsWith("BSSID,SSID,name,level,channel") || Regex.IsMatch(contents, @"^([0-9A-Fa-f]{2}[:-]){5}([0-9A-Fa-f]{2}).*"))
			{
				if (TryLoadArubaUtilitiesResults(contents))
					return;
			}
			else if (contents.StartsWith("Connected,Band,SSID,Signal,Channel,Width,BSSID"))
			{
				if (TryLoadMobileEyeResults(contents))
					return;
			}
			else if (contents.StartsWith("SSID,BSSID,Manufacturer,Device,Channel width maximum (MHz)") || contents.StartsWith("BSSID,AP Name"))
			{
				if (TryLoadAnalitiResults(contents))
					return;
			}
			// Reached when no header matched or the matching parser found no usable rows; this
			// parser always accepts, so every input ends in a parser.
			TryLoadAirportUtilityResults(contents);
		}

		private void SaveAsPcapNg(string fileName)
		{
			// Only the interface name, taken from InterfaceId, and one numeric option are set;
			// every other option is left null.
			var interfaceDescriptionOption = new InterfaceDescriptionOption(
				null,
				InterfaceId.ToString(),
				null,
				null,
				null,
				null,
				null,
				null,
				(byte)6,
				null,
				null,
				null,
				null,
				null
				);

			// Declares one radiotap interface whose snap length is MaxPacketSize, so every packet
			// written below refers to this interface.
			var interfaceDescription = new InterfaceDescriptionBlock(LinkTypes.LINKTYPE_IEEE802_11_RADIOTAP, MaxPacketSize, interfaceDescriptionOption);

			SectionHeaderBlock header;
			// Without an entry assembly there is no program version to record, so an empty section
			// header is used instead.
			if (Assembly.GetEntryAssembly() is Assembly entryAssembly)
			{
				AssemblyName entryName = entryAssembly.GetName();
				string progName = "WiFi Explorer Pro";
				// If the version is null, Trim removes the space that would trail the program
				// name.
				string app = string.Format("{0} {1}", progName, entryName.Version != null ? entryName.Version.ToString() : "").Trim();
				string os = System.Environment.OSVersion.ToString();
				// A section length of -1 is the pcapng marker for an unspecified length, so the
				// writer does not have to know the size in advance.
				header = new SectionHeaderBlock(
						SectionHeaderBlock.MagicNumbers.BigEndian,
						1,
						0,
						-1,
						new SectionHeaderOption(null, null, os, app));
			}
			else
			{
				header = SectionHeaderBlock.GetEmptyHeader(false);
			}

			var headerWithInterfaces = new HeaderWithInterfacesDescriptions(header, new() { interfaceDescription} );
			var writer = new PcapNgWriter(fileName, new() { headerWithInterfaces });

			foreach (ScanResults results in Results)
			{
				foreach (ScanNetwork network in results.Networks)
				{
					// Only networks flagged as transmitted become packets; all others are left out
					// of the file.
					if (network.Transmitted)
					{
						var ts = (network.Seen - DateTime.UnixEpoch);
						// A tick is 100 ns, so 1.5 s after the epoch is 15,000,000 ticks, which
						// gives 1 second here and 5,000,000 / 10 = 500,000 microseconds on the
						// next line.
						var seconds = (uint)(ts.Ticks / TimeSpan.TicksPerSecond);
						var microseconds = (uint)(ts.Ticks % TimeSpan.TicksPerSecond / 10);
						var packetData = ConvertScanNetworkToRadiotapPacket(network);
						var packet = new PcapPacket(
							seconds,
							microseconds,
							packetData
							);
						writer.WritePacket(packet);
					}
				}
			}

			// Close must run after all packets are written; an exception thrown earlier skips it.
			writer.Close();
		}

		private void SaveAsPcap(string fileName)
		{
			// The pcap path writes the same packets as the pcapng path but without section or
			// interface metadata.
			var writer = new PcapWriter(fileName, false, false, LinkTypes.LINKTYPE_IEEE802_11_RADIOTAP);

			foreach (ScanResults results in Results)
			{
				foreach (ScanNetwork network in results.Networks)
				{
					if (network.Transmitted)
					{
						var ts = (network.Seen - DateTime.UnixEpoch);
						var seconds = (uint)(ts.Ticks / TimeSpan.TicksPerSecond);
						var microseconds = (uint)(ts.Ticks % TimeSpan.TicksPerSecond / 10);
						var packetData = ConvertScanNetworkToRadiotapPacket(network);
						var packet = new PcapPacket(
							seconds,
							microseconds,
							packetData
							);
						writer.WritePacket(packet);
					}
				}
			}

			writer.Close();
		}

		private void LoadFromPcap(string fileName)
		{
			// The factory picks a pcap or pcapng reader from the file itself, so both extensions
			// share this path.
			PcapngUtils.Common.IReader reader = IReaderFactory.GetReader(fileName);

			// Loading a capture replaces any snapshots already held.
			Results.Clear();

			var interval = Constants.ScanIntervalSeconds;
			// This placeholder snapshot stays in use only if no radiotap packet is found; in that
			// case it is still added at the end, stamped with the current time.
			var timestamp = DateTime.UtcNow;
			var results = new ScanResults(timestamp);
			var first = true;
			IPacket packet = null;
			LinkTypes linkType;
			// Counts only radiotap packets, so the index reported in InvalidPacketException skips
			// packets of any other link type.
			int packetIndex = 0;

			while (true)
			{
				try
				{
					packet = reader.ReadNextPacket(out linkType);
					if (packet == null)
						break;

					if (linkType != LinkTypes.LINKTYPE_IEEE802_11_RADIOTAP)
						continue;

					packetIndex++;
				}
				catch (EndOfStreamException exception)
				{
					System.Diagnostics.Trace.WriteLine(exception);
					// A truncated file ends the read loop quietly and keeps the packets parsed so
					// far.
					break;
				}

				if (first)
				{
					// Seconds and microseconds are put back into a DateTime; one microsecond
					// equals 10 ticks.
					timestamp = DateTime.UnixEpoch.AddSeconds(packet.Seconds).AddTicks((long)packet.Microseconds * 10);
					results = new ScanResults(timestamp);
					// timestamp now holds the end of the first window, which is one interval after
					// the first packet.
					timestamp += TimeSpan.FromSeconds(interval);
					first = false;
				}

				try
				{
					// Packets that fail to parse are skipped rather than treated as errors; only
					// exceptions thrown while parsing or grouping abort the load.
					if (!ScanNetwork.TryParsePacket(packet, linkType, out List<ScanNetwork> networks)
						|| networks == null)
						continue;

					foreach (var network in networks)
					{
						// Snapshots cover 10-second windows that start at the first radiotap
						// packet. If the first packet is at 100 s, the window closes before 110. A
						// network seen at 125 then stores the 100 snapshot, stores an empty 110
						// snapshot, opens 120 and moves the boundary to 130.
						if (network.Seen.CompareTo(timestamp) >= 0)
						{
							Results.Add(results);

							results = new ScanResults(timestamp);
							timestamp += TimeSpan.FromSeconds(interval);
							while (network.Seen.CompareTo(timestamp) >= 0)
							{
								Results.Add(results);

								results = new ScanResults(timestamp);
								timestamp += TimeSpan.FromSeconds(interval);
							}
						}

						// Each network takes its snapshot's start time, so all networks in one
						// window share one Seen value.
						network.Seen = results.Timestamp;
						results.Add(network);
					}
				}
				catch (Exception exception)
				{
					System.Diagnostics.Trace.WriteLine(exception);
					reader.Close();
					// The reader is closed before the exception is thrown, since the Close at the
					// end of the method is never reached on this path.
					throw new InvalidPacketException("Failed to parse packet", exception, packetIndex);
				}
			}

			// Add last results
			if (results != null) Results.Add(results);

			reader.Close();
		}

		private void LoadFromCsv(string fileName)
		{
			// Load file contents
			var contents = File.ReadAllText(fileName);
			// Unlike capture loading, this appends to Results without clearing them.
			LoadFromContents(contents);
		}

		private bool TryLoadAnalitiResults(string contents)
		{
			var networks = new List<ScanNetwork>();

			// Create CSV reader
			var config = new CsvHelper.Configuration.CsvConfiguration(CultureInfo.InvariantCulture);
			config.Delimiter = ",";
			using (StringReader reader = new StringReader(contents))
			using (var csv = new CsvReader(reader, config, false))
			{
				// Read title
				csv.Read();
				// The first Read only loads the header row; ReadHeader then makes fields available
				// by column name.
				csv.ReadHeader();

				// Read and parse data line by line
				while (csv.Read())
				{
					var rates = new List<double>();
					var utilization = -1;
					var stations = -1;
					long seen = 0;


					// Rows that lack any of these five columns, or whose width or speed is not
					// numeric, are dropped.
					if (csv.TryGetField<string>("SSID", out string ssid)
							 && csv.TryGetField<string>("BSSID", out string bssid)
							 && csv.TryGetField<string>("Device", out string device)
							 && csv.TryGetField<int>("Channel width (MHz)", out int channelWidth)
							 && csv.TryGetField<double>("Phy speed maximum (Mbps)", out double ht))
					{
						csv.TryGetField<string>("Basic rates", out string basicRates);
						if (basicRates != null)
						{
							// A value such as "[1,2,5.5]" becomes the rates 1, 2 and 5.5; pieces
							// that do not parse are skipped.
							basicRates = basicRates.TrimStart('[').TrimEnd(']');
							foreach (var rate in basicRates.Split(','))
							{
								if (Double.TryParse(rate, out double value))
									rates.Add(value);
							}
						}
						if (csv.TryGetField<string>("Security", out string securityString)
							&& csv.TryGetField<int>("Frequency primary (MHz)", out int frequency)
							&& csv.TryGetField<int>("rssi (dBm)", out int rssi))
						{
							csv.TryGetField<string>("Reported channel utilization (%)", out string utilizationString);
							// An empty or missing value leaves -1; text that is not a number also
							// gives -1, because a failed TryParse would otherwise leave 0.
							if ((utilizationString != null && utilizationString.Length > 0) && !int.TryParse(utilizationString, out utilization))
								utilization = -1;
							csv.TryGetField<string>("Reported stations", out string reportedStations);
							if (reportedStations != null && reportedStations.Length > 0 && !int.TryParse(reportedStations, out stations))
								stations = -1;
							// Seen is in milliseconds since the Unix epoch; a missing value leaves
							// 0, so the network is dated at the epoch itself.
							csv.TryGetField<long>("Seen", out seen);

							if (bssid != null &&
								ssid != null &&
								securityString != null &&
								device != null)
							{
								var network = new ScanNetwork(
									DateTime.UnixEpoch.AddMilliseconds(seen),
									bssid,
									ssid,
									0,
									rssi,
									0,
									frequency,
									Units.FrequencyToChannel(frequency),
									FromChannelWidthLiteral(channelWidth),
									Units.FrequencyToBand(frequency),
									FromSecurityString(securityString),
									0,
									rates.ToArray(),
									ht,
									stations,
									utilization,
									device,
									0,
									MaxPacketSize,
									null,
									true,
									null
								);

								networks.Add(network);
							}
						}
					}
				}

				if (networks.Count > 0)
				{
					// All rows go into one snapshot, stamped with the Seen time of the first row.
					var results = new ScanResults(networks.First().Seen);
					foreach (var network in networks)
					{
						results.Add(network);
					}
					Results.Add(results);

					return true;
				}
				else
					return false;
			}
		}

		private bool TryLoadMobileEyeResults(string contents)
		{
			var networks = new List<ScanNetwork>();

			// Create CSV reader
			var config = new CsvHelper.Configuration.CsvConfiguration(CultureInfo.InvariantCulture);
			config.Delimiter = ",";
			using (StringReader reader = new StringReader(contents))
			using (var csv = new CsvReader(reader, config, false))
			{
				// Read and parse data line by line
				while (csv.Read())
				{
					var downloadUtilization = -1;
					int score = -1;

					// No header is read here, so the header row fails the numeric Band test and is
					// skipped like any malformed row; columns 0 and 8 are not read.
					if (csv.TryGetField<float>(1, out float uiBand)
						&& csv.TryGetField<string>(2, out string ssid)	// SSID
						&& csv.TryGetField<int>(3, out int rssi)			// Signal
						&& csv.TryGetField<int>(4, out int channel)		// Channel
						&& csv.TryGetField<int>(5, out int width)			// Width
						&& csv.TryGetField<string>(6, out string bssid)	// BSSID
						&& csv.TryGetField<string>(7, out string vendor)) // Device
					{

						csv.TryGetField<string>(9, out string downloadUtilStr);
						if (downloadUtilStr != null
							&& downloadUtilStr.Length > 0
							&& !int.TryParse(downloadUtilStr.Replace("%", ""), out downloadUtilization))
							downloadUtilization = -1;
						csv.TryGetField<string>(10, out string scoreStr);
						if (scoreStr != null
							&& scoreStr.Length > 0
							&& !int.TryParse(scoreStr, out score))
							score = -1;

						if (bssid != null &&
								ssid != null &&
								vendor != null)
						{
							var channelWidth = FromChannelWidthLiteral(width);
							var band = uiBand.ToBand();
							// Frequency is derived from the channel together with the band and
							// width, because the file gives only a channel number.
							var frequency = Units.ChannelToFrequency(channel, band, channelWidth);
							var network = new ScanNetwork(
								DateTime.UnixEpoch,
								bssid,
								ssid,
								0,
								rssi,
								0,
								frequency,
								channel,
								channelWidth,
								band,
								SecurityMode.Unknown,
								0,
								null,
								0,
								score,
								downloadUtilization,
								vendor,
								0,
								MaxPacketSize,
								null,
								true,
								null
							);

							networks.Add(network);
						}
					}
				}

				if (networks.Count > 0)
				{
					var results = new ScanResults(networks.First().Seen);
					foreach (var network in networks)
					{
						results.Add(network);
					}
					Results.Add(results);

					return true;
				}
			}

			return false;
		}

		private bool TryLoadArubaUtilitiesResults(string contents)
		{
			var networks = new List<ScanNetwork>();

			// Create CSV reader
			var config = new CsvHelper.Configuration.CsvConfiguration(CultureInfo.InvariantCulture);
			config.Delimiter = ",";
			using (StringReader reader = new StringReader(contents))
			using (var csv = new CsvReader(reader, config, false))
			{
				// Read and parse data line by line
				while (csv.Read())
				{
					// The header row fails the numeric test on column 3 and is skipped; columns 2
					// and 6 are not read.
					if (csv.TryGetField<string>(0, out string bssid)			// BSSID
						&& csv.TryGetField<string>(1, out string ssid)	// SSID
						&& csv.TryGetField<int>(3, out int rssi)				// Signal
						&& csv.TryGetField<int>(4, out int channel))			// Channel
					{
						// A missing or non-numeric width leaves 0, which is what gets converted
						// into a width.
						csv.TryGetField<int>(5, out int channelWidthInt);
						var channelWidth = channelWidthInt.ToChannelWidth();

						csv.TryGetField<string>(7, out string securityString);
						var securityMode = securityString switch
						{
							"Open" => SecurityMode.Open,
							"WPAp" => SecurityMode.WpaPersonal,
							"WPAe" => SecurityMode.WpaEnterprise,
							"WPA2p" => SecurityMode.Wpa2Personal,
							"WPA2e" => SecurityMode.Wpa2Enterprise,
							"WPA2pt" => SecurityMode.Wpa2PersonalTransition,
							"WPA2et" => SecurityMode.Wpa2EnterpriseTransition,
							"WPA3p" => SecurityMode.Wpa3Personal,
							"WPA3e" => SecurityMode.Wpa3Enterprise,
							"WPA3pt" => SecurityMode.Wpa3PersonalTransition,
							"WPA3et" => SecurityMode.Wpa3EnterpriseTransition,
							"OWE" => SecurityMode.EnhancedOpen,
							_ => SecurityMode.Unknown,
						};

						// The file gives no band, so frequency is worked out from the channel
						// alone, and the band is then derived from that frequency.
						var frequency = Units.ChannelToFrequency(channel, Band.Unknown, channelWidth);
						var band = Units.FrequencyToBand(frequency);

						if (bssid != null && ssid != null)
						{
							var network = new ScanNetwork(
								DateTime.UnixEpoch,
								bssid,
								ssid,
								0,
								rssi,
								0,
								frequency,
								channel,
								channelWidth,
								band,
								securityMode,
								0,
								null,
								0,
								-1,
								-1,
								"",
								0,
								MaxPacketSize,
								null,
								true,
								null
							);

							networks.Add(network);
						}
					}

				}

				if (networks.Count > 0)
				{
					var results = new ScanResults(networks.First().Seen);
					foreach (var network in networks)
					{
						results.Add(network);
					}
					Results.Add(results);
					return true;
				}
				else
					return false;
			}
		}

		private bool TryLoadAirportUtilityResults(string contents)
		{
			// Create CSV reader
			var config = new CsvHelper.Configuration.CsvConfiguration(CultureInfo.InvariantCulture);
			// This format separates fields with a comma followed by a space, which a plain comma
			// delimiter would not split the same way.
			config.Delimiter = ", ";
			using (StringReader reader = new StringReader(contents))
			using (var csv = new CsvReader(reader, config, false))
			{
				var timedResults = new Dictionary<DateTime, ScanResults>();

				// Read and parse data line by line
				while (csv.Read())
				{
					csv.TryGetField<string>(0, out string ssid);
					csv.TryGetField<string>(1, out string bssid);
					csv.TryGetField<int>(2, out int rssi);
					csv.TryGetField<int>(3, out int channel);
					csv.TryGetField<string>(4, out string dateString);
					// Only a time of day is given, so a fixed date is put in front of it; both
					// "3:15:42 PM" and "15:15:42" are accepted, parsed with the current culture.
					if (DateTime.TryParseExact("2000-01-01 " + dateString, "yyyy-MM-dd h:mm:ss tt", null, DateTimeStyles.None, out DateTime timestamp)
						|| DateTime.TryParseExact("2000-01-01 " + dateString, "yyyy-MM-dd H:mm:ss", null, DateTimeStyles.None, out timestamp))
					{
						// The parsed time has no kind set, so it is treated as local time when
						// converted to UTC.
						timestamp = timestamp.ToUniversalTime();

						if (bssid != null && ssid != null)
						{
							// Rows that share a timestamp are gathered into one snapshot.
							if (!timedResults.TryGetValue(timestamp, out ScanResults results))
							{
								results = new ScanResults(timestamp);
								timedResults.Add(timestamp, results);
							}

							// Frequency is derived with the width unknown, even though each
							// network is then recorded as 20 MHz wide.
							var frequency = Units.ChannelToFrequency(channel, Band.Unknown, ChannelWidth.Unknown);
							var band = Units.FrequencyToBand(frequency);

							var network = new ScanNetwork(
								timestamp,
								bssid,
								ssid,
								0,
								rssi,
								0,
								frequency,
								channel,
								ChannelWidth.ChannelWidth20MHz,
								band,
								SecurityMode.Unknown,
								0,
								null,
								0,
								-1,
								-1,
								"",
								0,
								MaxPacketSize,
								null,
								true,
								null
							);

							results.Add(network);
						}
					}
				}

				// Add all results to session
				foreach (var results in timedResults.Values.OrderBy((r) => { return r.Timestamp; }))
				{
					Results.Add(results);
				}

				// Returns true even when no row parsed, which keeps this parser the final
				// fallback.
				return true;
			}
		}

		/// <summary>
		/// Returns the link type shared by all interfaces, or LINKTYPE_NULL when they differ or the
		/// list is empty.
		/// </summary>
		private static LinkTypes FindCommonLinkType(List<InterfaceDescriptionBlock> interfaceDescriptions)
		{
			var result = LinkTypes.LINKTYPE_NULL;
			foreach (var description in interfaceDescriptions)
			{
				if (result == LinkTypes.LINKTYPE_NULL)
				{
					result = description.LinkType;
				}
				else if (result != description.LinkType)
				{
					return LinkTypes.LINKTYPE_NULL;
				}
			}

			return result;
		}
		
		private byte[] ConvertScanNetworkToRadiotapPacket(ScanNetwork network)
		{
			// Header: this can be a static buffer
			Array.Copy(PacketHeader, Buffer, PacketHeader.Length);

			// Frequency
			var frequency = (ushort)network.Frequency;
			// Frequency is stored low byte first: 2437 MHz, which is 0x0985, gives 0x85 and then
			// 0x09.
			Buffer[10] = (byte)((frequency >> 0) & 0xFF);
			Buffer[11] = (byte)((frequency >> 8) & 0xFF);

			// Channel flags
			ushort channelFlags = 0;
			// Each band range picks its own flag value, for example 2437 gives 0x0480; a frequency
			// outside all three ranges leaves 0.
			if (frequency >= 2412 && frequency <= 2484)
				channelFlags = 0x0480;
			else if (frequency >= 5180 && frequency <= 5885)
				channelFlags = 0x0140;
			else if (frequency >= 5955 && frequency <= 7115)
				channelFlags = 0x0040;
			Buffer[12] = (byte)((channelFlags >> 0) & 0xFF);
			Buffer[13] = (byte)((channelFlags >> 8) & 0xFF);

			// RSSI
			var rssi = network.Rssi;
			// Only the low byte is kept, so -60 dBm is stored as its two's complement byte, 0xC4.
			Buffer[14] = (byte)((rssi >> 0) & 0xFF);

			// BSSID
			var bssid = StringToByteArray(network.Bssid.Replace(":", "")!);
			// The same six BSSID bytes are written at two offsets; the Bssid must be twelve hex
			// digits once colons are removed.
			Array.Copy(bssid, 0, Buffer, 25, 6);
			Array.Copy(bssid, 0, Buffer, 31, 6);

			// Timestamp
			var timestamp = network.Timestamp;
			// The 64-bit timestamp is written low byte first into offsets 39 to 46.
			for (int i = 0; i < 8; i++) Buffer[39 + i] = (byte)((timestamp >> i * 8) & 0xFF);

			// Beacon interval
			var interval = (ushort)network.BeaconInterval;
			Buffer[47] = (byte)((interval >> 0) & 0xFF);
			Buffer[48] = (byte)((interval >> 8) & 0xFF);

			// Capability information
			var capabilities = network.CapabilityInformation;
			Buffer[49] = (byte)((capabilities >> 0) & 0xFF);
			Buffer[50] = (byte)((capabilities >> 8) & 0xFF);

			// IE data
			var ieData = network.IeData ?? Array.Empty<byte>();
			// IE data is cut short so that the template plus the data never exceeds MaxPacketSize.
			var ieDataLength = Math.Min(ieData.Length, MaxPacketSize - PacketHeader.Length);
			Array.Copy(ieData, 0, Buffer, PacketHeader.Length, ieDataLength);

			// Returns a new array of just the used length, so the shared Buffer can be overwritten
			// by the next call.
			return Buffer.Take(PacketHeader.Length + ieDataLength).ToArray();
		}

		internal static Byte[] StringToByteArray(String hex)
		{
			// Reads two hex digits per byte, so "0A1B" becomes 0x0A, 0x1B; an odd length makes the
			// last Substring throw, and a non-hex character makes Convert.ToByte throw.
			Int32 NumberChars = hex.Length;
			Byte[] bytes = new Byte[NumberChars / 2];
			for (Int32 i = 0; i < NumberChars; i += 2)
				bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
			return bytes;
		}

		internal static ChannelWidth FromChannelWidthLiteral(int width)
		{
			// Only exact megahertz values map to a width; 60, or 0 from a missing field, gives
			// Unknown.
			return width switch
			{
				20 => ChannelWidth.ChannelWidth20MHz,
				40 => ChannelWidth.ChannelWidth40MHz,
				80 => ChannelWidth.ChannelWidth80MHz,
				160 => ChannelWidth.ChannelWidth160MHz,
				320 => ChannelWidth.ChannelWidth320MHz,
				_ => ChannelWidth.Unknown,
			};
		}
		
		internal static SecurityMode FromSecurityString(string securityString)
		{
			// Both the bracketed and the hyphenated wordings are accepted; any other text,
			// including null, gives Unknown.
			return securityString switch
			{
				"No Security" => SecurityMode.Open,
				"PSK (WPA)" or "WPA-Personal" => SecurityMode.WpaPersonal,
				"PSK (WPA2)" or "WPA2-Personal" => SecurityMode.Wpa2Personal,
				"PSK (WPA3)" or "WPA3-Personal" => SecurityMode.Wpa3Personal,
				"PSK (WPA/WPA2)" or "WPA/WPA2-Personal" => SecurityMode.Wpa2PersonalTransition,
				"PSK (WPA2/WPA3)" or "WPA2/WPA3-Personal" => SecurityMode.Wpa3PersonalTransition,
				"EAP/8021x (WPA2)" => SecurityMode.Wpa2Enterprise,
				"EAP/802.1x (WPA/WPA2)" => SecurityMode.Wpa2EnterpriseTransition,
				"EAP/802.1x (WPA3)" => SecurityMode.Wpa3Enterprise,
				"EAP/802.1x (WPA2/WPA3)" => SecurityMode.Wpa3EnterpriseTransition,
				_ => SecurityMode.Unknown,
			};
		}
	}
}
