/*
 * Connect request payload: a uint address, then a uint baud rate that defaults to 115200.
 */
using BinarySerialization;

namespace Sylenix.EpdReader.SessionLayer.Models
{
    public class ConnectSessionData : SessionData
    {
        [FieldOrder(0)]
        public uint Address { get; set; }

        [FieldOrder(1)]
        public uint BaudRate { get; set; } = 115200;
    }
}
