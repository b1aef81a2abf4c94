/*
 * One-byte alarm bit set read from MeasurementFrame.Alarms. Each member owns one bit, so values
 * combine with |.
 */
namespace Sylenix.ElectronicDosemeter.RadFlash
{
	[Flags]
	public enum RadFlashAlarms : byte
	{
		Hp10DoseThresholdAlarm1 = 0b0000_0001,
		Hp10DoseThresholdAlarm2 = 0b0000_0010,
		Hp10DoseRateThresholdAlarm1 = 0b0000_0100,
		Hp10DoseRateThresholdAlarm2 = 0b0000_1000,
		DoseRateOverloadAlarm = 0b0001_0000,
		DoseOverloadAlarm = 0b0010_0000,
		GmCounterFaultyAlarm = 0b0100_0000,
		LowBatteryAlarmAlarm = 0b1000_0000
	}
}
