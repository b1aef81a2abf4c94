/*
 * Holds one parsed line from the device: its response type, command index, event ID, error
 * details, raw key-value properties, and a success flag that stays false until a parser sets it.
 */
using BraviTra.Reader.Bluetooth.BleuIo.Constants;
using System.Collections.Generic;
using ResponseType = Sylenix.IO.Bluetooth.BleuIo.Internal.ResponseType;
using BleuIoEvent = Sylenix.IO.Bluetooth.BleuIo.Constants.BleuIoEvent;

namespace BraviTra.Reader.Bluetooth.BleuIo.Internal;

class CommandResponse
{
    public bool Success { get; set; } = false;

    public bool IsJsonResponse { get; set; }

    public string? ErrorMessage { get; set; }

    public bool Completed { get; set; }

    public bool ResumeScanning { get; set; }

    public string ResponseData { get; set; }

    /// <summary>
    /// Maps a line's leading key to a response type. The listed keys match exactly and
    /// case-sensitively, and any other key, such as a number, is treated as an event.
    /// </summary>
    public static ResponseType GetResponseType(string key)
    {
        return key switch {
            "C" => ResponseType.Command,
            "A" => ResponseType.Acknowledgement,
            "R" => ResponseType.Reply,
            "E" => ResponseType.End,
            "S" => ResponseType.Scan,
            "SF" => ResponseType.ScanFind,
            "ST" => ResponseType.ScanTarget,
            "SE" => ResponseType.ScanEnd,
            _ => ResponseType.Event
        };
    }

    public ResponseType ResponseType { get; set; }

    public int CommandIndex { get;set;}

    public BleuIoEvent EventId { get; set; }

    public IReadOnlyDictionary<string, string> Properties { get; set; }

    public BleuIoErrorCode ResponseCode { get; internal set; }
}
