namespace Sylenix.IO.Bluetooth.BleuIo.Internal;

/// <summary>
/// The type byte of an advertising data structure (Bluetooth assigned numbers) that the scan
/// record parser reads.
/// </summary>
internal enum AdvertisementRecordType : byte
{
	ShortLocalName = 0x08,
	CompleteLocalName = 0x09,
	TxPowerLevel = 0x0A,
	ServiceData16Bit = 0x16,
	ServiceData32Bit = 0x20,
	ServiceData128Bit = 0x21,
	ManufacturerSpecificData = 0xFF
}
