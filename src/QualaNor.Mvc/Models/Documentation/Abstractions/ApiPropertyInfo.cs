/*
 * Describes one property for API documentation: whether it is an enum or value type, a readable
 * type name, the full type name, its description and, for enums, each member's text, value,
 * display text and description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sylenix;
using Sylenix.CS.Attributes;
using Sylenix.Reflection;
using QualaNor.SensorTypes.Classes;

namespace QualaNor.Mvc.Models.Documentation.Abstractions
{
    [JSViewModel]
    public abstract class ApiPropertyInfo : MeasurementPropertyInfo
    {
        protected ApiPropertyInfo(PropertyInfo property) : base(property)
        {
            // Unwraps Nullable<T> so an int? or enum? property reports IsEnum, IsValueType and
            // FullTypeName as its underlying type would.
            var conciseType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;

            IsEnum          = conciseType.IsEnum;
            IsValueType     = conciseType.IsValueType;
            // Uses the original type, not the unwrapped one, so a nullable property keeps its "
            // (nullable)" suffix.
            TypeDisplayName = ToDisplayString(property.PropertyType);
            FullTypeName    = conciseType.FullName;
            Description     = property.GetDescription();
            // Null for non-enum properties, not an empty array.
            EnumValues      = conciseType.IsEnum ? Enum.GetValues(conciseType).Cast<Enum>()
                                                             .Select(e => new EnumValueInfo
                                                                          {
                                                                              Text        = e.ToString(),
                                                                              Value       = e,
                                                                              DisplayText = e.ToDisplayString(),
                                                                              Description = e.GetDescription()
                                                                          }).ToArray() : null;
        }

        public bool IsEnum { get; }
        
        public bool IsValueType { get; }

        public string TypeDisplayName { get; }

        public string FullTypeName { get; }

        public string Description { get; }

        public IReadOnlyCollection<EnumValueInfo> EnumValues { get; }

        /// <summary>
        /// Recurses once through Nullable&lt;T&gt;: int? gives "Int32 (nullable)", any enum gives
        /// "Enum", an enum? gives "Enum (nullable)", and other types give their short reflection
        /// name, e.g. "List`1".
        /// </summary>
        private string ToDisplayString(Type type)
        {
            var str = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>)
                          ? ToDisplayString(Nullable.GetUnderlyingType(type)) + " (nullable)"
                          : type.IsEnum
                              ? "Enum"
                              : type.Name;
            return str;
        }
    }
}
