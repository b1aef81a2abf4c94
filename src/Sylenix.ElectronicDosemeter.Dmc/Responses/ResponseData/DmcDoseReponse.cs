/*
 * Reads four 32-bit floats (dose, max dose rate, dose rate, dose seconds), skips 4 bytes, then
 * reads the entry date.
 */
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;
using System;
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Responses.ResponseData;

internal class DmcDoseReponse : DmcFunctionResponseData
{
	public float Dose { get; private set; }

	public float MaxDoseRate { get; private set; }

	public float DoseRate { get; private set; }

	public float DoseSeconds { get; private set; }

	public DateTimeOffset EntryDate { get; private set; }

	public override void Deserialize(BinaryReader data)
	{
		Dose = data.ReadSingle();
		MaxDoseRate = data.ReadSingle();
		DoseRate = data.ReadSingle();
		DoseSeconds = data.ReadSingle();
		// These 4 bytes sit between the floats and the date, so the date starts at offset 20 of
		// the body.
		_ = data.ReadBytes(4);
		EntryDate = data.ReadDmcDateTime();
	}
}
