/*
 * Reads two 32-bit floats, calibration dose then its minutes, for 8 bytes in all; also used inside
 * DmcAllDosesResponse.
 */
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Responses.ResponseData;

internal class DmcCalDoseResponse: DmcFunctionResponseData
{
	public float CalDose { get; private set; }

	public float CalDoseMinutes { get; private set; }

	public override void Deserialize(BinaryReader data)
	{
		CalDose = data.ReadSingle();
		CalDoseMinutes = data.ReadSingle();
	}
}
