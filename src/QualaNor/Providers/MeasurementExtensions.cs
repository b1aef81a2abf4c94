/*
 * Works out by reflection which alarm flags a measurement has raised. For each runtime type, the
 * properties tagged with an alarm classification are found once, checked to be boolean, sorted
 * highest classification first and then by Order, and cached. Each call then filters that cached
 * list to the flags currently true, and the public methods read either the first or all of them.
 */
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Linq;
using Sylenix.Reflection;
using QualaNor.SensorTypes.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace QualaNor.Providers
{
    public static partial class MeasurementExtensions
    {
        private class AlarmProperty
        {
            public PropertyInfo Property { get; set; }

            public AlarmClassification AlarmClassification { get; set; }

            public double Order { get; set; }
        }

        /// <summary>
        /// Keyed by runtime type, so each subclass's properties are scanned only once; the entries
        /// hold the sorted list before it is filtered by value.
        /// </summary>
        private static ThreadSafeDictionary<Type, IReadOnlyCollection<AlarmProperty>> alarmPropertiesCache = new ThreadSafeDictionary<Type, IReadOnlyCollection<AlarmProperty>>();

        public static bool IsInAlarm(this Measurement measurement)
        {
            return measurement.GetAlarmStatus() >= AlarmClassification.Alarm;
        }

        /// <summary>
        /// The list is sorted highest classification first, so the first active entry gives the
        /// worst state; with no active flags the result is None.
        /// </summary>
        public static AlarmClassification GetAlarmStatus(this Measurement measurement)
        {
            return measurement.GetActiveAlarmProperties().FirstOrDefault()?.AlarmClassification ?? AlarmClassification.None;
        }

        public static IEnumerable<PropertyInfo> GetActiveAlarms(this Measurement measurement)
        {
            return measurement.GetActiveAlarmProperties().Select(m => m.Property);
        }

        private static IEnumerable<AlarmProperty> GetActiveAlarmProperties(this Measurement measurement)
        {
            var type = measurement.GetType();

            // The value filter runs lazily on the cached list, so property values are read when
            // the result is enumerated, and a null bool? counts as not raised.
            return alarmPropertiesCache
                .GetOrAdd(type, k =>
                {
                    var by = type
                        .GetRuntimeProperties()
                        .Select(m => new AlarmProperty
                        {
                            Property = m,
                            AlarmClassification = m.GetAttribute<AlarmClassificationAttribute>()?.AlarmClassification ?? AlarmClassification.None,
                            Order = m.GetOrder()
                        })
                        .Where(m => m.AlarmClassification != AlarmClassification.None);

                    // A tagged property of any type other than bool or bool? fails here, when its
                    // type is first scanned, rather than on each read.
                    if (by.Any(m => m.Property.PropertyType != typeof(bool) && m.Property.PropertyType != typeof(bool?), out var wrongPropertyType))
                    {
                        throw new NotSupportedException("The AlarmClassificationAttribute cannot be used with the " + wrongPropertyType.Property.Name + " property because it is not a boolean.");
                    }

                    return by
                            .OrderByDescending(m => m.AlarmClassification)
                            .ThenBy(m => m.Order)
                            .ToArray();
                })
                .Where(m => (bool?) m.Property.GetValue(measurement) ?? false);
        }
    }
}
