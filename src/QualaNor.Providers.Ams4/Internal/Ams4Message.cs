/*
 * Message layout of address, length and frame type bytes followed by a payload whose class
 * BinarySerializer picks from FrameType.
 */
using BinarySerialization;
using QualaNor.Providers.Ams4.Framing;

namespace QualaNor.Providers.Ams4.Internal
{
    class Ams4Message
    {
        [FieldOrder(0)]
        public byte Address { get; set; }

        /// <summary>
        /// No attribute ties the payload size to this byte.
        /// </summary>
        [FieldOrder(1)]
        public byte Length { get; set; }

        [FieldOrder(2)]
        public Ams4FrameType FrameType { get; set; }

        /// <summary>
        /// Only CurrentData has a mapped payload class.
        /// </summary>
        [FieldOrder(3)]
        [Subtype(nameof(FrameType), Ams4FrameType.CurrentData, typeof(Ams4MeasurementData))]
        public Ams4Data Data { get; set; }
    }
}
