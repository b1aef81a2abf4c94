/*
 * Lists the eight unit codes, 0x00 to 0x07, that a device can report for dose and rate values; the
 * enum is one byte wide so a code fits a single byte field, and each member carries a Display
 * label for readable output.
 */
using Sylenix.CS.Attributes;

namespace QualaNor.Providers.TruDose
{
    /// <summary>
    /// The dose and rate unit to be used for device measurements.
    /// </summary>
    public enum EpdDoseRateUnit : byte
    {
        [Display("Millirem per hour")]
        Millirem_h = 0x00,
        [Display("Microrem per hour")]
        Microrem_h = 0x01,
        [Display("Millisievert per hour")]
        Millisievert_h = 0x02,
        [Display("Microsievert per hour")]
        Microsievert_h = 0x03,
        [Display("Sievert per hour")]
        Sievert_h = 0x04,
        [Display("Gray per hour")]
        Gray_h = 0x05,
        [Display("Roentgen per hour")]
        Roentgen_h = 0x06,
        [Display("Rem per hour")]
        Rem_h = 0x07
    }
}
