using BinarySerialization;

namespace QualaNor.Providers.Cnet.Internal
{
	/// <summary>
	/// One BLE advertisement as the hub passes it on: the signal strength, the six-byte device address,
	/// then the advertising data (AD structures) to the end of the payload.
	/// </summary>
	public class CnetBleMessage
	{
		[FieldOrder(0)]
		public sbyte Rssi { get; set; }

		[FieldOrder(1), FieldLength(6)]
		public byte[] Address { get; set; }

		[FieldOrder(2)]
		public byte[] AdvertismentData { get; set; }
	}
}
