/*
 * Writes the length byte 20, the BadgeNumber parameter id, then the badge number as exactly 20
 * characters.
 */
using System;
using System.IO;
using System.Linq;

namespace Sylenix.ElectronicDosemeter.Dmc.Requests.RequestData;

internal class DmcWriteBadgeNoRequestData : DmcFunctionRequestData
{
	private const byte BADGE_NUMBER_LENGTH = 20;

	public string BadgeNo { get; set; }

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write(BADGE_NUMBER_LENGTH);
		writer.Write((byte)ParameterIds.BadgeNumber);

		// Null becomes empty, "AB12" becomes AB12 plus 16 NULs, and a 25-character value keeps its
		// first 20; Write(char[]) encodes through the writer's encoding, so 20 chars give 20 bytes
		// only when each encodes to one byte.
		var chars = (BadgeNo ?? "").Substring(0, Math.Min((BadgeNo ?? "").Length, BADGE_NUMBER_LENGTH)).PadRight(BADGE_NUMBER_LENGTH, '\0').ToArray();
		writer.Write(chars);
	}
}
