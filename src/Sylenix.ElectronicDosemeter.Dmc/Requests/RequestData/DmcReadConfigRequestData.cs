/*
 * Writes the one fixed byte 41 as the whole request body.
 */
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Requests.RequestData;

internal class DmcReadConfigRequestData : DmcFunctionRequestData
{
	public override void Serialize(BinaryWriter writer)
	{
		writer.Write((byte)41);
	}
}
