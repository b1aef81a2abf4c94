/*
 * Builds the sensor-settings predicate list by appending optional criteria after the base
 * predicates. SearchTerm and GroupName both match case-insensitive substrings of GroupName, and a
 * flag keeps only settings with or without a group name. A concrete settings type can also be
 * looked up by name across the loaded assemblies. The type criterion goes through a generic helper
 * invoked by reflection, because an is-check needs the type as a generic argument.
 */
using Sylenix.CS.Attributes;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;
using QualaNor.SensorTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace QualaNor.Mvc.Models.Filters
{
    [JSViewModel]
    public class SensorSettingsFilter : DbEntityIndexFilter<SensorSettings>, ISearchFilter
    {
        public string GroupName
        {
            get;
            set;
        }

        /// <summary>
        /// Filter by SensorSettings concrete type name (short or full name)
        /// </summary>
        public string SensorSettingsTypeName
        {
            get;
            set;
        }

        public string SearchTerm
        {
            get;
            set;
        }

        /// <summary>
        /// When true, excludes SensorSettings with null or empty GroupName
        /// </summary>
        public bool? ExcludeEmptyGroupNames
        {
            get;
            set;
        }

        protected override IEnumerable<Expression<Func<SensorSettings, bool>>> BuildExpression()
        {
            var expressions = base.BuildExpression().ToList();

            if (!string.IsNullOrEmpty(SearchTerm))
            {
                expressions.Add(m => !string.IsNullOrEmpty(m.GroupName) && m.GroupName.ToUpper().Contains(SearchTerm.ToUpper()));
            }

            if (ExcludeEmptyGroupNames.HasValue)
            {
                // With false this keeps only settings whose GroupName is null or empty. With true
                // the right side is false, so only non-empty names pass.
                expressions.Add(m => string.IsNullOrEmpty(m.GroupName) == !ExcludeEmptyGroupNames.Value);
            }

            // Filter by SensorSettings type using reflection
            if (!string.IsNullOrEmpty(SensorSettingsTypeName))
            {
                var typeName = SensorSettingsTypeName;
                // Takes the first type, across all loaded assemblies, whose short or full name
                // equals the string. A short name shared by several types resolves to whichever is
                // enumerated first.
                var sensorSettingsType = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(a => a.GetTypes())
                    .FirstOrDefault(t => t.Name == typeName || t.FullName == typeName);

                // An unknown name or a type not derived from SensorSettings adds no predicate, so
                // the type criterion is silently dropped.
                if (sensorSettingsType != null && typeof(SensorSettings).IsAssignableFrom(sensorSettingsType))
                {
                    // Use reflection to create strongly-typed expression
                    var method = typeof(SensorSettingsFilter).GetMethod(nameof(AddTypeExpression), 
                        System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
                    var genericMethod = method.MakeGenericMethod(sensorSettingsType);
                    // The target is null because the helper is static, and the helper adds its
                    // predicate to the same list passed in.
                    genericMethod.Invoke(null, new object[] { expressions });
                }
            }

            if (!string.IsNullOrEmpty(GroupName))
            {
                expressions.Add(m => m.GroupName != null && m.GroupName.ToUpper().Contains(GroupName.ToUpper()));
            }

            return expressions;
        }

        /// <summary>
        /// The is-check also matches any subclass of the given type, so naming a base settings type
        /// includes its derived types.
        /// </summary>
        private static void AddTypeExpression<TSensorSettings>(List<Expression<Func<SensorSettings, bool>>> expressions) where TSensorSettings : SensorSettings
        {
            expressions.Add((SensorSettings m) => m is TSensorSettings);
        }
    }
}
