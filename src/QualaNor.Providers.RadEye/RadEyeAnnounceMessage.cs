/*
 * Describes the binary layout of one announce payload for BinarySerializer: an RSSI byte, six
 * address bytes, a sequence number byte, the frame type, then the frame itself.
 */
using BinarySerialization;
using QualaNor.Providers.RadEye.Framing;
using System;
using System.Collections.Generic;

namespace QualaNor.Providers.RadEye
{
    public class RadEyeAnnounceMessage
    {
        [FieldOrder(0)]
        public byte Rssi { get; set; }

        [FieldCount(6)]
        [FieldOrder(1)]
        public List<byte> Address { get; set; }

        [FieldOrder(2)]
        public byte SequenceNumber { get; set; }

        [FieldOrder(3)]
        public FrameType DataType;

        /// <summary>
        /// The frame's class is picked from the DataType value read just before it.
        /// </summary>
        [FieldOrder(4)]
        [Subtype(nameof(DataType), FrameType.MacAddress, typeof(RadEyeMacFrame))]
        [Subtype(nameof(DataType), FrameType.AutoStatus, typeof(RadEyeAutoStatusFrame))]
        [Subtype(nameof(DataType), FrameType.ValueUnits, typeof(RadEyeValueUnitsFrame))]
        [Subtype(nameof(DataType), FrameType.Type, typeof(RadEyeTypeFrame))]
        [Subtype(nameof(DataType), FrameType.SerialNumber, typeof(RadEyeSerialNumberFrame))]
        public RadEyeFrame Frame;
    }
}
