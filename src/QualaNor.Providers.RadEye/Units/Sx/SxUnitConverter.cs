/*
 * Converts the two values of an SX units frame into measurement fields. Each value's unit code is
 * looked up twice: GetValueType sorts it into dose rate, activity or count rate, which picks the
 * target field, and GetUnitConverter picks the Unit whose ToStorageUnit scales the raw value.
 * UpdateMeasurement throws NotSupportedException when either lookup fails, so an unknown code in
 * the first value stops Update before the second value is read. Caching units is not supported.
 */
using QualaNor.Providers.RadEye.Framing;
using QualaNor.Providers.RadEye.Units.Interfaces;
using QualaNor.SensorTypes.RadEye;
using QualaNor.SensorTypes.Units;
using System;
using System.Linq;

namespace QualaNor.Providers.RadEye.Units.Sx
{
    public class SxUnitConverter : IUnitConverter
    {
        /// <summary>
        /// These lists decide which measurement field a code fills; a code is accepted only if it
        /// appears in one list and in GetUnitConverter's switch, so Bqcm2 (8), which is in no list,
        /// is rejected.
        /// </summary>
        private static readonly RateUnit[] DOSE_RATE_UNITS = new[] { RateUnit.Svh, RateUnit.Gyh, RateUnit.Rh, RateUnit.Remh };
        private static readonly RateUnit[] ACTIVITY_UNITS = new[] { RateUnit.Bq, RateUnit.dpm, RateUnit.dps };
        private static readonly RateUnit[] COUNT_RATE_UNITS = new[] { RateUnit.cpm, RateUnit.cps };

        /// <summary>
        /// Virtual, so a derived converter can replace the decoding. Value1 fills the first-slot
        /// fields (DoseRate, Activity1, CountRate) and Value2 the second-slot ones (DoseRate2,
        /// Activity2, CountRate2), and the two values may be of different kinds.
        /// </summary>
        public virtual void Update(RadEyeMeasurement measurement, RadEyeValueUnitsFrame unitsFrame)
        {
            var unit1 = (RateUnit)unitsFrame.Value1Unit;
            UpdateMeasurement(unit1, unitsFrame.Value1, (valueType, value) =>
            {
                switch (valueType)
                {
                    case ValueType.DoseRate:
                        measurement.DoseRate = value;
                        break;

                    case ValueType.Activity:
                        measurement.Activity1 = value;
                        break;

                    case ValueType.Counts:
                        measurement.CountRate = value;
                        break;
                }
            });

            var unit2 = (RateUnit)unitsFrame.Value2Unit;
            UpdateMeasurement(unit2, unitsFrame.Value2, (valueType, value) =>
            {
                switch (valueType)
                {
                    case ValueType.DoseRate:
                        measurement.DoseRate2 = value;
                        break;

                    case ValueType.Activity:
                        measurement.Activity2 = value;
                        break;

                    case ValueType.Counts:
                        measurement.CountRate2 = value;
                        break;
                }
            });
        }

        private ValueType? GetValueType(RateUnit rateUnit)
        {
            ValueType? result;

            // The lists are checked in the order dose rate, activity, count rate; they share no
            // code, so the order does not change the result.
            if (DOSE_RATE_UNITS.Contains(rateUnit))
            {
                result = ValueType.DoseRate;
            }
            else if (ACTIVITY_UNITS.Contains(rateUnit))
            {
                result = ValueType.Activity;
            }
            else if (COUNT_RATE_UNITS.Contains(rateUnit))
            {
                result = ValueType.Counts;
            }
            else
            {
                result = null;
            }

            return result;
        }

        private Unit GetUnitConverter(RateUnit rateUnit)
        {
            Unit result;

            // Several codes map to scaled Units, so the raw value is in that scale: under Svh a
            // raw 150 means 1.5 microsievert per hour before ToStorageUnit converts it, and under
            // cps a raw 250 means 2.5 counts per second.
            switch (rateUnit)
            {
                case RateUnit.Bq:
                    result = Radioactivity.Bequerel;
                    break;

                case RateUnit.dpm:
                    result = Radioactivity.Disintegrations_m;
                    break;

                case RateUnit.dps:
                    result = Radioactivity.Disintegrations_s;
                    break;

                case RateUnit.cps:
                    result = CountRate.HundredthsOfCountsPerSecond;
                    break;

                case RateUnit.cpm:
                    result = CountRate.CountsPerMinute;
                    break;

                case RateUnit.Svh:
                    result = DoseRate.HundredthsOfMicrosievert_h;
                    break;

                case RateUnit.Gyh:
                    result = DoseRate.Gray_h;
                    break;

                case RateUnit.Rh:
                    result = DoseRate.MicroRoentgen_h;
                    break;

                case RateUnit.Remh:
                    result = DoseRate.Microrem_h;
                    break;

                default:
                    result = null;
                    break;
            }

            return result;
        }

        private void UpdateMeasurement(RateUnit rateUnit, uint value, Action<ValueType, double> updateCallback)
        {
            var unitConverter = GetUnitConverter(rateUnit);
            var valueType = GetValueType(rateUnit);

            // Both lookups must succeed because they use separate tables; the message shows the
            // enum name, or the bare number for an undefined code, so code 4 appears as "value:
            // 4".
            if (unitConverter == null || !valueType.HasValue)
            {
                throw new NotSupportedException($"RadEye SX unit converter does not support valueunit with value: {rateUnit}.");
            }

            // Conversion happens before the callback, so the callback always receives a value in
            // the storage unit.
            var valueInStorageUnit = unitConverter.ToStorageUnit(value);

            updateCallback(valueType.Value, valueInStorageUnit);
        }

        /// <summary>
        /// Always throws, so a caller that caches units cannot use this converter.
        /// </summary>
        public void CacheUnits(RadEyeMeasurement measurement, RadEyeValueUnitsFrame unitsFrame, SensorCacheEntry entry)
        {
            throw new NotSupportedException("RadEye SX unit converter does not support caching units.");
        }

        private enum ValueType
        {
            DoseRate,
            Activity,
            Counts
        }

        /// <summary>
        /// Unit codes as read from the units frame; code 4 is undefined and Bqcm2 has no Unit, so
        /// both fail in UpdateMeasurement.
        /// </summary>
        private enum RateUnit
        {
            Svh = 0,    //microsieverts per hour, 1/100 scale
            Gyh = 1,    //Gray per hour
            Rh = 2,    //microroentgen per hour
            cpm = 3,    //counts per minute
            cps = 5,    //hundredths of counts per second
            Bq = 6,     //Bequerel
            dpm = 7,    //disintegrations per minute
            Bqcm2 = 8,  //Bequerel per square centimeters
            dps = 9,    //disintegrations per second
            Remh = 10   //microrem per hour
        }
    }
}
