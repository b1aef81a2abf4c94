/*
 * Reads the four thresholds in the order DmcThresholdsResponse's write counterpart sends them,
 * then discards two floats and 8 bytes.
 */
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Responses.ResponseData;

internal class DmcThresholdsResponse : DmcFunctionResponseData
{
	public float DoseAlarm { get; private set; }

	public float DoseWarning { get; private set; }

	public float DoseRateAlarm { get; private set; }

	public float DoseRateWarning { get; private set; }

	public override void Deserialize(BinaryReader data)
	{
		DoseAlarm = data.ReadSingle();
		DoseWarning = data.ReadSingle();
		DoseRateAlarm = data.ReadSingle();
		DoseRateWarning = data.ReadSingle();
		// The discarded data keeps the stream aligned: 16 bytes of thresholds + 8 of floats + 8
		// skipped = 32 bytes consumed.
		_ = data.ReadSingle();
		_ = data.ReadSingle();
		_ = data.ReadBytes(8);
	}
}
