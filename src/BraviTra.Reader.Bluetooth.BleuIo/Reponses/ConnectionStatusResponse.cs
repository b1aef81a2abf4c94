/*
 * Connection status fields with hex parsing for the connection index and address.
 */
using Sylenix.CS.Universal.Converters;
using System;

namespace BraviTra.Reader.Bluetooth.BleuIo.Reponses;

class ConnectionStatusResponse
{
    public string ConnIdx{ get; set; }

    public int ConnIdxInt => Int32.Parse(ConnIdx, System.Globalization.NumberStyles.HexNumber);

    public string Addr { get; set; }

    public string OurRole { get; set; }

    public bool Bonded { get; set; }

    public bool Paired { get; set; }

    /// <summary>
    /// Colons and square brackets are stripped before hex parsing, so [11:22:33:44:55:66] gives
    /// 0x112233445566; null gives 0.
    /// </summary>
    public UInt64 BluetoothAddress => Addr == null ? 0 : UInt64.Parse(Addr.Replace(":","").Replace("[","").Replace("]",""), System.Globalization.NumberStyles.HexNumber);
}
