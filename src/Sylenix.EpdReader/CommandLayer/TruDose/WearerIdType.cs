/*
 * Wearer identity fields by position, from Name at 0 through ID3 at 3.
 */
namespace Sylenix.EpdReader.CommandLayer.TruDose
{
    public enum WearerIdType : byte
    {
        Name,
        PrimaryIdentity,
        ID2,
        ID3
    }
}
