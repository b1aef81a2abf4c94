/*
 * Writes the CLOCK_LENGTH byte, then Clock in the device date-time form through the
 * WriteDmcDateTime extension.
 */
using System;
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Requests.RequestData;

internal class DmcSetClockRequestData : DmcFunctionRequestData
{
	private const byte CLOCK_LENGTH = 6;

	public DateTimeOffset Clock { get; set; }

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write(CLOCK_LENGTH);
		writer.WriteDmcDateTime(Clock);
	}
}
