/*
 * Bit flags for one byte with a member for each of its eight bits. Several can be set together.
 */
using System;

namespace Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Responses.ResponseData
{
	[Flags]
	public enum Dmc2000SystemFaultsAndTransmissionSettings : byte
	{
		None = 0b00000000,
		TelemetryTransmissionOn = 0b00000001,
		UnknownBit1 = 0b00000010,
		TelemetryTransmissionExternal = 0b00000100,
		TelemetryTransmission4800Baud = 0b00001000,
		OpticalTestFailed = 0b00010000,
		ExternalDetectorFault = 0b00100000,
		HistoryCorrupted = 0b01000000,
		EepromFault = 0b10000000
	}
}
