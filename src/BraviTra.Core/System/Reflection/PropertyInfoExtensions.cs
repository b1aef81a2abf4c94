/*
 * Resolves the unit a property's values are shown in from its attributes. A UnitTypeAttribute
 * defers to the display-unit settings, a UnitsAttribute builds a fixed unit, and a property with
 * neither gets null.
 */
using System;
using System.Linq;
using System.Reflection;
using Sylenix.CS.Attributes;
using Sylenix.Linq;
using Sylenix.Reflection;
using BraviTra.Core;
using QualaNor.Client.Shared.Interfaces;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Classes;
using QualaNor.SensorTypes.Units;

namespace System.Reflection
{
    public static partial class PropertyInfoExtensions
    {
        public static Type GetUnitsType(this PropertyInfo propertyInfo)
        {
            // Only the first UnitTypeAttribute is used; a property without one gives null.
            return propertyInfo.GetAttributes<UnitTypeAttribute>()
                .FirstOrDefault()?.UnitsType;
        }

        /// <summary>
        /// Uses the global settings, and the cast throws InvalidCastException if they do not
        /// implement IDisplayUnitSettings.
        /// </summary>
        public static Unit GetDisplayUnit(this PropertyInfo propertyInfo) =>
            propertyInfo.GetDisplayUnit((IDisplayUnitSettings) Settings.Instance);

        public static Unit GetDisplayUnit(this PropertyInfo propertyInfo, IDisplayUnitSettings settings)
        {
            var unitsType = propertyInfo.GetUnitsType();
            // A UnitTypeAttribute takes priority over a UnitsAttribute when a property has both.
            if (unitsType != null)
            {
                return settings.GetDisplayUnits(unitsType);
            }

            if (propertyInfo.GetAttributes<UnitsAttribute>().Any(out var unitsAttribute))
            {
                // The conversions are identities, so a stored 12.5 is shown as 12.5.
                return new Unit
                {
                    DisplayName = unitsAttribute.DisplayName,
                    Precision = unitsAttribute.Precision,
                    FromStorageUnit = m => m,
                    ToStorageUnit = m => m
                };
            }

            return null;
        }
    }
}
