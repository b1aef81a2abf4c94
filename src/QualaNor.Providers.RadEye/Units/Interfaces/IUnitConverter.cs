/*
 * Contract that applies a RadEyeValueUnitsFrame to a RadEyeMeasurement through Update; CacheUnits
 * also receives a SensorCacheEntry.
 */
using QualaNor.Providers.RadEye.Framing;
using QualaNor.SensorTypes.RadEye;

namespace QualaNor.Providers.RadEye.Units.Interfaces
{
    internal interface IUnitConverter
    {
        void Update(RadEyeMeasurement measurement, RadEyeValueUnitsFrame unitsFrame);

        void CacheUnits(RadEyeMeasurement measurement, RadEyeValueUnitsFrame unitsFrame, SensorCacheEntry entry);
    }
}
