/*
 * Writes the length byte 6, then two dates through the WriteDmcDate extension.
 */
using System;
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Requests.RequestData;

internal class DmcWriteCalDatesRequestData : DmcFunctionRequestData
{
	private const byte CAL_DATES_LENGTH = 6;
	public DateOnly LastCalibrationDate  { get; set; }

	public DateOnly CalibrationDueDate  { get; set; }

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write(CAL_DATES_LENGTH);
		// The last calibration date must go before the due date; swapping these lines swaps the
		// two dates on the device.
		writer.WriteDmcDate(LastCalibrationDate);
		writer.WriteDmcDate(CalibrationDueDate);
	}
}
