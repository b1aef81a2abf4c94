/*
 * Describes the public properties of a type for display. Each entry keeps the reflected property,
 * its name, its display name, a readable type name and its attributes. GetPropertiesForType builds
 * these arrays per culture and type and keeps them in a shared static cache.
 */
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Attributes;
using Sylenix.CS.Universal.Concurrency;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Sylenix.Reflection;
using Sylenix.Serialization.Converters;
using Newtonsoft.Json;

namespace QualaNor.SensorTypes.Classes
{
    [JSViewModel]
    public class MeasurementPropertyInfo
    {
        /// <summary>
        /// Keyed by culture as well as type, because DisplayName is read when entries are built and
        /// can differ between cultures.
        /// </summary>
        private static ThreadSafeDictionary<Tuple<CultureInfo, Type>, MeasurementPropertyInfo[]> propertyCache
            = new ThreadSafeDictionary<Tuple<CultureInfo, Type>, MeasurementPropertyInfo[]>();

        public MeasurementPropertyInfo(PropertyInfo property)
        {
            var underlyingType = Nullable.GetUnderlyingType(property.PropertyType);

            PropertyInfo = property;
            DisplayName = property.GetDisplayName();
            Name = property.Name;
            // Nullable value types are spelled out, so int? gives "Nullable<Int32>" and int gives
            // "Int32".
            TypeName = underlyingType != null ? "Nullable<" + underlyingType.Name + ">" : property.PropertyType.Name;
            Attributes = property.GetCustomAttributes().ToList();
        }

        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string TypeName { get; set; }

        [JsonIgnore]
        public PropertyInfo PropertyInfo { get; set; }

        public List<Attribute> Attributes { get; private set; }

        public override string ToString()
        {
            return Name;
        }

        public static MeasurementPropertyInfo[] GetPropertiesForType(Type type, Type excludeInheritedType = null)
        {
            // A null type skips the lookup and returns null.
            MeasurementPropertyInfo[] measurements = null;

            if (type != null)
            {
                // Falls back to the invariant culture if the current culture is null, so every key
                // has a culture.
                var cacheKey = new Tuple<CultureInfo, Type>(CultureInfo.CurrentCulture ?? CultureInfo.InvariantCulture, type);

                // Builds the array only for a key not yet cached; later calls with the same
                // culture and type get the cached array.
                measurements = propertyCache.GetOrAdd(cacheKey, k =>
                                                                {
                                                                    // Get the list of properties to exclude.
                                                                    IEnumerable<string> excludeProperties = excludeInheritedType?.GetRuntimeProperties().Select(m => m.Name);

                                                                    // Keeps properties whose names are not declared on
                                                                    // excludeInheritedType and that have at least one
                                                                    // public accessor, then sorts them by GetOrder.
                                                                    // OrderBy is stable, so equal orders keep their
                                                                    // reflection order.
                                                                    return type.GetRuntimeProperties()
                                                                        .Where(property => excludeProperties == null || !excludeProperties.Contains(property.Name))
                                                                        .Where(p => (p.GetMethod?.IsPublic ?? false) || (p.SetMethod?.IsPublic ?? false))
                                                                        .Select(property => new MeasurementPropertyInfo(property))
                                                                        .OrderBy(m => m.PropertyInfo.GetOrder())
                                                                        .ToArray();
                                                                });
            }

            return measurements;
        }
    }
}
