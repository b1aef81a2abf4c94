using System;

namespace Sylenix.ElectronicDosemeter
{
    /// <summary>
    /// Bit flags reported by a device; test each capability with HasFlag before using the matching
    /// operation, because None means the features could not be determined.
    /// </summary>
    [Flags]
    public enum DosemeterFeatures : long
    {
        /// <summary>
        /// Unable to determine the device features.
        /// </summary>
        None = 0,

        /// <summary>
        /// Device supports the configuring of the chirp mode.
        /// </summary>
        CanConfigureChirp = 0x1,

        /// <summary>
        /// Device supports the configuring of the telemetry mode.
        /// </summary>
        CanConfigureTelemetry = 0x2,

        /// <summary>
        /// Device supports the ability to power on or off over the interface.
        /// </summary>
        CanPowerOnOrOff = 0x4,

        /// <summary>
        /// Device supports the ability to configure dose alarm thresholds.
        /// </summary>
        CanConfigureDoseAlarmThresholds = 0x8,

        /// <summary>
        /// Device supports the ability to configure dose rate alarm thresholds.
        /// </summary>
        CanConfigureDoseRateAlarmThresholds = 0x10,

        /// <summary>
        /// Device supports the ability to clear device faults.
        /// </summary>
        CanClearFaults = 0x20,

        /// <summary>
        /// Device supports the ability to set a new dose field baseline.
        /// </summary>
        CanSetBaseline = 0x40,

        /// <summary>
        /// Device supports the ability to clear all the accumulated dose on the device.
        /// </summary>
        CanClearDose = 0x80,

        /// <summary>
        /// Device supports the displaying of the detector healthy lights.
        /// </summary>
        CanPerformDisplayTest = 0x100,

        /// <summary>
        /// Device supports the ability to set the device clock.
        /// </summary>
        CanSetClock = 0x200,        

        /// <summary>
        /// Device supports the ability to configure different protocol modes.
        /// </summary>
        CanSetAlternativeProtocolMode = 0x400,        

        /// <summary>
        /// Device supports the ability to beep.
        /// </summary>
        CanBeep = 0x1000,        

        /// <summary>
        /// Device supports the ability to set the calibration due date.
        /// </summary>
        CanSetCalibrationDueDate = 0x2000,

        /// <summary>
        /// Device supports the ability to get the issue state.
        /// </summary>
        CanGetIssueState = 0x4000,

        /// <summary>
        /// Device supports the ability to configure the zone id.
        /// </summary>
        CanConfigureZoneId = 0x8000,

        /// <summary>
        /// Device supports the ability to set the access level.
        /// </summary>
        CanSetAccessLevel = 0x10000,

        /// <summary>
        /// Device supports the ability to transmit display unit.
        /// </summary>
        CanTransmitDisplayUnit = 0x20000,

        // Features the device libraries list that have no flag above.
        GetSupportedFeatures = 1L << 18,
        GetConfigurationStatus = 1L << 19,
        HighDoseMonitoring = 1L << 20,
        BidirectionalComms = 1L << 21,
        GeigerCounter = 1L << 22,
        ActivityCodes = 1L << 23,
        DosimeterMode = 1L << 24,
        DoseProfileDownload = 1L << 25,
        WearerName = 1L << 26,
        WearerId = 1L << 27,
        Clock = 1L << 28,
        TaskCode = 1L << 29,
        PerCountChirps = 1L << 30,
        StatusCheck = 1L << 31,
        LimitOverride = 1L << 32,
        Hp10DoseRateWarning = 1L << 33,
        Hp10PeakRate = 1L << 34,
        Hp10WeightedDose = 1L << 35,
        DoseTimeSeconds = 1L << 36,
        Doses = 1L << 37,
        Capacity = 1L << 38,
        SetClockOffset = 1L << 39,
        ReadProfile = 1L << 40,
        ReadDose = 1L << 41,
        ReadTransfer = 1L << 42,
        TransferSet = 1L << 43,
        IssueReturn = 1L << 44,

        // Other names the device libraries use for the flags above.
        Chirp = CanConfigureChirp,
        Telemetry = CanConfigureTelemetry,
        PowerOn = CanPowerOnOrOff,
        Hp10AlarmThreshold = CanConfigureDoseAlarmThresholds,
        Hp10DoseRateAlarm = CanConfigureDoseRateAlarmThresholds,
        SetThresholds = CanConfigureDoseAlarmThresholds | CanConfigureDoseRateAlarmThresholds,
        ClearAllFaults = CanClearFaults,
        ClearDose = CanClearDose,
        ClearAllDose = CanClearDose,
        StartDisplayTest = CanPerformDisplayTest,
        SetClock = CanSetClock,
        ClockSet = CanSetClock,
        AlarmBeeper = CanBeep,
        CalibrationDueDate = CanSetCalibrationDueDate
    }
}
