/*
 * Lets callers ask a MeasurementPropertyInfo for its units type and display unit. Both calls
 * forward to the PropertyInfo extensions of the same names, which read the property's unit
 * attributes and the display-unit settings.
 */
using System;
using System.Reflection;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Classes;
using QualaNor.SensorTypes.Units;

namespace QualaNor.SensorTypes.Classes
{
    public static class MeasurementPropertyInfoExtensions
    {
        public static Type GetUnitsType(this MeasurementPropertyInfo measurementPropertyInfo) =>
            measurementPropertyInfo.PropertyInfo.GetUnitsType();
        
        public static Unit GetDisplayUnit(this MeasurementPropertyInfo measurementPropertyInfo) =>
            measurementPropertyInfo.PropertyInfo.GetDisplayUnit();
    }
}
