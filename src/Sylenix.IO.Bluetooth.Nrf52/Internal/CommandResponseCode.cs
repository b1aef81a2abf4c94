namespace Sylenix.IO.Bluetooth.Nrf52.Internal;

/// <summary>
/// Defines an OS independent code that can be used to return the command response code
/// or the exceptional condition that generated the response
/// </summary>
public enum CommandResponseCode
{
    /// <summary>
    /// These values go over the wire as numbers and must not be renumbered.
    /// </summary>
    OK = 0x0,
    
    UnknownMethod = 0x1,

    BadCrc = 0x2,
}
