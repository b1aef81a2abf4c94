/*
 * Writes a config update: the length byte 8, then a 32-bit mask word and a 32-bit value word built
 * from the DmcConfig flags.
 */
using System;
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Requests.RequestData;

internal class DmcWriteConfigRequestData : DmcFunctionRequestData
{
	/// <summary>
	/// 4 + sizeof(uint) = 8, the two 4-byte words written below.
	/// </summary>
	private const byte CONFIG_LENGTH = 4 + sizeof(uint);

	/// <summary>
	/// The same flags type is used by DmcConfigResponseData to decode the config the device
	/// returns.
	/// </summary>
	[Flags]
	public enum DmcConfig : UInt32
	{
		None = 0,
		EnableSpeaker  = 0b00000000_00000000_00000000_00000001,
		EnableBacklight = 0b00000000_00000000_00000000_00000010,
		EnableBacklightOnAlarm = 0b00000000_00000000_00000000_00010000,
		EnableVibrate = 0b00000000_00000000_00000000_10000000,
		IsAssigned = 0b00000000_00000000_00010000_00000000,
	}

	public DmcConfig ConfigMask { get; set; }
	public DmcConfig ConfigValue { get; set; }

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write(CONFIG_LENGTH);

		// ConfigMask goes first; for example EnableSpeaker | EnableVibrate = 0x81 goes out as
		// bytes 81 00 00 00.
		writer.Write((uint)ConfigMask);
		writer.Write((uint)ConfigValue);
	}
}
