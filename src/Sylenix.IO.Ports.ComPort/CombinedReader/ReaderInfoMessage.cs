using System;

namespace Sylenix.IO.Ports.ComPort.CombinedReader;

public enum MessageType
{
    LOG_MESSAGE,
    EVENT,
    DEVICE_INFO,
    DISCOVERY,

    /// <summary>
    /// Response type of a DMC reader's discovery poll ("010F..."): the poll's own type code.
    /// </summary>
    DiscoveryM = 0x0F
}

public enum CombinedReaderType
{
    BLE,
    IRDA,
    RFID,

    // The readers each kind of combined reader carries.
    Nrf52Reader = BLE,
    EpdReader = IRDA,
    DmcReader = RFID
}

/// <summary>
/// Envelope of the JSON reply; Data is null when the reply carries no reader info.
/// </summary>
public class ReaderInfoMessage
{
    public MessageType Type { get; set; }
    public ReaderInfo? Data { get; set; }
}

public class ReaderInfo
{
    public CombinedReaderType ReaderType { get; set; }
    /// <summary>
    /// Parsed from the JSON reply, for example "1.2.3".
    /// </summary>
    public Version Version { get; set; }
}
