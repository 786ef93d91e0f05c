// Replacement for the PcapngUtils library, written for this project from its callers
// (ScanSession, ScanResults, MainWindow): the pcapng blocks, options, writer and reader.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PcapngUtils.Common;
using PcapngUtils.Pcap;
using PcapngUtils.Pcapng;
using PcapngUtils.Pcapng.BlockTypes;
using PcapngUtils.PcapNG.BlockTypes;
using PcapngUtils.PcapNG.OptionTypes;

namespace PcapngUtils.PcapNG.OptionTypes
{
    /// <summary>
    /// Section header options: opt_comment, shb_hardware, shb_os, shb_userappl.
    /// </summary>
    public class SectionHeaderOption
    {
        internal readonly (ushort Code, object? Value)[] Items;

        public SectionHeaderOption(string? comment, string? hardware, string? operatingSystem, string? userApplication)
        {
            Items = [(1, comment), (2, hardware), (3, operatingSystem), (4, userApplication)];
        }
    }

    /// <summary>
    /// Interface description options, in the order of their codes (opt_comment, then if_name = 2
    /// to if_tsoffset = 14). Null leaves an option out.
    /// </summary>
    public class InterfaceDescriptionOption
    {
        internal readonly (ushort Code, object? Value)[] Items;
        internal readonly byte TimestampResolution;

        public InterfaceDescriptionOption(string? comment, string? name, string? description, byte[]? ipv4Address,
            byte[]? ipv6Address, byte[]? macAddress, byte[]? euiAddress, ulong? speed, byte? timestampResolution,
            int? timeZone, byte[]? filter, string? operatingSystem, byte? fcsLength, long? timestampOffset)
        {
            Items = [(1, comment), (2, name), (3, description), (4, ipv4Address), (5, ipv6Address), (6, macAddress),
                (7, euiAddress), (8, speed), (9, timestampResolution), (10, timeZone), (11, filter), (12, operatingSystem),
                (13, fcsLength), (14, timestampOffset)];
            // Without if_tsresol, timestamps are in microseconds.
            TimestampResolution = timestampResolution ?? 6;
        }
    }
}

namespace PcapngUtils.PcapNG.BlockTypes
{
    public class SectionHeaderBlock
    {
        /// <summary>
        /// The byte order the section is written in.
        /// </summary>
        public enum MagicNumbers
        {
            LittleEndian,
            BigEndian,
        }

        internal readonly MagicNumbers Magic;
        internal readonly ushort MajorVersion;
        internal readonly ushort MinorVersion;
        internal readonly long SectionLength;
        internal readonly SectionHeaderOption? Options;

        /// <param name="sectionLength">-1 when the length is not given.</param>
        public SectionHeaderBlock(MagicNumbers magic, ushort majorVersion, ushort minorVersion, long sectionLength, SectionHeaderOption? options)
        {
            Magic = magic;
            MajorVersion = majorVersion;
            MinorVersion = minorVersion;
            SectionLength = sectionLength;
            Options = options;
        }

        /// <summary>
        /// A version 1.0 header of unspecified length without options, in this machine's byte
        /// order or the opposite one.
        /// </summary>
        public static SectionHeaderBlock GetEmptyHeader(bool reverseByteOrder)
        {
            var magic = reverseByteOrder == BitConverter.IsLittleEndian ? MagicNumbers.BigEndian : MagicNumbers.LittleEndian;
            return new SectionHeaderBlock(magic, 1, 0, -1, null);
        }
    }

    public class InterfaceDescriptionBlock
    {
        internal readonly int SnapLength;
        internal readonly InterfaceDescriptionOption Options;

        public InterfaceDescriptionBlock(LinkTypes linkType, int snapLength, InterfaceDescriptionOption options)
        {
            LinkType = linkType;
            SnapLength = snapLength;
            Options = options;
        }

        public LinkTypes LinkType { get; }
    }
}

namespace PcapngUtils.PcapNG
{
    public class HeaderWithInterfacesDescriptions
    {
        internal readonly SectionHeaderBlock Header;
        internal readonly List<InterfaceDescriptionBlock> InterfaceDescriptions;

        public HeaderWithInterfacesDescriptions(SectionHeaderBlock header, List<InterfaceDescriptionBlock> interfaceDescriptions)
        {
            Header = header;
            InterfaceDescriptions = interfaceDescriptions;
        }
    }

    /// <summary>
    /// Writes each section header followed by its interface descriptions, then every packet as an
    /// enhanced packet block of interface 0 of the last section, stamped in that interface's
    /// if_tsresol.
    /// </summary>
    public class PcapNgWriter
    {
        private readonly Stream stream;
        private readonly bool bigEndian;
        private readonly UInt128 ticksPerSecond;

        public PcapNgWriter(string path, List<HeaderWithInterfacesDescriptions> sections)
        {
            stream = File.Create(path);
            foreach (var section in sections)
            {
                var header = section.Header;
                bigEndian = header.Magic == SectionHeaderBlock.MagicNumbers.BigEndian;
                var body = new MemoryStream();
                Endian.Write(body, PcapngReader.ByteOrderMagic, 4, bigEndian);
                Endian.Write(body, header.MajorVersion, 2, bigEndian);
                Endian.Write(body, header.MinorVersion, 2, bigEndian);
                Endian.Write(body, (ulong)header.SectionLength, 8, bigEndian);
                if (header.Options != null)
                    WriteOptions(body, header.Options.Items);
                WriteBlock(BlockType.SectionHeader, body);

                foreach (var description in section.InterfaceDescriptions)
                {
                    body = new MemoryStream();
                    Endian.Write(body, (ulong)description.LinkType, 2, bigEndian);
                    Endian.Write(body, 0, 2, bigEndian);
                    Endian.Write(body, (ulong)description.SnapLength, 4, bigEndian);
                    WriteOptions(body, description.Options.Items);
                    WriteBlock(BlockType.InterfaceDescription, body);
                }
            }
            ticksPerSecond = PcapngReader.TicksPerSecond(sections[^1].InterfaceDescriptions[0].Options.TimestampResolution);
        }

        public void WritePacket(IPacket packet)
        {
            var ticks = (ulong)(packet.Seconds * ticksPerSecond + packet.Microseconds * ticksPerSecond / 1000000);
            var body = new MemoryStream();
            Endian.Write(body, 0, 4, bigEndian);  // interface id
            Endian.Write(body, ticks >> 32, 4, bigEndian);
            Endian.Write(body, ticks & 0xFFFFFFFF, 4, bigEndian);
            Endian.Write(body, (ulong)packet.Data.Length, 4, bigEndian);  // captured length
            Endian.Write(body, (ulong)packet.Data.Length, 4, bigEndian);  // original length
            body.Write(packet.Data);
            body.Write(new byte[Padding(packet.Data.Length)]);
            WriteBlock(BlockType.EnhancedPacket, body);
        }

        public void Close()
        {
            stream.Dispose();
        }

        private void WriteBlock(uint type, MemoryStream body)
        {
            var length = (ulong)body.Length + 12;
            Endian.Write(stream, type, 4, bigEndian);
            Endian.Write(stream, length, 4, bigEndian);
            body.WriteTo(stream);
            Endian.Write(stream, length, 4, bigEndian);
        }

        private void WriteOptions(Stream body, (ushort Code, object? Value)[] items)
        {
            bool any = false;
            foreach (var (code, value) in items)
            {
                byte[]? bytes = value switch
                {
                    string text => Encoding.UTF8.GetBytes(text),
                    byte[] array => array,
                    byte number => [number],
                    int number => Endian.Bytes((ulong)number, 4, bigEndian),
                    long number => Endian.Bytes((ulong)number, 8, bigEndian),
                    ulong number => Endian.Bytes(number, 8, bigEndian),
                    _ => null,
                };
                if (bytes == null)
                    continue;

                Endian.Write(body, code, 2, bigEndian);
                Endian.Write(body, (ulong)bytes.Length, 2, bigEndian);
                body.Write(bytes);
                body.Write(new byte[Padding(bytes.Length)]);
                any = true;
            }

            // opt_endofopt
            if (any)
                Endian.Write(body, 0, 4, bigEndian);
        }

        private static int Padding(int length)
        {
            return (4 - length % 4) % 4;
        }
    }
}

// Callers also import this spelling of the namespaces; it holds the pcapng reader.
namespace PcapngUtils.Pcapng.BlockTypes
{
    internal static class BlockType
    {
        public const uint SectionHeader = 0x0A0D0D0A;
        public const uint InterfaceDescription = 1;
        public const uint Packet = 2;  // obsolete
        public const uint SimplePacket = 3;
        public const uint EnhancedPacket = 6;
    }
}

namespace PcapngUtils.Pcapng
{
    /// <summary>
    /// Reads pcapng sections in either byte order. Each section header starts a new list of
    /// interfaces; packets come from enhanced, simple and obsolete packet blocks, stamped by the
    /// if_tsresol of their interface. Other blocks are skipped.
    /// </summary>
    internal class PcapngReader : IReader
    {
        public const uint ByteOrderMagic = 0x1A2B3C4D;

        private readonly Stream stream;
        private readonly List<(LinkTypes LinkType, uint SnapLength, UInt128 TicksPerSecond)> interfaces = new();
        private bool bigEndian;
        // The factory has read the block type of the first section header.
        private bool firstBlock = true;

        public PcapngReader(Stream stream)
        {
            this.stream = stream;
        }

        public static UInt128 TicksPerSecond(byte timestampResolution)
        {
            // The high bit picks a power of two, otherwise a power of ten.
            if ((timestampResolution & 0x80) != 0)
                return UInt128.One << (timestampResolution & 0x7F);
            UInt128 ticks = 1;
            for (int i = 0; i < timestampResolution; i++)
                ticks *= 10;
            return ticks;
        }

        public IPacket? ReadNextPacket(out LinkTypes linkType)
        {
            linkType = LinkTypes.LINKTYPE_NULL;
            var head = new byte[8];
            while (true)
            {
                if (firstBlock)
                {
                    Endian.Bytes(BlockType.SectionHeader, 4, false).CopyTo(head, 0);
                    stream.ReadExactly(head, 4, 4);
                    firstBlock = false;
                }
                else if (!Endian.ReadRecord(stream, head))
                {
                    return null;
                }

                uint type = (uint)Endian.Read(head.AsSpan(0, 4), bigEndian);
                if (type == BlockType.SectionHeader)
                {
                    var magic = new byte[4];
                    stream.ReadExactly(magic);
                    bigEndian = Endian.Read(magic, false) != ByteOrderMagic;
                    interfaces.Clear();
                }

                // The body runs from after the length to the trailing length, included.
                var body = new byte[Endian.Read(head.AsSpan(4, 4), bigEndian) - (type == BlockType.SectionHeader ? 12UL : 8UL)];
                stream.ReadExactly(body);

                switch (type)
                {
                    case BlockType.InterfaceDescription:
                        byte resolution = 6;
                        for (int offset = 8; offset + 4 <= body.Length - 4;)
                        {
                            var code = Endian.Read(body.AsSpan(offset, 2), bigEndian);
                            var length = (int)Endian.Read(body.AsSpan(offset + 2, 2), bigEndian);
                            if (code == 0)
                                break;
                            if (code == 9)
                                resolution = body[offset + 4];
                            offset += 4 + (length + 3) / 4 * 4;
                        }
                        interfaces.Add(((LinkTypes)Endian.Read(body.AsSpan(0, 2), bigEndian),
                            (uint)Endian.Read(body.AsSpan(4, 4), bigEndian), TicksPerSecond(resolution)));
                        break;

                    case BlockType.EnhancedPacket:
                    case BlockType.Packet:
                        // The same layout, but the old block has a 16-bit interface id and a drops count.
                        var id = (int)Endian.Read(body.AsSpan(0, type == BlockType.Packet ? 2 : 4), bigEndian);
                        var ticks = Endian.Read(body.AsSpan(4, 4), bigEndian) << 32 | Endian.Read(body.AsSpan(8, 4), bigEndian);
                        var captured = (int)Endian.Read(body.AsSpan(12, 4), bigEndian);
                        var ticksPerSecond = interfaces[id].TicksPerSecond;
                        linkType = interfaces[id].LinkType;
                        return new PcapPacket((ulong)(ticks / ticksPerSecond), (ulong)(ticks % ticksPerSecond * 1000000 / ticksPerSecond),
                            body.AsSpan(20, captured).ToArray());

                    case BlockType.SimplePacket:
                        // No timestamp; interface 0; captured length bounded by its snap length.
                        var original = Endian.Read(body.AsSpan(0, 4), bigEndian);
                        var snapLength = interfaces[0].SnapLength;
                        var size = (int)Math.Min(Math.Min(original, snapLength == 0 ? original : snapLength), (ulong)body.Length - 8);
                        linkType = interfaces[0].LinkType;
                        return new PcapPacket(0, 0, body.AsSpan(4, size).ToArray());
                }
            }
        }

        public void Close()
        {
            stream.Dispose();
        }
    }
}
