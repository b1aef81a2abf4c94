/*
 * Reads a combined dose record in fixed order: 4 skipped bytes, lifetime dose, calibration dose,
 * clock, then 4 more skipped bytes.
 */
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Responses.ResponseData;

internal class DmcAllDosesResponse : DmcFunctionResponseData
{
	public DmcLifetimeDoseReponse LifeDoseResponse { get; private set; }

	public DmcCalDoseResponse CalDoseResponse { get; private set; }

	public DmcClockResponse ClockReponse { get; private set; }

	public override void Deserialize(BinaryReader data)
	{
		_ = data.ReadBytes(4);

		// The order of these three reads is the wire order; each reader consumes its own bytes
		// from the shared stream.
		LifeDoseResponse = new();
		LifeDoseResponse.Deserialize(data);

		CalDoseResponse = new();
		CalDoseResponse.Deserialize(data);

		ClockReponse = new();
		ClockReponse.Deserialize(data);

		_ = data.ReadBytes(4);
	}
}
