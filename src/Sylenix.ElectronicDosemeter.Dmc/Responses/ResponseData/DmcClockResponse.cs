/*
 * Reads Clock with the ReadDmcDateTime extension, the read side of the form DmcSetClockRequestData
 * writes; also used inside DmcAllDosesResponse.
 */
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;
using System;
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Responses.ResponseData;

internal class DmcClockResponse : DmcFunctionResponseData
{
	public DateTimeOffset Clock { get; private set; }

	public override void Deserialize(BinaryReader data)
	{
		Clock = data.ReadDmcDateTime();
	}
}
