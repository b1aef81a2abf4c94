/*
 * Builds the Mk2 issue-EPD request body: up to 12 decimal digits are taken from the given bytes,
 * left-padded with the value 11 and packed two per byte, preceded by a length byte.
 */
namespace Sylenix.EpdReader.CommandLayer.Mk2;

using BinarySerialization;

internal class Mk2IssueEpdRequest : CommandData
{
    public const int MAX_DATA_LENGTH = 12;

    public override int? GetMaxLength()
    {
        return 13;
    }

    public Mk2IssueEpdRequest() { }

    public Mk2IssueEpdRequest(IEnumerable<byte> wearerId)
    {
        // Non-digit bytes are dropped, so "12-34" gives the same digits as "1234".
        List<byte> unpacked = wearerId.Select(m => (char)m)
                                .Where(char.IsDigit)
                                .Select(m => (byte)char.GetNumericValue(m))
                                .ToList();
        if (unpacked.Count < MAX_DATA_LENGTH)
        {
            unpacked.InsertRange(0, Enumerable.Repeat((byte)11, MAX_DATA_LENGTH - unpacked.Count));
        }
        if (unpacked.Count > MAX_DATA_LENGTH)
        {
            throw new ArgumentException($"{nameof(wearerId)} is too long ({unpacked.Count}). it must be shorter than {MAX_DATA_LENGTH}");
        }
        // For example, "12345" becomes [1,2,3,4,5] and is padded with seven 11s. It packs to 0xBB
        // 0xBB 0xBB 0xB1 0x23 0x45, so Length is 6.
        Data = Enumerable.Range(0, unpacked.Count / 2)
                    .Select(index =>
                        (byte)(
                          (unpacked[index * 2 + 1] & 0x0F) |
                          ((unpacked[index * 2] << 4) & 0xF0)
                        )
                    )
                    .ToList();
        Length = (byte)(Data.Count);
    }

    [FieldOrder(1)] public byte Length { get; set; }

    [FieldOrder(2)]
    [FieldCount(nameof(Length))]
    public List<byte> Data { get; set; }
}
