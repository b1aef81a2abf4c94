using System;
using System.Collections.Generic;
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Extensions;

/// <summary>
/// Readers for the meter's fixed-width hex, BCD and decimal fields, each taking characters from the
/// reader in order.
/// </summary>
internal static class StringReaderExtensions
{
    /// <summary>
    /// Reads 2 characters to construct a single byte from hex.
    /// </summary>
    public static byte ReadHexByte(this StringReader reader)
    {
        var hex = ReadChars(reader, 2);
        return Convert.ToByte(hex, 16);
    }

    /// <summary>
    /// Reads 2*count characters to construct byte[count] from a hex string.
    /// </summary>
    public static byte[] ReadHexBytes(this StringReader reader, int count)
    {
        var result = new byte[count];
        for (var i = 0; i < count; i++)
        {
            result[i] = reader.ReadHexByte();
        }

        return result;
    }

    /// <summary>
    /// Reads 2 characters to construct a single byte from a BCD-encoded HEX string.
    /// </summary>
    public static byte ReadBcdByte(this StringReader reader)
    {
        // BCD digits are parsed as base 10, so "45" gives 45; a nibble above 9 makes the parse
        // throw.
        var dec = ReadChars(reader, 2);
        var result = Convert.ToByte(dec, 10);
        return result;
    }

    /// <summary>
    /// Reads 2*count characters to construct byte[count] from a BCD-encoded HEX string.
    /// </summary>
    public static byte[] ReadBcdBytes(this StringReader reader, int count)
    {
        var result = new byte[count];
        for (var i = 0; i < count; i++)
        {
            result[i] = reader.ReadBcdByte();
        }

        return result;
    }

    /// <summary>
    /// Converts a BCD-encoded 3-byte (6-character) hex string to a DateOnly.
    /// </summary>
    public static DateOnly ReadDmc2000Date(this StringReader reader)
    {
        var bytes = reader.ReadBcdBytes(3);
        var result = bytes.ToDateOnly();

        return result;
    }

    /// <summary>
    /// Converts a BCD-encoded 6-byte (12-character) hex string to a DateTimeOffset.
    /// </summary>
    public static DateTimeOffset ReadDmc2000DateTime(this StringReader reader)
    {
        var bytes = reader.ReadBcdBytes(6);
        var result = bytes.ToDateTimeOffset();

        return result;
    }

    public static T ReadEnumByte<T>(this StringReader reader) where T : Enum
    {
        var value = reader.ReadHexByte();
        var result = (T)Enum.ToObject(typeof(T), value);
        return result;
    }

    public static string ReadChars(this StringReader reader, int count)
    {
        var buffer = new char[count];
        // At the end of the input fewer characters come back, so callers may get a shorter string
        // and fail when they parse it.
        var readCount = reader.Read(buffer, 0, count);
        var result = new string(buffer, 0, readCount);

        return result;
    }

    /// <summary>
    /// Reads count decimal digits; at most 10 is allowed because uint.Parse can hold ten digits,
    /// though large ten-digit values still overflow.
    /// </summary>
    public static uint ReadNumber(this StringReader reader, int count)
    {
        if (count < 1 || count > 10)
        {
            throw new ArgumentOutOfRangeException(nameof(count), "Count must be between 1 and 10 to fit in a uint.");
        }

        var s = reader.ReadChars(count);
        var result = uint.Parse(s);
        return result;
    }

    /// <summary>
    /// Four digits: a three-digit mantissa and a one-digit power of ten; for example "1253" gives
    /// 125 * 10^3 = 125000.
    /// </summary>
    public static uint ReadUInt32(this StringReader reader)
    {
        var value = reader.ReadNumber(3);
        var exponent = reader.ReadNumber(1);

        var result = value * Math.Pow(10, exponent);
        return (uint)result;
    }

    /// <summary>
    /// Hours, minutes and seconds are read as BCD, so "123045" gives 12:30:45.
    /// </summary>
    public static TimeSpan ReadDmc2000TimeSpan(this StringReader reader)
    {
        var bytes = reader.ReadBcdBytes(3);
        var hours = bytes[0];
        var minutes = bytes[1];
        var seconds = bytes[2];

        var result = new TimeSpan(hours, minutes, seconds);
        return result;
    }

    /// <summary>
    /// Reads and decodes a packed 5-bit text string from a hex string in the reader.
    /// Assumes 3 characters per 2 bytes (5-bits each) and trims trailing spaces.
    /// </summary>
    public static string ReadDmcPacked5BitText(this StringReader reader, int byteCount)
    {
        var bytes = reader.ReadHexBytes(byteCount);
        var result = DecodePacked5BitText(bytes,0,byteCount);
        return result;
    }

    /// <summary>
    /// Reads and decodes a plain DMC text string from a hex string in the reader.
    /// </summary>
    public static string ReadDmcText(this StringReader reader, int length)
    {
        var bytes = reader.ReadHexBytes(length);
        var result = DecodeDmcText(bytes, 0, length);
        return result;
    }

    /// <summary>
    /// Each byte indexes the 37-character set; bytes past the set and positions past the data
    /// become spaces, and trailing spaces are trimmed.
    /// </summary>
    public static string DecodeDmcText(byte[] data, int offset, int length)
    {
        const string CharSet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ ";
        var chars = new char[length];
        for (var i = 0; i < length; i++)
        {
            if (offset + i < data.Length)
            {
                byte c = data[offset + i];
                chars[i] = c < CharSet.Length ? CharSet[c] : ' ';
            }
            else
            {
                chars[i] = ' ';
            }
        }

        return new string(chars).TrimEnd();
    }

    /// <summary>
    /// Each 16-bit big-endian pair holds three base-40 digits; for example 0x0001 gives "001" and
    /// 0x0640 (1600) gives "100".
    /// </summary>
    public static string DecodePacked5BitText(byte[] data, int offset, int byteCount)
    {
        const string CharSet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ ";
        var sb = new List<char>();
        // A trailing odd byte is ignored, because only whole pairs can be decoded.
        while (byteCount >= 2 && offset + 1 < data.Length)
        {
            ushort combined = (ushort)((data[offset] << 8) | data[offset + 1]);
            byte c2 = (byte)(combined % 40); combined -= c2; combined /= 40;
            byte c1 = (byte)(combined % 40); combined -= c1; combined /= 40;
            byte c0 = (byte)(combined);
            // Digits 37 to 39 have no character and are shown as '-'.
            sb.Add(c0 < CharSet.Length ? CharSet[c0] : '-');
            sb.Add(c1 < CharSet.Length ? CharSet[c1] : '-');
            sb.Add(c2 < CharSet.Length ? CharSet[c2] : '-');
            offset += 2; byteCount -= 2;
        }
        return new string(sb.ToArray()).TrimEnd();
    }
}
