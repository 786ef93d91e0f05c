/*
 * Checks the capture readers and writers against two reference files that hold the same three
 * radiotap frames, one as pcap and one as pcapng. Every test reads through
 * IReaderFactory.GetReader and the ReadAll helper, which pulls packets until the reader returns
 * null and then closes it. The cases cover decoding the reference files, round trips through
 * PcapWriter and PcapNgWriter in several header forms, a file cut inside its last record, and a
 * capture fed through an anonymous pipe in small pieces, which must give the same packets as the
 * file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading.Tasks;
using PcapngUtils;
using PcapngUtils.Common;
using PcapngUtils.Pcap;
using PcapngUtils.PcapNG;
using PcapngUtils.PcapNG.BlockTypes;
using PcapngUtils.PcapNG.OptionTypes;
using Xunit;

namespace PcapngUtils.Tests
{
    /// <summary>
    /// Data/radiotap-ns.pcap and Data/radiotap-ns.pcapng were made by Wireshark 4.0.17 from one
    /// hex dump of three radiotap frames, stamped 2024-05-01 12:00:00.123456789,
    /// 12:00:01.000000999 and 12:00:10.999999999 UTC:
    ///   text2pcap -t "%Y-%m-%d %H:%M:%S.%f" -l 127 -F nsecpcap frames.txt radiotap-ns.pcap
    ///   editcap -F pcapng radiotap-ns.pcap radiotap-ns.pcapng   (if_tsresol 9)
    /// </summary>
    public class CaptureFileTests
    {
        /// <summary>
        /// The exact bytes of the third reference frame, compared whole against what both readers
        /// return; its ten bytes match the third length asserted below.
        /// </summary>
        private static readonly byte[] ThirdFrame = [0x00, 0x00, 0x08, 0x00, 0x00, 0x00, 0x00, 0x00, 0x80, 0x00];

        /// <summary>
        /// Data files are looked up next to the test assembly, so they have to be copied to the
        /// output folder.
        /// </summary>
        private static string DataFile(string name) => Path.Combine(AppContext.BaseDirectory, "Data", name);

        /// <summary>
        /// Pairs each packet with the link type the reader reports for it.
        /// </summary>
        private static List<(IPacket Packet, LinkTypes LinkType)> ReadAll(IReader reader)
        {
            var packets = new List<(IPacket, LinkTypes)>();
            try
            {
                // ReadNextPacket returns null at a clean end of the capture, which fails the
                // pattern and ends the loop; a damaged capture throws instead, and the finally
                // block still closes the reader.
                while (reader.ReadNextPacket(out LinkTypes linkType) is IPacket packet)
                    packets.Add((packet, linkType));
            }
            finally
            {
                reader.Close();
            }
            return packets;
        }

        [Theory]
        [InlineData("radiotap-ns.pcap")]
        [InlineData("radiotap-ns.pcapng")]
        public void ReadsCaptureWrittenByWireshark(string name)
        {
            var packets = ReadAll(IReaderFactory.GetReader(DataFile(name)));

            // Both formats must agree on count, link type, time and bytes. The stamps are
            // truncated, not rounded: .123456789 gives 123456 µs, .000000999 gives 0, and
            // .999999999 gives 999999 rather than carrying into the next second.
            Assert.Equal(3, packets.Count);
            Assert.All(packets, p => Assert.Equal(LinkTypes.LINKTYPE_IEEE802_11_RADIOTAP, p.LinkType));
            // Nanoseconds are cut down to whole microseconds.
            Assert.Equal([(1714564800UL, 123456UL), (1714564801UL, 0UL), (1714564810UL, 999999UL)],
                packets.ConvertAll(p => (p.Packet.Seconds, p.Packet.Microseconds)));
            Assert.Equal([50, 49, 10], packets.ConvertAll(p => p.Packet.Data.Length));
            // Data[^4..] takes the last four bytes; the first frame ends in the ASCII text "test".
            Assert.Equal("test"u8.ToArray(), packets[0].Packet.Data[^4..]);
            Assert.Equal(ThirdFrame, packets[2].Packet.Data);
        }

        /// <summary>
        /// Covers each writer form: pcap in either stamp variant and pcapng with either section
        /// header, each written to a temp file and read back.
        /// </summary>
        [Theory]
        [InlineData(".pcap", false)]
        [InlineData(".pcap", true)]
        [InlineData(".pcapng", false)]
        [InlineData(".pcapng", true)]
        public void WrittenCaptureReadsBack(string extension, bool variant)
        {
            // The expected packets come from the reference pcap, so the comparison is against what
            // the reader itself decoded, not against fixed values.
            var expected = ReadAll(IReaderFactory.GetReader(DataFile("radiotap-ns.pcap")));
            // A fresh GUID name keeps concurrent cases from sharing a file; the extension matches
            // the writer used.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);
            try
            {
                if (extension == ".pcap")
                {
                    // variant: nanosecond stamps in the opposite byte order.
                    var writer = new PcapWriter(path, variant, variant, LinkTypes.LINKTYPE_IEEE802_11_RADIOTAP);
                    // Each packet is rebuilt from seconds, microseconds and data, so only these
                    // three are expected to survive the round trip.
                    expected.ForEach(p => writer.WritePacket(new PcapPacket(p.Packet.Seconds, p.Packet.Microseconds, p.Packet.Data)));
                    writer.Close();
                }
                else
                {
                    // As ScanSession writes it: interface name and tsresol 6; variant: a big-endian
                    // section with options, else the empty header.
                    var option = new InterfaceDescriptionOption(null, "wlan0", null, null, null, null, null, null, (byte)6, null, null, null, null, null);
                    // The variant header is big-endian, version 1.0, with section length -1, which
                    // pcapng uses for an unspecified length, and carries OS and application
                    // options.
                    var header = variant
                        ? new SectionHeaderBlock(SectionHeaderBlock.MagicNumbers.BigEndian, 1, 0, -1, new SectionHeaderOption(null, null, "Linux", "Tests 1.0"))
                        : SectionHeaderBlock.GetEmptyHeader(false);
                    // The single interface carries the option with tsresol 6, pcapng's code for
                    // stamps in units of 10^-6 s, and a snap length of 65535; every packet written
                    // afterwards refers to it.
                    var interfaces = new List<InterfaceDescriptionBlock> { new(LinkTypes.LINKTYPE_IEEE802_11_RADIOTAP, 65535, option) };
                    var writer = new PcapNgWriter(path, [new HeaderWithInterfacesDescriptions(header, interfaces)]);
                    expected.ForEach(p => writer.WritePacket(new PcapPacket(p.Packet.Seconds, p.Packet.Microseconds, p.Packet.Data)));
                    writer.Close();
                }

                var packets = ReadAll(IReaderFactory.GetReader(path));

                Assert.Equal(expected.Count, packets.Count);
                for (int i = 0; i < expected.Count; i++)
                {
                    Assert.Equal(LinkTypes.LINKTYPE_IEEE802_11_RADIOTAP, packets[i].LinkType);
                    Assert.Equal(expected[i].Packet.Seconds, packets[i].Packet.Seconds);
                    Assert.Equal(expected[i].Packet.Microseconds, packets[i].Packet.Microseconds);
                    Assert.Equal(expected[i].Packet.Data, packets[i].Packet.Data);
                }
            }
            finally
            {
                // The temp file is removed even when an assertion fails.
                File.Delete(path);
            }
        }

        [Theory]
        [InlineData("radiotap-ns.pcap")]
        [InlineData("radiotap-ns.pcapng")]
        public void CutCaptureThrowsAfterTheWholeRecords(string name)
        {
            var bytes = File.ReadAllBytes(DataFile(name));
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + Path.GetExtension(name));
            // Six bytes short: inside the last record.
            File.WriteAllBytes(path, bytes[..^6]);
            try
            {
                // Six bytes off the end leave the first two records whole, so two reads succeed;
                // the third finds its record short and throws EndOfStreamException instead of
                // returning null as at a clean end, so a cut capture is not taken for a complete
                // one.
                var reader = IReaderFactory.GetReader(path);
                Assert.NotNull(reader.ReadNextPacket(out _));
                Assert.NotNull(reader.ReadNextPacket(out _));
                Assert.Throws<EndOfStreamException>(() => reader.ReadNextPacket(out _));
                reader.Close();
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Theory]
        [InlineData("radiotap-ns.pcap")]
        [InlineData("radiotap-ns.pcapng")]
        public async Task CaptureFromPipeGivesTheSamePackets(string name)
        {
            var bytes = File.ReadAllBytes(DataFile(name));
            // The server end writes and the client end reads; the reader gets the client stream
            // rather than a file path.
            using var server = new AnonymousPipeServerStream(PipeDirection.Out);
            using var client = new AnonymousPipeClientStream(PipeDirection.In, server.ClientSafePipeHandle);
            // The capture arrives in small pieces, as from a sensor.
            var sending = Task.Run(() =>
            {
                // Seven-byte pieces split the file header, block headers and packet data across
                // writes, so the reader must assemble records from partial reads; each piece is
                // flushed so it reaches the client at once.
                for (int offset = 0; offset < bytes.Length; offset += 7)
                {
                    server.Write(bytes, offset, Math.Min(7, bytes.Length - offset));
                    server.Flush();
                }
                // Disposing the server closes the write end, which the reader sees as end of
                // stream; until then ReadAll keeps waiting for data.
                server.Dispose();
            });

            // Reading runs on the test thread while the task writes, so the pipe keeps draining;
            // awaiting the task afterwards surfaces any write error.
            var fromPipe = ReadAll(IReaderFactory.GetReader(client));
            await sending;
            var fromFile = ReadAll(IReaderFactory.GetReader(DataFile(name)));

            Assert.Equal(fromFile.Count, fromPipe.Count);
            for (int i = 0; i < fromFile.Count; i++)
            {
                Assert.Equal(fromFile[i].LinkType, fromPipe[i].LinkType);
                Assert.Equal((fromFile[i].Packet.Seconds, fromFile[i].Packet.Microseconds), (fromPipe[i].Packet.Seconds, fromPipe[i].Packet.Microseconds));
                Assert.Equal(fromFile[i].Packet.Data, fromPipe[i].Packet.Data);
            }
        }
    }
}
