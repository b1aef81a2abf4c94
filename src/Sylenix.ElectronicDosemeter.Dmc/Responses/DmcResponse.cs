/*
 * Parses a device response. It first reads the header: payload type, sequence, 4-byte serial, a
 * byte holding two flags plus the command, a length byte, the reader id and a 32-bit device
 * status. The length is compared with the 17-byte preamble. If a body is present, the command
 * picks a function-response or status-response parser for the rest of the stream. Other commands
 * are logged, and their body bytes are left unread.
 */
using Sylenix.ElectronicDosemeter.Dmc.Extensions;
using Sylenix.CS.Universal.Converters;
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;
using Sylenix.ElectronicDosemeter.Dmc.Responses.ResponseData;
using Sylenix.ElectronicDosemeter.Dmc.Serialization;
using Microsoft.Extensions.Logging;
using System.IO;
using static Sylenix.Logging.LogHelper;

namespace Sylenix.ElectronicDosemeter.Dmc.Responses;

internal class DmcResponse : DmcPayload, IDmcDeserializable
{
	private const byte RESPONSE_PREAMBLE_LENGTH = 17;

	private static ILogger log => GetLogger<DmcResponse>();

	public DmcFunctionResponse DmcFunctionResponse { get; private set; }

	public DmcStatusResponse DmcStatusResponse { get; private set; }

	public DeviceStatus Status { get; private set; }

	public bool IsInAlarm { get; set; }

	public bool IsOtherStatus { get; set; }

	[Flags]
	public enum DeviceStatus : uint
	{
		None = 0,
		/// <summary>
		/// AutonomousMode is bit 23 (0x00800000) and RunMode is bit 24 (0x01000000).
		/// </summary>
		AutonomousMode = 0b1_000_0000_0000_0000_0000_0000,
		RunMode = 0b10_000_0000_0000_0000_0000_0000,
	}

	public virtual void Deserialize(BinaryReader data)
	{
		PayloadType = data.ReadEnumByte<DmcPayloadType>();

		Sequence = data.ReadByte();

		SerialNumber = HexConverter.ToString(data.ReadBytes(4));

		var flagsOnByte = data.ReadByte();
		// Bit 4 (0x10) is the other-status flag and bit 5 (0x20) the alarm flag; for example 0x25
		// gives alarm set, other clear and command 0x05.
		IsOtherStatus = (flagsOnByte & 0b00010000) == 0b00010000;
		IsInAlarm = (flagsOnByte & 0b00100000) == 0b00100000;
		// unchecked is needed because ~0b00110000 is the int -49, and casting that constant to
		// byte would not compile otherwise.
		Command = (DmcCommand)(flagsOnByte & unchecked((byte)~0b00110000));

		// A length byte of 25 gives dataLen 8; a length of 17 or less means there is no body, and
		// both response properties stay null.
		var dataLen = data.ReadByte() - RESPONSE_PREAMBLE_LENGTH;

		ReaderId = data.ReadByte();

		Status = data.ReadEnumUInt32<DeviceStatus>().RemoveUndefinedFlags();

		if (dataLen > 0)
		{
			// A function body is parsed only for the FunctionResponse command with the
			// CommandResponse payload type; a status body needs only the StatusResponse command.
			if (Command == DmcCommand.FunctionResponse && PayloadType == DmcPayloadType.CommandResponse)
			{
				DmcFunctionResponse = new();

				DmcFunctionResponse.Deserialize(data);
			}
			else if (Command == DmcCommand.StatusResponse)
			{
				DmcStatusResponse = new();

				DmcStatusResponse.Deserialize(data);

				// The status body does not carry the device status, so the value from the header
				// is copied in.
				DmcStatusResponse.DeviceStatus = Status;
			}
			else
			{
				log.Warn(m => m("Unknown command {0} received. Ignoring", Command));
			}
		}
	}
}
