using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Resources;
using QualaNor.SensorTypes.Units;

namespace QualaNor.Providers
{
    /// <summary>
    /// Structure containing additional information regarding the sensor that took measurement.
    /// </summary>
    public struct MeasurementInfo
    {
        /// <summary>
        /// Rssi may be null when no signal strength was reported.
        /// </summary>
        public MeasurementInfo(byte? rssi)
        {
            Rssi = rssi;
        }

        [Order(1)]
        [Display(ResourceType = typeof(LocalizedText), Name = "MeasurementInfo_Rssi")]
        [Units("-dBm")]
        public byte? Rssi { get; }
    }
}
