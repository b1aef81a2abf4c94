/*
 * Four threshold kinds, numbered 0 to 3 by declaration order.
 */
namespace Sylenix.EpdReader.CommandLayer.TruDose
{
    public enum ThresholdType : byte
    {
        DoseAlarm,
        DoseWarning,
        RateAlarm,
        RateWarning
    }
}
