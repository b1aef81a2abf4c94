namespace Sylenix.IO.Bluetooth.Nrf52.Internal;

using System.Collections.Generic;
using MessagePack;

//// ReSharper disable InconsistentNaming

[MessagePackObject(false)]
class RpcResponse
{
    /// <summary>
    /// Decoded as a plain number, so a code outside the listed values still deserializes into this
    /// enum.
    /// </summary>
    [Key("code")]
    public CommandResponseCode ResponseCode { get; set; }

    /// <summary>
    /// Printable friendly message text, primarily populated when ResponseCode is not OK
    /// </summary>
    [Key("message")]
    public string? MessageText { get; set; }

    /// <summary>
    /// The Id of the command request this message is in response to
    /// </summary>
    [Key("id")]
    public byte Id { get; set; }

    /// <summary>
    /// Produced by a read command, or a subscribe event
    /// For a read command, most functions return an empty array, so control access to the Data property
    /// using the ResponseCode property if you need to know whether this is the correct returned data or 
    /// an indication that no data is available.
    /// </summary>
    [Key("data")]
    public List<byte>? Data { get; set; }

    /// <summary>
    /// A simple Boolean indicator of whether a command was successful or not.  Since there is not directly correlated
    /// return Session (i.e. the command just started, but it does not complete for some time), this field can only be interrogated
    /// after the command is complete.
    /// </summary>
    [Key("success")]
    public bool Success { get; set; }
}
