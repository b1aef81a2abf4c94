/*
 * One-byte event codes, sized to serialise directly into HistoryMessage.EventCode and
 * HistoryRequestMessage.FilterByCode.
 */
namespace Sylenix.ElectronicDosemeter.RadFlash.Internal
{
	public enum HistoryEventCode : byte
	{
		All = 0x00,
		DeviceOff = 0x30,
		DeviceOn = 0x31,
		BatteryLow = 0x42,
		Calibration = 0x43,
		DoseRate1ThresholdAlarm = 0x44,
		TimerBackgroundRecording = 0x46,
		Dose1ThresholdAlarm = 0x47,
		DoseOverload = 0x4F,
		DoseReset = 0x52,
		DoseRate2ThresholdAlarm = 0x64,
		Dose2ThresholdAlarm = 0x67,
		DoseRateOverload = 0x6F,
		HistoryEnd = 0xFF
	}
}
