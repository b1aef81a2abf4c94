/*
 * Writes the length byte 20, the RelativeWorkPlug parameter id, then Rwp as exactly 20 characters.
 */
using System;
using System.IO;
using System.Linq;

namespace Sylenix.ElectronicDosemeter.Dmc.Requests.RequestData;

internal class DmcWriteRwpRequestData : DmcFunctionRequestData
{
	private const byte RWP_LENGTH = 20;

	public string Rwp { get; set; }

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write(RWP_LENGTH);
		writer.Write((byte)ParameterIds.RelativeWorkPlug);

		// Null becomes empty, shorter values are NUL-padded to 20 and longer ones keep their first
		// 20; "R7" becomes R7 plus 18 NULs.
		var chars = (Rwp ?? "").Substring(0, Math.Min((Rwp ?? "").Length, RWP_LENGTH)).PadRight(RWP_LENGTH, '\0').ToArray();
		writer.Write(chars);
	}
}
