/*
 * Describes one received message: a one-byte Rssi value, six address bytes, a sequence byte and a
 * one-byte frame code make nine header bytes, followed by a frame whose class depends on that
 * code.
 */
using BinarySerialization;
using QualaNor.Providers.TruDose.Framing;
using System.Collections.Generic;

namespace QualaNor.Providers.TruDose
{
    public class TruDoseMessage
    {
        [FieldOrder(0)]
        public byte Rssi { get; set; }

        [FieldOrder(1), FieldCount(6u)]
        public List<byte> Address { get; set; }

        [FieldOrder(2)]
        public byte SequenceNumber { get; set; }

        [FieldOrder(3)]
        public FrameType DataType;

        /// <summary>
        /// Each Subtype line maps one FrameType code to its frame class, so DataType must stay
        /// ordered before this field; code 3 yields a TruDoseStatus and code 5 a
        /// TruDoseOffModeData.
        /// </summary>
        [FieldOrder(4)]
        [Subtype(nameof(DataType), FrameType.Measurements1, typeof(TruDoseMeasurements1))]
        [Subtype(nameof(DataType), FrameType.Measurements2, typeof(TruDoseMeasurements2))]
        [Subtype(nameof(DataType), FrameType.Status, typeof(TruDoseStatus))]
        [Subtype(nameof(DataType), FrameType.OffMode, typeof(TruDoseOffModeData))]
        [Subtype(nameof(DataType), FrameType.WearerId, typeof(TruDoseWearerIdentity))]
        [Subtype(nameof(DataType), FrameType.WearerName1, typeof(TruDoseWearerName1))]
        [Subtype(nameof(DataType), FrameType.WearerName2, typeof(TruDoseWearerName2))]
        public TruDoseFrame Frame;
    }
}
