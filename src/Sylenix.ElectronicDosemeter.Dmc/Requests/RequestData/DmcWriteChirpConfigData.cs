/*
 * Writes two fixed bytes, each 1, then ChirpMode as a single byte.
 */
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Requests.RequestData;

internal class DmcWriteChirpConfigData : DmcFunctionRequestData
{
	public ChirpMode ChirpMode { get; set; }

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write((byte)1);
		writer.Write((byte)1);

		// The cast keeps only the low byte, so ChirpMode values must fit in 0 to 255.
		writer.Write((byte)ChirpMode);
	}
}
