/*
 * Interprets the fault flags of a DMC status response. One method says whether any listed fault is
 * set, and the other maps the set flags to a single exception message.
 */
using Sylenix.ElectronicDosemeter.Dmc.Responses.ResponseData;

namespace Sylenix.ElectronicDosemeter.Dmc;

internal static class StatusExtensions
{
    /// <summary>
    /// True when any of the twelve listed flags is set. These are the same flags FaultMessage maps,
    /// so FaultMessage returns something other than None exactly when this returns true.
    /// </summary>
    public static bool IsFaulty(this DmcStatusResponse status)
    {
        var faultStatus = status.FaultStatus;
        var alarmStatus = status.AlarmStatus;

        return faultStatus.HasFlag(DmcFaultStatus.IntegrityFault1)
               || faultStatus.HasFlag(DmcFaultStatus.RamMemoryFault)
               || faultStatus.HasFlag(DmcFaultStatus.EpromMemoryFault)
               || faultStatus.HasFlag(DmcFaultStatus.IntegrityFault2Parameters)
               || faultStatus.HasFlag(DmcFaultStatus.IntegrityFault3)
               || faultStatus.HasFlag(DmcFaultStatus.IntegrityFault2Detector)
               || faultStatus.HasFlag(DmcFaultStatus.BuzzerFrequencyFault)
               || faultStatus.HasFlag(DmcFaultStatus.InternalDetectorPulseError)
               || faultStatus.HasFlag(DmcFaultStatus.InternalDetectorFault)
               || faultStatus.HasFlag(DmcFaultStatus.BuzzerPowerFault)
               || faultStatus.HasFlag(DmcFaultStatus.LowBattery)
               || faultStatus.HasFlag(DmcFaultStatus.BatteryLost);
    }

    /// <summary>
    /// Checks flag groups in priority order: integrity, memory and buzzer faults give Fault, then
    /// detector faults give DetectorFault, then battery flags give LowBattery. With both LowBattery
    /// and RamMemoryFault set, the result is Fault; with none of the listed flags set, it is None.
    /// </summary>
    public static DosemeterExceptionMessage FaultMessage(this DmcStatusResponse status)
    {
        var faultStatus = status.FaultStatus;

        var getMessage = DosemeterExceptionMessage.None;
        if (
            faultStatus.HasFlag(DmcFaultStatus.IntegrityFault1)
            || faultStatus.HasFlag(DmcFaultStatus.RamMemoryFault)
            || faultStatus.HasFlag(DmcFaultStatus.EpromMemoryFault)
            || faultStatus.HasFlag(DmcFaultStatus.IntegrityFault2Parameters)
            || faultStatus.HasFlag(DmcFaultStatus.IntegrityFault3)
            || faultStatus.HasFlag(DmcFaultStatus.BuzzerFrequencyFault)
            || faultStatus.HasFlag(DmcFaultStatus.BuzzerPowerFault)
        )
            getMessage = DosemeterExceptionMessage.Fault;
        else if (
            faultStatus.HasFlag(DmcFaultStatus.IntegrityFault2Detector)
            || faultStatus.HasFlag(DmcFaultStatus.InternalDetectorPulseError)
            || faultStatus.HasFlag(DmcFaultStatus.InternalDetectorFault)
        )
            getMessage = DosemeterExceptionMessage.DetectorFault;
        else if (faultStatus.HasFlag(DmcFaultStatus.LowBattery) || faultStatus.HasFlag(DmcFaultStatus.BatteryLost))
            getMessage = DosemeterExceptionMessage.LowBattery;

        return getMessage;
    }
}
