// Replacement for the PcapngUtils library, written for this project from its callers
// (ScanSession, ScanNetwork): the shared types and the reader factory.
using System;
using System.IO;
using PcapngUtils.Common;

namespace PcapngUtils.Common
{
    /// <summary>
    /// Link-layer header types (tcpdump.org link-layer header types).
    /// </summary>
    public enum LinkTypes
    {
        LINKTYPE_NULL = 0,
        LINKTYPE_IEEE802_11_RADIOTAP = 127,
        IEEE802_11_RADIOTAP = LINKTYPE_IEEE802_11_RADIOTAP,
    }

    public interface IPacket
    {
        ulong Seconds { get; }
        /// <summary>
        /// Fraction of the second in microseconds, whatever resolution the capture holds.
        /// </summary>
        ulong Microseconds { get; }
        byte[] Data { get; }
    }

    public interface IReader
    {
        /// <summary>
        /// Returns the next packet and the link type of its interface, or null at the end of the
        /// capture. A capture that ends inside a record throws EndOfStreamException.
        /// </summary>
        IPacket? ReadNextPacket(out LinkTypes linkType);

        void Close();
    }
}

namespace PcapngUtils
{
    public static class IReaderFactory
    {
        public static IReader GetReader(string path)
        {
            return GetReader(File.OpenRead(path));
        }

        /// <summary>
        /// Reads a pcap or pcapng capture from a stream that need not seek (a pipe or a socket).
        /// The reader owns the stream and closes it on Close.
        /// </summary>
        public static IReader GetReader(Stream stream)
        {
            var magic = new byte[4];
            try
            {
                stream.ReadExactly(magic);
                if (Endian.Read(magic, false) == Pcapng.BlockTypes.BlockType.SectionHeader)
                    return new Pcapng.PcapngReader(stream);
                return new Pcap.PcapReader(stream, magic);
            }
            catch
            {
                stream.Dispose();
                throw;
            }
        }
    }

    internal static class Endian
    {
        public static ulong Read(ReadOnlySpan<byte> bytes, bool bigEndian)
        {
            ulong value = 0;
            for (int i = 0; i < bytes.Length; i++)
                value |= (ulong)bytes[bigEndian ? bytes.Length - 1 - i : i] << (8 * i);
            return value;
        }

        public static byte[] Bytes(ulong value, int size, bool bigEndian)
        {
            var bytes = new byte[size];
            for (int i = 0; i < size; i++)
                bytes[bigEndian ? size - 1 - i : i] = (byte)(value >> (8 * i));
            return bytes;
        }

        public static void Write(Stream stream, ulong value, int size, bool bigEndian)
        {
            stream.Write(Bytes(value, size, bigEndian));
        }

        /// <summary>
        /// Fills the buffer from the stream. Returns false when the stream is already at its end,
        /// and throws EndOfStreamException when it ends part way.
        /// </summary>
        public static bool ReadRecord(Stream stream, byte[] buffer)
        {
            int count = stream.ReadAtLeast(buffer, buffer.Length, false);
            if (count == 0)
                return false;
            if (count < buffer.Length)
                throw new EndOfStreamException($"The capture ends inside a record ({count} of {buffer.Length} bytes).");
            return true;
        }
    }
}
