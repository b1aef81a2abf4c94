/*
 * Reads three 16-bit flag words in wire order: alarm config, histogram period and device config,
 * each passed through RemoveUndefinedFlags.
 */
using Sylenix.ElectronicDosemeter.Dmc.Extensions;
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;
using Sylenix.ElectronicDosemeter.Dmc.Requests.RequestData;
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Responses.ResponseData;

internal class DmcConfigResponseData : DmcFunctionResponseData
{
	public AlarmConfig AlarmConfig { get; private set; }

	public HistogramPeriod HistogramPeriod { get; private set; }

	public DmcWriteConfigRequestData.DmcConfig DmcConfig { get; private set; }

	public override void Deserialize(BinaryReader data)
	{
		AlarmConfig = data.ReadEnumUInt16<AlarmConfig>().RemoveUndefinedFlags();
		HistogramPeriod = data.ReadEnumUInt16<HistogramPeriod>().RemoveUndefinedFlags();
		// DmcConfig is a 32-bit type but is read from 16 bits here; each defined flag, up to
		// IsAssigned at 0x1000, fits in those 16 bits.
		DmcConfig = data.ReadEnumUInt16<DmcWriteConfigRequestData.DmcConfig>().RemoveUndefinedFlags();
	}
}
