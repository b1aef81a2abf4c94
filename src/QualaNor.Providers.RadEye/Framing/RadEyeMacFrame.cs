/*
 * Frame carrying a MAC address as exactly six bytes, fixed by FieldLength.
 */
using BinarySerialization;
using System.Collections.Generic;

namespace QualaNor.Providers.RadEye.Framing
{
    public class RadEyeMacFrame : RadEyeFrame
    {
        [FieldOrder(0)]
        [FieldLength(6)]
        public List<byte> MacAddress;
    }
}
