/*
 * Bit masks for the SPRD 32-bit full-status word: low bits for hardware faults, bits 10–15 device
 * settings, bits 16–23 gamma, neutron, NBR and dose alarms, and bits 24–27 mode and power flags.
 */
using System;

namespace QualaNor.Providers.RadEye.Status.Sprd
{
    [Flags]
    internal enum FullStatus
    {
        HvError = 0x001,
        DetectorError = 0x002,
        LowBatteryVoltage = 0x004,
        WatchdogError = 0x010,
        EepromChecksumError = 0x020,

        /// <summary>
        /// 0x0400 and 0x000800 are bits 10 and 11; the differing digit widths do not change the
        /// values.
        /// </summary>
        IsLcdLedEnabled = 0x0400,
        IsSoundEnabled = 0x000800,
        IsLedEnabled = 0x0001000,
        IsVibrationAlarmEnabled = 0x0002000,
        NbrOnIfDeviceStarted = 0x0004000,
        IsSinglePulseEnabled = 0x0008000,

        /// <summary>
        /// This layout departs from PRD: 0x010000 is a gamma threshold alarm rather than a rate
        /// alarm, so masks from one model cannot decode another's word.
        /// </summary>
        DoseRateOrCountRateGammaThesholdAlarm1 = 0x010000,
        DoseRateOrCountRateGammaThesholdAlarm2 = 0x020000,
        NbrAlarmLowEnergy = 0x040000,
        NbrAlarmHighEnergy = 0x080000,
        DoseRateOrCountRateNeutronThesholdAlarm1 = 0x100000,
        DoseRateOrCountRateNeutronThesholdAlarm2 = 0x200000,
        GammaDoseAlarm = 0x400000,
        NeutronDoseAlarm = 0x800000,
        IsTrainingModeEnabled = 0x1000000,
        IsDoseCleared = 0x2000000,
        PowerOff = 0x4000000,    // (1 << 26)
        PowerOn = 0x8000000,    // (1 << 27)
    }
}
