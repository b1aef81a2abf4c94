/*
 * Byte codes for SettingsMessage.Action. Thresholds is 0, and HasFlag(0) is true for any value, so
 * compare with ==.
 */
namespace Sylenix.ElectronicDosemeter.RadFlash
{
	[Flags]
	public enum RadFlashSettingsType : byte
	{
		Thresholds = 0b0000_0000,
		ResetDose = 0b0000_0001,
		ResetDoseRateStats = 0b0000_0010,
		ResetAll = 0b0000_0100,
		DateAndTime = 0b0000_1000,
		HistoryStep = 0b0001_0000,
		GeneralSettings = 0b0010_0000
	}
}
