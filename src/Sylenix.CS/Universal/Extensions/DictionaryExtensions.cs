/*
 * Adds bulk insert, bulk removal, upsert and lookup-with-fallback helpers to dictionary types.
 */
using System;
 using System.Collections.Generic;

 namespace Sylenix.CS.Universal.Extensions
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Add throws on a key that is already present, and the pairs before it stay added.
        /// </summary>
        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<KeyValuePair<TKey, TValue>> values)
        {
            foreach (var item in values)
            {
                dictionary.Add(item.Key, item.Value);
            }
        }

        /// <summary>
        /// Absent keys are passed over without error.
        /// </summary>
        public static void RemoveRange<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<TKey> keys)
        {
            foreach (var key in keys)
            {
                dictionary.Remove(key);
            }
        }

        /// <summary>
        /// Replaces the value when the key exists and otherwise inserts it.
        /// </summary>
        public static void AddOrUpdate<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            if (dictionary.ContainsKey(key))
            {
                dictionary[key] = value;
            }
            else
            {
                dictionary.Add(key, value);
            }
        }

        /// <summary>
        /// Dictionary implements both interfaces, so a call on it would be ambiguous; this overload
        /// routes it to the read-only version.
        /// </summary>
        public static TValue GetValueOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, Func<TValue> defaultValueFactory = null)
            => ((IReadOnlyDictionary<TKey, TValue>)dictionary).GetValueOrDefault(key, defaultValueFactory);

        /// <summary>
        /// The factory runs only on a miss; with no factory, a miss returns default(TValue), e.g. 0
        /// for int.
        /// </summary>
        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TValue> defaultValueFactory = null)
            => dictionary.TryGetValue(key, out var value) ? value : (defaultValueFactory == null ? default(TValue) : defaultValueFactory());

        public static TValue GetValueOrDefault<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dictionary, TKey key, Func<TValue> defaultValueFactory = null)
            => dictionary.ContainsKey(key) ? dictionary[key] : (defaultValueFactory == null ? default(TValue) : defaultValueFactory());

    }



}
