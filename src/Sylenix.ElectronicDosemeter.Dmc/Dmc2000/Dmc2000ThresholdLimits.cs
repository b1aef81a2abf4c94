/*
 * Inclusive lower and upper bounds for threshold values, as unsigned constants.
 */
namespace Sylenix.ElectronicDosemeter.Dmc.Dmc2000
{
    public static class Dmc2000ThresholdLimits
    {
        public const uint MAX_THRESHOLD = 999000;
        public const uint MIN_THRESHOLD = 000000;
    }
}
