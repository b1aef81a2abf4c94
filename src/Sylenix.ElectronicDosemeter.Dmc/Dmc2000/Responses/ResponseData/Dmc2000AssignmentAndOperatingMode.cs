/*
 * Bit flags for one response byte. Each member is a single bit, so several can be set at once,
 * combined with OR and tested with HasFlag.
 */
using System;

namespace Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Responses.ResponseData
{
	/// <summary>
	/// These are bits of one byte.
	/// </summary>
	[Flags]
	public enum Dmc2000AssignmentAndOperatingMode : byte
	{
		None = 0b00000000,
		DosimeterInRun = 0b00000001,
		MeasuredRatesInstantaneous = 0b00000010,
		ChangePending = 0b00000100,
		EntryKeepMeasurementsAlarms = 0b00001000,
		DosimeterAssigned = 0b00010000,
		WarningsAcknowledged = 0b00100000,
		AlwaysSet = 0b01000000,
		AssignmentComplete = 0b10000000
	}
}
