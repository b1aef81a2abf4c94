/*
 * One-byte switch for GeneralSettingsFrame toggles: 0 is off, 1 is on.
 */
namespace Sylenix.ElectronicDosemeter.RadFlash.Internal;

public enum OnOffEnum : byte
{
	Off = 0x00,
	On = 0x01
}
