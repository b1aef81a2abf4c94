/*
 * Writes the length byte 10, the TaskId parameter id, then TaskId as exactly 10 characters.
 */
using System;
using System.IO;
using System.Linq;

namespace Sylenix.ElectronicDosemeter.Dmc.Requests.RequestData;

internal class DmcWriteTaskIdRequestData : DmcFunctionRequestData
{
	private const byte TASK_ID_LENGTH = 10;

	public string TaskId { get; set; }

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write(TASK_ID_LENGTH);
		writer.Write((byte)ParameterIds.TaskId);

		// Null becomes empty, "T1" becomes T1 plus 8 NULs, and a 12-character value keeps its
		// first 10; DmcWearerInfoResponse reads the task code back with the same length.
		var chars = (TaskId ?? "").Substring(0, Math.Min((TaskId ?? "").Length, TASK_ID_LENGTH)).PadRight(TASK_ID_LENGTH, '\0').ToArray();
		writer.Write(chars);
	}
}
