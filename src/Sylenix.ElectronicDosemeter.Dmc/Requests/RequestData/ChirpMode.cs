/*
 * Byte codes for chirp settings. 0x03 has no member, so the codes are not contiguous.
 */
namespace Sylenix.ElectronicDosemeter.Dmc.Requests.RequestData
{
	public enum ChirpMode : byte
	{
		Disabled = 0x00,
		OneHundredMicrosievert = 0x01,
		TenMicrosievert = 0x02,
		OneMicrosievert = 0x04,
		OneHundredthMicrosievert = 0x05,
		FiveHundredths = 0x06,
		PerCount = 0x07,
	}
}
