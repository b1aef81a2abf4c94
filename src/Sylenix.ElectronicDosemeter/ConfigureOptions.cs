/*
 * Bit flags naming the operations one Configure call should carry out on a dosemeter. Callers OR
 * them together: for example, WriteTelemetryState | SetClock gives 0x82, and None (0) asks for
 * nothing.
 */
using System;

namespace Sylenix.ElectronicDosemeter
{
    [Flags]
    public enum ConfigureOptions : UInt32
    {
        None = 0,
        WriteTelemetryState = 0x2,
        WriteAlarmThresholds = 0x4,
        ClearAllDose = 0x8,
        ClearAllFaults = 0x10,
        EnableChirp = 0x20,
        DisableChirp = 0x40,
        SetClock = 0x80,
        PowerOn = 0x100,
        PowerOff = 0x200,
        SetBaseline = 0x400,
        /// <summary>
        /// Alternative protocol mode has separate enable and disable bits, as chirp and power do,
        /// so each direction is requested on its own.
        /// </summary>
        EnableAlternativeProtocolMode = 0x2000,
        DisableAlternativeProtocolMode = 0x4000,

        /// <summary>
        /// Sets the dose field baseline (the device is badged).
        /// </summary>
        Badged = SetBaseline,

        // Other names the device libraries and the client use for the flags above.
        TelemetryState = WriteTelemetryState,
        /// <summary>
        /// Each alias has the same value as the flag it names, so testing for either name gives the
        /// same result, and formatting a value may print any one of the names.
        /// </summary>
        EnableDisableTelemetry = WriteTelemetryState,
        Thresholds = WriteAlarmThresholds,
        SetThresholds = WriteAlarmThresholds,
        SetLimits = WriteAlarmThresholds,
        UpdateDoseAlarms = WriteAlarmThresholds,
        ClearDose = ClearAllDose,
        ClearDoseData = ClearAllDose,
        ResetDoses = ClearAllDose,
        ClearAlarmFaults = ClearAllFaults,
        ChirpOn = EnableChirp,
        ChirpOff = DisableChirp,
        SetTime = SetClock,
        AlternativeProtocolOn = EnableAlternativeProtocolMode,
        AlternativeProtocolOff = DisableAlternativeProtocolMode,
    }
}
