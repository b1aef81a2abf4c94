/*
 * Selects task ID fields by position: Name is 0 and PrimaryIdentity is 1.
 */
namespace Sylenix.EpdReader.CommandLayer.TruDose
{
    public enum TaskIdType : byte
    {
        Name,
        PrimaryIdentity
    }
}
