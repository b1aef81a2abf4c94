using System;

namespace Sylenix.IO.Bluetooth
{
    public class RssiDistanceCalculator
    {
        /// <summary>
        /// Not used by the calculations below, which use the factor 20 directly.
        /// </summary>
        private const int ENVIRONMENTAL_FACTOR = 2;

        /// <summary>
        /// Distances beyond 60 cm count as Away in GetRegion.
        /// </summary>
        public static readonly Distance OUT_OF_RANGE_DISTANCE = Distance.FromCentimeters(60);

        private static readonly Distance REALLY_CLOSE_MARGIN_DISTANCE = Distance.FromCentimeters(3);

        private readonly RssiFilterConfiguration rssiFilterConfiguration;

        public RssiDistanceCalculator(RssiFilterConfiguration rssiFilterConfiguration)
        {
            this.rssiFilterConfiguration = rssiFilterConfiguration ?? throw new ArgumentNullException(nameof(rssiFilterConfiguration));
        }

        /// <summary>
        /// Log-distance path loss model: 10^((|rssi| minus |one-metre level|) / 20). With the
        /// default of -38, an RSSI of -58 gives 10 metres and -38 gives 1 metre.
        /// </summary>
        public Distance GetApproximateDistance(int rssi)
        {
            var absoluteOneMeterPowerLevel = Math.Abs(rssiFilterConfiguration.OneMeterPowerLevel);
            var absoluteActualPowerLevel = Math.Abs(rssi);

            var relativePowerLevel = absoluteActualPowerLevel - absoluteOneMeterPowerLevel;
            // PowerLevel needs to be divided by 20. If using 10 as the number to divide by
            // you are assuming that all antennas have the same gain, power and environment. 
            // At shorter range you are essentially in free space so you should be following the
            // inverse square law i.e. 20log10(Distance). If we have strong multipath you may need
            // to use a number higher than 20, somewhere between 20 and 30. A single path between
            // loss per wavelength travelled may be in the range of 20 to 60.
            var exponent = relativePowerLevel / 20.0;
            var dist = Math.Pow(10, exponent);

            var result = Distance.FromMeters(dist);
            return result;
        }

        /// <summary>
        /// Inverse of GetApproximateDistance; it returns the magnitude, for example 10 metres gives
        /// 58, not -58.
        /// </summary>
        public int GetApproximateRssi(Distance distance)
        {
            var absoluteOneMeterPowerLevel = Math.Abs(rssiFilterConfiguration.OneMeterPowerLevel);

            var dist = distance.TotalMeters;
            var absoluteActualPowerLevel = absoluteOneMeterPowerLevel + 20 * Math.Log10(dist);

            var result = (int)Math.Round(absoluteActualPowerLevel);
            return result;
        }

        public RssiRegion GetRegion(int rssi)
        {
            RssiRegion result;

            var distance = GetApproximateDistance(rssi);

            // With the defaults, contact level -13 gives about 0.056 m, so ReallyClose reaches to
            // about 8.6 cm.
            var contactDistance = GetApproximateDistance(rssiFilterConfiguration.ContactPowerLevel);
            var reallyCloseDistance = contactDistance + REALLY_CLOSE_MARGIN_DISTANCE;
            if (distance <= reallyCloseDistance /* Consider "really close" to be within 3cm of the configured contact distance. */)
            {
                result = RssiRegion.ReallyClose;
            }
            else if (distance <= OUT_OF_RANGE_DISTANCE)
            {
                result = RssiRegion.Nearby;
            }
            else
            {
                result = RssiRegion.Away;
            }
            
            return result;
        }
    }
}
