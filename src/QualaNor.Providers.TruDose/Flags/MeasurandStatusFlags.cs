/*
 * Two-byte status word that comes before each dose and rate pair in a measurement frame; bits 0x80
 * and 0x800 have no name.
 */
using System;

namespace QualaNor.Providers.TruDose.Flags
{
    [Flags]
    public enum MeasurandStatusFlags : ushort
    {
        DoseWarning = 1,
        DoseAlarm = 2,
        DoseOverRange = 4,
        TotalDoseOverRange = 8,
        RateWarning = 0x10,
        RateAlarm = 0x20,
        RateOverRange = 0x40,
        LatchedRateWarning = 0x100,
        LatchedRateAlarm = 0x200,
        LatchedRateAlarm2 = 0x400,
        Hp07 = 0x1000,
        Hp10G = 0x2000,
        /// <summary>
        /// Hp10N is 0x3000, so HasFlag(Hp10N) needs both bits set, and such a value also tests true
        /// for Hp07 and Hp10G.
        /// </summary>
        Hp10N = Hp07 | Hp10G,
        Hp3 = 0x4000,
        NoData = 0x8000
    }
}
