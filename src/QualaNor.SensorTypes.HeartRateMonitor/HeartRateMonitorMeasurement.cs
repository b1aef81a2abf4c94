/*
 * Holds one heart rate monitor reading as three numbers, each tagged with a display name and unit
 * key looked up in one resource class, plus a precision.
 */
using QualaNor.SensorTypes.Attributes;
using Sylenix.CS.Attributes;

using QualaNor.Providers;
using Res = QualaNor.SensorTypes.Resources.LocalizedText;

namespace QualaNor.SensorTypes.HeartRateMonitor
{
    public class HeartRateMonitorMeasurement : Measurement
    {
        [Units("Unit_HeartRate", typeof(Res), Precision = 0)]
        [Display("HeartRate", typeof(Res))]
        public double HeartRate { get; set; }

        [Units("Unit_RespirationRate", typeof(Res), Precision = 0)]
        [Display("RespirationRate", typeof(Res))]
        public double RespirationRate { get; set; }

        /// <summary>
        /// Speed declares precision 1, while both rates declare 0.
        /// </summary>
        [Units("Unit_Speed", typeof(Res), Precision = 1)]
        [Display("Speed", typeof(Res))]
        public double Speed { get; set; }

    }
}
