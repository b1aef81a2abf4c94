/*
 * Skips one byte, then reads the chirp mode as one byte through the ReadEnumByte extension.
 */
using Sylenix.ElectronicDosemeter.Dmc.Extensions;
using Sylenix.ElectronicDosemeter.Dmc.Requests.RequestData;
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Responses.ResponseData;

internal class DmcChirpConfigResponse : DmcFunctionResponseData
{
	public ChirpMode ChirpMode { get; private set; }

	public override void Deserialize(BinaryReader data)
	{
		// The skipped byte comes before the mode, just as DmcWriteChirpConfigData writes fixed
		// bytes before the mode.
		_ = data.ReadByte();
		ChirpMode = data.ReadEnumByte<ChirpMode>();
	}
}
