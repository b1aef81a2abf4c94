/*
 * Byte-sized tags naming five frame kinds: MAC address, auto status, units, type and serial
 * number.
 */
namespace QualaNor.Providers.RadEye.Framing
{
    public enum FrameType : byte
    {
        MacAddress = 1,
        AutoStatus = 2,
        ValueUnits = 3,
        Type = 4,
        SerialNumber = 5,
    }
}
