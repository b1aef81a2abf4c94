using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Extensions;

using System;
using System.Text;

public static class StringWriterExtensions
{
    /// <summary>
    /// Writes a uint (0–999000) to the StringWriter in 4 characters, with truncation and clamping.
    /// </summary>
    public static void WriteUInt32(this StringWriter writer, uint value)
    {
        // The largest value that fits is 999 * 10^3, so anything above that is clamped to "9993".
        if (value > 999000)
        {
            writer.Write("9993");
            return;
        }

        int exponent = 0;
        // Drops low digits until three are left, so precision is lost; for example 123456 is
        // written as "1233", meaning 123 * 10^3.
        while (value >= 1000)
        {
            value /= 10;
            exponent++;
        }
        writer.Write(value.ToString("D3"));
        writer.Write(exponent.ToString("D1"));
    }

    /// <summary>
    /// Writes a decimal (0–99) as a 2-digit hexadecimal byte-character string
    /// to the StringWriter.
    /// </summary>
    public static void WriteBcdByte(this StringWriter writer, byte value)
    {
        // Writes decimal digits, which read as hex spell out the BCD byte; 45 becomes "45".
        writer.Write(value.ToString("D2"));
    }

    /// <summary>
    /// Writes a string as a packed 5-bit text string to the StringWriter,
    /// with the specified number of output bytes.
    /// </summary>
    public static void WriteDmcPacked5BitText(this StringWriter writer, string text, int byteCount)
    {
        var bytes = EncodePacked5BitText(text, byteCount);
        writer.Write(BitConverter.ToString(bytes).Replace("-", string.Empty));
    }

    /// <summary>
    /// Writes a DateOnly to the StringWriter as 3 bytes of BCD-encoded hex string
    /// (day, month, year&lt;=99).
    /// </summary>
    public static void WriteDmc2000Date(this StringWriter writer, DateOnly date)
    {
        var bytes = new byte[3];
        // Each field is packed as a BCD nibble pair; day 25 becomes 0x25 and is written as "25".
        bytes[0] = (byte)((date.Day / 10 << 4) | (date.Day % 10)); // Day
        bytes[1] = (byte)((date.Month / 10 << 4) | (date.Month % 10)); // Month
        bytes[2] = (byte)(((date.Year % 100) / 10 << 4) | (date.Year % 10)); // Year (2-digit)
        writer.Write(BitConverter.ToString(bytes).Replace("-", string.Empty));
    }

    /// <summary>
    /// Writes a DateTimeOffset to the StringWriter as 6 bytes of BCD-encoded hex string
    /// (day, month, year&lt;=99, hour, minute, second).
    /// </summary>
    public static void WriteDmc2000DateTime(this StringWriter writer, DateTimeOffset dt)
    {
        // The date and time are written in UTC, so the local offset is dropped.
        var dtu = dt.UtcDateTime;
        var bytes = new byte[6];
        bytes[0] = (byte)((dtu.Day / 10 << 4) | (dtu.Day % 10)); // Day
        bytes[1] = (byte)((dtu.Month / 10 << 4) | (dtu.Month % 10)); // Month
        bytes[2] = (byte)(((dtu.Year % 100) / 10 << 4) | (dtu.Year % 10)); // Year (2-digit)
        bytes[3] = (byte)((dtu.Hour / 10 << 4) | (dtu.Hour % 10)); // Hour
        bytes[4] = (byte)((dtu.Minute / 10 << 4) | (dtu.Minute % 10)); // Minute
        bytes[5] = (byte)((dtu.Second / 10 << 4) | (dtu.Second % 10)); // Second
        writer.Write(BitConverter.ToString(bytes).Replace("-", string.Empty));
    }

    public static byte[] EncodePacked5BitText(string text, int byteCount)
    {
        text ??= string.Empty;
        // Pairs are built for ceil(byteCount / 2) groups of three characters; for an odd byteCount
        // the last byte is cut off below.
        int chars = (int)Math.Ceiling(byteCount / 2.0);
        int letters = chars * 3;
        // Text is cut or space padded to exactly three characters per pair.
        string t = text.Length >= letters ? text[..letters] : text.PadRight(letters, ' ');
        byte[] bytes = new byte[chars * 2];
        int bi = 0;

        for (int i = 0; i < letters; i += 3)
        {
            int a = MapIdx(t[i]);
            int b = MapIdx(t[i + 1]);
            int c = MapIdx(t[i + 2]);

            // The largest value is ((37 * 40) + 37) * 40 + 37 = 60717, which still fits in two
            // bytes.
            int combined = ((a * 40) + b) * 40 + c;

            bytes[bi++] = (byte)((combined >> 8) & 0xFF);
            bytes[bi++] = (byte)(combined & 0xFF);
        }

        if (bytes.Length > byteCount)
        {
            Array.Resize(ref bytes, byteCount);
        }
        return bytes;
    }

    public static void WriteBytesHex(this StringWriter w, byte[]? bytes)
    {
        if (bytes is null)
        {
            return;
        }

        for (var i = 0; i < bytes.Length; i++)
        {
            w.Write(bytes[i].ToString("X2"));
        }
    }

    public static void WriteHexByte(this StringWriter w, byte value)
    {
        w.Write(value.ToString("X2"));
    }

    /// <summary>
    /// Writes a ushort as 2 bytes (LOW HIGH) as 4 hex characters.
    /// </summary>
    public static void WriteUInt16FlagsLowHigh(this StringWriter w, ushort value)
    {
        // BitConverter follows the machine's byte order, so this is low byte first only on
        // little-endian hosts.
        var bytes = BitConverter.GetBytes(value);                 // [LOW, HIGH]
        w.Write(bytes[0].ToString("X2"));
        w.Write(bytes[1].ToString("X2"));
    }

    /// <summary>
    /// Writes an enum as a single uppercase hex byte (2 characters).
    /// </summary>
    public static void WriteEnumByte<T>(this StringWriter writer, T value) where T : Enum
    {
        byte byteValue = Convert.ToByte(value);
        writer.Write(byteValue.ToString("X2"));
    }

    /// <summary>
    /// Writes a decimal number as a fixed-width integer of 1..10 digits to the writer.
    /// </summary>
    public static void WriteNumber(this StringWriter writer, decimal value, int count)
    {
        if (count < 1 || count > 10)
        {
            throw new ArgumentOutOfRangeException(nameof(count), "Count must be between 1 and 10 to fit in a uint.");
        }

        // The cast truncates the fraction, and a value wider than count digits is written in full
        // rather than cut down.
        uint rounded = (uint)value;
        string format = new string('0', count);
        writer.Write(rounded.ToString(format));
    }

    /// <summary>
    /// Converts a TimeSpan into BCD-encoded H:M:S (3 bytes) and writes as hex string.
    /// </summary>
    public static void WriteDmc2000TimeSpan(this StringWriter writer, TimeSpan time)
    {
        writer.WriteBcdByte((byte)time.Hours);
        writer.WriteBcdByte((byte)time.Minutes);
        writer.WriteBcdByte((byte)time.Seconds);
    }

    /// <summary>
    /// Encodes a DMC text string and writes as hex bytes.
    /// </summary>
    public static void WriteDmcText(this StringWriter writer, string text, int byteCount)
    {
        const string CharSet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ ";

        var bytes = new byte[byteCount];
        for (int i = 0; i < byteCount; i++)
        {
            if (i < text.Length)
            {
                char ch = char.ToUpper(text[i]);
                int idx = CharSet.IndexOf(ch);
                // Characters outside the set become a space, which is the last index, 36.
                bytes[i] = idx >= 0 ? (byte)idx : (byte)(CharSet.Length - 1);
            }
            else
            {
                bytes[i] = (byte)(CharSet.Length - 1);
            }
        }
        // Writes byteCount bytes, padded with spaces, as two hex characters each.
        writer.Write(BitConverter.ToString(bytes).Replace("-", string.Empty));
    }

    public static byte[] PadWearerNameToBytes(string name, int length)
    {
        byte[] array = new byte[length];
        byte[] bytes = Encoding.ASCII.GetBytes(name);
        // Names that are too long are cut to length and short ones are zero padded; characters
        // that are not ASCII turn into '?'.
        Array.Copy(bytes, 0, array, 0, Math.Min(bytes.Length, length));
        return array;
    }

    /// <summary>
    /// Retrieves the rightmost 6 characters if input string is longer.
    /// Returns the input unchanged otherwise.
    /// </summary>
    public static string TruncateToLast6(string input)
    {
        var result = input;
        if (!string.IsNullOrEmpty(input) && input.Length > 6)
        {
            result = input[(input.Length - 6)..];
        }
        
        return result;
    }

    private static int MapIdx(char ch)
    {
        const string CharSet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ ";

        ch = char.ToUpperInvariant(ch);
        // Index 37 lies outside the set, so the reader decodes it back as '-'.
        if (ch == '-') return 37;       // skipped char
        if (ch == ' ') return 36;       // space is last valid
        int i = CharSet.IndexOf(ch);
        return i >= 0 ? i : 36;         // default to space
    }
}
