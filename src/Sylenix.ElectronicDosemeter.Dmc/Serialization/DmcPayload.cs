/*
 * Holds the header fields shared by DMC payloads; ReaderId is 0xFF unless it is set.
 */
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;

namespace Sylenix.ElectronicDosemeter.Dmc.Serialization;

internal abstract class DmcPayload
{
    public byte ReaderId { get; set; } = 0xFF;
    public DmcPayloadType PayloadType { get; set; }
    public byte Sequence { get; set; }
    public string SerialNumber { get; set; }
    public DmcCommand Command { get; set; }
}
