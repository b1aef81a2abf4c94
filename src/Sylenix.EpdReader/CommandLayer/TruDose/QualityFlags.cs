/*
 * Flags in a 16-bit word. Value 32 is skipped, so bit 5 has no name.
 */
using System;

namespace Sylenix.EpdReader.CommandLayer.TruDose
{
    [Flags]
    public enum QualityFlags : ushort
    {
        DoseOverrange = 1,
        RateOverrange = 2,
        AbuseWarning = 4,
        CRCFailure = 8,
        CounterOverrange = 16,
        DetectorFailed = 64
    }
}
