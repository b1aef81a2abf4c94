/*
 * Extension for any PropertyInfo that returns the display name of its UnitsAttribute, or null when
 * the property has none.
 */
using Sylenix.CS.Attributes;
using Sylenix.Reflection;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Resources;

namespace System.Reflection
{
    public static class PropertyInfoExtensions
    {
        public static string GetUnits(this PropertyInfo property)
        {
            return property.GetAttribute<UnitsAttribute>()?.DisplayName;
        }
    }
}
