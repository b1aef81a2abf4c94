/*
 * One discovered entry held as strings; HandleInt parses Handle as hexadecimal, so "001A" gives
 * 26, and throws on null or non-hex text.
 */
using System;

namespace BraviTra.Reader.Bluetooth.BleuIo.Reponses;

class ServiceFoundResponse
{
    public string Handle { get;set; }

    public int HandleInt => Int32.Parse(Handle, System.Globalization.NumberStyles.HexNumber);

    public string Type { get; set; }

    public string Uuid { get; set; }

    public string Prop { get; set; }

    public string PropFormat { get; set; }
}
