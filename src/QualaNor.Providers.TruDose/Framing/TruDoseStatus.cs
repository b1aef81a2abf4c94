/*
 * Status frame in FieldOrder sequence: a one-byte device type, four-byte device id, four-byte
 * clock, four-byte system mask, two-byte fault mask, two padding bytes, two-byte alarm mask and
 * one-byte quality mask, 20 bytes in all. FieldLength(1) keeps the type field to one byte whatever
 * its enum width.
 */
using BinarySerialization;
using QualaNor.Providers.TruDose.Flags;
using QualaNor.SensorTypes.Epd.Enums;
using System.Collections.Generic;

namespace QualaNor.Providers.TruDose.Framing
{
    public class TruDoseStatus : TruDoseFrame, IEpdIdFrame
    {
        [FieldLength(1u), FieldOrder(0)]
        public EpdType EpdType { get; set; }

        [FieldOrder(1)]
        public uint EpdId { get; set; }

        [FieldOrder(2)]
        public uint EpdClock { get; set; }

        [FieldOrder(3)]
        public SystemStatusFlags EpdSystemStatus { get; set; }

        [FieldOrder(4)]
        public FaultStatusFlags EpdErrorStatus { get; set; }

        [FieldOrder(5), FieldCount(2u)]
        public List<byte> Padding { get; set; }

        [FieldOrder(6)]
        public AlarmStatusFlags EpdAlarmStatus { get; set; }

        [FieldOrder(7)]
        public DoseQualityFlags DoseQualityFlags { get; set; }
    }
}
