/*
 * Scan result fields as named in the device's JSON, with hex-string conversions for the payload
 * and the address.
 */
using Sylenix.CS.Universal.Converters;
using System;
using System.Linq;
using AdvertisementType = Sylenix.IO.Bluetooth.BleuIo.Reponses.AdvertisementType;

namespace BraviTra.Reader.Bluetooth.BleuIo.Reponses;

public class AdvertisementResponse
{
    public int SF { get; set; }

    public int rssi { get; set; }

    public string addr { get; set; }

    public AdvertisementType type { get; set; }

    public string data { get; set; }

    public byte[] DataBytes { 
        get => HexConverter.FromString(data).ToArray(); 
        set => data = HexConverter.ToString(value);
    }

    /// <summary>
    /// Colons are removed and the rest is read as hex, so 11:22:33:44:55:66 gives 0x112233445566; a
    /// null addr gives 0.
    /// </summary>
    public UInt64 BluetoothAddress => addr == null ? 0 : UInt64.Parse(addr.Replace(":", ""), System.Globalization.NumberStyles.HexNumber);
}
