using Sylenix.ElectronicDosemeter.Dmc.Extensions;

namespace System.IO;

public static class BinaryWriterExtensions
{
    /// <summary>
    ///     Write a 16-bit ushort, with option to write bytes with inverted endianness.
    /// </summary>
    /// <param name="writer">Binary writer.</param>
    /// <param name="value">Value to write as bytes.</param>
    /// <param name="invertEndian">True converts to big endian value.</param>
    public static void Write(this BinaryWriter writer, ushort value, bool invertEndian = false)
    {
        // On a little endian host, inverting writes big endian; 0x1234 goes out as 12 34.
        if (invertEndian)
            writer.WriteInvertedBytes(BitConverter.GetBytes(value));
        else
            writer.Write(value);
    }

    private static void WriteInvertedBytes(this BinaryWriter writer, byte[] buffer)
    {
        // Reverses the caller's array in place; callers here pass a fresh array from GetBytes.
        Array.Reverse(buffer);
        writer.Write(buffer);
    }

    /// <summary>
    /// Writes the byte layout produced by ToDmcDateTimeBytes, which is meant to match what
    /// ReadDmcDateTime expects.
    /// </summary>
    public static void WriteDmcDateTime(this BinaryWriter reader, DateTimeOffset value)
    {
        reader.Write(value.ToDmcDateTimeBytes());
    }

    public static void WriteDmcDate(this BinaryWriter reader, DateOnly value)
    {
        reader.Write(value.ToDmcDateBytes());
    }
}
