using Sylenix.CS.Attributes;

namespace Sylenix.IO.Ports.ComPort.Extensions;

/// <summary>
/// The Display text is the name shown to users; the member name is used in code.
/// </summary>
public enum DeviceType
{
    [Display("EPD Reader")]
    EpdReader,
    [Display("Telemetry")]
    Telemetry,

    // Other names the callers use for the same two types.
    Primary = EpdReader,
    Reader = EpdReader,
    Epd = EpdReader,
    TelemetryReceiver = Telemetry
}
