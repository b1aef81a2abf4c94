/*
 * Writes the length byte 20, the UserData parameter id, then UserData as exactly 20 characters.
 */
using System;
using System.IO;
using System.Linq;

namespace Sylenix.ElectronicDosemeter.Dmc.Requests.RequestData;

internal class DmcWriteUserDataRequestData : DmcFunctionRequestData
{
	private const byte USER_DATA_LENGTH = 20;

	public string UserData { get; set; }

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write(USER_DATA_LENGTH);

		writer.Write((byte)ParameterIds.UserData);

		// Null becomes empty, shorter values are NUL-padded to 20 and longer ones keep their first
		// 20; DmcUserDataResponse reads the same 20-character field back.
		var chars = (UserData ?? "").Substring(0, Math.Min((UserData ?? "").Length, USER_DATA_LENGTH)).PadRight(USER_DATA_LENGTH, '\0').ToArray();
		writer.Write(chars);
	}
}
