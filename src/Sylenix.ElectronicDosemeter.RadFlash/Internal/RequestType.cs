/*
 * Byte values for HistoryRequestMessage.RequestType, written right after the CRC.
 */
namespace Sylenix.ElectronicDosemeter.RadFlash.Internal;

public enum RequestType : byte
{
	AllHistory = 0x00,
	EventCountFilter = 0x01,
	TimeFilter = 0x02
}
