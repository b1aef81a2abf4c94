/*
 * Bit flags for one status byte with a member for each of the eight bits. None equals zero.
 */
using System;

namespace Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Responses.ResponseData
{
	[Flags]
	public enum Dmc2000PrimaryAlarmsAndOperationalStatus : byte
	{
		None = 0b000000000,
		LowBattery = 0b00000001,
		AutonomousMode = 0b00000010,
		RateSaturation = 0b00000100,
		DoseSaturation = 0b00001000,
		DoseAlarm = 0b00010000,
		RateAlarm = 0b00100000,
		PowerLost = 0b01000000,
		DetectorFault = 0b10000000
	}
}
