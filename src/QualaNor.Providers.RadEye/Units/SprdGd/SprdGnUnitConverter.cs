/*
 * Turns a RadEye units frame into measurement values for the SPRD-GN type and records the frame's
 * unit codes in a sensor cache entry. Update reads three values: Value1 with the code in
 * Value1Unit, and Value2 and Value3 with the two codes packed into Value4Unit, the low four bits
 * for count rate and the higher bits for dose rate. Each code picks a Unit from the CountRate or
 * DoseRate sets, and that Unit's ToStorageUnit converts the raw value into the storage unit.
 * CacheUnits decodes the same codes with the same tables but stores the Unit objects instead of
 * converting any value.
 */
using QualaNor.Providers.RadEye.Framing;
using QualaNor.Providers.RadEye.Units.Interfaces;
using QualaNor.SensorTypes.RadEye;
using QualaNor.SensorTypes.Units;
using System;
using System.Linq;

namespace QualaNor.Providers.RadEye.Units.SprdGd
{
    public class SprdGnUnitConverter : IUnitConverter
    {
        /// <summary>
        /// Count-rate unit codes as they appear in the units frame; the numeric values are the
        /// codes cast from frame bytes, so renumbering them changes how frames decode.
        /// </summary>
        public enum CountRateValueUnit : byte
        {
            cps = 0,
            cpm = 1,
            tenthCpm = 2,
            hundredthCps = 3
        }

        /// <summary>
        /// Dose-rate unit codes taken from the bits of Value4Unit above the low four; Remh is code
        /// 10, leaving 3 to 9 undefined.
        /// </summary>
        public enum DoseRateValueUnit : byte
        {
            Svh = 0,
            Gyh = 1,
            Rh = 2,
            Remh = 10
        }

        protected enum ValueType
        {
            DoseRate,
            Activity,
            Counts
        }

        #region Static/Constant Fields
        private static readonly DoseRateValueUnit[] DOSE_RATE_UNITS = new[] { DoseRateValueUnit.Svh, DoseRateValueUnit.Gyh, DoseRateValueUnit.Rh, DoseRateValueUnit.Remh };
        private static readonly CountRateValueUnit[] COUNT_RATE_UNITS = new[] { CountRateValueUnit.cpm, CountRateValueUnit.cps, CountRateValueUnit.tenthCpm, CountRateValueUnit.hundredthCps };
        #endregion


        /// <summary>
        /// Fills CountRate, CountRate2 and DoseRate in that order; the measurement's other fields
        /// are left unchanged.
        /// </summary>
        public void Update(RadEyeMeasurement measurement, RadEyeValueUnitsFrame unitsFrame)
        {
            var countRate1Unit = (CountRateValueUnit)unitsFrame.Value1Unit;
            // Value1 is paired with its own unit byte, unlike Value2 and Value3, which share
            // Value4Unit.
            var countRate1ValueInStorageUnit = GetCountRateUnitConverter(countRate1Unit).ToStorageUnit(unitsFrame.Value1);
            measurement.CountRate = countRate1ValueInStorageUnit;

            // Note: This is intended to match the native android lib.
            var countRate2Unit = (CountRateValueUnit)(unitsFrame.Value4Unit & 0xF);
            // The low four bits of Value4Unit are the count-rate code for Value2; for example
            // Value4Unit 0xA3 gives code 3, HundredthsOfCountsPerSecond.
            var countRate2Converter = GetCountRateUnitConverter(countRate2Unit);
            var countRate2ValueInStorageUnit = countRate2Converter.ToStorageUnit(unitsFrame.Value2);
            measurement.CountRate2 = countRate2ValueInStorageUnit;

            // Shifting right by four drops the count-rate code and leaves the dose-rate code for
            // Value3; for the same 0xA3 the shift gives 10, selecting Rem_h, while a result of 3
            // to 9 matches no DoseRateValueUnit and gets a null Unit.
            var doseRateUnit = (DoseRateValueUnit)(unitsFrame.Value4Unit >> 4);
            var doseRateConverter = GetDoseRateUnitConverter(doseRateUnit);
            var doseRateValueInStorageUnit = doseRateConverter.ToStorageUnit(unitsFrame.Value3);
            measurement.DoseRate = doseRateValueInStorageUnit;
        }

        /// <summary>
        /// Stores Unit objects rather than values, so the measurement argument is not read; each of
        /// the three entry fields is overwritten on every call, with null for an unrecognised code.
        /// </summary>
        public void CacheUnits(RadEyeMeasurement measurement, RadEyeValueUnitsFrame unitsFrame, SensorCacheEntry entry)
        {
            CountRateValueUnit countRate1Unit = (CountRateValueUnit)unitsFrame.Value1Unit;
            // Uses the same code-to-Unit table as GetCountRateUnitConverter; a Value1Unit outside
            // 0 to 3 leaves the entry field null.
            switch (countRate1Unit)
            {
                case CountRateValueUnit.cps:
                    entry.CountRate2Unit = CountRate.CountsPerSecond;
                    break;

                case CountRateValueUnit.cpm:
                    entry.CountRate2Unit = CountRate.CountsPerMinute;
                    break;

                case CountRateValueUnit.tenthCpm:
                    entry.CountRate2Unit = CountRate.TenthsOfCountsPerMinute;
                    break;

                case CountRateValueUnit.hundredthCps:
                    entry.CountRate2Unit = CountRate.HundredthsOfCountsPerSecond;
                    break;

                default:
                    entry.CountRate2Unit = null;
                    break;
            }

            // Note: This is intended to match the native android lib.
            CountRateValueUnit countRate2Unit = (CountRateValueUnit)(unitsFrame.Value4Unit & 0xF);
            // Decodes the same low four bits of Value4Unit as Update does for Value2, so a code of
            // 4 to 15 falls to the default and stores null.
            switch (countRate2Unit)
            {
                case CountRateValueUnit.cps:
                    entry.CountRateUnit = CountRate.CountsPerSecond;
                    break;

                case CountRateValueUnit.cpm:
                    entry.CountRateUnit = CountRate.CountsPerMinute;
                    break;

                case CountRateValueUnit.tenthCpm:
                    entry.CountRateUnit = CountRate.TenthsOfCountsPerMinute;
                    break;

                case CountRateValueUnit.hundredthCps:
                    entry.CountRateUnit = CountRate.HundredthsOfCountsPerSecond;
                    break;

                default:
                    entry.CountRateUnit = null;
                    break;
            }

            // Decodes the dose-rate code from the same shifted Value4Unit as Update; for 0x2? the
            // shift gives 2 and Roentgen_h is stored.
            DoseRateValueUnit doseRateUnit = (DoseRateValueUnit)(unitsFrame.Value4Unit >> 4);
            switch (doseRateUnit)
            {
                case DoseRateValueUnit.Svh:
                    entry.DoseRateUnit = DoseRate.Sievert_h;
                    break;

                case DoseRateValueUnit.Gyh:
                    entry.DoseRateUnit = DoseRate.Gray_h;
                    break;

                case DoseRateValueUnit.Rh:
                    entry.DoseRateUnit = DoseRate.Roentgen_h;
                    break;

                case DoseRateValueUnit.Remh:
                    entry.DoseRateUnit = DoseRate.Rem_h;
                    break;

                default:
                    entry.DoseRateUnit = null;
                    break;
            }
        }

        #region Private Methods
        private ValueType? GetCountRateValueType(CountRateValueUnit rateUnit)
        {
            ValueType? result;

            if (COUNT_RATE_UNITS.Contains(rateUnit))
            {
                result = ValueType.Counts;
            }
            else
            {
                result = null;
            }

            return result;
        }

        private ValueType? GetDoseRateValueType(DoseRateValueUnit rateUnit)
        {
            ValueType? result;

            if (DOSE_RATE_UNITS.Contains(rateUnit))
            {
                result = ValueType.DoseRate;
            }
            else
            {
                result = null;
            }

            return result;
        }
        #endregion

        #region UnitConverter methods
        /// <summary>
        /// Returns null for unknown codes.
        /// </summary>
        private Unit GetCountRateUnitConverter(CountRateValueUnit rateUnit)
        {
            Unit result;

            // Codes 0 to 3 each select the count-rate Unit whose ToStorageUnit scales the raw
            // frame value; for example code 2 selects TenthsOfCountsPerMinute.
            switch (rateUnit)
            {
                case CountRateValueUnit.cps:
                    result = CountRate.CountsPerSecond;
                    break;

                case CountRateValueUnit.cpm:
                    result = CountRate.CountsPerMinute;
                    break;

                case CountRateValueUnit.tenthCpm:
                    result = CountRate.TenthsOfCountsPerMinute;
                    break;

                case CountRateValueUnit.hundredthCps:
                    result = CountRate.HundredthsOfCountsPerSecond;
                    break;

                default:
                    result = null;
                    break;
            }

            return result;
        }

        private Unit GetUnitConverter(CountRateValueUnit rateUnit)
        {
            Unit result;

            switch (rateUnit)
            {
                case CountRateValueUnit.cps:
                    result = CountRate.CountsPerSecond;
                    break;

                case CountRateValueUnit.cpm:
                    result = CountRate.CountsPerMinute;
                    break;

                case CountRateValueUnit.tenthCpm:
                    result = CountRate.TenthsOfCountsPerMinute;
                    break;

                case CountRateValueUnit.hundredthCps:
                    result = CountRate.HundredthsOfCountsPerSecond;
                    break;

                default:
                    result = null;
                    break;
            }

            return result;
        }

        private Unit GetDoseRateUnitConverter(DoseRateValueUnit rateUnit)
        {
            Unit result;

            // Dose-rate codes map to whole-unit Units (Sv/h, Gy/h, R/h, rem/h), whereas the SX
            // converter maps its codes 0, 2 and 10 to hundredth or micro units.
            switch (rateUnit)
            {
                case DoseRateValueUnit.Svh:
                    result = DoseRate.Sievert_h;
                    break;

                case DoseRateValueUnit.Gyh:
                    result = DoseRate.Gray_h;
                    break;

                case DoseRateValueUnit.Rh:
                    result = DoseRate.Roentgen_h;
                    break;

                case DoseRateValueUnit.Remh:
                    result = DoseRate.Rem_h;
                    break;

                default:
                    result = null;
                    break;
            }

            return result;
        }

        private void UpdateCountRateMeasurement(CountRateValueUnit rateUnit, uint value, Action<ValueType, double> updateCallback)
        {
            var unitConverter = GetCountRateUnitConverter(rateUnit);
            var valueType = GetCountRateValueType(rateUnit);

            if (unitConverter == null || !valueType.HasValue)
            {
                throw new NotSupportedException($"RadEye SX unit converter does not support valueunit with value: {rateUnit}.");
            }

            var valueInStorageUnit = unitConverter.ToStorageUnit(value);

            updateCallback(valueType.Value, valueInStorageUnit);
        }

        private void UpdateDoseRateMeasurement(DoseRateValueUnit rateUnit, uint value, Action<ValueType, double> updateCallback)
        {
            var unitConverter = GetDoseRateUnitConverter(rateUnit);
            var valueType = GetDoseRateValueType(rateUnit);

            if (unitConverter == null || !valueType.HasValue)
            {
                throw new NotSupportedException($"RadEye SX unit converter does not support valueunit with value: {rateUnit}.");
            }

            var valueInStorageUnit = unitConverter.ToStorageUnit(value);

            updateCallback(valueType.Value, valueInStorageUnit);
        }
        #endregion
    }
}
