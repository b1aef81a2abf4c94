/*
 * Off-mode frame: a four-byte device id, one status byte and a four-byte calibration due value,
 * then 11 padding bytes, which bring the payload to 20 bytes.
 */
using BinarySerialization;
using QualaNor.Providers.TruDose.Flags;
using System.Collections.Generic;

namespace QualaNor.Providers.TruDose.Framing
{
    public class TruDoseOffModeData : TruDoseFrame, IEpdIdFrame
    {
        [FieldOrder(0)]
        public uint EpdId { get; set; }

        [FieldOrder(1)]
        public OffModeStatusFlags OffModeStatus { get; set; }

        [FieldOrder(2)]
        public uint CalDueDate { get; set; }

        [FieldOrder(3), FieldCount(11u)]
        public List<byte> Padding { get; set; }
    }
}
