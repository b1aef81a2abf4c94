/*
 * Translates a DMC 2000 status snapshot into the general ErrorStatus and AlarmStatus flag sets and
 * into a single DosemeterExceptionMessage. IsFaulty is defined through ConvertDmc2000ErrorStatus,
 * so any flag mapped there makes the device faulty, including low battery. FaultMessage uses its
 * own prioritized checks instead of the ErrorStatus result. DetectorConfiguration is not read by
 * any method here.
 */
using Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Responses.ResponseData;
using QualaNor.SensorTypes.Dmc;

namespace Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Extensions;

internal static class Dmc2000StatusExtensions
{
    /// <summary>
    /// Determines whether this instance is faulty.
    /// </summary>
    /// <returns>
    /// Returns true if any Dmc2000StatusData fault flag of this instance is set.
    /// </returns>
    public static bool IsFaulty(this Dmc2000StatusData statusData)
    {
        // True when any of these is set: LowBattery, DetectorFault, either calibration-corrupt
        // flag, OpticalTestFailed, ExternalDetectorFault, EepromFault or HistoryCorrupted. For
        // example, a status with only LowBattery gives BatteryLow, which is nonzero, so the result
        // is true.
        return ConvertDmc2000ErrorStatus(statusData) != 0;
    }

    /// <summary>
    /// Returns one message by priority, or 0 when none applies. OpticalTestFailed is not checked
    /// here, so a status with only that flag is faulty per IsFaulty but yields 0 from this method.
    /// </summary>
    public static DosemeterExceptionMessage FaultMessage(this Dmc2000StatusData statusData)
    {
        DosemeterExceptionMessage result = 0;

        // Memory and calibration problems are checked first. For example, EepromFault together
        // with LowBattery gives Dmc2000InternalProcessingOrMemoryError, and the battery is not
        // reported.
        if (statusData.SecondaryAlarmsAndCalibrationStatus
                      .HasFlag(Dmc2000SecondaryAlarmsAndCalibrationStatus.InternalCalibrationCorrupt)
            || statusData.SecondaryAlarmsAndCalibrationStatus
                         .HasFlag(Dmc2000SecondaryAlarmsAndCalibrationStatus.ExternalCalibrationCorrupt)
            || statusData.SystemFaultsAndTransmissionSettings.HasFlag(Dmc2000SystemFaultsAndTransmissionSettings.EepromFault)
            || statusData.SystemFaultsAndTransmissionSettings.HasFlag(Dmc2000SystemFaultsAndTransmissionSettings.HistoryCorrupted))
        {
            result = DosemeterExceptionMessage.Dmc2000InternalProcessingOrMemoryError;
        }
        else if (statusData.PrimaryAlarmsAndOperationalStatus.HasFlag(Dmc2000PrimaryAlarmsAndOperationalStatus.DetectorFault)
                 || statusData.SystemFaultsAndTransmissionSettings.HasFlag(Dmc2000SystemFaultsAndTransmissionSettings.ExternalDetectorFault))
        {
            // The internal DetectorFault and the ExternalDetectorFault both lead to the same
            // detector message.
            result = DosemeterExceptionMessage.Dmc2000DetectorError;
        }
        else if (statusData.PrimaryAlarmsAndOperationalStatus.HasFlag(Dmc2000PrimaryAlarmsAndOperationalStatus.LowBattery))
        {
            // Reached only when no memory, calibration or detector condition is present.
            result = DosemeterExceptionMessage.Dmc2000LowBattery;
        }

        return result;
    }

    /// <summary>
    /// Converts the Dmc2000 status byte into the more general dosimeter error status.
    /// </summary>
    public static ErrorStatus ConvertDmc2000ErrorStatus(this Dmc2000StatusData statusData)
    {
        // Flags are combined with OR, so several can be set together. For example, LowBattery plus
        // EepromFault gives BatteryLow | DataCorrupted.
        var result = ErrorStatus.NoError;
        if (statusData.PrimaryAlarmsAndOperationalStatus.HasFlag(Dmc2000PrimaryAlarmsAndOperationalStatus.LowBattery))
        {
            result |= ErrorStatus.BatteryLow;
        }

        if (statusData.PrimaryAlarmsAndOperationalStatus.HasFlag(Dmc2000PrimaryAlarmsAndOperationalStatus.DetectorFault))
        {
            // DetectorFault is mapped to MemoryProtectError, not to the flag that
            // ExternalDetectorFault sets below.
            result |= ErrorStatus.MemoryProtectError;
        }

        if (statusData.SecondaryAlarmsAndCalibrationStatus
                      .HasFlag(Dmc2000SecondaryAlarmsAndCalibrationStatus.InternalCalibrationCorrupt)
            || statusData.SecondaryAlarmsAndCalibrationStatus
                         .HasFlag(Dmc2000SecondaryAlarmsAndCalibrationStatus.ExternalCalibrationCorrupt))
        {
            // Both calibration-corrupt flags collapse into the single UncorrectableMemoryError.
            result |= ErrorStatus.UncorrectableMemoryError;
        }

        if (statusData.SystemFaultsAndTransmissionSettings.HasFlag(Dmc2000SystemFaultsAndTransmissionSettings.OpticalTestFailed)
            || statusData.SystemFaultsAndTransmissionSettings.HasFlag(Dmc2000SystemFaultsAndTransmissionSettings.ExternalDetectorFault))
        {
            // OpticalTestFailed and ExternalDetectorFault are indistinguishable in the result,
            // because both set ErrorFlagRegister.
            result |= ErrorStatus.ErrorFlagRegister;
        }

        if (statusData.SystemFaultsAndTransmissionSettings.HasFlag(Dmc2000SystemFaultsAndTransmissionSettings.EepromFault))
        {
            result |= ErrorStatus.DataCorrupted;
        }

        if (statusData.SystemFaultsAndTransmissionSettings.HasFlag(Dmc2000SystemFaultsAndTransmissionSettings.HistoryCorrupted))
        {
            result |= ErrorStatus.HistoryCorrupted;
        }

        return result;
    }

    /// <summary>
    /// Converts the Dmc2000 status byte into the more general dosimeter alarm status.
    /// </summary>
    public static AlarmStatus ConvertDmc2000AlarmStatus(this Dmc2000StatusData statusData)
    {
        // Primary alarms map to the *Primary flags, saturations to the plain DoseAlarm/RateAlarm
        // flags, and warnings to the *Secondary flags. The flags accumulate, so a dose alarm with
        // a rate warning gives DoseAlarmPrimary | RateAlarmSecondary.
        var result = AlarmStatus.NoError;
        if (statusData.PrimaryAlarmsAndOperationalStatus.HasFlag(Dmc2000PrimaryAlarmsAndOperationalStatus.DoseAlarm))
        {
            result |= AlarmStatus.DoseAlarmPrimary;
        }

        if (statusData.PrimaryAlarmsAndOperationalStatus.HasFlag(Dmc2000PrimaryAlarmsAndOperationalStatus.RateAlarm))
        {
            result |= AlarmStatus.RateAlarmPrimary;
        }

        if (statusData.PrimaryAlarmsAndOperationalStatus.HasFlag(Dmc2000PrimaryAlarmsAndOperationalStatus.DoseSaturation))
        {
            result |= AlarmStatus.DoseAlarm;
        }

        if (statusData.PrimaryAlarmsAndOperationalStatus.HasFlag(Dmc2000PrimaryAlarmsAndOperationalStatus.RateSaturation))
        {
            result |= AlarmStatus.RateAlarm;
        }
        
        if (statusData.SecondaryAlarmsAndCalibrationStatus.HasFlag(Dmc2000SecondaryAlarmsAndCalibrationStatus.DoseWarning))
        {
            result |= AlarmStatus.DoseAlarmSecondary;
        }

        if (statusData.SecondaryAlarmsAndCalibrationStatus.HasFlag(Dmc2000SecondaryAlarmsAndCalibrationStatus.RateWarning))
        {
            result |= AlarmStatus.RateAlarmSecondary;
        }

        if (statusData.SecondaryAlarmsAndCalibrationStatus.HasFlag(Dmc2000SecondaryAlarmsAndCalibrationStatus.TimeAlarm))
        {
            result |= AlarmStatus.TimerAlarmExpired;
        }

        // This is the only flag read from AssignmentAndOperatingMode; acknowledgement is reported
        // alongside the active alarms, not instead of them.
        if (statusData.AssignmentAndOperatingMode.HasFlag(Dmc2000AssignmentAndOperatingMode.WarningsAcknowledged))
        {
            result |= AlarmStatus.WarningsAcknowledged;
        }

        return result;
    }
}
