/*
 * Writes radiotap captures as pcap or pcapng, loads them into a ScanSession, and checks the
 * snapshots in its Results along with their networks. The snapshots are grouped on a 10 second
 * grid starting at the first packet. Other tests cover saving and reloading in both formats, the
 * text formats read by LoadFromContents or from a .csv file, frames dropped for a bad FCS,
 * nontransmitted networks from a Multiple BSSID element, and two faults: a packet that fails to
 * parse and a truncated file. Each test instance works in its own temporary folder, which Dispose
 * deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PcapngUtils.Common;
using PcapngUtils.Pcap;
using PcapngUtils.PcapNG;
using PcapngUtils.PcapNG.BlockTypes;
using PcapngUtils.PcapNG.OptionTypes;
using WiFiExplorer;
using WiFiExplorer.Exceptions;
using Xunit;

public class ScanSessionTests : IDisposable
{
    /// <summary>
    /// Unix seconds at which every capture starts unless a test passes another start.
    /// </summary>
    private const ulong Start = 1714564800;
    private readonly string folder = Directory.CreateTempSubdirectory().FullName;

    public void Dispose() => Directory.Delete(folder, true);

    /// <summary>
    /// Writes (seconds after start, frame) packets as a radiotap capture, in the format of the
    /// file's extension.
    /// </summary>
    private string Capture(string name, IEnumerable<(double Offset, byte[] Frame)> packets, ulong start = Start, ulong microseconds = 0)
    {
        var path = Path.Combine(folder, name);
        // The whole seconds of the offset go to the seconds field and the fraction, as
        // microseconds, goes on top of the base microseconds. For example, 12.5 gives start + 12 s
        // and 500000 µs. With a base of 167035 µs, 0.25 gives 417035 µs.
        var list = packets.Select(p => new PcapPacket(start + (ulong)p.Offset, microseconds + (ulong)((p.Offset % 1) * 1000000), p.Frame)).ToList();
        // A name ending in ".pcap" selects classic pcap. Any other name gets pcapng with a single
        // interface description block.
        if (name.EndsWith(".pcap"))
        {
            var writer = new PcapWriter(path, false, false, LinkTypes.LINKTYPE_IEEE802_11_RADIOTAP);
            list.ForEach(writer.WritePacket);
            writer.Close();
        }
        else
        {
            var idb = new InterfaceDescriptionBlock(LinkTypes.LINKTYPE_IEEE802_11_RADIOTAP, 65535,
                new InterfaceDescriptionOption(null, "wlan0", null, null, null, null, null, null, (byte)6, null, null, null, null, null));
            // One section holding the empty header and the one interface, so every packet is
            // written against interface wlan0.
            var writer = new PcapNgWriter(path, [new HeaderWithInterfacesDescriptions(SectionHeaderBlock.GetEmptyHeader(false), [idb])]);
            list.ForEach(writer.WritePacket);
            writer.Close();
        }
        return path;
    }

    /// <summary>
    /// Kitchen at 0.25 s, the Office probe response at 3 s, Kitchen again at 12.5 s with a weaker
    /// signal, and Attic at 25 s on 6135 MHz with an FCS.
    /// </summary>
    private static readonly (double, byte[])[] ThreeNetworks =
    [
        (0.25, Frames.Beacon("00:11:22:33:44:01", 2437, -41, "Kitchen", 6, 100)),
        (3, Frames.Beacon("00:11:22:33:44:02", 5180, -67, "Office", 36, 200, probeResponse: true)),
        (12.5, Frames.Beacon("00:11:22:33:44:01", 2437, -45, "Kitchen", 6, 100)),
        (25, Frames.Beacon("00:11:22:33:44:03", 6135, -72, "Attic", 0, 100, fcs: true)),
    ];

    private static string Describe(ScanNetwork n) =>
        $"{n.Bssid} {n.Channel} {n.Frequency} {n.Band} {n.Rssi} {n.BeaconInterval} {n.Transmitted}";

    [Theory]
    [InlineData("scan.pcapng")]
    [InlineData("scan.pcap")]
    public void LoadGivesSnapshotsOverTheCapturesTimeSpan(string name)
    {
        var session = new ScanSession();
        session.Load(Capture(name, ThreeNetworks));

        var start = DateTime.UnixEpoch.AddSeconds(Start + 0.25);
        // Snapshots fall at 0.25, 10.25 and 20.25 s. The packets at 0.25 and 3 s fill the first,
        // 12.5 s the second and 25 s the third.
        Assert.Equal([start, start.AddSeconds(10), start.AddSeconds(20)], session.Results.Select(r => r.Timestamp));
        Assert.Equal(["00:11:22:33:44:01 6 2437 Band2GHz -41 100 True", "00:11:22:33:44:02 36 5180 Band5GHz -67 200 True"],
            session.Results[0].Networks.Select(Describe));
        Assert.Equal(["00:11:22:33:44:01 6 2437 Band2GHz -45 100 True"], session.Results[1].Networks.Select(Describe));
        // Attic is written with channel 0 but reported on channel 37, which matches (6135 − 5950)
        // / 5 for its 6 GHz frequency.
        Assert.Equal(["00:11:22:33:44:03 37 6135 Band6GHz -72 100 True"], session.Results[2].Networks.Select(Describe));
        // An SSID element is 2 header bytes plus the 6 bytes of "Office", so the IE data must
        // begin with those 8 bytes.
        Assert.Equal(Frames.Ssid("Office"), session.Results[0].Networks[1].IeData[..8]);
    }

    [Theory]
    [InlineData("saved.pcapng")]
    [InlineData("saved.pcap")]
    public void SaveThenLoadGivesTheSameSnapshots(string name)
    {
        // Snapshots start at 1234567890.417035 s, a time that double arithmetic rounds off.
        var session = new ScanSession();
        // The source is always pcapng, and the save target takes the format of the theory's
        // extension.
        session.Load(Capture("scan.pcapng", ThreeNetworks, 1234567890, 167035));
        var path = Path.Combine(folder, name);
        session.Save(path);

        var loaded = new ScanSession();
        loaded.Load(path);

        Assert.Equal(session.Results.Select(r => r.Timestamp), loaded.Results.Select(r => r.Timestamp));
        // Networks are compared with their IE data in hex as well, so any byte lost in saving
        // shows up.
        Assert.Equal(session.Results.SelectMany(r => r.Networks).Select(n => Describe(n) + Convert.ToHexString(n.IeData)),
            loaded.Results.SelectMany(r => r.Networks).Select(n => Describe(n) + Convert.ToHexString(n.IeData)));
    }

    [Fact]
    public void LoadFromContentsReadsEachTextFormat()
    {
        var session = new ScanSession();
        // Four text layouts, each loaded into a snapshot of its own. Where only a channel is
        // given, the frequency is derived from it: 36 becomes 5180, 11 becomes 2462 and 1 becomes
        // 2412.
        session.LoadFromContents("BSSID,SSID,name,level,channel,width,x,security\n00:11:22:33:44:55,Lab,ap,-50,36,80,,WPA2p\n");
        session.LoadFromContents("Connected,Band,SSID,Signal,Channel,Width,BSSID,Device\nyes,2.4,Home,-60,11,20,00:11:22:33:44:66,Acme\n");
        // This layout gives a maximum width of 80 and a current width of 40. The expected network
        // has 40 MHz, and its 5500 MHz frequency is taken as given.
        session.LoadFromContents("SSID,BSSID,Manufacturer,Device,Channel width maximum (MHz),Channel width (MHz),Phy speed maximum (Mbps),Security,Frequency primary (MHz),rssi (dBm),Seen\n" +
            "Cafe,00:11:22:33:44:77,Acme,ap7,80,40,573.5,WPA2-Personal,5500,-70,1714564800000\n");
        // A header-less line with no width or security: it is expected to get 20 MHz and Unknown
        // security.
        session.LoadFromContents("Garden, 00:11:22:33:44:88, -80, 1, 10:15:00\n");

        var networks = session.Results.SelectMany(r => r.Networks).ToList();
        Assert.Equal(4, session.Results.Count);
        Assert.Equal(["00:11:22:33:44:55 Lab 5180 ChannelWidth80MHz Wpa2Personal",
                      "00:11:22:33:44:66 Home 2462 ChannelWidth20MHz Unknown",
                      "00:11:22:33:44:77 Cafe 5500 ChannelWidth40MHz Wpa2Personal",
                      "00:11:22:33:44:88 Garden 2412 ChannelWidth20MHz Unknown"],
            networks.Select(n => $"{n.Bssid} {n.Ssid} {n.Frequency} {n.ChannelWidth} {n.SecurityMode}"));
        // The Seen column holds 1714564800000 milliseconds, which becomes the snapshot's timestamp
        // of Start seconds.
        Assert.Equal(DateTime.UnixEpoch.AddSeconds(Start), session.Results[2].Timestamp);

        var csv = Path.Combine(folder, "scan.csv");
        File.WriteAllText(csv, "BSSID,SSID,name,level,channel\n00:11:22:33:44:99,Csv,ap,-55,6\n");
        var fromFile = new ScanSession();
        fromFile.Load(csv);
        // A file ending in .csv is read as text. It has no beacon interval, so the network reports
        // 0.
        Assert.Equal("00:11:22:33:44:99 6 2437 Band2GHz -55 0 True", Describe(fromFile.Results.Single().Networks.Single()));
    }

    [Fact]
    public void BadFcsIsDroppedAndMultipleBssidYieldsNontransmittedNetworks()
    {
        // Max BSSID indicator 2; one profile: capability, SSID "Guest", index 3, non-inheritance
        // of element 3 (the DSSS parameter set).
        byte[] profile = [.. Frames.Element(83, 0x11, 0x04), .. Frames.Ssid("Guest"), .. Frames.Element(85, 3),
                          .. Frames.Element(255, 56, 1, 3, 0)];
        // Element 71: a max BSSID indicator of 2, followed by subelement 0 holding the profile.
        var multipleBssid = Frames.Element(71, [2, .. Frames.Element(0, profile)]);
        var session = new ScanSession();
        session.Load(Capture("mbssid.pcap", [
            (0, Frames.Beacon("00:11:22:33:44:01", 2412, -50, "Dropped", 1, fcs: true, badFcs: true)),
            (1, Frames.Beacon("00:11:22:33:44:05", 2412, -50, "Main", 1, fcs: true, elements: [multipleBssid])),
        ]));

        var networks = session.Results.Single().Networks;
        // The bad-FCS frame leaves no network. With indicator 2 the low 2 bits of the carrier's
        // BSSID (…:05, low bits 01) take (1 + index 3) mod 4 = 0, which gives …:04, reported as
        // not transmitted.
        Assert.Equal(["00:11:22:33:44:05 1 2412 Band2GHz -50 100 True", "00:11:22:33:44:04 1 2412 Band2GHz -50 100 False"],
            networks.Select(Describe));
        Assert.Equal("00:11:22:33:44:05", networks[1].CarrierBssid);
        // The capability element's bytes 0x11, 0x04 read little-endian give 0x0411.
        Assert.Equal((ushort)0x0411, networks[1].CapabilityInformation);
        // The nontransmitted network's IE data is exactly the "Guest" SSID element.
        Assert.Equal(Frames.Ssid("Guest"), networks[1].IeData);
    }

    [Fact]
    public void FrameThatFailsToParseRaisesInvalidPacketExceptionWithItsIndex()
    {
        // The second frame's time lies past the last date a DateTime holds.
        var path = Capture("bad.pcapng", [ThreeNetworks[0], (300_000_000_000d, ThreeNetworks[1].Item2)]);

        var exception = Assert.Throws<InvalidPacketException>(() => new ScanSession().Load(path));

        // The second packet fails, and Number counts packets from 1.
        Assert.Equal(2, exception.Number);
    }

    [Fact]
    public void CaptureCutInsideARecordKeepsTheSnapshotsBeforeTheCut()
    {
        var path = Capture("cut.pcapng", ThreeNetworks);
        var bytes = File.ReadAllBytes(path);
        // Cutting 10 bytes lands inside the last record, the Attic beacon at 25 s.
        File.WriteAllBytes(path, bytes[..^10]);

        var session = new ScanSession();
        session.Load(path);

        // Only the first two snapshots remain, holding two networks and one.
        Assert.Equal(2, session.Results.Count);
        Assert.Equal(3, session.Results.Sum(r => r.Networks.Count));
    }
}
