using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Sylenix.CS.Universal.Concurrency {
    /// <inheritdoc />
    /// <summary>
    /// A thread-safe dictionary with multiple keys.
    /// </summary>
    public class ThreadSafeDictionary<TKey1, TKey2, TValue> : ThreadSafeDictionary<Tuple<TKey1, TKey2>, TValue> {
        /// <summary>
        /// Gets or sets the value associated with the two keys.
        /// </summary>
        public TValue this[TKey1 key1, TKey2 key2] {
            get => this[Tuple.Create(key1, key2)];
            set => this[Tuple.Create(key1, key2)] = value;
        }

        /// <summary>
        /// Adds the two keys and the provided value to the dictionary.
        /// </summary>
        public void Add(TKey1 key1, TKey2 key2, TValue value) {
            Add(Tuple.Create(key1, key2), value);
        }

        /// <summary>
        /// Removes the provided keys from the dictionary.
        /// </summary>
        public void Remove(TKey1 key1, TKey2 key2) {
            Remove(Tuple.Create(key1, key2));
        }

        /// <summary>
        /// Returns true if the dictionary contains the key
        /// </summary>
        public bool ContainsKey(TKey1 key1, TKey2 key2) {
            return ContainsKey(Tuple.Create(key1, key2));
        }

        /// <summary>
        /// Tries to add the provided key to the dictionary. Returns false if it is unable to (Because the dictionary already contains the provided key).
        /// </summary>
        public bool TryAdd(TKey1 key1, TKey2 key2, TValue value) {
            return TryAdd(Tuple.Create(key1, key2), value);
        }

        /// <summary>
        /// Tries to remove the provided key from the dictionary. Returns false if it is unable to (Because the dictionary doesn't contain the provided key).
        /// </summary>
        public bool TryRemove(TKey1 key1, TKey2 key2, out TValue value) {
            return TryRemove(Tuple.Create(key1, key2), out value);
        }
    }

    /// <inheritdoc />
    /// <summary>
    /// A thread-safe dictionary with a single key
    /// </summary>
    public class ThreadSafeDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IReadOnlyDictionary<TKey, TValue>, IDictionary {
        /// <summary>
        /// Values are wrapped in Lazy so that a value factory runs at most once per stored entry,
        /// even when ConcurrentDictionary calls its delegates more than once during races.
        /// </summary>
        private readonly ConcurrentDictionary<TKey, Lazy<TValue>> inner;

        /// <inheritdoc />
        public ThreadSafeDictionary()
            : this(Enumerable.Empty<KeyValuePair<TKey, TValue>>()) { }

        /// <inheritdoc />
        public ThreadSafeDictionary(IEnumerable<KeyValuePair<TKey, TValue>> collection)
            : this(collection, EqualityComparer<TKey>.Default) { }

        /// <inheritdoc />
        public ThreadSafeDictionary(IEqualityComparer<TKey> comparer)
            : this(Enumerable.Empty<KeyValuePair<TKey, TValue>>(), comparer) { }

        /// <inheritdoc />
        public ThreadSafeDictionary(IEnumerable<KeyValuePair<TKey, TValue>> collection, IEqualityComparer<TKey> comparer) {
            if (collection == null) {
                throw new ArgumentNullException(nameof(collection));
            }

            if (comparer == null) {
                throw new ArgumentNullException(nameof(comparer));
            }

            inner = new ConcurrentDictionary<TKey, Lazy<TValue>>(comparer);

            foreach (KeyValuePair<TKey, TValue> pair in collection) {
                // Add overwrites, so duplicate keys in the collection do not throw; the last value
                // wins.
                Add(pair.Key, pair.Value);
            }
        }

        private Dictionary<TKey, TValue> Unwrap() {
            // This is a snapshot taken while other threads may write; it forces every Lazy, which
            // runs any pending factories on the calling thread.
            return inner.ToDictionary(m => m.Key, m => m.Value.Value);
        }

        #region Interface Implementation

        /// <inheritdoc />
        public TValue this[TKey key] {
            // A missing key returns default instead of throwing KeyNotFoundException, unlike
            // Dictionary.
            get {
                bool success = TryGetValue(key, out TValue value);

                if (!success) {
                    return default(TValue);
                }

                return value;
            }
            set => AddOrUpdate(key, value);
        }

        /// <inheritdoc />
        public object this[object key] {
            get {
                // A key of the wrong type, or null, reads as null instead of throwing.
                if (!(key is TKey k)) {
                    return null;
                }

                return this[k];
            }
            set {
                if (!(key is TKey k)) {
                    throw new ArgumentException($"A key of type {key?.GetType().FullName ?? "<null>"} cannot be used in this dictionary. The key must be of type {typeof(TKey).FullName}.");
                }

                // A null value fails the is-check and throws, even when TValue is a reference or
                // nullable type.
                if (!(value is TValue v)) {
                    throw new ArgumentException($"A value of type {value?.GetType().FullName ?? "<null>"} cannot be used in this dictionary. The value must be of type {typeof(TValue).FullName}.");
                }

                this[k] = v;
            }
        }

        /// <inheritdoc />
        public int Count => inner.Count;
        /// <inheritdoc />
        public bool IsReadOnly => false;
        /// <inheritdoc />
        public ICollection<TKey> Keys => inner.Keys;
        /// <inheritdoc />
        public ICollection<TValue> Values => Unwrap().Values;
        /// <inheritdoc />
        public bool IsSynchronized => false;
        /// <inheritdoc />
        public object SyncRoot => throw new NotSupportedException($"SyncRoot is not supported by {nameof(ThreadSafeDictionary<TKey, TValue>)}.");
        /// <inheritdoc />
        public bool IsFixedSize => false;
        IEnumerable<TKey> IReadOnlyDictionary<TKey, TValue>.Keys => Keys;
        ICollection IDictionary.Keys => ((IDictionary)inner).Keys;
        IEnumerable<TValue> IReadOnlyDictionary<TKey, TValue>.Values => Values;
        ICollection IDictionary.Values => Unwrap().Values;

        /// <inheritdoc />
        public void Add(KeyValuePair<TKey, TValue> item) {
            this[item.Key] = item.Value;
        }

        /// <inheritdoc />
        public void Add(TKey key, TValue value) {
            // Add never throws for an existing key; it overwrites like the indexer. Use TryAdd to
            // keep the first value.
            this[key] = value;
        }

        /// <inheritdoc />
        public void Add(object key, object value) {
            this[key] = value;
        }

        /// <inheritdoc />
        public void Clear() {
            inner.Clear();
        }

        /// <inheritdoc />
        public bool Contains(KeyValuePair<TKey, TValue> item) {
            // Compares values with the default comparer after taking a full snapshot, so it costs
            // O(n).
            return Unwrap().Contains(item);
        }

        /// <inheritdoc />
        public bool Contains(object key) {
            if (key is TKey k) {
                return ContainsKey(k);
            }

            return false;
        }

        /// <inheritdoc />
        public bool ContainsKey(TKey key) {
            return inner.ContainsKey(key);
        }

        /// <inheritdoc />
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) {
            ((ICollection<KeyValuePair<TKey, TValue>>)Unwrap()).CopyTo(array, arrayIndex);
        }

        /// <inheritdoc />
        public void CopyTo(Array array, int index) {
            ((ICollection)inner).CopyTo(array, index);
        }

        /// <inheritdoc />
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() {
            return Unwrap().GetEnumerator();
        }

        /// <inheritdoc />
        public bool Remove(KeyValuePair<TKey, TValue> item) {
            // Removes by key only, whatever value the pair holds.
            return Remove(item.Key);
        }

        /// <inheritdoc />
        public bool Remove(TKey key) {
            return TryRemove(key, out TValue _);
        }

        /// <inheritdoc />
        public void Remove(object key) {
            if (!(key is TKey k)) {
                throw new ArgumentException($"A key of type {key?.GetType().FullName ?? "<null>"} cannot be used in this dictionary. The key must be of type {typeof(TKey).FullName}.");
            }

            Remove(k);
        }

        /// <inheritdoc />
        public bool TryGetValue(TKey key, out TValue value) {
            bool success = inner.TryGetValue(key, out Lazy<TValue> lazyValue);
            if (!success) {
                value = default(TValue);
                return false;
            }

            // Forcing the Lazy here may run the factory on this thread; an exception from the
            // factory is rethrown until the writer that stored it removes the failed entry.
            value = lazyValue.Value;
            return true;
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return Unwrap().GetEnumerator();
        }

        IDictionaryEnumerator IDictionary.GetEnumerator() {
            return Unwrap().GetEnumerator();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Tries to add the provided key to the dictionary. Returns false if it is unable to (Because the dictionary already contains the provided key).
        /// </summary>
        public bool TryAdd(TKey key, TValue value) {
            // The value is already computed, so the Lazy only fits the stored type.
            Lazy<TValue> resultingValue = new Lazy<TValue>(() => value);
            bool success = inner.TryAdd(key, resultingValue);
            return success;
        }

        /// <summary>
        /// Tries to remove the provided key from the dictionary. Returns false if it is unable to (Because the dictionary doesn't contain the provided key).
        /// </summary>
        public bool TryRemove(TKey key, out TValue value) {
            bool success = inner.TryRemove(key, out Lazy<TValue> lazyValue);
            if (!success) {
                value = default(TValue);
                return false;
            }

            value = lazyValue.Value;
            return true;
        }

        /// <summary>
        /// Adds the key and value to the concurrent dictionary if the key does not already exist, otherwise sets the value to the provided value.
        /// </summary>
        public TValue AddOrUpdate(TKey key, TValue value) {
            return AddOrUpdate(key, k => value);
        }

        /// <summary>
        /// Adds the key and value to the concurrent dictionary if the key does not already exist, otherwise it calls the addOrUpdateValueFactory and sets the value to the result.
        /// </summary>
        public TValue AddOrUpdate(TKey key, Func<TKey, TValue> addOrUpdateValueFactory) {
            // The same factory is used for add and update, so the existing value is ignored.
            return AddOrUpdate(key, addOrUpdateValueFactory, (m, o) => addOrUpdateValueFactory.Invoke(m));
        }

        /// <summary>
        /// Adds the key and value to the concurrent dictionary if the key does not already exist, otherwise sets the value to the result of the updateValueFactory method.
        /// </summary>
        public TValue AddOrUpdate(TKey key, TValue addValue, Func<TKey, TValue, TValue> updateValueFactory) {
            return AddOrUpdate(key, k => addValue, updateValueFactory);
        }

        /// <summary>
        /// Adds the key and the result of the addValueFactory to the concurrent dictionary if the key does not already exist, otherwise sets the value to the result of the updateValueFactory method.
        /// </summary>
        public TValue AddOrUpdate(TKey key, Func<TKey, TValue> addValueFactory, Func<TKey, TValue, TValue> updateValueFactory) {
            // The new Lazy wraps the old one; the old value is read only when the result is
            // forced, which happens on the next line.
            Lazy<TValue> resultingValue = inner.AddOrUpdate(key, k => new Lazy<TValue>(() => addValueFactory(k)), (k, existingValue) => new Lazy<TValue>(() => updateValueFactory(k, existingValue.Value)));
            // Forcing here runs the factory on the caller's thread; if another thread updated the
            // key first, its Lazy is the one stored and returned.
            return ValueOrRemove(key, resultingValue);
        }

        /// <summary>
        /// Adds the key to the concurrent dictionary if the key does not already exist, otherwise sets the provided value
        /// </summary>
        public TValue GetOrAdd(TKey key, TValue value) {
            return GetOrAdd(key, k => value);
        }

        /// <summary>
        /// Adds the key to the concurrent dictionary if the key does not already exist. Gets the result/value either way.
        /// </summary>
        public TValue GetOrAdd(TKey key, Func<TKey, TValue> valueFactory) {
            // If two threads race, ConcurrentDictionary may build two Lazy objects but stores only
            // one, so valueFactory runs once for the stored entry.
            Lazy<TValue> resultingValue = inner.GetOrAdd(key, k => new Lazy<TValue>(() => valueFactory(k)));
            return ValueOrRemove(key, resultingValue);
        }

        /// <summary>
        /// A factory that throws leaves no entry behind, so later reads and updates of the key do not rethrow.
        /// </summary>
        private TValue ValueOrRemove(TKey key, Lazy<TValue> lazy) {
            try {
                return lazy.Value;
            } catch {
                ((ICollection<KeyValuePair<TKey, Lazy<TValue>>>)inner).Remove(new KeyValuePair<TKey, Lazy<TValue>>(key, lazy));
                throw;
            }
        }

        #endregion
    }
}
