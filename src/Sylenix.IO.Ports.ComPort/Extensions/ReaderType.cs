/*
 * Byte-backed reader kinds, with Unknown as zero, the default value.
 */
namespace Sylenix.IO.Ports.ComPort.Extensions;

public enum ReaderType : byte
{
    Unknown = 0,
    InfraRed,
    NearField,
    Bluetooth,
    CombinedReader,
    Telemetry
}
