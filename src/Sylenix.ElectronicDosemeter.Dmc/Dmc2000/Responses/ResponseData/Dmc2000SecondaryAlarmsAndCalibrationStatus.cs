/*
 * Bit flags for one status byte with a member for each of its eight bits, so any combination can
 * be tested.
 */
using System;

namespace Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Responses.ResponseData
{
	[Flags]
	public enum Dmc2000SecondaryAlarmsAndCalibrationStatus : byte
	{
		None = 0b00000000,
		DoseWarning = 0b00000001,
		RateWarning = 0b00000010,
		TimeAlarm = 0b00000100,
		HistorySaturated = 0b00001000,
		TimeGreaterThan100Hours = 0b00010000,
		SaturationModeExited = 0b00100000,
		InternalCalibrationCorrupt = 0b01000000,
		ExternalCalibrationCorrupt = 0b10000000
	}
}
