/*
 * Frame type codes carried in the third byte of each message.
 */
namespace QualaNor.Providers.Ams4.Framing
{
    public enum Ams4FrameType : byte
    {
        Status = 0x00,
        CurrentData = 0x01,
        InstrumentParameters = 0x10,
        DacIsotopList = 0x40
    }
}
