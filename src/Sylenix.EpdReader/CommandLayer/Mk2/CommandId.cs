/*
 * Names each Mk2 command byte. Read and write commands are interleaved rather than grouped, so the
 * numeric value sets the order, not the name prefix. The values run without gaps from 0 to 60 and
 * then jump to 74 and 76. Because the underlying type is byte, a cast from any received byte
 * succeeds even when no member matches.
 */
namespace Sylenix.EpdReader.CommandLayer.Mk2
{
    public enum CommandId : byte
    {
        Read_EpdIdentitiesId = 0,
        Read_StatusId = 1,
        Read_WearerId = 2,
        Read_WearerName = 3,
        Read_Wearer = 4,
        Read_Doses = 5,
        Read_Counts = 6,
        Read_PeakRates = 7,
        Read_Rates = 8,
        Read_BaselineCounts = 9,
        Read_CalibrationData = 10,
        Read_AlarmDoseThreshold = 11,
        Read_AlarmRateThreshold = 12,
        Read_AdsData = 13,
        Read_ProfileControl = 14,
        Read_DoseProfile = 15,
        Read_Config = 16,
        Read_AlarmConfig = 17,
        Read_DisplayConfig = 18,
        Read_ErrorHistory = 19,
        Read_SpecialWrTimes = 20,
        Read_SpecialDoseStore = 21,

        Write_IssueEpd = 22,
        Write_DeIssueEpd = 23,
        Write_WearerName = 24,

        Read_ErrorHistory2 = 25,

        Write_ClearDose = 26,
        Write_Dose = 27,

        Write_ClearTotalDose = 28,
        Write_TotalDose = 29,

        Write_ClearPeakRates = 30,
        Write_BaselineCounts = 31,
        Write_ReturnForReadTime = 32,
        Write_AlarmDoseThreshold = 33,
        Write_AlarmRateThreshold = 34,
        Write_AlarmConfig = 35,
        Write_DisplayConfig = 36,
        Write_Config = 37,
        Write_ProfileControl = 38,
        Write_SpecialWrTimes = 39,
        Write_AdsLogin = 40,
        Write_ManufacturerLogin = 41,
        Write_EndSession = 42,

        Read_ScratchPad = 43,

        Write_ScratchPad = 44,
        Write_ChirpRate = 45,
        Write_DisplayBits = 46,

        Read_Report = 47,

        DummyClearAlarm = 48,
        Write_SetFailFlag = 49,
        Write_ClearFailFlag = 50,
        Write_ClearLatchedAlarms = 51,
        Write_ClearFaults = 52,
        Write_EpdOn = 53,
        Write_EpdOff = 54,

        Read_Ram = 55,
        Read_Eeprom = 56,
        Read_Asic = 57,
        /// <summary>
        /// These response codes share the same byte range as the command codes.
        /// </summary>
        Response_Error = 58,
        Response_Ok = 59,

        Read_ProfileDetails = 60,

        /// <summary>
        /// Values 61 to 73 and 75 have no name, so casting them gives an undefined enum value.
        /// </summary>
        ReadA2Config = 74,
        WriteA2Config = 76
    }
}
