/*
 * Reads UserData with length 20, then UserMessage with length 8, through a ReadString extension;
 * the order is the wire order.
 */
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Responses.ResponseData;

internal class DmcUserDataResponse : DmcFunctionResponseData
{
	public string UserMessage { get; private set; }

	public string UserData { get; private set; }

	public override void Deserialize(BinaryReader data)
	{
		UserData = data.ReadString(20);
		UserMessage = data.ReadString(8);
	}
}
