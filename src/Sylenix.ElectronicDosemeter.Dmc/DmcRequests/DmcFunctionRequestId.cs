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

		/// <summary>
		/// No function; what a reply id that matches no request gives.
		/// </summary>
		NOT_FOUND = 0,

		// The names the device, reader and response table use for the functions above: power off
		// (pause) and power on (run) both clear the dose, and the end of a dose report beeps.
		ClearDosePowerOff = Pause,
		ClearDosePowerOn = Run,
		ClearAllDoseAllFaultsPowerOn = RunWithReset,
		End_of_dose_report = BeepAndVibrate,
		WriteWearerId = WriteWearerInfo,
		WriteWearerName = WriteWearerInfo,
		WriteCalibrationDates = WriteCalDates,
		READ_WEARER_INFO = ReadWearerInfo,
		READ_USER_DATA = ReadUserData,
		READ_LIFE_DOSE = ReadLifeDose,
		READ_CAL_DOSE = ReadCalDose,
		READ_DOSE = ReadDose,
		READ_CLOCK = ReadClock,
		READ_ALL_DOSES = ReadAllDoses,
		READ_LIMITS = ReadThresholds,
		READ_HISTO_INFO = ReadDataHistoryInfo,
		READ_HISTO_ITEM = ReadDataHistory,
		READ_HISTO_CONFIG = ReadConfig,
		SET_CHIRP_CONFIG = ReadChirpConfig,
	}
}
