/*
 * Reads two 32-bit floats, lifetime dose then its minutes, for 8 bytes in all; the first block of
 * DmcAllDosesResponse.
 */
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Responses.ResponseData;

internal class DmcLifetimeDoseReponse : DmcFunctionResponseData
{
	public float LifeDose { get; private set; }

	public float LifeDoseMinutes { get; private set; }

	public override void Deserialize(BinaryReader data)
	{
		LifeDose = data.ReadSingle();
		LifeDoseMinutes = data.ReadSingle();
	}
}
