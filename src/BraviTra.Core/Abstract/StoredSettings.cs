/*
 * Settings whose properties are saved to a platform key/value store, with a process-wide cache in
 * front of that store. Reads go through the typed GetValueOrDefault overloads into
 * TryGetValueOrDefault, which fills SETTINGS_CACHE from the store the first time a key is read.
 * Writes come from Instance_PropertyChanged, which reads the changed property by reflection and
 * sends its value to a typed AddOrUpdateValue overload: enums go as int and other objects as JSON.
 * The lock and the cache are static, so every subclass shares them and key names must not collide
 * across subclasses. Reset clears the store and the cache, then asks the Settings and AppState
 * singletons to reload.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using Sylenix.CS.Models;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.CS.Universal.Extensions;
using Sylenix.Logging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

// ReSharper disable StaticMemberInGenericType

#pragma warning disable IDE1006 // Naming Styles
namespace BraviTra.Core.Abstract
{
    public abstract partial class StoredSettings : NotifyPropertyChanged
    {
        /// <summary>
        /// Protects SETTINGS_CACHE from Reset. Readers hold this lock shared while they fill the
        /// cache, and Reset holds it exclusively while it wipes the store and the cache. Because of
        /// this, no read can put a value from before the wipe back into the cache.
        /// </summary>
        protected readonly static System.Threading.ReaderWriterLockSlim syncRoot = new System.Threading.ReaderWriterLockSlim();

        /// <summary>
        /// Holds boxed values keyed by setting name. A value's runtime type must match the T it is
        /// later read as; otherwise the cast in TryGetValueOrDefault throws and the caller gets its
        /// default.
        /// </summary>
        protected readonly static ThreadSafeDictionary<string, object> SETTINGS_CACHE = new ThreadSafeDictionary<string, object>();

        /// <summary>
        /// Auto type names write a $type marker only when the runtime type differs from the
        /// declared type. This lets polymorphic values saved as JSON by Instance_PropertyChanged
        /// come back as the same type through GetJsonValueOrDefault, which uses these same
        /// settings.
        /// </summary>
        internal readonly static JsonSerializerSettings JSON_SERIALIZER_SETTINGS = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
        };

        private static Microsoft.Extensions.Logging.ILogger log => LogHelper.GetLogger<StoredSettings>();

        /// <summary>
        /// Resolved again on each access. An ISettings registered with the service provider is used
        /// first; otherwise the plugin's current cross-platform store is used.
        /// </summary>
        protected static ISettings AppSettings => ServiceLocator.ServiceProvider.GetService<ISettings>() ?? CrossSettings.Current;

        public static void Reset()
        {
            // The reloads below run after this block has released the lock. If a reload reads
            // values through GetValueOrDefault, it takes the read lock, and a ReaderWriterLockSlim
            // built with its default no-recursion policy refuses that to a thread already holding
            // the write lock.
            using (syncRoot.WriteLock())
            {
                AppSettings.Clear();
                SETTINGS_CACHE.Clear();
            }

            Settings.Instance.LoadFromStorage();
            AppState.Instance.LoadFromStorage();
        }

        /// <summary>
        /// Every typed overload passes the key as both of the first two arguments of the
        /// three-argument form. Having one overload per stored type lets Instance_PropertyChanged
        /// choose the storage type at compile time from its pattern match.
        /// </summary>
        protected static void AddOrUpdateValue(string key, bool value)
        {
            AddOrUpdateValue(key, key, value);
        }

        protected static void AddOrUpdateValue(string key, double value)
        {
            AddOrUpdateValue(key, key, value);
        }

        protected static void AddOrUpdateValue(string key, Guid value)
        {
            AddOrUpdateValue(key, key, value);
        }

        protected static void AddOrUpdateValue(string key, DateTime value)
        {
            AddOrUpdateValue(key, key, value);
        }

        protected static void AddOrUpdateValue(string key, float value)
        {
            AddOrUpdateValue(key, key, value);
        }

        protected static void AddOrUpdateValue(string key, int value)
        {
            AddOrUpdateValue(key, key, value);
        }

        protected static void AddOrUpdateValue(string key, string value)
        {
            AddOrUpdateValue(key, key, value);
        }

        protected static void AddOrUpdateValue(string key, long value)
        {
            AddOrUpdateValue(key, key, value);
        }

        protected static void AddOrUpdateValue(string key, decimal value)
        {
            AddOrUpdateValue(key, key, value);
        }

        /// <summary>
        /// All the typed readers work the same way. The lambda reads the store only when the key is
        /// not yet cached, and whatever it returns is cached, including the default when the store
        /// has no entry. So after GetValueOrDefault("X", 5) on an empty store, a later
        /// GetValueOrDefault("X", 7) still returns 5 until Reset clears the cache.
        /// </summary>
        protected static decimal GetValueOrDefault(string key, decimal defaultValue)
        {
            if (!TryGetValueOrDefault(key, () => AppSettings.GetValueOrDefault(key, defaultValue), out decimal value))
            {
                return defaultValue;
            }

            return value;
        }

        protected static Guid GetValueOrDefault(string key, Guid defaultValue)
        {
            if (!TryGetValueOrDefault(key, () => AppSettings.GetValueOrDefault(key, defaultValue), out Guid value))
            {
                return defaultValue;
            }

            return value;
        }

        protected static DateTime GetValueOrDefault(string key, DateTime defaultValue)
        {
            if (!TryGetValueOrDefault(key, () => AppSettings.GetValueOrDefault(key, defaultValue), out DateTime value))
            {
                return defaultValue;
            }

            return value;
        }

        protected static float GetValueOrDefault(string key, float defaultValue)
        {
            if (!TryGetValueOrDefault(key, () => AppSettings.GetValueOrDefault(key, defaultValue), out float value))
            {
                return defaultValue;
            }

            return value;
        }

        protected static int GetValueOrDefault(string key, int defaultValue)
        {
            if (!TryGetValueOrDefault(key, () => AppSettings.GetValueOrDefault(key, defaultValue), out int value))
            {
                return defaultValue;
            }

            return value;
        }

        protected static string GetValueOrDefault(string key, string defaultValue)
        {
            if (!TryGetValueOrDefault(key, () => AppSettings.GetValueOrDefault(key, defaultValue), out string value))
            {
                return defaultValue;
            }

            return value;
        }

        protected static long GetValueOrDefault(string key, long defaultValue)
        {
            if (!TryGetValueOrDefault(key, () => AppSettings.GetValueOrDefault(key, defaultValue), out long value))
            {
                return defaultValue;
            }

            return value;
        }

        protected static bool GetValueOrDefault(string key, bool defaultValue)
        {
            if (!TryGetValueOrDefault(key, () => AppSettings.GetValueOrDefault(key, defaultValue), out bool value))
            {
                return defaultValue;
            }

            return value;
        }

        protected static double GetValueOrDefault(string key, double defaultValue)
        {
            if (!TryGetValueOrDefault(key, () => AppSettings.GetValueOrDefault(key, defaultValue), out double value))
            {
                return defaultValue;
            }

            return value;
        }

        /// <summary>
        /// Returns false only when the lookup or the cast throws; in that case the failure is
        /// logged and the caller falls back to its default. Example: a key cached as a boxed int
        /// and then read here with T = long fails to unbox, so the caller gets its default value.
        /// </summary>
        private static bool TryGetValueOrDefault<T>(string key, Func<T> getValueOrDefault, out T value)
        {
            try
            {
                // The lock is shared, so many readers may fill the cache at the same time, but
                // none of them overlaps Reset's wipe.
                using (syncRoot.ReadLock())
                {
                    value = (T)SETTINGS_CACHE.GetOrAdd(key, k => getValueOrDefault());
                }

                return true; // Success with value from cache or new storage call
            }
            catch (Exception ex)
            {
                log.Warn(m => m("Unable to get value '{0}' of type '{1}' from the settings. The default value will be used.", key, typeof(T)), ex);

                value = default;

                return false; // Failed - either read lock or storage call failed
            }
        }

        /// <summary>
        /// Stored JSON is read through the string overload. The raw text is therefore what gets
        /// cached, and it is deserialized again on every call.
        /// </summary>
        protected static T GetJsonValueOrDefault<T>(string key, T defaultValue)
        {
            // The null literal binds to the string overload, because string is the only value type
            // among the overloads that accepts null.
            string json = GetValueOrDefault(key, null);

            // Missing, null or empty text means there is nothing to parse, so the caller's default
            // is returned.
            if (string.IsNullOrEmpty(json))
            {
                return defaultValue;
            }

            try
            {
                // For a reference type T, stored text of null deserializes to null rather than to
                // defaultValue.
                return JsonConvert.DeserializeObject<T>(json, JSON_SERIALIZER_SETTINGS);
            }
            catch (Exception ex)
            {
                log.Warn(m => m("Unable to deserialize value '{0}' to type '{1}'. {2}. Using default.", json, typeof(T), ex.Message), ex);

                return defaultValue;
            }
        }

        /// <summary>
        /// Handles a PropertyChanged event whose sender is a T. It looks up the changed property by
        /// name through reflection and saves the property's current value under that name.
        /// </summary>
        protected static void Instance_PropertyChanged<T>(object sender, PropertyChangedEventArgs e)
            where T : StoredSettings
        {
            var instance = (T)sender;
            var propertyInfo = typeof(T).GetProperty(e.PropertyName);

            string key = propertyInfo.Name;
            // This property is never saved.
            if (key == "IsTransferTerminal")
            {
                return;
            }

            // This property is saved under the key DataForwardSelection instead of its own name,
            // so any reader must use that key.
            if (key == "TelemetryReceiverSelection")
            {
                key = "DataForwardSelection";
            }

            object value = propertyInfo.GetValue(instance);
            // The pattern cases test the boxed runtime type. A nullable property that holds a
            // value matches its underlying type, so a Guid? holding a value is saved as a Guid. A
            // boxed enum matches none of the cases and reaches default.
            switch (value)
            {
                case bool boolValue:
                    AddOrUpdateValue(key, boolValue);
                    break;
                case double doubleValue:
                    AddOrUpdateValue(key, doubleValue);
                    break;
                case Guid guidValue:
                    AddOrUpdateValue(key, guidValue);
                    break;
                case DateTime dateTimeValue:
                    AddOrUpdateValue(key, dateTimeValue);
                    break;
                case float floatValue:
                    AddOrUpdateValue(key, floatValue);
                    break;
                case int intValue:
                    AddOrUpdateValue(key, intValue);
                    break;
                case string stringValue:
                    AddOrUpdateValue(key, stringValue);
                    break;
                case long longValue:
                    AddOrUpdateValue(key, longValue);
                    break;
                case decimal decimalValue:
                    AddOrUpdateValue(key, decimalValue);
                    break;
                default:
                    // Enums are saved as int by unboxing; for example, a member whose underlying
                    // value is 2 is saved as 2. This check looks at the declared property type, so
                    // a nullable enum property is not IsEnum and a set value goes to JSON instead.
                    if (propertyInfo.PropertyType.IsEnum)
                    {
                        AddOrUpdateValue(key, (int)value);
                    }
                    else if (value is null)
                    {
                        // Null binds to the string overload, so any null property value is written
                        // as a null string.
                        AddOrUpdateValue(key, null);
                    }
                    else
                    {
                        // Any other type is saved as JSON text, which GetJsonValueOrDefault reads
                        // back.
                        string json = JsonConvert.SerializeObject(value, JSON_SERIALIZER_SETTINGS);
                        AddOrUpdateValue(key, json);
                    }

                    break;
            }
        }

        /// <summary>
        /// Reset calls this on the Settings and AppState singletons after the store and the cache
        /// have been cleared.
        /// </summary>
        protected abstract void LoadFromStorage();
    }
}
