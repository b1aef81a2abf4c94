/*
 * Four-byte system state mask carried in the status frame; each named bit reports one device
 * setting or condition, and bit 0x4000 has no name, so a raw value holding it prints with a number
 * in its ToString output.
 */
using System;

namespace QualaNor.Providers.TruDose.Flags
{
    [Flags]
    public enum SystemStatusFlags : uint
    {
        EpdOn = 1u,
        EpdIssued = 2u,
        DetectorTestRequired = 4u,
        DetectorTestPassed = 8u,
        TelemetryOn = 0x10u,
        TelemetryConnected = 0x20u,
        CalibrationDue = 0x40u,
        CalibrationInProgress = 0x80u,
        GainAdjustable = 0x100u,
        GainAdjusted = 0x200u,
        ReducedRateOverRange = 0x400u,
        DoseWriteEnabled = 0x800u,
        CleanOnOnEnabled = 0x1000u,
        Golden = 0x2000u,
        ProtectedSession = 0x8000u,
        ResponderEnabled = 0x10000u,
        ResponderTriggered = 0x20000u,
        AlkalineFitted = 0x40000u,
        DeepSleepEnabled = 0x80000u,
        CovertModeEnabled = 0x100000u
    }
}
