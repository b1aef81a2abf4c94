/*
 * Byte codes in the message header that decide which frame class follows; values run 1 to 7.
 */
namespace QualaNor.Providers.TruDose.Framing
{
    public enum FrameType : byte
    {
        Measurements1 = 1,
        Measurements2 = 2,
        Status = 3,
        WearerId = 4,
        OffMode = 5,
        WearerName1 = 6,
        WearerName2 = 7
    }
}
