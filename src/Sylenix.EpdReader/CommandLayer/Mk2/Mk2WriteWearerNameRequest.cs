/*
 * Builds the Mk2 wearer-name request body: the given bytes are copied, right-padded with ASCII
 * spaces to 22 bytes, and sent after a length byte.
 */
namespace Sylenix.EpdReader.CommandLayer.Mk2;

using BinarySerialization;

internal class Mk2WriteWearerNameRequest : CommandData
{
    public const int MAX_DATA_LENGTH = 22;

    public override int? GetMaxLength()
    {
        return 23;
    }

    public Mk2WriteWearerNameRequest() { }

    public Mk2WriteWearerNameRequest(IEnumerable<byte> wearerId)
    {
        Data = [.. wearerId];
        // For example, a 5-byte name gains 17 spaces, so Length is always 22 on this path; more
        // than 22 bytes throws.
        if (Data.Count < MAX_DATA_LENGTH)
        {
            Data.AddRange(Enumerable.Repeat((byte)' ', MAX_DATA_LENGTH - Data.Count));
        }
        if (Data.Count > MAX_DATA_LENGTH)
        {
            throw new ArgumentException($"{nameof(wearerId)} is too long ({Data.Count}). it must be shorter than {MAX_DATA_LENGTH}");
        }
        Length = (byte)(Data.Count);
    }

    [FieldOrder(1)] public byte Length { get; set; }

    [FieldOrder(2)]
    [FieldCount(nameof(Length))]
    public List<byte> Data { get; set; }
}
