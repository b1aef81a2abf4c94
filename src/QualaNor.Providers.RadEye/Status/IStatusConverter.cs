/*
 * Contract for model-specific status handling. The Supports properties report which words a
 * converter handles, the Update overloads decode words into a measurement, and the FromMeasurement
 * methods encode them back.
 */
using QualaNor.SensorTypes.RadEye;

namespace QualaNor.Providers.RadEye.Status
{
    public interface IStatusConverter
    {
        bool SupportsFullStatus { get; }
        bool SupportsAutoStatus { get; }

        void Update(RadEyeMeasurement measurement, ushort autoStatus);

        void Update(RadEyeMeasurement measurement, uint fullStatus);

        ushort AutoStatusFromMeasurement(RadEyeMeasurement measurement);

        uint FullStatusFromMeasurement(RadEyeMeasurement measurement);
    }
}
