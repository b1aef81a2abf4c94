using Sylenix.CS.Attributes;
using Sylenix.EpdReader.Resources;

namespace Sylenix.EpdReader.CommandLayer.TruDose
{
    /// <summary>
    /// Codes are 16-bit. Device error codes share this numbering with command selectors, so a new
    /// command must not use a value from 1 to 12.
    /// </summary>
    public enum CommandId : ushort
    {
        // response errors from EPD
        [Display("UnknownCommand", typeof(CommandNames))]
        UnknownCmd = 1,                         // Unknown command selector from host

        /// <summary>
        /// From here the values follow on implicitly from UnknownCmd, so this is 2 and Busy is 12.
        /// Inserting a member anywhere up to Busy shifts every later error code.
        /// </summary>
        ParamOutOfRange,                        // Parameter out of range or not compatible with parameter

        InsufficientPriv,                       // Insufficient privilege, or illegal operation

        FunctionFail,                           // Function failed, incomplete operation

        InvalidOp,                              // Invalid operation (read data that isn't written; truncate is smaller than data size)

        ParseError,                     // Parse Error

        IncompleteCommand,              // command was not in expected order

        UnknownError,                           // Unknown or general error

        CommitError,                    // Internal Error

        InsuffientTxBuffer,             // Tx buffer space is too small to complete the command

        BadStoreData,                   // Writing an illegal item or store data from Read_SpecialDoseStore

        Busy,                                   // Device is busy servicing another user, try back later.


        /// <summary>
        /// From here the members carry explicit codes and are not in numeric order. An implicit
        /// member takes the previous member's value plus one.
        /// </summary>
        [Display("BacklightEnable", typeof(CommandNames))]
        BacklightEnable = 0x606,

        [Display("TriggerBacklight", typeof(CommandNames))]
        TriggerBacklight = 0x60D,

        [Display("BacklightPeriod", typeof(CommandNames))]
        BacklightPeriod = 0x608,

        [Display("OffModeDisplay", typeof(CommandNames))]
        OffModeDisplay = 0x603,


        [Display("GraphicSize", typeof(CommandNames))]
        GraphicSize = 0x828,

        [Display("GraphicData", typeof(CommandNames))]
        GraphicData = 0x829,


        [Display("SetBaseline", typeof(CommandNames))]
        SetBaseline = 0x211,


        [Display("Counts", typeof(CommandNames))]
        CountsId = 0x280,

        [Display("BaselineCounts", typeof(CommandNames))]
        BaselineCountsId = 0x281,

        DosesId = 0x402,

        /// <summary>
        /// This takes the value 0x403.
        /// </summary>
        TotalDosesId,

        [Display("ClearDose", typeof(CommandNames))]
        ClearDoses = 0x406,

        /// <summary>
        /// ClearTotalDoses is 0x407 and ClearPeakRates is 0x408, counting on from ClearDoses.
        /// </summary>
        ClearTotalDoses,

        ClearPeakRates,

        AlarmThresholdsId = 0x410,

        /// <summary>
        /// This takes the value 0x411.
        /// </summary>
        RateOffThresholdsId,

        ChirpOnOff = 0x417,

        PeakRatesId = 0x485,

        /// <summary>
        /// This takes the value 0x486.
        /// </summary>
        QualityDataId,

        Scratchpad = 0x800,

        RealTimeClock = 0x803,

        EpdOnOff = 0x806,

        ClearFaults = 0x815,

        /// <summary>
        /// This takes the value 0x816.
        /// </summary>
        ClearLatchedAlarms,

        WearerId = 0x821,

        /// <summary>
        /// WearerData is 0x822 and TaskId is 0x823.
        /// </summary>
        WearerData,

        TaskId,

        IssueEPD = 0x831,

        /// <summary>
        /// This takes the value 0x832.
        /// </summary>
        DeissueEPD,

        TelemetryEnable = 0x845,

        ProtectedSession = 0x83E,

        StatusId = 0x895,

        EpdIdentitiesId = 0x897,

        ReturnForReadTime = 0x83F,

        MaxStayTime = 0x840,

        TestSound = 0x854,

        DoseProfileConfig = 0x08C4,

        DoseProfileByIndex = 0x08C8,

        DoseProfileStartIndex = 0x08C9,

        CalibrationDueDate = 0x081E,

        AccessLevel = 0x0881,

        AccessCode = 0x0880
    }
}
