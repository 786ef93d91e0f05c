/*
 * Tests for Radiotap.Parse, which reads a radiotap capture header, returns its length and lists
 * its decoded fields by name. Each test builds a little-endian packet byte by byte, parses it,
 * then checks either the returned length and field values or, for bad headers, a zero result with
 * no fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrivo.Radiotap;
using Xunit;

public class RadiotapTests
{
    /// <summary>
    /// Single throws unless exactly one field has the name, so each lookup also asserts the field
    /// was reported once.
    /// </summary>
    private static object Field(List<(string, object)> fields, string name) => fields.Single(x => x.Item1 == name).Item2;

    [Fact]
    public void ParsesAlignedFieldsOfTheFirstPresentWord()
    {
        // TSFT, flags, rate, channel, dBm signal: TSFT is 8-aligned right after the 8-byte header.
        var header = new List<byte> { 0, 0, 0, 0 };
        // Bits 0, 1, 2, 3 and 5 select TSFT, flags, rate, channel and dBm signal; one word, so the
        // fields start at offset 8.
        header.AddRange(BitConverter.GetBytes((uint)(1 << 0 | 1 << 1 | 1 << 2 | 1 << 3 | 1 << 5)));
        header.AddRange(BitConverter.GetBytes(0x0102030405060708UL));
        header.AddRange(new byte[] { 0x10, 12 });
        header.AddRange(BitConverter.GetBytes((ushort)5180));
        header.AddRange(BitConverter.GetBytes((ushort)0x0140));
        // Fields end at offset 22: TSFT 8–15, flags 16, rate 17, channel 18–21, signal 22, so
        // length is 23.
        header.Add(unchecked((byte)-42));
        var length = header.Count;
        // Only the low length byte is set; 23 fits and header[3] stays 0.
        header[2] = (byte)length;
        header.AddRange(new byte[] { 0x80, 0x00 }); // the 802.11 frame that follows

        Assert.Equal(length, Radiotap.Parse(header.ToArray(), out var fields));
        Assert.Equal(0x0102030405060708UL, Field(fields, "TSFT"));
        Assert.Equal((byte)0x10, Field(fields, "flags"));
        Assert.Equal((byte)12, Field(fields, "rate"));
        Assert.Equal((ushort)5180, Field(fields, "chan_freq"));
        Assert.Equal((ushort)0x0140, Field(fields, "chan_flags"));
        Assert.Equal((sbyte)-42, Field(fields, "dbm_antsignal"));
    }

    [Fact]
    public void FieldsStartAfterAnExtendedPresentWord()
    {
        // Bit 31 chains a second present word; the flags and signal fields follow both words.
        var packet = new List<byte> { 0, 0, 14, 0 };
        // Two present words give 4 + 4 + 4 = 12 bytes, and the two one-byte fields make 14.
        packet.AddRange(BitConverter.GetBytes(1u << 31 | 1u << 1 | 1u << 5));
        packet.AddRange(BitConverter.GetBytes(0u));
        packet.AddRange(new byte[] { 0x02, 0xC4 });

        Assert.Equal(14, Radiotap.Parse(packet.ToArray(), out var fields));
        Assert.Equal((byte)0x02, Field(fields, "flags"));
        Assert.Equal((sbyte)-60, Field(fields, "dbm_antsignal"));
    }

    [Theory]
    [InlineData(new byte[] { 1, 0, 8, 0, 0, 0, 0, 0 })]       // version 1
    [InlineData(new byte[] { 0, 0, 12, 0, 0, 0, 0, 0 })]      // length past the data
    [InlineData(new byte[] { 0, 0, 4, 0, 0, 0, 0, 0 })]       // length shorter than the header
    [InlineData(new byte[] { 0, 0, 8, 0 })]                   // shorter than the fixed header
    public void InvalidHeaderReturnsZero(byte[] packet)
    {
        // Every rejected header must return 0 and leave the field list empty.
        Assert.Equal(0, Radiotap.Parse(packet, out var fields));
        Assert.Empty(fields);
    }
}
