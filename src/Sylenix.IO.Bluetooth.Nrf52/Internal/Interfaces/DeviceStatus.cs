/*
 * Carries the device's top-level status, serialized by MessagePack as a map whose keys are the
 * strings on each Key attribute.
 */
namespace Sylenix.IO.Bluetooth.Nrf52.Internal.Interfaces;

using MessagePack;
using Microsoft.Extensions.Logging;

[MessagePackObject(false)]
public class DeviceStatus
{
    [Key("isBluetoothEnabled")]
    public bool IsBluetoothEnabled { get; set; }

    [Key("isInfraRedEnabled")]
    public bool IsInfraRedEnabled { get; set; }

    [Key("isRfidEnabled")]
    public bool IsRfidEnabled { get; set; }

    /// <summary>
    /// Time since power up (ms)
    /// </summary>
    [Key("upTime")]
    public uint Uptime { get; set; }

    [Key("logLevel")]
    public LogLevel LogLevel { get; set; }

    /// <summary>
    /// Starts as '?' rather than the null character until a value is assigned.
    /// </summary>
    [Key("hardwareRevision")]
    public char HardwareRevision { get; set; } = '?';
}
