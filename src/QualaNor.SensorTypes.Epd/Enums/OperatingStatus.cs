using System;

namespace QualaNor.SensorTypes.Epd.Enums
{
    /// <summary>
    /// Flag word; bit 0x8000 is unnamed. IsIssued depends on EpdIssued staying 0x2.
    /// </summary>
    [Flags]
    public enum OperatingStatus : uint
    {
        EpdOn = 0x00000001U,
        EpdIssued = 0x00000002U,
        DetectorTestRequested = 0x00000004U,
        DetectorTestPassed = 0x00000008U,
        TelemetryOn = 0x00000010U,
        TelemetryConnected = 0x00000020U,
        CalibrationDue = 0x00000040U,
        CalibrationInProgress = 0x00000080U,
        GainAdjustable = 0x00000100U,
        GainAdjusted = 0x00000200U,
        ReducedRateOverrange = 0x00000400U,
        DoseWriteEnabled = 0x00000800U,
        ClearOnOnEnabled = 0x00001000U,
        Golden = 0x00002000U,
        ProtectedSession = 0x00004000U,
        ResponderEnabled = 0x00010000U,
        ResponderTriggered = 0x00020000U,
        AlkalineFitted = 0x00040000U,
        DeepSleep = 0x00080000U,
        CovertMode = 0x00100000U,
        PulsedModeEnabled = 0x00200000U,
        PulsedModeActive = 0x00400000U,
        PulsedModeIndustrial = 0x00800000U,

        /// <summary>
        /// Set only from the Mk2 radio-carrier alarm; outside the TruDose status word.
        /// </summary>
        TransmittingRadioFrame = 0x40000000U,
        /// <summary>
        /// No device bit reports an emulated expiry; this bit is outside the status word.
        /// </summary>
        EmulateExpired = 0x80000000U
    }
}
