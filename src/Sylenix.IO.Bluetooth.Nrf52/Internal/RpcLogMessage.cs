/*
 * Carries one logged text line and its severity as a MessagePack map.
 */
namespace Sylenix.IO.Bluetooth.Nrf52.Internal;

using MessagePack;
using Microsoft.Extensions.Logging;

[MessagePackObject(false)]
class RpcLogMessage
{
    [Key("log")]
    public string? LogMessage { get; set; }

    [Key("level")] public LogLevel Level { get; set; }
}
