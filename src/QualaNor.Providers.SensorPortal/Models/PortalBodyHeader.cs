using BinarySerialization;
using Sylenix.Extensions;
using Sylenix.Logging;
using QualaNor.SensorTypes.Models;

namespace QualaNor.Providers.SensorPortal.Models
{
    public class PortalBodyHeader
    {
        [FieldOrder(0)] public uint Time { get; set; }
        [FieldOrder(1)] public uint Date { get; set; }
        [FieldOrder(2)] public ushort LatLead { get; set; }
        [FieldOrder(3)] public uint LatTail { get; set; }
        [FieldOrder(4)] public uint LongLead { get; set; }
        [FieldOrder(5)] public uint LongTail { get; set; }
        [FieldOrder(6)] public ushort Speed { get; set; }
        [FieldOrder(7)] public ushort Course { get; set; }
        [FieldOrder(8)] public ushort Altitude { get; set; }
        [FieldOrder(9)] public byte SatState { get; set; }
        [FieldOrder(10)] public byte Pdop { get; set; }
        [FieldOrder(11)] public byte Hdop { get; set; }
        [FieldOrder(12)] public byte Vdop { get; set; }
        [FieldOrder(13)] public byte Mfr { get; set; }
        [FieldOrder(14)] public byte Status { get; set; }
    }
}
