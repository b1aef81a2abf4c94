/*
 * Byte values for GeneralSettingsFrame.Mode, sent as one byte.
 */
namespace Sylenix.ElectronicDosemeter.RadFlash.Internal;

public enum ModeEnum : byte
{
	User = 0x00,
	Technological = 0x01
}
