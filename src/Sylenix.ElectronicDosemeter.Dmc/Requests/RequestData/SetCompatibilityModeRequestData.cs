/*
 * Writes the fixed length byte 4, then the bytes produced by parsing SerialNumber with
 * HexConverter.FromString.
 */
using Sylenix.CS.Universal.Converters;
using System.IO;
using System.Linq;

namespace Sylenix.ElectronicDosemeter.Dmc.Requests.RequestData;

internal class SetCompatibilityModeRequestData : DmcFunctionRequestData
{
	private const byte COMPATIBILITY_MODE_LENGTH = 4;

	public string SerialNumber { get; set; }

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write(COMPATIBILITY_MODE_LENGTH);

		// DmcResponse reads a 4-byte serial and turns it into a string with HexConverter.ToString;
		// this call goes the other way.
		writer.Write(HexConverter.FromString(SerialNumber).ToArray());
	}
}
