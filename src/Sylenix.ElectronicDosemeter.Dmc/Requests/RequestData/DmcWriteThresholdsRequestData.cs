/*
 * Writes the length byte 16 and a zero byte, then four 32-bit floats: dose alarm, dose warning,
 * dose rate alarm, dose rate warning.
 */
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Requests.RequestData;

internal class DmcWriteThresholdsRequestData : DmcFunctionRequestData
{
	/// <summary>
	/// sizeof(float) * 4 = 16, the four floats written below.
	/// </summary>
	private const byte THREHOLDS_LENGTH = sizeof(float) * 4;
	public float DoseAlarm { get; set; }
	public float DoseWarning { get; set; }
	public float DoseRateAlarm { get; set; }
	public float DoseRateWarning { get; set; }

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write(THREHOLDS_LENGTH);
		writer.Write((byte)0);

		// This order matches the order in which DmcThresholdsResponse reads the four values back.
		writer.Write(DoseAlarm);
		writer.Write(DoseWarning);
		writer.Write(DoseRateAlarm);
		writer.Write(DoseRateWarning);
	}
}
