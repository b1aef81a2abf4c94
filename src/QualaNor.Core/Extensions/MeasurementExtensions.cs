/*
 * Turns a measurement's dose readings into the dose gained since an earlier reading, in place. It
 * finds the properties marked with a UnitTypeAttribute of Dose by reflection and subtracts the
 * initial measurement's value from each.
 */
using Sylenix.Reflection;
using QualaNor.Providers;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Units;
using System;
using System.Linq;
using System.Reflection;

namespace QualaNor.Core.Extensions
{
    public static class MeasurementExtensions
    {
        public static void AdjustDose(this Measurement measurement, IMeasurement initialMeasurement)
        {
            if (measurement == null)
            {
                throw new ArgumentNullException(nameof(measurement));
            }

            if (initialMeasurement == null)
            {
                throw new ArgumentNullException(nameof(initialMeasurement));
            }

            var measurementType = measurement.GetType();
            var initialMeasurementType = initialMeasurement.GetType();

            // The runtime types must match exactly, because the same PropertyInfo objects are read
            // from both instances; a subclass counts as a different type.
            if (measurementType != initialMeasurementType)
            {
                throw new InvalidOperationException($"The measurement (type: '{measurementType}') and initial measurement (type: '{initialMeasurementType}') must be of the same type.");
            }

            var allProperties = measurementType.GetProperties();
            // Properties without the attribute, or tagged with another unit type, are left
            // unchanged.
            var doseProperties = allProperties.Where(property => property.GetAttribute<UnitTypeAttribute>()?.UnitsType == typeof(Dose));

            foreach (var doseProperty in doseProperties)
            {
                // The cast unboxes, so each dose property must hold a double; a null value or
                // another numeric type throws.
                var doseValue = (double)doseProperty.GetValue(measurement, null);
                var initialDoseValue = (double)doseProperty.GetValue(initialMeasurement, null);
                // The result is clamped at zero, so a reset device never gives a negative dose:
                // 12.5 after 10 gives 2.5, while 8 after 10 gives 0.
                var accumulatedDoseValue = Math.Max(doseValue - initialDoseValue, 0);
                doseProperty.SetValue(measurement, accumulatedDoseValue);
            }
        }
    }
}
