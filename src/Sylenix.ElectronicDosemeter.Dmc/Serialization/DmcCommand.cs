/*
 * One-byte command codes, with separate values for requests and for responses.
 */
namespace Sylenix.ElectronicDosemeter.Dmc.Serialization
{
    internal enum DmcCommand : byte
    {
        FunctionResponse = 0x09,
        StatusResponse = 0x0D,

        FunctionRequest = 0x48,
        StatusRequest = 0x4C,
    }
}
