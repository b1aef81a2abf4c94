/*
 * Bit flags for one byte. Only bits 3 to 6 have members.
 */
using System;

namespace Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Responses.ResponseData
{
	[Flags]
	public enum Dmc2000DetectorConfiguration : byte
	{
		None = 0b00000000,
		PrimaryExternal = 0b00001000,
		PrimaryHp07 = 0b00010000,
		SecondaryExternal = 0b00100000,
		SecondaryHp07 = 0b01000000
	}
}
