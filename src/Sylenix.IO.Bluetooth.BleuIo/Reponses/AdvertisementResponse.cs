/*
 * JSON shape of a scan result line. DataBytes converts the data hex string, and BluetoothAddress
 * strips colons and parses hex, so "AA:BB:CC:DD:EE:FF" gives 0xAABBCCDDEEFF and a null addr gives
 * 0.
 */
using Sylenix.CS.Universal.Converters;

using Newtonsoft.Json;

using System.Globalization;

namespace Sylenix.IO.Bluetooth.BleuIo.Reponses;

public class AdvertisementResponse
{
	public int SF { get; set; }
	public int rssi { get; set; }
	public string addr { get; set; }
	public AdvertisementType type { get; set; }
	public string data { get; set; }
	public byte[] DataBytes
	{
		get => HexConverter.FromString(data).ToArray();
		set => data = HexConverter.ToString(value);
	}

	public ulong BluetoothAddress => addr == null ? 0 : ulong.Parse(addr.Replace(":", ""), NumberStyles.HexNumber);
}
