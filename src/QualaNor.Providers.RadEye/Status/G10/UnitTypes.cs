/*
 * Byte-backed unit codes. No member has the value 4, so casting a raw byte 4 yields an unnamed
 * value.
 */
namespace QualaNor.Providers.RadEye.Status.G10
{
    public enum UnitTypes : byte
    {
        Sievert_h = 0,
        Gray_h = 1,
        Roentgen_h = 2,
        CountsPerMinute = 3,
        CountsPerSecond = 5,
        Bequerel = 6,
        Dpm = 7,
        Bequerel_cm_squared = 8,
        Dps = 9,
        Rem_h = 10,
    }
}
