/*
 * Frame carrying the serial number as a fixed 20-byte string field.
 */
using BinarySerialization;

namespace QualaNor.Providers.RadEye.Framing
{
    public class RadEyeSerialNumberFrame : RadEyeFrame
    {
        [FieldOrder(1)]
        [FieldLength(20)]
        public string SerialNumber;
    }
}
