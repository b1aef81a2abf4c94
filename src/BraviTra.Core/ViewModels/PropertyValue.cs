/*
 * Turns one numeric property of an object into a display name, raw value, formatted text and unit.
 * The constructors read the property by reflection and take an optional precision and dose-rate
 * unit from the object. They pass all of this to SetValue, which can also be called later to
 * refresh the value.
 */
using System;
using System.Linq;
using System.Reflection;
using Sylenix.Reflection;
using QualaNor.Providers;
using QualaNor.SensorTypes.Units;

namespace BraviTra.Core.ViewModels
{
    public class PropertyValue
    {
        public PropertyValue(Measurement measurement, QualaNor.SensorTypes.Classes.MeasurementPropertyInfo displayProperty)
            : this(measurement, displayProperty.PropertyInfo)
        { }

        public PropertyValue(object obj, PropertyInfo displayProperty)
        {
            if (displayProperty == null)
            {
                throw new ArgumentNullException(nameof(displayProperty));
            }

            // Some measurements carry display unit/format data based on settings that were current when
            // the measurement was taken (e.g. counts/min, µSv/h). Force-pass both pieces of information
            // when the property is a DoseRate.
            int? precision = null;
            Unit<DoseRate> unit = null;
            // The precision applies to any property of such an object. The stored unit name is
            // only looked up for DoseRate properties, and a name with no match leaves unit null.
            if (obj is IMeasurementWithDoseRateDisplayData displayData)
            {
                precision = displayData.DoseRatePrecision;
                if (displayProperty.GetUnitsType() == typeof(DoseRate) && !string.IsNullOrEmpty(displayData.DoseRateUnit))
                    unit = DoseRate.Units.FirstOrDefault(m => m.Name == displayData.DoseRateUnit);
            }

            // The cast needs the property to hold a double or a nullable double; a boxed value of
            // any other type throws InvalidCastException.
            var value = (double?)displayProperty.GetValue(obj);
            DisplayName = displayProperty.GetDisplayName();

            SetValue(value, displayProperty, precision, unit);
        }

        public string DisplayName { get; }

        public double Value { get; private set; }

        public string DisplayValue { get; private set; }

        public Unit DisplayUnit { get; private set; }

        public void SetValue(double? value, PropertyInfo displayProperty, int? precision = null, Unit displayUnit = null)
        {
            // A unit passed in explicitly takes priority over the property's own display unit.
            var thisDisplayUnit = displayUnit ?? displayProperty.GetDisplayUnit();

            DisplayUnit = thisDisplayUnit;
            // A null value becomes NaN, so Value always holds a double.
            Value = value ?? double.NaN;
            // With no unit from either source, the value is formatted with plain ToString.
            DisplayValue = thisDisplayUnit != null ? thisDisplayUnit.ToDisplayValue(Value, false, precision) : Value.ToString();
        }
    }
}
