/*
 * One-byte payload type codes, separating control and command payloads from their responses.
 */
namespace Sylenix.ElectronicDosemeter.Dmc.Serialization
{
    internal enum DmcPayloadType : byte
    {
        Control = 0xA2,

        ControlResponse = 0xA9,

        CommandResponse = 0xA5,

        Command = 0xAE,
    }
}
