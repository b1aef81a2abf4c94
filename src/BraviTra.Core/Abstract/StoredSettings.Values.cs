/*
 * Setting values are read and written through one typed overload per supported type. The runtime
 * type of the value, or of the default, picks the overload, and every other type goes through the
 * string overload. Writes also store the value in the settings cache.
 */
using System;
using Sylenix.CS.Universal.Extensions;

namespace BraviTra.Core.Abstract
{
    public abstract partial class StoredSettings
    {
        /// <summary>
        /// Writes the value to storage under <paramref name="key"/> and keeps it in the cache under
        /// <paramref name="cacheKey"/>, so the next read returns it without touching storage.
        /// </summary>
        private static void AddOrUpdateValue<T>(string key, string cacheKey, T value)
        {
            // The write and the cache update happen together inside the syncRoot read lock.
            using (syncRoot.ReadLock())
            {
                // The value is boxed first so that a generic T can be matched by its runtime type.
                // A null value matches no case and is stored as a null string. A type outside this
                // list that is not a string makes the cast in the default case throw
                // InvalidCastException.
                switch ((object)value)
                {
                    case bool v: AppSettings.AddOrUpdateValue(key, v); break;
                    case double v: AppSettings.AddOrUpdateValue(key, v); break;
                    case Guid v: AppSettings.AddOrUpdateValue(key, v); break;
                    case DateTime v: AppSettings.AddOrUpdateValue(key, v); break;
                    case float v: AppSettings.AddOrUpdateValue(key, v); break;
                    case int v: AppSettings.AddOrUpdateValue(key, v); break;
                    case long v: AppSettings.AddOrUpdateValue(key, v); break;
                    case decimal v: AppSettings.AddOrUpdateValue(key, v); break;
                    default: AppSettings.AddOrUpdateValue(key, (string)(object)value); break;
                }

                SETTINGS_CACHE[cacheKey] = value;
            }
        }

        protected static T GetValueOrDefault<T>(string key, T defaultValue)
        {
            // Reads pick their overload from the runtime type of defaultValue, so a null default
            // is read as a string.
            object value = defaultValue switch
            {
                bool v => GetValueOrDefault(key, v),
                double v => GetValueOrDefault(key, v),
                Guid v => GetValueOrDefault(key, v),
                DateTime v => GetValueOrDefault(key, v),
                float v => GetValueOrDefault(key, v),
                int v => GetValueOrDefault(key, v),
                long v => GetValueOrDefault(key, v),
                decimal v => GetValueOrDefault(key, v),
                _ => GetValueOrDefault(key, (string)(object)defaultValue),
            };

            // The overload that was chosen returns the same type as defaultValue, so this unboxing
            // cast matches T.
            return (T)value;
        }
    }
}
