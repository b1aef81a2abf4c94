/*
 * Reads the status body as two 32-bit flag words, alarm status then fault status, each passed
 * through RemoveUndefinedFlags.
 */
using Sylenix.ElectronicDosemeter.Dmc.Extensions;
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Responses.ResponseData;

internal class DmcStatusResponse : IDmcDeserializable
{
	/// <summary>
	/// Not read from the body; DmcResponse sets it from the header status after Deserialize runs.
	/// </summary>
	public DmcResponse.DeviceStatus DeviceStatus { get; internal set; }

	public DmcAlarmStatus AlarmStatus { get; private set; }

	public DmcFaultStatus FaultStatus { get; private set; }

	public void Deserialize(BinaryReader data)
	{
		AlarmStatus = data.ReadEnumUInt32<DmcAlarmStatus>().RemoveUndefinedFlags();
		FaultStatus = data.ReadEnumUInt32<DmcFaultStatus>().RemoveUndefinedFlags();
	}
}
