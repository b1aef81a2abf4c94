namespace Sylenix.ElectronicDosemeter.Dmc.DmcRequests
{
	/// <summary>
	/// Read codes fit in one byte and the others need two, hence ushort. The underscore after 0x is
	/// only a digit separator.
	/// </summary>
	internal enum DmcFunctionRequestId : ushort
	{
		ReadWearerInfo = 0x_0A,
		ReadUserData = 0x_0B,
		ReadLifeDose = 0x_0D,
		ReadCalDose = 0x_0E,
		ReadDose = 0x_0F,
		ReadClock = 0x_1B,

		ReadAllDoses = 0x_14,
		ReadThresholds = 0x_15,
		ReadDataHistoryInfo = 0x_17,
		ReadChirpConfig = 0x_27,
		WriteCalDates = 0x_4C2E,
		ReadConfig = 0x_0548,
		WriteWearerInfo = 0x_5C0A,
		WriteThresholds = 0x_5C15,
		WriteChirpConfig = 0x_5C27,
		WriteHistogramConfig = 0x_2C0C,

		Pause = 0x_A000,
		Run = 0x_A001,
		RunWithReset = 0x_A002,
		BeepAndVibrate = 0x_A01B,
		WriteConfig = 0x_2C18,
		SetClock = 0x_AC12,

		SetCompatibilityMode = 0x_AC17,
		ReadDataHistory = 0x_DC02,
	}
}
