/*
 * Sets one property of a settings object by name from a loosely typed value. The two public
 * overloads fix the generic type to one of two interfaces and forward to the private Update<T>.
 * Update<T> finds the property among those GetInterfaceProperties returns for T, then picks a
 * conversion by the property's type. Null is written as is, TimeSpan is parsed from a string, and
 * the two collection-like types are read from a JArray. Enums go through their integer value, and
 * anything else goes through Convert.ChangeType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sylenix;
using Newtonsoft.Json.Linq;
using QualaNor.Client.Shared.Interfaces;
using QualaNor.SensorTypes.Epd;
using QualaNor.SensorTypes.Epd.Abstractions;
using BraviTra.Core.Models.Settings;

namespace QualaNor.Client.Shared.Interfaces
{
    public static class SettingsExtensions
    {
        public static void Update(this IBraviTraSettings<DisplayPropertyConfig> settings, string propertyName,
            object newValue) => Update<IBraviTraSettings<DisplayPropertyConfig>>(settings, propertyName, newValue);

        public static void Update(this ISyncClientStatus settings, string propertyName, object newValue) =>
            Update<ISyncClientStatus>(settings, propertyName, newValue);

        /// <summary>
        /// The branches are tried in order and the first match returns, so a TimeSpan property
        /// never reaches Convert.ChangeType.
        /// </summary>
        static void Update<T>(T settings, string propertyName, object newValue)
        {
            if (propertyName == null) throw new ArgumentNullException(nameof(propertyName));
            // The name match is exact and case-sensitive; an unknown name throws ArgumentException
            // rather than being ignored.
            var memberInfo = typeof(T).GetInterfaceProperties().FirstOrDefault(p => p.Name == propertyName) ??
                             throw new ArgumentException($"{typeof(T).Name} does not have a property with the name '{propertyName}'.", nameof(propertyName));

            // Null skips every conversion below, since each of them would fail or throw on null.
            if (newValue == null)
            {
                memberInfo.SetValue(settings, newValue);
                return;
            }
            
            if (memberInfo.PropertyType == typeof(TimeSpan) || memberInfo.PropertyType == typeof(TimeSpan?))
            {
                // The value must be a string or the cast throws InvalidCastException; for example
                // "00:05:00" becomes five minutes and is also used for TimeSpan? properties.
                var timeSpan = TimeSpan.Parse((string) newValue);
                memberInfo.SetValue(settings, timeSpan);
                return;
            }

            if (memberInfo.PropertyType == typeof(T))
            {
                // Here the value must be a JArray, or the cast throws.
                var value = ((JArray) newValue).ToObject<T>();
                memberInfo.SetValue(settings, value);
                return;
            }

            if (memberInfo.PropertyType == typeof(IReadOnlyCollection<DisplayPropertyConfig>))
            {
                var value = ((JArray) newValue).ToObject<IReadOnlyCollection<DisplayPropertyConfig>>();
                memberInfo.SetValue(settings, value);
                return;
            }

            if (memberInfo.PropertyType.IsEnum)
            {
                // The value is first coerced to int, so for example a long 3 or the string "3"
                // becomes 3; First then throws InvalidOperationException when no enum member has
                // that value.
                var intValue = (int) Convert.ChangeType(newValue, typeof(int));
                var enumValue = Enum.GetValues(memberInfo.PropertyType)
                    .Cast<int>()
                    .First(m => m == intValue);
                memberInfo.SetValue(settings, enumValue);
                return;
            }
            
            // Covers all remaining types, for example the string "42" for an int property; failing
            // conversions throw from ChangeType.
            var value2 = Convert.ChangeType(newValue, memberInfo.PropertyType);
            memberInfo.SetValue(settings, value2);
        }
    }
}
