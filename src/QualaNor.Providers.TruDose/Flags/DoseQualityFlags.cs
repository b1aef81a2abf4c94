/*
 * One-byte bit mask of measurement quality problems; it forms the last byte of the status frame.
 */
using System;

namespace QualaNor.Providers.TruDose.Flags
{
    [Flags]
    public enum DoseQualityFlags : byte
    {
        DoseOverRange = 1,
        RateOverRange = 2,
        AbuseWarning = 4,
        CrcFailure = 8,
        CounterOverRange = 0x10,
        DetectorFailed = 0x20
    }
}
