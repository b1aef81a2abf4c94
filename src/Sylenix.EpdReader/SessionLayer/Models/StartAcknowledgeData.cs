/*
 * Acknowledgement payload for start responses: a uint address, then a uint maximum baud rate that
 * defaults to 115200.
 */
using BinarySerialization;

namespace Sylenix.EpdReader.SessionLayer.Models
{
    public class StartAcknowledgeData : SessionData
    {
        [FieldOrder(0)]
        public uint Address { get; set; }

        [FieldOrder(1)]
        public uint MaxBaudRate { get; set; } = 115200;
    }
}
