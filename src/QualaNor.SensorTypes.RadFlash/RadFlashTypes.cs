/*
 * Enums for the RadFlash clock's time zone and daylight-saving setting, stored in one signed byte
 * and one unsigned byte.
 */
namespace QualaNor.SensorTypes.RadFlash
{
	/// <summary>
	/// Offsets from UTC in 15-minute steps: UTC_plus_5_45 = 23 gives 23 × 15 = 345 minutes, and
	/// UTC_minus_9_30 = -38 gives -570 minutes. Unknown is -128, outside that range.
	/// </summary>
	public enum RadFlashTimeZone : sbyte
	{
		Unknown = sbyte.MinValue,
		UTC_minus_12_00 = -48,
		UTC_minus_11_00 = -44,
		UTC_minus_10_00 = -40,
		UTC_minus_9_30 = -38,
		UTC_minus_9_00 = -36,
		UTC_minus_8_00 = -32,
		UTC_minus_7_00 = -28,
		UTC_minus_6_00 = -24,
		UTC_minus_5_00 = -20,
		UTC_minus_4_30 = -18,
		UTC_minus_4_00 = -16,
		UTC_minus_3_30 = -14,
		UTC_minus_3_00 = -12,
		UTC_minus_2_00 = -8,
		UTC_minus_1_00 = -4,
		UTC_plus_0_00 = 0,
		UTC_plus_1_00 = 4,
		UTC_plus_2_00 = 8,
		UTC_plus_3_00 = 12,
		UTC_plus_3_30 = 14,
		UTC_plus_4_00 = 16,
		UTC_plus_4_30 = 18,
		UTC_plus_5_00 = 20,
		UTC_plus_5_30 = 22,
		UTC_plus_5_45 = 23,
		UTC_plus_6_00 = 24,
		UTC_plus_6_30 = 26,
		UTC_plus_7_00 = 28,
		UTC_plus_8_00 = 32,
		UTC_plus_8_45 = 35,
		UTC_plus_9_00 = 36,
		UTC_plus_9_30 = 38,
		UTC_plus_10_00 = 40,
		UTC_plus_10_30 = 42,
		UTC_plus_11_00 = 44,
		UTC_plus_11_30 = 46,
		UTC_plus_12_00 = 48,
		UTC_plus_12_45 = 51,
		UTC_plus_13_00 = 52,
		UTC_plus_14_00 = 56
	}

	/// <summary>
	/// Each known setting is a single bit, with zero for normal time; Unknown is 0xFF.
	/// </summary>
	public enum RadFlashDaylightSaving : byte
	{
		NormalTime = 0b00000000,
		PlusHalfHourSaving = 0b00000010,
		DaylightSaving = 0b00000100,
		Plus2HourSaving = 0b00001000,
		Unknown = 0xFF,
	}
}
