/*
 * Writes the length byte 15, the WearerId parameter id, then WearerId as exactly 15 characters.
 */
using System.IO;
using System.Linq;

namespace Sylenix.ElectronicDosemeter.Dmc.Requests.RequestData;

internal class DmcWriteWearerIdRequestData : DmcFunctionRequestData
{
	private const byte WEARER_ID_LENGTH = 15;

	public string WearerId { get; set; }

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write(WEARER_ID_LENGTH);
		writer.Write((byte)ParameterIds.WearerId);

		// Padding first and then cutting gives the same fixed 15 characters as the Min-based form
		// elsewhere; null gives 15 NULs.
		var chars = (WearerId ?? "").PadRight(WEARER_ID_LENGTH, '\0').Substring(0, WEARER_ID_LENGTH).ToArray();

		writer.Write(chars);
	}
}
