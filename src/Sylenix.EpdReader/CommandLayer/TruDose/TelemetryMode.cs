/*
 * Byte telemetry settings, where AllModes takes 255, the highest byte value.
 */
namespace Sylenix.EpdReader.CommandLayer.TruDose
{
    public enum TelemetryMode : byte
    {
        Off = 0,
        On = 1,
        AllModes = 255
    }
}
