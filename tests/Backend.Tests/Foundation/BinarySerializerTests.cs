/*
 * Round-trips attribute-described classes through BinarySerializer. FieldOrder sets each
 * property's position, FieldLength and FieldCount tie a field to another's byte size or item
 * count, and a string field is read up to a zero byte.
 */
using Sylenix.Serialization.Binary;
using Xunit;

namespace Backend.Tests.Foundation;

public class BinarySerializerTests
{
    public class Frame
    {
        /// <summary>
        /// Filled in on write. The test shows it holds the byte count after itself: 6 for a 7-byte
        /// frame.
        /// </summary>
        [FieldOrder(0), FieldLength(nameof(Length))]
        public byte Length { get; set; }

        [FieldOrder(1)]
        public byte Command { get; set; }

        [FieldOrder(2)]
        public byte Count { get; set; }

        /// <summary>
        /// The number of ushorts read is taken from Count.
        /// </summary>
        [FieldOrder(3), FieldCount(nameof(Count))]
        public ushort[] Values { get; set; }
    }

    [Fact]
    public void A_frame_is_written_with_its_length_and_read_back()
    {
        var bytes = BinarySerializer.Serialize(new Frame { Command = 0x12, Count = 2, Values = [0x0102, 0x0304] });

        // 1 (Length) + 1 (Command) + 1 (Count) + 2 × 2 (Values) = 7 bytes, and the first byte
        // holds 7 - 1 = 6.
        Assert.Equal(7, bytes.Length);
        Assert.Equal(6, bytes[0]);

        var frame = BinarySerializer.Deserialize<Frame>(bytes);
        Assert.Equal(0x12, frame.Command);
        Assert.Equal(new ushort[] { 0x0102, 0x0304 }, frame.Values);
    }

    public class Labelled
    {
        [FieldOrder(0)]
        public string Label { get; set; }

        [FieldOrder(1)]
        public byte After { get; set; }
    }

    [Fact]
    public void A_zero_terminated_string_is_read_whole_and_the_next_field_follows_it()
    {
        // "AB" ends at the zero byte, which is consumed, so 0x07 becomes After.
        var labelled = BinarySerializer.Deserialize<Labelled>([0x41, 0x42, 0x00, 0x07]);

        Assert.Equal("AB", labelled.Label);
        Assert.Equal(7, labelled.After);
    }
}
