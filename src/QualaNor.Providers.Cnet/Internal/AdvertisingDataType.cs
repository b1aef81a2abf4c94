/*
 * Byte codes for Bluetooth LE advertising data types.
 */
namespace QualaNor.Providers.Cnet.Internal
{
	public enum AdvertisingDataType : byte
	{
		Flags = 0x01,
		ServiceClassUUIDs = 0x03,
		CompleteLocalName = 0x09,
		ShortenedLocalName = 0x08,
		ManufacturerData = 0xFF
	}
}
