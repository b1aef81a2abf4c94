/*
 * Reads a history item as raw bytes, up to 200 of them.
 */
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Responses.ResponseData;

internal class DmcDataHistoryItemResponse : DmcFunctionResponseData
{
	private const int MAX_RESPONSE_LENGTH = 200;

	public byte[] Data { get; private set; }

	public override void Deserialize(BinaryReader data)
	{
		// ReadBytes returns fewer bytes when the stream ends first, so Data can be shorter than
		// 200 but never longer.
		var d = data.ReadBytes(MAX_RESPONSE_LENGTH);
		Data = d;
	}
}
