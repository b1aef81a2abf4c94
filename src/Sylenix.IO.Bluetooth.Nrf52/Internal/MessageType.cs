namespace Sylenix.IO.Bluetooth.Nrf52.Internal;

/// <summary>
/// The various types of messages that the EDD can send
/// </summary>
enum MessageType : byte
{
    /// <summary>
    /// A log message that was batched up from an error or a warning
    /// </summary>
    LOG_MESSAGE = 0x0,

    /// <summary>
    /// Some type of device event has occurred
    /// </summary>
    EVENT       = 0x1,

    /// <summary>
    /// A response to the device info command
    /// </summary>
    DEVICE_INFO = 0x2,

    /// <summary>
    /// A response to a device discover request
    /// </summary>
    DISCOVERY   = 0x3,

    /// <summary>
    /// A response to an EDD command (which will return data if required)
    /// </summary>
    COMMAND_RESPONSE = 0x4,

    /// <summary>
    /// A command to the EDD
    /// </summary>
    COMMAND_REQUEST  = 0x5,

    /// <summary>
    /// The name the reader loop uses for LOG_MESSAGE
    /// </summary>
    LOG = LOG_MESSAGE
}
