// Replacement for the PcapngUtils library, written for this project from its callers
// (ScanSession): the packet, and the pcap (libpcap) reader and writer.
using System;
using System.IO;
using PcapngUtils.Common;

namespace PcapngUtils.Pcap
{
    public class PcapPacket : IPacket
    {
        public PcapPacket(ulong seconds, ulong microseconds, byte[] data)
        {
            Seconds = seconds;
            Microseconds = microseconds;
            Data = data;
        }

        public ulong Seconds { get; }
        public ulong Microseconds { get; }
        public byte[] Data { get; }
    }

    /// <summary>
    /// Writes a pcap file: the global header, then one record header and the data per packet.
    /// </summary>
    public class PcapWriter
    {
        private const uint MicrosecondMagic = 0xA1B2C3D4;
        private const uint NanosecondMagic = 0xA1B23C4D;
        private const int SnapLength = 65535;

        private readonly Stream stream;
        private readonly bool nanoseconds;
        private readonly bool bigEndian;

        /// <param name="nanoseconds">Stamps records in nanoseconds (magic 0xA1B23C4D) instead of microseconds.</param>
        /// <param name="reverseByteOrder">Writes in the byte order opposite to this machine's.</param>
        public PcapWriter(string path, bool nanoseconds, bool reverseByteOrder, LinkTypes linkType)
        {
            this.nanoseconds = nanoseconds;
            bigEndian = reverseByteOrder == BitConverter.IsLittleEndian;
            stream = File.Create(path);

            Endian.Write(stream, nanoseconds ? NanosecondMagic : MicrosecondMagic, 4, bigEndian);
            Endian.Write(stream, 2, 2, bigEndian);  // version 2.4
            Endian.Write(stream, 4, 2, bigEndian);
            Endian.Write(stream, 0, 4, bigEndian);  // thiszone
            Endian.Write(stream, 0, 4, bigEndian);  // sigfigs
            Endian.Write(stream, SnapLength, 4, bigEndian);
            Endian.Write(stream, (ulong)linkType, 4, bigEndian);
        }

        public void WritePacket(IPacket packet)
        {
            Endian.Write(stream, packet.Seconds, 4, bigEndian);
            Endian.Write(stream, nanoseconds ? packet.Microseconds * 1000 : packet.Microseconds, 4, bigEndian);
            Endian.Write(stream, (ulong)packet.Data.Length, 4, bigEndian);  // captured length
            Endian.Write(stream, (ulong)packet.Data.Length, 4, bigEndian);  // original length
            stream.Write(packet.Data);
        }

        public void Close()
        {
            stream.Dispose();
        }
    }

    /// <summary>
    /// Reads a pcap file in either byte order, stamped in microseconds or nanoseconds.
    /// </summary>
    internal class PcapReader : IReader
    {
        private readonly Stream stream;
        private readonly bool bigEndian;
        private readonly bool nanoseconds;
        private readonly LinkTypes linkType;

        public PcapReader(Stream stream, byte[] magic)
        {
            this.stream = stream;
            switch ((uint)Endian.Read(magic, false))
            {
                case 0xA1B2C3D4: break;
                case 0xA1B23C4D: nanoseconds = true; break;
                case 0xD4C3B2A1: bigEndian = true; break;
                case 0x4D3CB2A1: bigEndian = true; nanoseconds = true; break;
                default: throw new InvalidDataException("Not a pcap or pcapng capture.");
            }

            // The rest of the global header: version, thiszone, sigfigs, snaplen, link type.
            var header = new byte[20];
            stream.ReadExactly(header);
            // The upper bits of the last field carry the FCS length, not the link type.
            linkType = (LinkTypes)(Endian.Read(header.AsSpan(16, 4), bigEndian) & 0xFFFF);
        }

        public IPacket? ReadNextPacket(out LinkTypes linkType)
        {
            linkType = this.linkType;
            var header = new byte[16];
            if (!Endian.ReadRecord(stream, header))
                return null;

            ulong seconds = Endian.Read(header.AsSpan(0, 4), bigEndian);
            ulong fraction = Endian.Read(header.AsSpan(4, 4), bigEndian);
            var data = new byte[Endian.Read(header.AsSpan(8, 4), bigEndian)];
            stream.ReadExactly(data);
            return new PcapPacket(seconds, nanoseconds ? fraction / 1000 : fraction, data);
        }

        public void Close()
        {
            stream.Dispose();
        }
    }
}
