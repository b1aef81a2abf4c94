/*
 * Extends BinaryReader to read the fixed formats of DMC data: padded or null-terminated text,
 * day-month-year dates and date-times with a year byte counted from 2000, enums stored in one, two
 * or four bytes, and integers in either byte order. ReadDmcDateTime reads six bytes and passes
 * them to ToDateTimeOffset, and the wider enum readers build on the integer readers.
 */
using System.Text;

namespace System.IO;

public static class BinaryReaderExtensions
{
    /// <param name="length">Equivalent to 'byte[length]' in fixed ASCII type</param>
    public static string ReadString(this BinaryReader reader, int length)
    {
        // Read the fixed-length char array
        var data = reader.ReadChars(length);

        // Find the position of the null terminator, if it exists
        var terminatorIndex = Array.IndexOf(data, '\0');
        // With no terminator all chars are kept; with one at index 3 of an 8-char field, only the
        // first three are kept.
        var actualLength = terminatorIndex < 0 ? data.Length : terminatorIndex;

        // Convert the char array to a string, ignoring the null terminator
        var result = new string(data, 0, actualLength).Trim();
        return result;
    }

    public static string ReadNullTerminatedString(this BinaryReader reader)
    {
        var stringBuilder = new StringBuilder();
        // Reads one char at a time until a zero char; ReadChar throws at the end of the stream, so
        // an unterminated string never returns.
        while (true)
        {
            var char1 = reader.ReadChar();
            if (char1 == '\0') break;
            stringBuilder.Append(char1);
        }

        // The terminator is not appended, and surrounding whitespace is trimmed.
        var result = stringBuilder.ToString().Trim();
        return result;
    }

    public static DateOnly ToDateOnly(this byte[] bytes)
    {
        // Ensure the byte array has at least 3 elements
        if (bytes.Length < 3)
            throw new ArgumentException("Byte array must be at least 3 bytes long to represent a DMC date.");

        // Extract day, month, and year from the array
        var day   = bytes[0];
        var month = bytes[1];
        // The year byte is an offset from 2000, so a byte of 24 gives 2024, and the range is 2000
        // to 2255.
        var year  = 2000 + bytes[2];
        
        try
        {
            return new DateOnly(year, month, day);
        }
        catch (ArgumentOutOfRangeException ex)
        {
            // Out-of-range parts, such as month 13 or day 31 in April, are rethrown as
            // ArgumentException with every part in the message.
            throw new ArgumentException($"Invalid date components in byte array. Year: {year}, Month: {month}, Day: {day}", ex);
        }
    }


    public static DateTimeOffset ToDateTimeOffset(this byte[] bytes)
    {
        // Ensure the byte array has at least 6 elements
        if (bytes.Length < 6)
            throw new ArgumentException("Byte array must be at least 6 bytes long to represent a DMC date time.");

        // Extract day, month, year extensions, hours, minutes and seconds from the array
        var day     = bytes[0];
        var month   = bytes[1];
        var year    = 2000 + bytes[2];
        var hours   = bytes[3];
        var minutes = bytes[4];
        var seconds = bytes[5];

        try
        {
            // The offset is zero, so the value is taken as UTC.
            return new DateTimeOffset(year, month, day, hours, minutes, seconds, TimeSpan.Zero);
        }
        catch (ArgumentOutOfRangeException ex)
        {
            throw new ArgumentException($"Invalid date components in byte array. Year: {year}, Month: {month}, Day: {day}, Hours: {hours}, Minutes: {minutes}, Seconds: {seconds}", ex);
        }
    }


    public static DateTimeOffset ReadDmcDateTime(this BinaryReader reader)
    {
        // Near the end of the stream ReadBytes may return fewer than six bytes, which
        // ToDateTimeOffset then rejects.
        var buffer   = reader.ReadBytes(6);
        var dateTime = ToDateTimeOffset(buffer);
        return dateTime;
    }

    public static T ReadEnumByte<T>(this BinaryReader reader)
    {
        // Any byte value is converted, even one not defined in T, and T must be an enum type.
        return (T)Enum.ToObject(typeof(T), reader.ReadByte());
    }

    public static T ReadEnumUInt16<T>(this BinaryReader reader, bool invertEndian = false)
    {
        return (T)Enum.ToObject(typeof(T), reader.ReadUInt16(invertEndian));
    }

    public static T ReadEnumUInt32<T>(this BinaryReader reader, bool invertEndian = false)
    {
        return (T)Enum.ToObject(typeof(T), reader.ReadUInt32(invertEndian));
    }

    public static ushort ReadUInt16(this BinaryReader reader, bool invertEndian = false)
    {
        // The bytes are reversed before BitConverter reads them, so on a little-endian machine the
        // stream bytes 0x01 0x02 give 0x0102.
        if (invertEndian)
            return BitConverter.ToUInt16(reader.ReadInvertedBytes(2), 0);

        return reader.ReadUInt16();
    }

    public static uint ReadUInt32(this BinaryReader reader, bool invertEndian = false)
    {
        if (invertEndian)
            return BitConverter.ToUInt32(reader.ReadInvertedBytes(4), 0);

        return reader.ReadUInt32();
    }


    private static byte[] ReadInvertedBytes(this BinaryReader reader, int byteCount)
    {
        var bytes = reader.ReadBytes(byteCount);
        Array.Reverse(bytes);
        return bytes;
    }
}
