/*
 * Reads the history range and a clock: end address first, then start address, each as a
 * little-endian ushort, then a device date-time.
 */
using Sylenix.ElectronicDosemeter.Dmc.Extensions;
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;
using System;
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Responses.ResponseData;

internal class DmcDataHistoryInfoResponse : DmcFunctionResponseData
{
	public ushort StartAddress { get; set; }

	public ushort EndAddress { get; set; }

	public DateTimeOffset Clock { get; set; }


	public override void Deserialize(BinaryReader data)
	{
		// The end address comes first on the wire; swapping these reads would swap the range
		// bounds.
		EndAddress = data.ReadUInt16();

		StartAddress = data.ReadUInt16();

		Clock = data.ReadDmcDateTime();
	}
}
