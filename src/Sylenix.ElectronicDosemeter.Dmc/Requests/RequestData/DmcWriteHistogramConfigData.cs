/*
 * Writes two fixed bytes, 2 and 14, then the histogram period as one byte.
 */
using Sylenix.ElectronicDosemeter.Dmc.Responses.ResponseData;
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Requests.RequestData;

internal class DmcWriteHistogramConfigData : DmcFunctionRequestData
{
	public HistogramPeriod HistogramPeriod { get; set; }

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write((byte)2);
		writer.Write((byte)14);

		// One byte here, while DmcConfigResponseData reads HistogramPeriod back as a 16-bit field.
		writer.Write((byte)HistogramPeriod);
	}
}
