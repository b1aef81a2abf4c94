/*
 * Protocol identifiers as byte values, with None at zero.
 */
namespace Sylenix.ElectronicDosemeter.Dmc.Responses
{
	public enum ProtocolType : byte
	{
		None = 0x00,
		G2 = 0x01,
		G3 = 0x02,
	}
}
