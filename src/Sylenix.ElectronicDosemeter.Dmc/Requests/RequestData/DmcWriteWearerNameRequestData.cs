/*
 * Writes the length byte 32, the WearerName parameter id, then WearerName as exactly 32
 * characters.
 */
using System.IO;
using System.Linq;

namespace Sylenix.ElectronicDosemeter.Dmc.Requests.RequestData;

internal class DmcWriteWearerNameRequestData : DmcFunctionRequestData
{
	private const byte WEARER_NAME_LENGTH = 32;

	public string WearerName { get; set; }

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write(WEARER_NAME_LENGTH);
		writer.Write((byte)ParameterIds.WearerName);

		// Padding first and then cutting gives exactly 32 characters; a 40-character name keeps
		// its first 32, and null gives 32 NULs.
		var chars = (WearerName ?? "").PadRight(WEARER_NAME_LENGTH, '\0').Substring(0, WEARER_NAME_LENGTH).ToArray();

		writer.Write(chars);
	}
}
