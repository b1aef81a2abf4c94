/*
 * Mode byte codes starting at 0x10. The enum's default, zero, has no member.
 */
namespace Sylenix.ElectronicDosemeter.Dmc.Responses
{
	public enum TurnstileMode : byte
	{
		Normal = 0x10,
		TurnstileMode1 = 0x11,
		TurnstileMode2 = 0x12,
	}
}
