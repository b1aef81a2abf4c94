/*
 * 16-bit option flags. Bits 0, 4 and 5 are unnamed, and None is 0.
 */
using System;

namespace Sylenix.EpdReader.SessionLayer.Models
{
    [Flags]
    public enum AlarmConfigOptions : ushort
    {
        None = 0,
        HighTone = 1 << 1,
        HighVolume = 1 << 2,
        SounderEnabled = 1 << 3,
        HighLedBrightness = 1 << 6,
        LedEnabled = 1 << 7,
        UserMutable = 1 << 8
    }
}
