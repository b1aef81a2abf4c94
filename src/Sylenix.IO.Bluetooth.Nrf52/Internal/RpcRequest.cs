namespace Sylenix.IO.Bluetooth.Nrf52.Internal;

using System.Collections.Generic;
using MessagePack;

/// <summary>
/// Id is a byte, so only 256 request ids exist and values wrap from 255 back to 0.
/// </summary>
[MessagePackObject(false)]
class RpcRequest
{
    /// <summary>
    /// The name of the method to call
    /// </summary>
    [Key("method")]
    public string? Method { get; set; }

    /// <summary>
    /// The list of parameters to pass to the method
    /// </summary>
    [Key("params")]
    public List<object>? Params { get; set; }

    /// <summary>
    /// Used to map requests to responses
    /// </summary>
    [Key("id")]
    public byte Id { get; set; }
}
