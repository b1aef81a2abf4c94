/*
 * Byte codes marking a frame as data, reader or discovery.
 */
namespace Sylenix.ElectronicDosemeter.Dmc.Enums
{
	internal enum DmcFrameType : byte
	{
		Data = 0x00,
		Reader = 0x40,
		Discovery = 0x0F,
	}
}
