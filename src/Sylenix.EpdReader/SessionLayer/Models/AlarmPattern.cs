/*
 * Byte alarm patterns: 0 is off, 1 to 7 are continuous or intermittent sounds, and 8 and 9 are
 * alternative dose and rate alarm styles.
 */
namespace Sylenix.EpdReader.SessionLayer.Models
{
    public enum AlarmPattern : byte
    {
        Off = 0x00,
        ContinuousSingle = 0x01,
        ContinuousDualSlow = 0x02,
        ContinuousDualFast = 0x03,
        IntermittentSingleSlow = 0x04,
        IntermittentSingleFast = 0x05,
        IntermittentDoubleSlow = 0x06,
        IntermittentDoubleFast = 0x07,
        AltStyleDoseAlarm = 0x08,
        AltStyleRateAlarm = 0x09
    }
}
